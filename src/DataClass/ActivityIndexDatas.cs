/*
 * Keeps activity rows that Unity deserializes into list. Because Unity's serializer does not store
 * Dictionary fields, dict is rebuilt after each load so rows can be looked up by ID. Each row's
 * Arrange runs first but is empty.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class ActivityIndexDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<ActivityIndexData> {
		public List<ActivityIndexData> list;
		public Dictionary<int, ActivityIndexData> dict;
		public List<ActivityIndexData> List {
			get {
				return list;
			}
			set {
				list = value;
			}
		}
	    public void OnBeforeSerialize() {	        
	    }
	    public void OnAfterDeserialize() {
	        dict = new Dictionary<int, ActivityIndexData>(list.Count);
	        foreach(ActivityIndexData d in list) {
				d.Arrange();
	            // A repeated ID makes Dictionary.Add throw, which stops the rebuild.
	            dict.Add(d.ID, d);
	        }
	    }
	}
	
	[Serializable]
	public class ActivityIndexData {
		public int ID;
		public string Name;
		public int Status;
		public void Arrange() {
		}
	}
}

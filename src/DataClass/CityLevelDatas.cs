/*
 * Stores city level rows in list. After Unity deserializes them, each CityLevelData's Arrange is
 * called before the row is indexed in dict by Level, so a repeated Level makes Dictionary.Add
 * throw.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class CityLevelDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<CityLevelData> {
		public List<CityLevelData> list;
		public Dictionary<int, CityLevelData> dict;
		public List<CityLevelData> List {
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
	        dict = new Dictionary<int, CityLevelData>(list.Count);
	        foreach(CityLevelData d in list) {
				d.Arrange();
	            dict.Add(d.Level, d);
	        }
	    }
	}
}

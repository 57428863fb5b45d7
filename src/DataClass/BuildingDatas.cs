/*
 * Stores building definition rows and, once Unity has deserialized list, rebuilds dict so each
 * BuildingData can be found by ID. No per-row Arrange step runs here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class BuildingDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<BuildingData> {
		public List<BuildingData> list;
		public Dictionary<int, BuildingData> dict;
		public List<BuildingData> List {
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
	        dict = new Dictionary<int, BuildingData>(list.Count);
	        foreach(BuildingData d in list) {
	            // A repeated ID makes Dictionary.Add throw and ends the rebuild.
	            dict.Add(d.ID, d);
	        }
		}
	}
	
	[Serializable]
	public class BuildingData {
		public int ID;
		public int UnlockType;
		public int Type;
		public int CanDispatchHero;
		public string Image;
	}
}

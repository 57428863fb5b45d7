/*
 * Stores prop rows. After deserialization, each row's Arrange parses its PickupNum string into
 * PickupNumRange, and the row is then indexed in dict by ID.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class PropDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<PropData> {
		public List<PropData> list;
		public Dictionary<int, PropData> dict;
		public List<PropData> List {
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
	        dict = new Dictionary<int, PropData>(list.Count);
	        foreach(PropData d in list) {
				d.Arrange();
	            // Arrange runs before the row is added, so PickupNumRange is assigned before the
	            // row goes into dict.
	            dict.Add(d.ID, d);
	        }
	    }
	}
	
	[Serializable]
	public class PropData {
		public int ID;
		public int Effect;
		public int Value;
		public int Quality;
		public int CityLevel;
		public string PickupNum;
		public int PickupWeight;
		public string Image;
		public IntRange PickupNumRange;
		public void Arrange() {
			// PickupNumRange is recomputed from PickupNum on each call, so a changed PickupNum
			// needs another Arrange to show up here.
			PickupNumRange = IntRange.Parse(PickupNum);
		}
	}
}

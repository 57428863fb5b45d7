/*
 * Stores soldier set rows. After Unity deserializes list, each row is indexed in dict by
 * ArmySetID, so one set id maps to a single row of SoldierID, Num and Level. A repeated ArmySetID
 * makes Dictionary.Add throw.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class NPCCitySoldierSetDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<NPCCitySoldierSetData> {
		public List<NPCCitySoldierSetData> list;
		public Dictionary<int, NPCCitySoldierSetData> dict;
		public List<NPCCitySoldierSetData> List {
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
	        dict = new Dictionary<int, NPCCitySoldierSetData>(list.Count);
	        foreach(NPCCitySoldierSetData d in list) {
	            dict.Add(d.ArmySetID, d);
	        }
	    }
	}
	
	[Serializable]
	public class NPCCitySoldierSetData {
		public int ArmySetID;
		public int SoldierID;
		public int Num;
		public int Level;
	}
}

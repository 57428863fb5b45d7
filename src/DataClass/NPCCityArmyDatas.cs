/*
 * Stores the garrison setup of each NPC city. Once Unity has deserialized list, every row is
 * indexed in dict by CityID. No Arrange step runs, so the five numbered ArmySetID/HeroSetID pairs
 * stay as separate fields.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class NPCCityArmyDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<NPCCityArmyData> {
		public List<NPCCityArmyData> list;
		public Dictionary<int, NPCCityArmyData> dict;
		public List<NPCCityArmyData> List {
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
	        dict = new Dictionary<int, NPCCityArmyData>(list.Count);
	        foreach(NPCCityArmyData d in list) {
	            // CityID must be unique across rows. Otherwise Dictionary.Add throws, leaving dict
	            // holding only the rows added before it.
	            dict.Add(d.CityID, d);
	        }
	    }
	}
	
	[Serializable]
	public class NPCCityArmyData {
		public int CityID;
		public string Name;
		public int CityLevel;
		public int GateIndex;
		public int ArmySetID1;
		public int HeroSetID1;
		public int ArmySetID2;
		public int HeroSetID2;
		public int ArmySetID3;
		public int HeroSetID3;
		public int ArmySetID4;
		public int HeroSetID4;
		public int ArmySetID5;
		public int HeroSetID5;
	}
}

/*
 * Stores building level rows. After deserialization, each row's Arrange gathers its three numbered
 * resource id/count fields into ConsumeResourceList, and the row is then indexed in dict by Level.
 * Requirement, CD, worker and effect fields are read as loaded.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class BuildingLevelDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<BuildingLevelData>  {
		public List<BuildingLevelData> list;
		public Dictionary<int, BuildingLevelData> dict;
		public List<BuildingLevelData> List {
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
	        dict = new Dictionary<int, BuildingLevelData>(list.Count);
	        foreach(BuildingLevelData d in list) {
				d.Arrange();
	            // The table is keyed by Level alone, so levels must be unique or Dictionary.Add
	            // throws.
	            dict.Add(d.Level, d);
	        }
		}
	}
	
	[Serializable]
	public class BuildingLevelData {
		public int Level;
		public List<Pair<int, int>> ConsumeResourceList = new List<Pair<int, int>>(3);
		public int NeedBuilding;
		public int NeedBuildingLevel;
		public int ConsumeResource1;
		public int ConsumeResourceCount1;
		public int ConsumeResource2;
		public int ConsumeResourceCount2;
		public int ConsumeResource3;
		public int ConsumeResourceCount3;
		public int CD;
		public int WorkerLimit;
		public int ProduceSpeed;
		public int Worker;
		public int Effect;
		public float EffectValue;
		/// <summary>
		/// Zero resource ids are skipped, so the list keeps only filled slots in the order 1, 2, 3.
		/// For example, ids 0, 7, 9 give (7, ConsumeResourceCount2) and (9, ConsumeResourceCount3).
		/// Once the list has entries, later calls leave it unchanged.
		/// </summary>
		public void Arrange() {
			if(ConsumeResourceList.Count==0) {
				if(ConsumeResource1!=0) {
					ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource1, ConsumeResourceCount1));
				}
				if(ConsumeResource2!=0) {
					ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource2, ConsumeResourceCount2));
				}
				if(ConsumeResource3!=0) {
					ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource3, ConsumeResourceCount3));
				}
			}
		}
	}
}

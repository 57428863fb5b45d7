/*
 * Stores hero training rows by level. After deserialization, each row's Arrange packs its three
 * numbered resource id/count fields into ConsumeResourceList, and the row is then indexed in dict
 * by Level.
 */
using System;
using System.Collections.Generic;
using GOLib.ExtendType;
using UnityEngine;

namespace SLGSanGuo.DataClass {

	public class HeroTrainDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<HeroTrainData> {
		public List<HeroTrainData> list;
		public Dictionary<int, HeroTrainData> dict;
		public List<HeroTrainData> List {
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
	        dict = new Dictionary<int, HeroTrainData>(list.Count);
	        foreach(HeroTrainData d in list) {
				d.Arrange();
	            // Level must be unique in the table, or Dictionary.Add throws.
	            dict.Add(d.Level, d);
	        }
	    }
	}
	
	[Serializable]
	public class HeroTrainData {
		public int Level;
		public List<Pair<int, int>> ConsumeResourceList = new List<Pair<int, int>>(3);
		public int limit;
		public int HeroLevel;
		public int ConsumeResource1;
		public int ConsumeResourceCount1;
		public int ConsumeResource2;
		public int ConsumeResourceCount2;
		public int ConsumeResource3;
		public int ConsumeResourceCount3;
		/// <summary>
		/// Slots whose id is zero are left out, so ids 3, 0, 0 yield the single pair (3,
		/// ConsumeResourceCount1). The Count check keeps a repeat call from adding duplicates.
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

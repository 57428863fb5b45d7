/*
 * Loads army training rows by level. After Unity deserializes list, OnAfterDeserialize calls
 * Arrange on each row, which packs the three numbered resource id/count field pairs into
 * ConsumeResourceList. The row is then indexed in dict by Level.
 */
using System;
using System.Collections.Generic;
using GOLib.ExtendType;
using UnityEngine;

namespace SLGSanGuo.DataClass {

	public class ArmyTrainDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<ArmyTrainData> {
		public List<ArmyTrainData> list;
		public Dictionary<int, ArmyTrainData> dict;
		public List<ArmyTrainData> List {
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
	        dict = new Dictionary<int, ArmyTrainData>(list.Count);
	        foreach(ArmyTrainData d in list) {
				d.Arrange();
	            // Level is the key, so two rows with the same Level make Dictionary.Add throw.
	            dict.Add(d.Level, d);
	        }
		}
	}
	
	[Serializable]
	public class ArmyTrainData {
		public int Level;
		public List<Pair<int, int>> ConsumeResourceList = new List<Pair<int, int>>(3);
		public int ConsumeResource1;
		public int ConsumeResourceCount1;
		public int ConsumeResource2;
		public int ConsumeResourceCount2;
		public int ConsumeResource3;
		public int ConsumeResourceCount3;
		public int CD;
		public int AttackPlus;
		public int DefensePlus;
		public int HPPlus;
		/// <summary>
		/// A zero resource id marks an empty slot and is skipped. For example, ids 101, 0, 103 give
		/// two pairs, (101, ConsumeResourceCount1) and (103, ConsumeResourceCount3). The Count
		/// check keeps a second call from adding the pairs again.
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

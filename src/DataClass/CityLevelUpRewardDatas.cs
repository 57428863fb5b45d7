/*
 * Maps each city level to its rewards. After deserialization, Arrange turns the four numbered
 * reward fields of each row into three parallel lists of id, type and count, and the row is then
 * indexed in dict by Level.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class CityLevelUpRewardDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<CityLevelUpRewardData> {
		public List<CityLevelUpRewardData> list;
		public Dictionary<int, CityLevelUpRewardData> dict;
		public List<CityLevelUpRewardData> List {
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
	        dict = new Dictionary<int, CityLevelUpRewardData>(list.Count);
	        foreach(CityLevelUpRewardData d in list) {
				d.Arrange();
	            // Each Level may appear only once, or Dictionary.Add throws.
	            dict.Add(d.Level, d);
	        }
	    }
	}
	
	[Serializable]
	public class CityLevelUpRewardData {
		public int Level;
		/// <summary>
		/// RewardIdList, RewardTypeList and RewardCountList are filled together by Arrange, so the
		/// same index in each describes one reward.
		/// </summary>
		public List<int> RewardIdList = new List<int>();
		public int Reward1Type;
		public int Reward1;
		public int Reward1Count;
		public List<int> RewardTypeList = new List<int>();
		public int Reward2Type;
		public int Reward2;
		public int Reward2Count;
		public List<int> RewardCountList = new List<int>();
		public int Reward3Type;
		public int Reward3;
		public int Reward3Count;
		public int Reward4Type;
		public int Reward4;
		public int Reward4Count;
		/// <summary>
		/// A reward whose id is zero is left out of all three lists. For example, Reward1=5,
		/// Reward2=0, Reward3=8, Reward4=0 puts 5 and 8 at indexes 0 and 1, so index 1 belongs to
		/// Reward3. Only an empty RewardIdList is filled, so repeat calls add nothing.
		/// </summary>
		public void Arrange() {
			if(RewardIdList.Count==0) {
				if(Reward1!=0) {
					RewardIdList.Add(Reward1);
					RewardTypeList.Add(Reward1Type);
					RewardCountList.Add(Reward1Count);
				}
				if(Reward2!=0) {
					RewardIdList.Add(Reward2);
					RewardTypeList.Add(Reward2Type);
					RewardCountList.Add(Reward2Count);
				}
				if(Reward3!=0) {
					RewardIdList.Add(Reward3);
					RewardTypeList.Add(Reward3Type);
					RewardCountList.Add(Reward3Count);
				}
				if(Reward4!=0) {
					RewardIdList.Add(Reward4);
					RewardTypeList.Add(Reward4Type);
					RewardCountList.Add(Reward4Count);
				}
			}
		}
	}
}

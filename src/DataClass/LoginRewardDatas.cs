/*
 * Maps each login day to its rewards. After deserialization, Arrange spreads the four numbered
 * reward fields of a row into parallel id, type and count lists, and the row is then indexed in
 * dict by Day.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class LoginRewardDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<LoginRewardData> {
		public List<LoginRewardData> list;
		public Dictionary<int, LoginRewardData> dict;
		public List<LoginRewardData> List {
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
	        dict = new Dictionary<int, LoginRewardData>(list.Count);
	        foreach(LoginRewardData d in list) {
				d.Arrange();
	            // Day is the key, so each day may appear only once or Dictionary.Add throws.
	            dict.Add(d.Day, d);
	        }
	    }
	}
	
	[Serializable]
	public class LoginRewardData {
		public int Day;
		/// <summary>
		/// Index i of RewardIdList, RewardTypeList and RewardCountList together describes one
		/// reward, since Arrange appends to all three at once.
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
		/// A zero reward id skips that slot. For example, Reward1=0, Reward2=4, Reward3=0,
		/// Reward4=6 places ids 4 and 6, with their types and counts, at indexes 0 and 1. A
		/// non-empty RewardIdList stops later calls from appending again.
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

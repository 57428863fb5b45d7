/*
 * Maps each PvP score to its rewards. After deserialization, Arrange copies the four numbered
 * reward slots of a row into parallel id, type and count lists, and the row is then indexed in
 * dict by PvpScore. A dict lookup finds a row only for an exact score.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class PvpScoreRewardDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<PvpScoreRewardData> {
		public List<PvpScoreRewardData> list;
		public Dictionary<int, PvpScoreRewardData> dict;
		public List<PvpScoreRewardData> List {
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
	        dict = new Dictionary<int, PvpScoreRewardData>(list.Count);
	        foreach(PvpScoreRewardData d in list) {
				d.Arrange();
	            // A repeated PvpScore makes Dictionary.Add throw.
	            dict.Add(d.PvpScore, d);
	        }
	    }
	}
	
	[Serializable]
	public class PvpScoreRewardData {
		public int PvpScore;
		/// <summary>
		/// Arrange grows these three lists together, so they share indexes and length.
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
		/// Slots with a zero reward id are skipped. For example, Reward1=2, Reward2=0, Reward3=0,
		/// Reward4=9 gives ids [2, 9] with counts [Reward1Count, Reward4Count]. Filling happens
		/// only while RewardIdList is empty, so repeat calls add nothing.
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

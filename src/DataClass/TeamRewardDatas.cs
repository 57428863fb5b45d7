/*
 * Splits each team reward row's Score text into Min and Max after deserialization. The row is then
 * indexed in dict by Min, and list is sorted by Min ascending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass {

	public class TeamRewardDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<TeamRewardData>  {
		public List<TeamRewardData> list;
		public Dictionary<int, TeamRewardData> dict;
		public List<TeamRewardData> List {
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
	        dict = new Dictionary<int, TeamRewardData>(list.Count);
	        foreach(TeamRewardData d in list) {
				d.Arrange();
	            // Arrange must run first, because Min, the key, comes from Score. Two rows with
	            // the same Min make Dictionary.Add throw.
	            dict.Add(d.Min, d);
	        }
	        list.Sort(SortByMin);
	    }
	    private int SortByMin(TeamRewardData a, TeamRewardData b) {
	        return a.Min - b.Min;
	    }
	}
	
	[Serializable]
	public class TeamRewardData {
		public string Score;
		public int Loot;
		public int RewardNum;
		[NonSerialized]
		public int Max;
		public int Min;
		public void Arrange() {
			// Score is read as "min,max", so "10,20" gives Min 10 and Max 20. Fewer than two parts
			// throws IndexOutOfRangeException, and non-numeric text throws FormatException.
			Min = Convert.ToInt32(Score.Split(',')[0]);
			Max = Convert.ToInt32(Score.Split(',')[1]);
		}
	}
}

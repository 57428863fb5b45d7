/*
 * Keeps the ranking reward rows for attacking cities. After deserialization, list is sorted by
 * RankFrom ascending and every row is indexed in dict by ID, so code walking list sees ranks in
 * order while dict lookups don't depend on order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass {

	public class AttackCityRewardDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<AttackCityRewardData>  {
		public List<AttackCityRewardData> list;
		public Dictionary<int, AttackCityRewardData> dict;
		public List<AttackCityRewardData> List {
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
	        list.Sort(SortByFrom);
	        dict = new Dictionary<int, AttackCityRewardData>(list.Count);
	        foreach(AttackCityRewardData d in list) {
	            dict.Add(d.ID, d);
	        }
	    }
	    /// <summary>
	    /// Orders rows by subtracting start ranks: RankFrom 11 against 1 gives 10, so the row
	    /// starting at 1 comes first. List.Sort is not stable, so rows with equal RankFrom can
	    /// change places.
	    /// </summary>
	    private int SortByFrom(AttackCityRewardData a, AttackCityRewardData b) {
	        return a.RankFrom - b.RankFrom;
	    }
	}
	
	[Serializable]
	public class AttackCityRewardData {
		public int ID;
		public int RankingType;
		public int RankFrom;
		public int RankTo;
		public int Reward1Type;
		public int Reward1ID;
		public int Reward1Count;
		public int Reward2Type;
		public int Reward2ID;
		public int Reward2Count;
		public int Reward3Type;
		public int Reward3ID;
		public int Reward3Count;
	}
}

/*
 * Stores VIP tier rows. Once Unity has deserialized list, each row is indexed in dict by its VIP
 * value rather than by ID, so lookups go by tier. No Arrange step runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass {

	public class VipDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<VipData>  {
		public List<VipData> list;
		public Dictionary<int, VipData> dict;
		public List<VipData> List {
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
	        dict = new Dictionary<int, VipData>(list.Count);
	        foreach(VipData d in list) {
	            // VIP, not ID, must be unique here, since two rows with the same tier make
	            // Dictionary.Add throw.
	            dict.Add(d.VIP, d);
	        }
	    }
	}
	
	[Serializable]
	public class VipData {
		public int ID;
		public int VIP;
		public int VIPExp;
		public int GiftID;
		public int ApBuyPlus;
		public int ShopRefreshPlus;
		public int ArenaPlus;
		public int ApPlus;
		public float ArenaBuff;
		public int ProtectHourPlus;
		public int PeoplePlus;
		public int SubPlus;
		public int ArenaReset;
		public int SubTaxStorePlus;
		public int SubTaxSpeedPlus;
		public float InvadeBuff;
		public float ArmyMaxPercent;
	}
}

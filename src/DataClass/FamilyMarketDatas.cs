/*
 * Stores family market rows. After Unity deserializes list, each row's empty Arrange is called and
 * the row is indexed in dict by ID, so a repeated ID makes Dictionary.Add throw. Type, Price, Num
 * and Weight are read as loaded.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class FamilyMarketDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<FamilyMarketData> {
		public List<FamilyMarketData> list;
		public Dictionary<int, FamilyMarketData> dict;
		public List<FamilyMarketData> List {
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
	        dict = new Dictionary<int, FamilyMarketData>(list.Count);
	        foreach(FamilyMarketData d in list) {
				d.Arrange();
	            dict.Add(d.ID, d);
	        }
	    }
	}
	
	[Serializable]
	public class FamilyMarketData {
		public int Type;
		public int ID;
		public int Price;
		public int Num;
		public int Weight;
		public void Arrange() {
		}
	}
}

/*
 * Stores trader rows. After Unity deserializes list, each row's empty Arrange runs and the row is
 * indexed in dict by ID, so an ID seen twice makes Dictionary.Add throw. Type, Goods, num, price
 * and Level are used as loaded.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class TraderDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<TraderData> {
		public List<TraderData> list;
		public Dictionary<int, TraderData> dict;
		public List<TraderData> List {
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
	        dict = new Dictionary<int, TraderData>(list.Count);
	        foreach(TraderData d in list) {
				d.Arrange();
	            dict.Add(d.ID, d);
	        }
	    }
	}
	
	[Serializable]
	public class TraderData {
		public int ID;
		public int Type;
		public int Goods;
		public int num;
		public int price;
		public int Level;
		public void Arrange() {
		}
	}
}

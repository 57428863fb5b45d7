/*
 * Stores secret shop rows. After Unity deserializes list, each row's empty Arrange is called and
 * the row is indexed in dict by ID, so a repeated ID makes Dictionary.Add throw. Type, Goods, num,
 * price and Level are read as loaded.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class SecretShopDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<SecretShopData> {
		public List<SecretShopData> list;
		public Dictionary<int, SecretShopData> dict;
		public List<SecretShopData> List {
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
	        dict = new Dictionary<int, SecretShopData>(list.Count);
	        foreach(SecretShopData d in list) {
				d.Arrange();
	            dict.Add(d.ID, d);
	        }
	    }
	}
	
	[Serializable]
	public class SecretShopData {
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

/*
 * Loads soldier skill rows into a Unity asset and, after each deserialization, indexes every row
 * by ID in dict and turns its comma-separated soldier and building restriction strings into int
 * arrays. OnBeforeSerialize does nothing, so dict and the arrays are rebuilt only on load. A
 * duplicate ID or a non-numeric entry throws and stops the load partway.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass {

	public class SoldierSkillDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<SoldierSkillData> {
		public List<SoldierSkillData> list;
		public Dictionary<int, SoldierSkillData> dict;
		public List<SoldierSkillData> List {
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
	        // Sized from list.Count, so a null list throws here.
	        dict = new Dictionary<int, SoldierSkillData>(list.Count);
			string[] strs;
			int index;
	        foreach(SoldierSkillData d in list) {
	            // The row is indexed before its strings are parsed, so a parse error still leaves
	            // it in dict but stops the load.
	            dict.Add(d.ID, d);
				// 特有兵种
				strs = d.SoldierRestriction.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				// RemoveEmptyEntries drops blank pieces: "3,,7" gives [3, 7], and an empty string
				// gives a zero-length array.
				d.SoldierRestrictionArray = new int[strs.Length];
				index = 0;
				foreach(string s in strs) {
					d.SoldierRestrictionArray[index] = Convert.ToInt32(s);
					index++;
				}
				// 特有建筑
				strs = d.BuildingRestriction.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				d.BuildingRestrictionArray = new int[strs.Length];
				index = 0;
				foreach(string s in strs) {
					d.BuildingRestrictionArray[index] = Convert.ToInt32(s);
					index++;
				}
	        }
	    }
	}
	
	[Serializable]
	public class SoldierSkillData {
		public int ID;
		public string BuildingRestriction;
		public string SoldierRestriction;
		public int Opportunity;
		public int Condition;
		public float SuccessRate;
		public int TargetRange1;
		public int Effect1;
		public int EffectValueDefine1;
		public float EffectValue1;
		public int TargetRange2;
		public int Effect2;
		public int EffectValueDefine2;
		public float EffectValue2;
		/// <summary>
		/// Overwritten from the restriction strings on every load.
		/// </summary>
		public int[] BuildingRestrictionArray;
		public int[] SoldierRestrictionArray;
		public int VFXId;
	}
}

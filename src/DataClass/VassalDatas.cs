/*
 * Stores vassal rows by level. After deserialization, each row's Arrange gathers its three
 * numbered resource fields into ResourceList and a ResourceIdToCount map, and the row is then
 * indexed in dict by Level.
 */
using System;
using GOLib.ExtendType;
using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass {

	public class VassalDatas: ScriptableObject, ISerializationCallbackReceiver, IDatas<VassalData> {
		public List<VassalData> list;
		public Dictionary<int, VassalData> dict;
		public List<VassalData> List {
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
	        dict = new Dictionary<int, VassalData>(list.Count);
	        foreach(VassalData d in list) {
				d.Arrange();
	            // Level must be unique, or Dictionary.Add throws.
	            dict.Add(d.Level, d);
	        }
	    }
	}
	
	[Serializable]
	public class VassalData {
		public int Level;
		public string Name;
		public List<Pair<int, int>> ResourceList = new List<Pair<int, int>>();
		/// <summary>
		/// Filled in the same Arrange pass as ResourceList, keyed by resource id with its count as
		/// value.
		/// </summary>
		public Dictionary<int, int> ResourceIdToCount = new Dictionary<int, int>();
		public int Resource1;
		public int Resource1Count;
		public int Resource2;
		public int Resource2Count;
		public int Resource3;
		public int Resource3Count;
		public int MaxResource;
		/// <summary>
		/// Zero ids are skipped. For example, Resource1=4, Resource2=0, Resource3=6 gives pairs (4,
		/// Resource1Count) and (6, Resource3Count), and the map sends 4 and 6 to those counts. Two
		/// slots with the same id make the map's Add throw. A non-empty ResourceList skips the
		/// whole block.
		/// </summary>
		public void Arrange() {
			if(ResourceList.Count==0) {
				if(Resource1!=0) {
					ResourceList.Add(new Pair<int, int>(Resource1, Resource1Count));
				}
				if(Resource2!=0) {
					ResourceList.Add(new Pair<int, int>(Resource2, Resource2Count));
				}
				if(Resource3!=0) {
					ResourceList.Add(new Pair<int, int>(Resource3, Resource3Count));
				}
				for(int i=0,l=ResourceList.Count; i<l; i++) {
					ResourceIdToCount.Add(ResourceList[i].d1, ResourceList[i].d2);
				}
			}
		}
	}
}

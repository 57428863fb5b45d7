using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    /// <summary>
    /// Map city table keyed by ID. Rows are stored as loaded, with no derived fields.
    /// </summary>
    public class NPCCityDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<NPCCityData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<NPCCityData> list;
        public List<NPCCityData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, NPCCityData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            // Rebuilt on every load, since Unity serializes only list. A null list or a repeated
            // ID throws.
            dict = new Dictionary<int, NPCCityData>(list.Count);

            foreach (var v in list)
            {
                dict.Add(v.ID, v);
            }
        }
    }

    /// <summary>
    /// Xaxis and Yaxis are kept as raw integers, and no conversion happens here.
    /// </summary>
    [Serializable]
    public class NPCCityData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 属性
        /// </summary>
        public int State;
        /// <summary>
        /// 城币分类
        /// </summary>
        public int CityType;
        /// <summary>
        /// 归属
        /// </summary>
        public int Belong;
        /// <summary>
        /// 位置
        /// </summary>
        public int Location;
        /// <summary>
        /// x坐标
        /// </summary>
        public int Xaxis;
        /// <summary>
        /// y坐标
        /// </summary>
        public int Yaxis;
        /// <summary>
        /// 城主
        /// </summary>
        public int Satrap;
        /// <summary>
        /// 特产
        /// </summary>
        public int SpecialProduct;
        /// <summary>
        /// 特色兵种
        /// </summary>
        public int SpecialSoldier;
    }


}

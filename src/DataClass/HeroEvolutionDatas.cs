/*
 * Loads the hero evolution table as a Unity asset. After deserialization, every row is indexed in
 * dict by its ID, with no per-row conversion. Because dict is keyed by ID alone, the table can
 * hold only one row per ID. A second row with the same ID makes Dictionary.Add throw, even if its
 * Quality or Level differ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class HeroEvolutionDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<HeroEvolutionData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<HeroEvolutionData> list;
        public List<HeroEvolutionData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, HeroEvolutionData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            // dict is replaced, not cleared, on each deserialization, so references to the
            // previous dictionary keep its old entries.
            dict = new Dictionary<int, HeroEvolutionData>(list.Count);

            foreach (var v in list)
            {
                dict.Add(v.ID, v);
            }
        }
    }

    [Serializable]
    public class HeroEvolutionData
    {
        /// <summary>
        /// 武将ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 武将品质
        /// </summary>
        public int Quality;
        /// <summary>
        /// 武将等级
        /// </summary>
        public int Level;
        /// <summary>
        /// 消耗碎片数目
        /// </summary>
        public int ConsumeCount;
        /// <summary>
        /// 消耗钱
        /// </summary>
        public int Money;
        /// <summary>
        /// 概率
        /// </summary>
        public float Ratio;
    }

}

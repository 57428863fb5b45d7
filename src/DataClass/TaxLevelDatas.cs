/*
 * Loads the tax level table as a Unity asset. After deserialization, each row's three text amount
 * columns are parsed into IntRange values before the row is indexed in dict by Level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GOLib.ExtendType;

namespace SLGSanGuo.DataClass
{
    public class TaxLevelDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<TaxLevelData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<TaxLevelData> list;
        public List<TaxLevelData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, TaxLevelData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, TaxLevelData>(list.Count);

            foreach (var v in list)
            {
                v.Arrange();
                // Rows are keyed by Level, so a repeated level makes Add throw, after Arrange has
                // already run for that row.
                dict.Add(v.Level, v);
            }
        }
    }

    [Serializable]
    public class TaxLevelData
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int Level;

        /// <summary>
        /// 征收粮食数
        /// </summary>
        public string WheatCount;

        /// <summary>
        /// 征收金币数
        /// </summary>
        public string GoldCount;

        /// <summary>
        /// 征收钻石数
        /// </summary>
        public string DiamondCount;

        /// <summary>
        /// 征收粮食数范围
        /// </summary>
        public IntRange WheatCountRange;

        /// <summary>
        /// 征收金币数范围
        /// </summary>
        public IntRange GoldCountRange;

        /// <summary>
        /// 征收钻石数范围
        /// </summary>
        public IntRange DiamondCountRange;

        /// <summary>
        /// 把征收数量字符串解析成相应的范围
        /// </summary>
        public void Arrange()
        {
            // All three ranges are parsed again on every call, with no guard, replacing earlier
            // values. Each parse goes through IntRange.Parse, so its handling of empty or
            // malformed text decides what a row with a blank column gets.
            WheatCountRange = IntRange.Parse(WheatCount);
            GoldCountRange = IntRange.Parse(GoldCount);
            DiamondCountRange = IntRange.Parse(DiamondCount);

        }
    }
}

/*
 * Loads the hero upgrade table as a Unity asset and indexes each row in dict by its Level rather
 * than by an ID, so lookups take a level number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class HeroUpgradeDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<HeroUpgradeData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<HeroUpgradeData> list;
        public List<HeroUpgradeData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, HeroUpgradeData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, HeroUpgradeData>(list.Count);

            foreach (var v in list)
            {
                // Level is the key, so each level may appear only once. A repeated level makes Add
                // throw and leaves dict holding only the rows before it.
                dict.Add(v.Level, v);
            }
        }
    }

    [Serializable]
    public class HeroUpgradeData
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int Level;
        /// <summary>
        /// 升级经验
        /// </summary>
        public int ConsumeResource;
        /// <summary>
        /// 分配点数
        /// </summary>
        public int ConsumeResourceCount;
    }
}

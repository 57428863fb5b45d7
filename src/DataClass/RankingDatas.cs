using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    /// <summary>
    /// Ranking reward table keyed by ID. Rows go into dict as stored, with no derived fields.
    /// </summary>
    public class RankingDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<RankingData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<RankingData> list;
        public List<RankingData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, RankingData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            // dict is rebuilt from list on each load. list must not be null, and IDs must be
            // unique or Add throws.
            dict = new Dictionary<int, RankingData>(list.Count);

            foreach (var v in list)
            {
                dict.Add(v.ID, v);
            }
        }
    }

    /// <summary>
    /// Reward slots stay as separate columns here. Nothing packs them into a list the way GiftData
    /// does.
    /// </summary>
    [Serializable]
    public class RankingData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 榜单类型
        /// </summary>
        public int RankingType;
        /// <summary>
        /// 排名范围
        /// </summary>
        public int[] Ranking;
        /// <summary>
        /// 奖励类型
        /// </summary>
        public int Reward1Type;
        /// <summary>
        /// 奖励ID
        /// </summary>
        public int Reward1ID;
        /// <summary>
        /// 奖励数量
        /// </summary>
        public int Reward1Num;
        /// <summary>
        /// 奖励类型
        /// </summary>
        public int Reward2Type;
        /// <summary>
        /// 奖励ID
        /// </summary>
        public int Reward2ID;
        /// <summary>
        /// 奖励数量
        /// </summary>
        public int Reward2Num;
        /// <summary>
        /// 奖励类型
        /// </summary>
        public int Reward3Type;
        /// <summary>
        /// 奖励ID
        /// </summary>
        public int Reward3ID;
        /// <summary>
        /// 奖励数量
        /// </summary>
        public int Reward3Num;
    }
}

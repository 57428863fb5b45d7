using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass
{
    /// <summary>
    /// Recharge offer table keyed by ID. Rows are stored with no derived fields.
    /// </summary>
    public class RechargeDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<RechargeData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<RechargeData> list;
        public List<RechargeData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, RechargeData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            // Rebuilt after each load. A null list or a repeated ID throws.
            dict = new Dictionary<int, RechargeData>(list.Count);

            foreach (var v in list)
            {
                dict.Add(v.ID, v);
            }
        }
    }

    /// <summary>
    /// Price stays a string and is not parsed here, while the reward and gift columns are numeric.
    /// </summary>
    [System.Serializable]
    public class RechargeData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 讲述
        /// </summary>
        public string Name;
        /// <summary>
        /// 种类
        /// </summary>
        public int Type;
        /// <summary>
        /// 分类
        /// </summary>
        public int Rule;
        /// <summary>
        /// 价格
        /// </summary>
        public string Price;
        /// <summary>
        /// 数量
        /// </summary>
        public int Number;
        /// <summary>
        /// 限时赠送
        /// </summary>
        public int LimitTimeReward;
        /// <summary>
        /// 长期赠送
        /// </summary>
        public int OverTimeReward;
        /// <summary>
        /// 可获得碎片数
        /// </summary>
        public int Reward;
        /// <summary>
        /// 可获得礼金
        /// </summary>
        public int Rebate;
        /// <summary>
        /// 巧匠礼包获得
        /// </summary>
        public int Gifts;
        /// <summary>
        /// 补充货物图标
        /// </summary>
        public string Image;
        /// <summary>
        /// 每日礼包ID
        /// </summary>
        public int DailyGiftID;
    }
}

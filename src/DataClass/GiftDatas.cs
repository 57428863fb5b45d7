/*
 * Loads the gift table as a Unity asset and turns the five flat groups of reward columns in each
 * row into one list. After Unity deserializes the list, OnAfterDeserialize calls Arrange on every
 * row and then indexes the row by ID in dict. Once loading ends, both the reward list and the
 * lookup are ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GOLib.ExtendType;

namespace SLGSanGuo.DataClass
{
    public class GiftDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<GiftData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<GiftData> list;
        public List<GiftData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, GiftData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, GiftData>(list.Count);

            foreach (var v in list)
            {
                // Arrange runs before the row is added, so any row reached through dict already
                // has RewardList filled. A repeated ID makes Add throw after that row's Arrange
                // has already run.
                v.Arrange();
                dict.Add(v.ID, v);
            }
        }
    }

    /// <summary>
    /// Each reward is stored as three columns: type, ID and amount. RewardList pairs the type with
    /// an (ID, amount) pair.
    /// </summary>
    [Serializable]
    public class GiftData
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
        /// <summary>
        /// 奖励类型
        /// </summary>
        public int Reward4Type;
        /// <summary>
        /// 奖励ID
        /// </summary>
        public int Reward4ID;
        /// <summary>
        /// 奖励数量
        /// </summary>
        public int Reward4Num;
        /// <summary>
        /// 奖励类型
        /// </summary>
        public int Reward5Type;
        /// <summary>
        /// 奖励ID
        /// </summary>
        public int Reward5ID;
        /// <summary>
        /// 奖励数量
        /// </summary>
        public int Reward5Num;

        /// <summary>
        /// 奖励
        /// </summary>
        public List<Pair<int, Pair<int, int>>> RewardList = new List<Pair<int, Pair<int, int>>>();

        /// <summary>
        /// 把各项奖励转换成便于使用的键值对
        /// </summary>
        public void Arrange()
        {
            // This guard stops a second call from appending the same rewards again.
            if (RewardList.Count == 0)
            {
                // Only the type is checked, and a type of 0 leaves its slot out, while the kept
                // slots stay in column order. For example, Reward1Type = 2 and Reward3Type = 5,
                // with the other types 0, give two entries: (2, (Reward1ID, Reward1Num)) and then
                // (5, (Reward3ID, Reward3Num)). A nonzero type with ID 0 is still added.
                if (Reward1Type != 0)
                {
                    RewardList.Add(new Pair<int, Pair<int, int>>(Reward1Type, new Pair<int, int>(Reward1ID, Reward1Num)));
                }

                if (Reward2Type != 0)
                {
                    RewardList.Add(new Pair<int, Pair<int, int>>(Reward2Type, new Pair<int, int>(Reward2ID, Reward2Num)));
                }

                if (Reward3Type != 0)
                {
                    RewardList.Add(new Pair<int, Pair<int, int>>(Reward3Type, new Pair<int, int>(Reward3ID, Reward3Num)));
                }

                if (Reward4Type != 0)
                {
                    RewardList.Add(new Pair<int, Pair<int, int>>(Reward4Type, new Pair<int, int>(Reward4ID, Reward4Num)));
                }

                if (Reward5Type != 0)
                {
                    RewardList.Add(new Pair<int, Pair<int, int>>(Reward5Type, new Pair<int, int>(Reward5ID, Reward5Num)));
                }
            }
        }
    }
}

/*
 * Loads the event table as a Unity asset whose serialized list is the only stored form of the
 * rows. After each deserialization, OnAfterDeserialize rebuilds dict from that list, keyed by ID.
 * The rows are added as they are, with no conversion step first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class EventDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<EventData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<EventData> list;
        public List<EventData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, EventData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, EventData>(list.Count);

            foreach (var v in list)
            {
                // Dictionary.Add throws on a repeated ID, so a second row with the same ID stops
                // the loop there and leaves dict holding only the rows before it.
                dict.Add(v.ID, v);
            }
        }
    }

    [Serializable]
    public class EventData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 事件ID
        /// </summary>
        public int Event;
        /// <summary>
        /// 城池等级要求
        /// </summary>
        public int CityLevel;
        /// <summary>
        /// 权重
        /// </summary>
        public int Weight;
    }
}

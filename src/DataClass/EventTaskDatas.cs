/*
 * Loads the event task table as a Unity asset whose serialized list is the stored form of the
 * rows. After deserialization, OnAfterDeserialize replaces dict with a new dictionary sized to the
 * row count and calls Arrange on every row. Each row carries a level, a task and a weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class EventTaskDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<EventTaskData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<EventTaskData> list;
        public List<EventTaskData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, EventTaskData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, EventTaskData>(list.Count);

            foreach (var v in list)
            {
                v.Arrange();
            }
        }
    }

    [Serializable]
    public class EventTaskData
    {
        public int level;
        public int Task;
        public int Weight;

        public void Arrange()
        {

        }
    }
}

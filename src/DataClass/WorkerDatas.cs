/*
 * Loads the worker table as a Unity asset. After deserialization, each row is indexed in dict by
 * ID, with no per-row conversion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class WorkerDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<WorkerData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<WorkerData> list;
        public List<WorkerData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, WorkerData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, WorkerData>(list.Count);

            foreach (var v in list)
            {
                // dict is sized to list.Count up front and rebuilt from scratch on each load. A
                // repeated ID makes Add throw and leaves dict holding only the rows before it.
                dict.Add(v.ID, v);
            }
        }
    }

    [Serializable]
    public class WorkerData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 食物消耗
        /// </summary>
        public int ConsumeFood;
        /// <summary>
        /// 产量
        /// </summary>
        public int ProduceResource;
        /// <summary>
        /// 资源图片
        /// </summary>
        public string Image;
    }
}

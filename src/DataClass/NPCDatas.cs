/*
 * Loads the NPC table as a Unity asset. After deserialization, each row's Arrange is called and
 * the row is then indexed in dict by ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class NPCDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<NPCData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<NPCData> list;
        public List<NPCData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, NPCData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, NPCData>(list.Count);

            foreach (var v in list)
            {
                v.Arrange();
                // A repeated ID makes Add throw after that row's Arrange has run.
                dict.Add(v.ID, v);
            }
        }
    }

    [Serializable]
    public class NPCData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 资源图片
        /// </summary>
        public string Image;

        /// <summary>
        /// Arrange has an empty body, so calling it leaves the row as it was loaded.
        /// </summary>
        public void Arrange()
        {
            
        }
    }
}

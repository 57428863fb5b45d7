/*
 * Loads the text table as a Unity asset and indexes each entry in dict by its string ID, so
 * display text is looked up by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class TextDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<TextData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<TextData> list;
        public List<TextData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<string, TextData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<string, TextData>(list.Count);

            foreach (var v in list)
            {
                if (dict.ContainsKey(v.ID))
                {
                    // A repeated ID is logged with its key before Add is called. Add then throws,
                    // so the warning names the key that stopped the load.
                    Debug.LogWarning(">>>>>>>>> " + v.ID);
                }
                dict.Add(v.ID, v);
            }


        }
    }

    [Serializable]
    public class TextData
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID;
        /// <summary>
        /// 文本内容
        /// </summary>
        public string text;
    }
}

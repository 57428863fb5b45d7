using UnityEngine;
using System.Collections.Generic;

namespace SLGSanGuo.DataClass
{
    /// <summary>
    /// Tutorial step table keyed by ID. Rows are stored as loaded.
    /// </summary>
    public class TutorialDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<TutorialData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<TutorialData> list;
        public List<TutorialData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, TutorialData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            // Rebuilt after each load because Unity serializes only list. list must not be null,
            // and IDs must be unique or Add throws.
            dict = new Dictionary<int, TutorialData>(list.Count);

            foreach (var v in list)
            {
                dict.Add(v.ID, v);
            }
        }
    }

    /// <summary>
    /// All values are used as stored, and this class derives nothing from them.
    /// </summary>
    [System.Serializable]
    public class TutorialData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 引导动作
        /// </summary>
        public int ActionIndex;
        /// <summary>
        /// 指示图片
        /// </summary>
        public int IndicatorIndex;
        /// <summary>
        /// 对话框垂直偏移
        /// </summary>
        public int DialogOffset;
        /// <summary>
        /// 讲述人
        /// </summary>
        public string Speaker;
        /// <summary>
        /// 场景遮罩
        /// </summary>
        public int ScreenMask;
        /// <summary>
        /// 场景阻挡
        /// </summary>
        public int ScreenBlock;
        /// <summary>
        /// 讲述内容
        /// </summary>
        public int SpeakIndex;
    }
}

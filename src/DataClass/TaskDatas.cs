using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    /// <summary>
    /// Task table keyed by ID.
    /// </summary>
    public class TaskDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<TaskData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<TaskData> list;
        public List<TaskData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, TaskData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, TaskData>(list.Count);

            foreach (var v in list)
            {
                // Arrange runs before Add for each row. A repeated ID throws from Add.
                v.Arrange();
                dict.Add(v.ID, v);

            }
        }
    }

    /// <summary>
    /// All fields are kept as read, and nothing is packed into lists.
    /// </summary>
    [Serializable]
    public class TaskData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 任务类型
        /// </summary>
        public int Type;
        /// <summary>
        /// 前置任务
        /// </summary>
        public int Pretask;
        /// <summary>
        /// 条件种类
        /// </summary>
        public int Condition;
        /// <summary>
        /// 条件值
        /// </summary>
        public int ConditionValue;
        /// <summary>
        /// 发布者分类
        /// </summary>
        public int PublisherType;
        /// <summary>
        /// 发布者值
        /// </summary>
        public int PublisherValue;
        /// <summary>
        /// 目标类型
        /// </summary>
        public int TargetType;
        /// <summary>
        /// 目标ID
        /// </summary>
        public int TargetID;
        /// <summary>
        /// 目标值
        /// </summary>
        public int TargetValue;
        /// <summary>
        /// 任务奖励
        /// </summary>
        public int TaskReward;
        /// <summary>
        /// 单击图标转到功能按钮
        /// </summary>
        public int Jump;

        /// <summary>
        /// Does nothing, but OnAfterDeserialize still calls it for every row before adding the row
        /// to dict.
        /// </summary>
        public void Arrange()
        {

        }
    }
}

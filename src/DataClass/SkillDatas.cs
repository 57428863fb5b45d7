using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    /// <summary>
    /// Skill table keyed by ID. This callback, not the row, parses the restriction strings into
    /// arrays.
    /// </summary>
    public class SkillDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<SkillData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<SkillData> list;
        public List<SkillData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, SkillData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, SkillData>(list.Count);

            foreach (var v in list)
            {
                // Add runs before parsing, so a row whose restriction string fails to parse is
                // already in dict when the exception leaves the callback.
                dict.Add(v.ID, v);

                // Restriction columns are comma-separated IDs, e.g. "1,4" gives {1, 4}. Both arrays
                // are rebuilt on every load. An empty column gives an empty array (no restriction),
                // and a null one fails on Split.
                var soldierIds = v.SoldierRestriction.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                v.SoldierRestrictionArray = new int[soldierIds.Length];
                var soldierIndex = 0;
                foreach (var soldierId in soldierIds)
                {
                    v.SoldierRestrictionArray[soldierIndex] = Convert.ToInt32(soldierId);
                    ++soldierIndex;
                }

                var buildingIds = v.BuildingRestriction.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                v.BuildingRestrictionArray = new int[buildingIds.Length];
                var buildingIndex = 0;
                foreach (var buildingId in buildingIds)
                {
                    v.BuildingRestrictionArray[buildingIndex] = Convert.ToInt32(buildingId);
                    ++buildingIndex;
                }
            }
        }
    }

    [Serializable]
    public class SkillData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 建筑限制
        /// </summary>
        public string BuildingRestriction;
        /// <summary>
        /// 军种限制
        /// </summary>
        public string SoldierRestriction;
        /// <summary>
        /// 触发时机
        /// </summary>
        public int Opportunity;
        /// <summary>
        /// 触发条件
        /// </summary>
        public int Condition;
        /// <summary>
        /// 技能发动概率
        /// </summary>
        public float SuccessRate;
        /// <summary>
        /// 技能目标范围
        /// </summary>
        public int TargetRange1;
        /// <summary>
        /// 技能效果
        /// </summary>
        public int Effect1;
        /// <summary>
        /// 技能的具体值
        /// </summary>
        public int EffectValueDefine1;
        /// <summary>
        /// 技能的具体值
        /// </summary>
        public float EffectValue1;
        /// <summary>
        /// 技能目标范围
        /// </summary>
        public int TargetRange2;
        /// <summary>
        /// 技能效果
        /// </summary>
        public int Effect2;
        /// <summary>
        /// 技能的具体值
        /// </summary>
        public int EffectValueDefine2;
        /// <summary>
        /// 技能的具体值
        /// </summary>
        public float EffectValue2;


        /// <summary>
        /// 建筑限制
        /// </summary>
        public int[] BuildingRestrictionArray;
        /// <summary>
        /// 军种限制
        /// </summary>
        public int[] SoldierRestrictionArray;

        /// <summary>
        /// 技能发动动画
        /// </summary>
        public int VFXId;
    }
}

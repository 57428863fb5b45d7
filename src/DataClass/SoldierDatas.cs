/*
 * Loads the soldier table as a Unity asset. After deserialization, each row's per-star columns
 * become lists indexed by star, and the row is then indexed by ID in dict. Arrange builds
 * AttackList, DefenceList, HPList, MaxLevelList, SkillList and ImageList with one entry for each
 * star index 0, 1 and 2, so code can read a value by star instead of choosing a column.
 * ResourceList works differently: it holds only the nonzero resource columns and can be shorter
 * than three.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class SoldierDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<SoldierData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<SoldierData> list;
        public List<SoldierData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, SoldierData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, SoldierData>(list.Count);

            foreach (var v in list)
            {
                // Arrange runs before Add, so rows found in dict already have every list filled.
                v.Arrange();
                dict.Add(v.ID, v);
            }
        }
    }

    [Serializable]
    public class SoldierData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 解锁类型
        /// </summary>
        public int UnlockType;
        /// <summary>
        /// 兵种类型
        /// </summary>
        public int ArmyType;
        /// <summary>
        /// 兵种特性
        /// </summary>
        public int Feature;
        /// <summary>
        /// 食物消耗
        /// </summary>
        public int ConsumeFood;
        /// <summary>
        /// 消耗资源
        /// </summary>
        public int Resource1;
        /// <summary>
        /// 消耗资源
        /// </summary>
        public int Resource2;
        /// <summary>
        /// 消耗资源
        /// </summary>
        public int Resource3;
        /// <summary>
        /// 1星武力
        /// </summary>
        public int Attack;
        /// <summary>
        /// 1星防御
        /// </summary>
        public int Defense;
        /// <summary>
        /// 1星生命
        /// </summary>
        public int HP;
        /// <summary>
        /// 2星武力
        /// </summary>
        public int Attack_1;
        /// <summary>
        /// 2星防御
        /// </summary>
        public int Defense_1;
        /// <summary>
        /// 2星生命
        /// </summary>
        public int HP_1;
        /// <summary>
        /// 3星武力
        /// </summary>
        public int Attack_2;
        /// <summary>
        /// 3星防御
        /// </summary>
        public int Defense_2;
        /// <summary>
        /// 3星生命
        /// </summary>
        public int HP_2;
        /// <summary>
        /// 移动配速
        /// </summary>
        public int Speed;
        /// <summary>
        /// 最大等级
        /// </summary>
        public int MaxLevel;
        /// <summary>
        /// 最大等级
        /// </summary>
        public int MaxLevel_1;
        /// <summary>
        /// 最大等级
        /// </summary>
        public int MaxLevel_2;
        /// <summary>
        /// 兵种技能
        /// </summary>
        public int SoldierSkill_1;
        /// <summary>
        /// 兵种技能
        /// </summary>
        public int SoldierSkill_2;
        /// <summary>
        /// 资源图片
        /// </summary>
        public string Image;
        /// <summary>
        /// 1星资源图片
        /// </summary>
        public string Image_1;
        /// <summary>
        /// 2星资源图片
        /// </summary>
        public string Image_2;

        /// <summary>
        /// Holds only the nonzero Resource columns, in column order, so its indices do not line up
        /// with stars.
        /// </summary>
        public List<int> ResourceList = new List<int>(3);
        public List<int> AttackList = new List<int>(3);
        public List<int> DefenceList = new List<int>(3);
        public List<int> HPList = new List<int>(3);
        public List<int> MaxLevelList = new List<int>(3);
        public List<int> SkillList = new List<int>(3);
        public List<string> ImageList = new List<string>(3);

        public void Arrange()
        {
            // Each list has its own guard, so a list that already has entries is left alone while
            // empty ones are still filled. This also keeps repeated calls from appending again.
            if (ResourceList.Count == 0)
            {
                // Zero resources are dropped. For example, Resource1 = 0, Resource2 = 4 and
                // Resource3 = 6 give {4, 6}, so ResourceList[0] is 4.
                if (Resource1 != 0)
                {
                    ResourceList.Add(Resource1);
                }

                if(Resource2 != 0)
                {
                    ResourceList.Add(Resource2);
                }

                if(Resource3 != 0)
                {
                    ResourceList.Add(Resource3);
                }
            }

            // When empty, each star list gets all three values, zeros included. Indices 0, 1 and 2
            // hold the base, _1 and _2 columns, which the field comments call 1-star, 2-star and
            // 3-star.
            if (AttackList.Count == 0)
            {
                AttackList.Add(Attack);
                AttackList.Add(Attack_1);
                AttackList.Add(Attack_2);
            }

            if (DefenceList.Count == 0)
            {
                DefenceList.Add(Defense);
                DefenceList.Add(Defense_1);
                DefenceList.Add(Defense_2);
            }

            if (HPList.Count == 0)
            {
                HPList.Add(HP);
                HPList.Add(HP_1);
                HPList.Add(HP_2);
            }

            if (MaxLevelList.Count == 0)
            {
                MaxLevelList.Add(MaxLevel);
                MaxLevelList.Add(MaxLevel_1);
                MaxLevelList.Add(MaxLevel_2);
            }

            if (SkillList.Count == 0)
            {
                // Slot 0 is filled with 0 so that SoldierSkill_1 lands at index 1 and
                // SoldierSkill_2 at index 2, matching the star index of the other lists. Index 0
                // therefore holds no skill ID.
                SkillList.Add(0);
                SkillList.Add(SoldierSkill_1);
                SkillList.Add(SoldierSkill_2);
            }

            if (ImageList.Count == 0)
            {
                // Image strings are added as they are, even when null or empty, so a call on an
                // empty ImageList always leaves exactly three entries.
                ImageList.Add(Image);
                ImageList.Add(Image_1);
                ImageList.Add(Image_2);
            }
        }
    }
}

/*
 * Loads the hero table as a Unity asset. After deserialization, each hero's per-tier skill columns
 * are grouped into lookup lists before the hero is indexed by ID in dict. Arrange fills two
 * parallel dictionaries keyed by tiers 0, 1 and 2. SkillList holds the nonzero skill IDs of a tier
 * in column order, and LogicSkillList holds, at the same positions, the column slot each ID came
 * from. Code reading one list must use the same index in the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGSanGuo.DataClass
{
    public class HeroDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<HeroData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<HeroData> list;
        public List<HeroData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, HeroData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, HeroData>(list.Count);

            foreach (var v in list)
            {
                v.Arrange();
                // Arrange runs first, so heroes found in dict already have both skill dictionaries
                // built. A repeated ID makes Add throw.
                dict.Add(v.ID, v);
            }
        }
    }

    /// <summary>
    /// Skill columns are named Skill_tier_slot. Arrange reads tiers 0 to 2 with four slots each,
    /// and a value of 0 marks an empty slot.
    /// </summary>
    [Serializable]
    public class HeroData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 类型
        /// </summary>
        public int Type;
        /// <summary>
        /// 籍贯
        /// </summary>
        public int Homeplace;
        /// <summary>
        /// 遭遇
        /// </summary>
        public int EncounterWeight;
        /// <summary>
        /// 品质
        /// </summary>
        public int Quality;
        /// <summary>
        /// 统率
        /// </summary>
        public int Leadership;
        /// <summary>
        /// 武力
        /// </summary>
        public int Force;
        /// <summary>
        /// 智力
        /// </summary>
        public int Wisdom;
        /// <summary>
        /// 技能Id1
        /// </summary>
        public int Skill1;
        /// <summary>
        /// 技能Id2
        /// </summary>
        public int Skill2;
        /// <summary>
        /// 技能Id3
        /// </summary>
        public int Skill3;
        /// <summary>
        /// 初始技能1
        /// </summary>
        public int Skill_0_1;
        /// <summary>
        /// 初始技能2
        /// </summary>
        public int Skill_0_2;
        /// <summary>
        /// 初始技能3
        /// </summary>
        public int Skill_0_3;
        /// <summary>
        /// 初始技能4
        /// </summary>
        public int Skill_0_4;
        /// <summary>
        /// 1级技能1
        /// </summary>
        public int Skill_1_1;
        /// <summary>
        /// 1级技能2
        /// </summary>
        public int Skill_1_2;
        /// <summary>
        /// 1级技能3
        /// </summary>
        public int Skill_1_3;
        /// <summary>
        /// 1级技能4
        /// </summary>
        public int Skill_1_4;
        /// <summary>
        /// 2级技能1
        /// </summary>
        public int Skill_2_1;
        /// <summary>
        /// 2级技能2
        /// </summary>
        public int Skill_2_2;
        /// <summary>
        /// 2级技能3
        /// </summary>
        public int Skill_2_3;
        /// <summary>
        /// 2级技能4
        /// </summary>
        public int Skill_2_4;
        /// <summary>
        /// 3级技能1
        /// </summary>
        public int Skill_3_1;
        /// <summary>
        /// 3级技能2
        /// </summary>
        public int Skill_3_2;
        /// <summary>
        /// 3级技能3
        /// </summary>
        public int Skill_3_3;
        /// <summary>
        /// 图片Id
        /// </summary>
        public string Image;
        /// <summary>
        /// 国籍
        /// </summary>
        public int Nation;

        /// <summary>
        /// Maps a tier number to the skill IDs of that tier, with empty slots left out. Each tier
        /// has four columns, so a list holds at most four IDs.
        /// </summary>
        public Dictionary<int, List<int>> SkillList = new Dictionary<int, List<int>>(4);
        /// <summary>
        /// Maps a tier number to the column slot (0 to 3) of each entry at the same position in
        /// SkillList for that tier. Arrange adds to both lists together, so they have the same
        /// length per tier.
        /// </summary>
        public Dictionary<int, List<int>> LogicSkillList = new Dictionary<int, List<int>>(4);

        public void Arrange()
        {
            // This guard makes Arrange build both dictionaries only once. Without it, a second
            // call would throw on Add, because the tier keys 0, 1 and 2 would already exist.
            if (SkillList.Count == 0)
            {
                // In each tier, index counts column slots, including empty ones, so a gap keeps
                // later skills at their column position. For example, Skill_0_1 = 0 and Skill_0_2
                // = 7 give SkillList[0] = {7} and LogicSkillList[0] = {1}.
                int index = 0;
                // Every tier key is added even when all four of its columns are 0. So SkillList[t]
                // and LogicSkillList[t] exist for t = 0, 1 and 2, and they may be empty lists
                // rather than missing.
                SkillList.Add(0, new List<int>(4));
                LogicSkillList.Add(0, new List<int>(4));
                if (Skill_0_1 != 0)
                {
                    SkillList[0].Add(Skill_0_1);
                    LogicSkillList[0].Add(index);
                }
                ++index;
                if (Skill_0_2 != 0)
                {
                    SkillList[0].Add(Skill_0_2);
                    LogicSkillList[0].Add(index);
                }
                ++index;
                if (Skill_0_3 != 0)
                {
                    SkillList[0].Add(Skill_0_3);
                    LogicSkillList[0].Add(index);
                }
                ++index;
                if (Skill_0_4 != 0)
                {
                    SkillList[0].Add(Skill_0_4);
                    LogicSkillList[0].Add(index);
                }
                ++index;

                // index restarts for each tier, so slot numbers are positions within the tier. For
                // example, Skill_1_3 = 12 alone gives SkillList[1] = {12} and LogicSkillList[1] =
                // {2}.
                index = 0;
                SkillList.Add(1, new List<int>(4));
                LogicSkillList.Add(1, new List<int>(4));
                if (Skill_1_1 != 0)
                {
                    SkillList[1].Add(Skill_1_1);
                    LogicSkillList[1].Add(index);
                }
                ++index;
                if (Skill_1_2 != 0)
                {
                    SkillList[1].Add(Skill_1_2);
                    LogicSkillList[1].Add(index);
                }
                ++index;
                if (Skill_1_3 != 0)
                {
                    SkillList[1].Add(Skill_1_3);
                    LogicSkillList[1].Add(index);
                }
                ++index;
                if (Skill_1_4 != 0)
                {
                    SkillList[1].Add(Skill_1_4);
                    LogicSkillList[1].Add(index);
                }

                // Tier 2 follows the same rule. For example, Skill_2_1 = 4 and Skill_2_4 = 9 give
                // SkillList[2] = {4, 9} and LogicSkillList[2] = {0, 3}.
                index = 0;
                SkillList.Add(2, new List<int>(4));
                LogicSkillList.Add(2, new List<int>(4));
                if (Skill_2_1 != 0)
                {
                    SkillList[2].Add(Skill_2_1);
                    LogicSkillList[2].Add(index);
                }
                ++index;
                if (Skill_2_2 != 0)
                {
                    SkillList[2].Add(Skill_2_2);
                    LogicSkillList[2].Add(index);
                }
                ++index;
                if (Skill_2_3 != 0)
                {
                    SkillList[2].Add(Skill_2_3);
                    LogicSkillList[2].Add(index);
                }
                ++index;
                if (Skill_2_4 != 0)
                {
                    SkillList[2].Add(Skill_2_4);
                    LogicSkillList[2].Add(index);
                }
            }
        }
    }
}

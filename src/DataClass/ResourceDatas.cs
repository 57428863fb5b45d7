/*
 * Loads the resource table as a Unity asset. After deserialization, each row's flat columns are
 * converted into ready-to-use forms before the row is indexed by ID in dict. Arrange gathers the
 * two cost columns into ConsumeResourceList and parses the PickupNum text into PickupNumRange
 * through IntRange.Parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GOLib.ExtendType;

namespace SLGSanGuo.DataClass
{
    public class ResourceDatas : ScriptableObject, ISerializationCallbackReceiver, IDatas<ResourceData>
    {
        /// <summary>
        /// 为了序列化字典而建造的表
        /// </summary>
        public List<ResourceData> list;
        public List<ResourceData> List
        {
            get { return list; }
            set { list = value; }
        }
        /// <summary>
        /// 名字映射表
        /// </summary>
        public Dictionary<int, ResourceData> dict;

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            dict = new Dictionary<int, ResourceData>(list.Count);

            foreach (var v in list)
            {
                // Arrange is called before Add, so a row reached through dict already has its cost
                // list and pickup range set.
                v.Arrange();
                dict.Add(v.ID, v);
            }
        }
    }

    [Serializable]
    public class ResourceData
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 资源物类型，资源ID
        /// </summary>
        public int ResourceType;
        /// <summary>
        /// 星级
        /// </summary>
        public int ResourceRank;
        /// <summary>
        /// 品质
        /// </summary>
        public int Quality;
        /// <summary>
        /// 消耗资源
        /// </summary>
        public int ConsumeResource1;
        /// <summary>
        /// 消耗资源必须要有的数量
        /// </summary>
        public int ConsumeResourceCount1;
        /// <summary>
        /// 消耗资源
        /// </summary>
        public int ConsumeResource2;
        /// <summary>
        /// 消耗资源必须要有的数量
        /// </summary>
        public int ConsumeResourceCount2;
        /// <summary>
        /// 城池等级要求
        /// </summary>
        public int CityLevel;
        /// <summary>
        /// 拾取数量上下限
        /// </summary>
        public string PickupNum;
        /// <summary>
        /// 拾取权重
        /// </summary>
        public int PickupWeight;
        /// <summary>
        /// 对应仓库的顺序从0开始
        /// </summary>
        public int StoreHouseIndex;
        /// <summary>
        /// 资源图片
        /// </summary>
        public string Image;

        /// <summary>
        /// 收益数范围
        /// </summary>
        public IntRange PickupNumRange;

        /// <summary>
        /// 消耗的资源
        /// </summary>
        public List<Pair<int, int>> ConsumeResourceList = new List<Pair<int, int>>(2);

        /// <summary>
        /// 把ConsumeResource转换成便于使用的键值对，并解析拾取数量范围
        /// </summary>
        public void Arrange()
        {
            // This guard stops a second call from appending the costs again. The kept costs stay
            // in column order, and a resource of 0 leaves its slot out. For example,
            // ConsumeResource1 = 0 and ConsumeResource2 = 3 with ConsumeResourceCount2 = 50 give
            // one entry, (3, 50).
            if (ConsumeResourceList.Count == 0)
            {
                if (ConsumeResource1 != 0)
                {
                    ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource1, ConsumeResourceCount1));
                }

                if (ConsumeResource2 != 0)
                {
                    ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource2, ConsumeResourceCount2));
                }
            }

            // Unlike the cost list, the range is outside the guard, so it is parsed again on every
            // call. Whatever IntRange.Parse does with an empty or malformed PickupNum applies to
            // every row.
            PickupNumRange = IntRange.Parse(PickupNum);
        }
    }
}

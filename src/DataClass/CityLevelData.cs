using UnityEngine;
using System;
using System.Collections.Generic;
using GOLib.ExtendType;

namespace SLGSanGuo.DataClass
{
    /// <summary>
    /// 城市等级数据
    /// </summary>
    [Serializable]
    public class CityLevelData
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int Level;

        /// <summary>
        /// 分类
        /// </summary>
        public int Class;

        /// <summary>
        /// 前置建筑1
        /// </summary>
        public int NeedBuilding1;

        /// <summary>
        /// 前置建筑1等级
        /// </summary>
        public int NeedBuildingLevel1;

        /// <summary>
        /// 前置建筑2
        /// </summary>
        public int NeedBuilding2;

        /// <summary>
        /// 前置建筑2等级
        /// </summary>
        public int NeedBuildingLevel2;

        /// <summary>
        /// 前置建筑3
        /// </summary>
        public int NeedBuilding3;

        /// <summary>
        /// 前置建筑3等级
        /// </summary>
        public int NeedBuildingLevel3;

        /// <summary>
        /// 解锁的资源种类
        /// </summary>
        public string UnlockResource;

        /// <summary>
        /// 解锁的军队种类
        /// </summary>
        public string UnlockSoldier;

        /// <summary>
        /// 解锁的建筑
        /// </summary>
        public string UnlockBuilding;

        /// <summary>
        /// 最大分城数量
        /// </summary>
        public int SubcityLimit;

        /// <summary>
        /// 最大上阵武将
        /// </summary>
        public int DeployLimit;
        
        /// <summary>
        /// 最大兵力
        /// </summary>
        public int SoldierLimit;

        /// <summary>
        /// 需要的建筑
        /// </summary>
        public List<Pair<int, int>> NeedBuildingList = new List<Pair<int, int>>(3);

        /// <summary>
        /// 解锁的资源种类
        /// </summary>
        public int[] UnlockResourceArray;

        /// <summary>
        /// 解锁的军队种类
        /// </summary>
        public int[] UnlockSoldierArray;

        /// <summary>
        /// 解锁的建筑种类
        /// </summary>
        public int[] UnlockBuildingArray;

        /// <summary>
        /// 把前置建筑转换成便于使用的键值对，并把解锁字符串转换成相应的数组
        /// </summary>
        public void Arrange()
        {
            // The guard keeps a second call from appending the same prerequisites again. The
            // unlock parsing below sits inside it, so parsing runs only while the list is empty,
            // and a level with no prerequisite buildings reparses on every call.
            if (NeedBuildingList.Count == 0)
            {
                // A building ID of 0 marks an unused slot. Filled slots keep column order, so
                // filling slots 1 and 3 gives a two-entry list.
                if (NeedBuilding1 != 0)
                {
                    NeedBuildingList.Add(new Pair<int, int>(NeedBuilding1, NeedBuildingLevel1));
                }

                if (NeedBuilding2 != 0)
                {
                    NeedBuildingList.Add(new Pair<int, int>(NeedBuilding2, NeedBuildingLevel2));
                }

                if (NeedBuilding3 != 0)
                {
                    NeedBuildingList.Add(new Pair<int, int>(NeedBuilding3, NeedBuildingLevel3));
                }
                // Each unlock column is a comma-separated ID list, e.g. "3,5,8" gives {3, 5, 8}.
                // Empty pieces are dropped, so an empty column gives an empty array; a null column
                // fails on Split.
                var resourceIds = UnlockResource.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                UnlockResourceArray = new int[resourceIds.Length];
                var resourceIndex = 0;
                foreach (var v in resourceIds)
                {
                    UnlockResourceArray[resourceIndex] = Convert.ToInt32(v);
                    ++resourceIndex;
                }

                var soldierIds = UnlockSoldier.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                UnlockSoldierArray = new int[soldierIds.Length];
                var soldierIndex = 0;
                foreach (var v in soldierIds)
                {
                    UnlockSoldierArray[soldierIndex] = Convert.ToInt32(v);
                    ++soldierIndex;
                }

                var buildingIds = UnlockBuilding.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                UnlockBuildingArray = new int[buildingIds.Length];
                var buildingIndex = 0;
                foreach (var v in buildingIds)
                {
                    UnlockBuildingArray[buildingIndex] = Convert.ToInt32(v);
                    ++buildingIndex;
                }
            }
        }
    }
}

/*
 * A soldier storage whose PopulationCount setter writes through to the soldier record, while reads
 * keep the base cap at MaxSoldierCount.
 */
using UnityEngine;
using SLGSanGuo.Data;

public class TempSoldierStorage : BaseSoldierStorage
{
    public TempSoldierStorage(SLGSanGuo.Data.Soldier pSoldier)
        : base(pSoldier)
    {

    }
    public override int PopulationCount
    {
        get
        {
            return base.PopulationCount;
        }
        set
        {
            mSoldier.PopulationCount = value;
        }
    }

}

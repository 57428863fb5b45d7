/*
 * A soldier storage that reuses all of BaseSoldierStorage and changes two things: heroes placed in
 * it get the AttackCityPrepared state, and it reports the attackCityPreparedSoldier storage type.
 */
using UnityEngine;
using SLGSanGuo.Data;

public class AttackCityPreparedSoldierStorage : BaseSoldierStorage
{

    public AttackCityPreparedSoldierStorage(SLGSanGuo.Data.Soldier pSoldier)
        : base(pSoldier)
    {
    }

    public override HeroState HeroStateInThisStorage
    {
        get
        {
            return HeroState.AttackCityPrepared;
        }
    }

    public override HeroStorageType HeroStorageType
    {
        get
        {
            return HeroStorageType.attackCityPreparedSoldier;
        }
    }
}

/*
 * A soldier storage that keeps every base behavior and restates the base defaults: heroes placed
 * here become InArmy and the storage type is invadeSoldier.
 */
using UnityEngine;
using SLGSanGuo.Data;

public class InvadeSoldierStorage : BaseSoldierStorage
{
    public InvadeSoldierStorage(SLGSanGuo.Data.Soldier pSoldier)
        : base(pSoldier)
    {

    }
    public override HeroState HeroStateInThisStorage
    {
        get
        {
            return HeroState.InArmy;
        }
    }

    public override HeroStorageType HeroStorageType
    {
        get
        {
            return HeroStorageType.invadeSoldier;
        }
    }
}

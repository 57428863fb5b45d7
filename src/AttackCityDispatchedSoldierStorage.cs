/*
 * Defines a standalone class whose constructor takes a soldier record and keeps no state from it.
 */
using UnityEngine;

public class AttackCityDispatchedSoldierStorage {
    public AttackCityDispatchedSoldierStorage(SLGSanGuo.Data.Soldier pSoldier)
    {
        
    }
}

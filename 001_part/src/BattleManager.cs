using UnityEngine;

public class BattleManager
{
	// Whether the player is the attacker in the battle shown next.
	public static bool iAmAttacker;
}

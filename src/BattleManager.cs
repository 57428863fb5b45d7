// Stand-in for the battle scene's manager (a renderer, not rebuilt): only what BattleUI shows.
using UnityEngine;

public class BattleManager
{
	// Whether the player is the attacker in the battle shown next.
	public static bool iAmAttacker;
}

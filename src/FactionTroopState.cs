/// <summary>
/// The player's troop in the faction battle as the server numbers it; 0 means not joined.
/// </summary>
public enum FactionTroopState
{
	None = 0,
	NoJoinTroop = 1,
	AtSite = 2,
	Moving = 3,
	PK = 4,
	TroopDead = 5,
	DoNotJoinBattle = 6,
}

/// <summary>
/// Sides of the faction battle as the server numbers them; 0 is a neutral site or a player who has
/// not joined a side yet.
/// </summary>
public enum FactionID
{
	None = 0,
	NoFaction = 0,
	Faction1 = 1,
	Faction2 = 2,
}

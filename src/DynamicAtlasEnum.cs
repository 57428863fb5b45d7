/// <summary>
/// Lists nine named values, Login through Faction, numbered 0 to 8 by default.
/// </summary>
public enum DynamicAtlasEnum
{
	Login,
	Activity,
	Building,
	LessUsed,
	Family,
	WorldMap,
	City,
	AttackCity,
	Faction,
}

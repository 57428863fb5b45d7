/// <summary>
/// Ids of ResourceDatas rows. A soldier stands as resource 70000 + its SoldierId, a hero soul as
/// 80000 + its HeroId, a prop as its PropDatas id.
/// </summary>
public enum ResourceId
{
	Diamond = 1,
	FactionBattleMedal = 2,
	ActionPoint = 3,
	Civilian = 4,
}

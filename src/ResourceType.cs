/// <summary>
/// ResourceData.ResourceType: what a resource row stands for.
/// </summary>
public enum ResourceType
{
	Normal = 101,
	Soldier = 102,
	Prop = 103,
	HeroSoul = 104,
}

/// <summary>
/// Three hero states, Free, InArmy and AttackCityPrepared, numbered 0 to 2; Hero.State holds one of
/// them.
/// </summary>
public enum HeroState
{
	Free,
	InArmy,
	AttackCityPrepared,
}

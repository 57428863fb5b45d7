/// <summary>
/// Two kinds of battle, Invade and PreAttackCity, numbered 0 and 1.
/// </summary>
public enum BattleType
{
	Invade,
	PreAttackCity,
}

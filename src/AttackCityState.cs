/// <summary>
/// None is 0 and DeclareAndSendArmy is 1; AttackCityUI casts the summary's state number to it.
/// </summary>
public enum AttackCityState
{
	None,
	DeclareAndSendArmy,
}

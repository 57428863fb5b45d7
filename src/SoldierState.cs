/// <summary>
/// Where soldiers are counted: at home, in the invading army or prepared for an attack on a city.
/// GameSystem.ConstructSoldierList and CalculateArmyFightingForce take it as an int.
/// </summary>
public enum SoldierState
{
	Free = 0,
	Invade = 1,
	AttackCity = 2,
}

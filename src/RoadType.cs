/// <summary>
/// Road shapes as FactionBattleMap.GetRoadType numbers them from the open sides.
/// </summary>
public enum RoadType
{
	HorizontalStraight = 1,
	VerticalStraight = 2,
	RightOutCorner = 3,
	LeftOutCorne = 4,
	LeftInnerCorner = 5,
	RightInnerCorner = 6,
	T_Up = 7,
	T_Right = 8,
	T_Left = 9,
	T_Down = 10,
	Cross = 11,
}

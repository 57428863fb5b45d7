/// <summary>
/// River shapes, numbered as FactionBattleMap.GetRoadType numbers the shape of the open sides.
/// </summary>
public enum RiverType
{
	Straight_Horizontal = 1,
	Straight_Vertical = 2,
	CornerOut_Right = 3,
	CornerOut_Left = 4,
	CornerInner_Left = 5,
	CornerInner_Right = 6,
	T_River_3Direction_up = 7,
	T_River_3Direction_right = 8,
	T_River_3Direction_left = 9,
	T_River_3Direction_bottom = 10,
	Cross_River_4Direction = 11,
}

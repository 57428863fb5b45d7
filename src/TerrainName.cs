/// <summary>
/// Sprite names of the faction map's terrain, in the faction atlas.
/// </summary>
public class TerrainName
{
	/// <summary>
	/// Each value equals its constant's name and must match a sprite name in the faction atlas
	/// exactly, or the sprite is not found.
	/// </summary>
	public const string farm = "farm";
	/// <summary>
	/// Pairs such as farm and farm2 are separate sprites; nothing here picks between them.
	/// </summary>
	public const string farm2 = "farm2";
	public const string smallCity = "smallCity";
	public const string middleCity = "middleCity";
	public const string bigCity = "bigCity";
	public const string granaryCity = "granaryCity";
	public const string reliveCity = "reliveCity";
	/// <summary>
	/// Straight roads have a sprite per direction, while corners, T roads and crossings have one
	/// sprite each plus a 2 variant, fewer than the four corner and four T values of RoadType.
	/// </summary>
	public const string horizontal_straight_Road = "horizontal_straight_Road";
	public const string horizontal_straight_Road2 = "horizontal_straight_Road2";
	public const string vertical_straight_Road = "vertical_straight_Road";
	public const string vertical_straight_Road2 = "vertical_straight_Road2";
	public const string cornerRoad = "cornerRoad";
	public const string cornerRoad2 = "cornerRoad2";
	public const string T_Road = "T_Road";
	public const string T_Road2 = "T_Road2";
	public const string crossRoad = "crossRoad";
	public const string crossRoad2 = "crossRoad2";
	/// <summary>
	/// Ferry crossings come only horizontal and vertical, with no 2 variant.
	/// </summary>
	public const string horizontalFerryCrossing = "horizontalFerryCrossing";
	public const string verticalFerryCrossing = "verticalFerryCrossing";
	/// <summary>
	/// Rivers have a sprite for each straight direction and each right or left, out or inner
	/// corner, matching RiverType values 1 to 6, but one T_River for values 7 to 10 and one
	/// crossRiver for value 11.
	/// </summary>
	public const string horizontal_straight_River = "horizontal_straight_River";
	public const string vertical_straight_River = "vertical_straight_River";
	public const string right_out_CornerRiver = "right_out_CornerRiver";
	public const string left_out_CornerRiver = "left_out_CornerRiver";
	public const string right_inner_CornerRiver = "right_inner_CornerRiver";
	public const string left_inner_CornerRiver = "left_inner_CornerRiver";
	public const string T_River = "T_River";
	public const string crossRiver = "crossRiver";
}

/// <summary>
/// Terrain ids of FactionTerrainDatas, as the faction map table holds them; a map value of 0 is
/// drawn as the ground, Farm (1006).
/// </summary>
public enum FactionTerrainID
{
	SmallCity = 1001,
	MiddleCity = 1002,
	BigCity = 1003,
	GranaryCity = 1004,
	ReliveCity = 1005,
	Farm = 1006,
	Road = 1007,
	BlockRoad = 1008,
	Lake = 1009,
	FerryCrossing = 1010,
}

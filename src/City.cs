/// <summary>
/// The player's main city: its level and the sub cities (vassals) it holds, up to the level's
/// limit in CityLevelDatas.
/// </summary>
public class City
{
	public System.Action Event_SubCityCountChanged;
	public System.Action Event_LevelChanged;

	private static City instance;
	private static int level = 1;
	private static int subCityCount;

	public static City Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new City();
			}
			return instance;
		}
	}

	public static int Level
	{
		get { return level; }
	}

	public static int SubCityCount
	{
		get { return subCityCount; }
	}

	public static int SubCityLimit
	{
		get { return DataManager.GetCityLevelData(level).SubcityLimit; }
	}
}

using SLGSanGuo.DataClass;

/// <summary>
/// A building of BuildingDatas at the level the player has built it to (0: not built).
/// </summary>
public class Building
{
	public BuildingData BuildingData;
	private int mLevel;

	public Building(BuildingData data)
	{
		BuildingData = data;
	}

	public BuildingId Id
	{
		get { return (BuildingId)BuildingData.ID; }
	}

	public int Level
	{
		get { return mLevel; }
		set
		{
			mLevel = value;
			if (GameSystem.Instance.Event_TotalOwnedBuildingLevelChanged != null)
			{
				GameSystem.Instance.Event_TotalOwnedBuildingLevelChanged();
			}
		}
	}

	public string NameText
	{
		get { return TextManager.GetText("building_name_" + BuildingData.ID); }
	}
}

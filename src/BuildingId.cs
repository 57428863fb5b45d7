/// <summary>
/// Ids of BuildingDatas rows.
/// </summary>
public enum BuildingId
{
}

/// <summary>
/// Ids of SoldierDatas rows.
/// </summary>
public enum SoldierId
{
}

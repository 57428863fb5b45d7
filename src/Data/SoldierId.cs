namespace SLGSanGuo.Data
{
	/// <summary>
	/// Ids of SoldierDatas rows, as the soldier records of this namespace hold them.
	/// </summary>
	public enum SoldierId
	{
	}
}

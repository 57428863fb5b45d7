/// <summary>
/// Ids of WorkerDatas rows.
/// </summary>
public enum WorkerId
{
	Civilian = 1,
}

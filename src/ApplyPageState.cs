/// <summary>
/// Three page states, MyTeam, Applys and MyPKLogs, valued 0 to 2 by order.
/// </summary>
public enum ApplyPageState
{
	MyTeam,
	Applys,
	MyPKLogs,
}

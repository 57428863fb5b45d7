/// <summary>
/// joinResult of a team apply: joined at once (free join) or the application waits for the leader.
/// </summary>
public enum FactionTeamJoinResult
{
	InTeam = 1,
	Applied = 2,
}

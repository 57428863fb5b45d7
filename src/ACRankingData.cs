/// <summary>
/// One row of a kill ranking; koUid is the team of the player's own row.
/// </summary>
public class ACRankingData
{
	public int ranking;
	public string playerName;
	public int playerIcon;
	public int teamid;
	public int nkill;
	public int koUid;
}

/// <summary>
/// The player's own place in a ranking and whether its reward was taken.
/// </summary>
public class SelfRankData
{
	public int rank;
	public bool rewardIsRecv;
}

/// <summary>
/// Plain data for one faction: its id, total power, player count and current buff.
/// </summary>
public class Faction
{
    public FactionID id;

    public int powerTotal;
    public int playerCount;
    public int buffNow;
}

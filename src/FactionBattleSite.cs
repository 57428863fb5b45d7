/// <summary>
/// Plain data record for one site: id, faction, two troop counts and a PK flag.
/// </summary>
public class FactionBattleSite
{
    public int id;
    public FactionID factionId;
    public int troopNum1;
    public int troopNum2;
    public bool isPK;
}

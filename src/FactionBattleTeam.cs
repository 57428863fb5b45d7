/*
 * Plain data for a faction battle team and its members. The constructor sets only id, arrival hour
 * and join flag, leaving teamName null and members empty.
 */
using System.Collections.Generic;

public class FactionBattleTeam
{
    public int id;
    public int hourArrive;
    public string teamName = null;
    public bool freeJoin = true;
    public List<FactionBattleTeamMember> members = new List<FactionBattleTeamMember>();

    public FactionBattleTeam(int _id, int _hourArrive, bool _freeJoin)
    {
        id = _id;
        hourArrive = _hourArrive;
        freeJoin = _freeJoin;
    }
}

public class FactionBattleTeamMember
{
    public int uid;
    public string nick;
    public int icon;
    public int serverid;
    public int power;
    public bool alive;
    public long tIndex;
}

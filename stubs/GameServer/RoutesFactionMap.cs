// Stand-in for the game server (faction map routes): the battle map's summary and moving my troop.
// State: world.json "factionMap": sites [{id (server form, row * 100 + column from 1), faction (owner,
// 0 neutral), ispk (1 while fought over)}]; the troops are the teams of "factionTeams"
// (RoutesFactionTeam.cs), mine is my team there.
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameWorld
{
	JsonArray MapSites { get { return Data["factionMap"]["sites"].AsArray(); } }

	/// <summary>The sites with both sides' troop counts, and my troop's state and info.</summary>
	[Route]
	JsonObject FactionBattleSummary(JsonObject msg)
	{
		JsonArray sites = new JsonArray();
		foreach (JsonObject site in MapSites.Select(s => s.AsObject()))
		{
			int id = Int(site, "id");
			sites.Add(new JsonObject { ["id"] = id, ["faction"] = Int(site, "faction"), ["troopNum1"] = SiteTroopCount(id, 1),
				["troopNum2"] = SiteTroopCount(id, 2), ["ispk"] = Int(site, "ispk") });
		}
		JsonObject mine = new JsonObject { ["troopState"] = MyTroopState() };
		if (MyTeam() != null)
			mine["troopInfo"] = TeamInfo(MyTeam());
		return Ok("cycleNow", FactionState["cycle"], "sites", sites, "mine", mine);
	}

	/// <summary>Sends the team I lead from the site it is at to another site, an hour per route cell and one more.</summary>
	[Route]
	JsonObject FactionTeamMove(JsonObject msg)
	{
		JsonObject team = MyTeam();
		int to = Int(msg, "siteID");
		if (team == null || Int(team, "tid") != MyUid)
			return Fail("not a team leader");
		if (Int(team, "siteIDFrom") > 0 || Int(team, "siteID") != Int(msg, "siteIDFrom"))
			return Fail("the troop is not at that site");
		if (!MapSites.Any(s => Int(s.AsObject(), "id") == to))
			return Fail("no such site");
		team["siteIDFrom"] = team["siteID"].DeepClone();
		team["siteID"] = to;
		team["hourArrive"] = msg["route"].AsArray().Count + 1;
		team["cycleArrive"] = FactionState["cycle"].DeepClone();
		return Ok("msg", "moving");
	}
}

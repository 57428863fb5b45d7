// Stand-in for the game server (faction battle team routes): a site's teams and fights, creating,
// joining or applying to a team, the leader's applications, a troop's detail, my troop's fights and a
// fight's replay, another player's card. State: world.json "factionTeams": pageSize, teamPrice,
// teamSize (member slots), players {"uid": {nick, serverid, icon, vip, faction, power, troop}} (the
// player's own card comes from "player", "faction" and his army), teams [{tid (its leader's uid), faction,
// siteID (server form), siteIDFrom (0 once arrived), hourArrive, cycleArrive, tIndex, freeJoin,
// member [uids], dead [uids]}], applies {"tid": [uids]}, pkLogs [{logID, siteID, uid1 (of side 1),
// uid2 (of side 2), atkSide (the attacking side), winner (for the attacker: 1 won, -1 lost, 0 tie)}].
// The other side's players go out with serverid and power 0.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameWorld
{
	JsonObject Teams { get { return Data["factionTeams"].AsObject(); } }
	int MyUid { get { return Int(Player, "uid"); } }

	JsonObject Card(int uid)
	{
		JsonObject card = (JsonObject)Teams["players"][uid.ToString()].DeepClone();
		if (uid == MyUid)
		{
			foreach (string key in new[] { "nick", "serverid", "vip" })
				card[key] = Player[key].DeepClone();
			card["icon"] = Player["headIcon"].DeepClone();
			card["faction"] = FactionState["myFaction"].DeepClone();
			card["power"] = FactionState.ContainsKey("myPower") ? FactionState["myPower"].DeepClone() : 0;
			card["troop"] = MyTroop();
		}
		return card;
	}

	/// <summary>{uid, nick, serverid, power, icon} as a team row lists a member.</summary>
	JsonObject MemberRow(int uid)
	{
		JsonObject card = Card(uid);
		bool enemy = Int(card, "faction") != Int(FactionState, "myFaction");
		return new JsonObject { ["uid"] = uid, ["nick"] = card["nick"].DeepClone(), ["serverid"] = enemy ? 0 : Int(card, "serverid"),
			["power"] = enemy ? 0 : Int(card, "power"), ["icon"] = card["icon"].DeepClone() };
	}

	JsonArray Rows(JsonNode uids)
	{
		return new JsonArray(uids.AsArray().Select(u => (JsonNode)MemberRow(u.GetValue<int>())).ToArray());
	}

	IEnumerable<JsonObject> TeamList()
	{
		return Teams["teams"].AsArray().Select(t => t.AsObject());
	}

	static bool Holds(JsonObject team, string key, int uid)
	{
		return team[key].AsArray().Any(u => u.GetValue<int>() == uid);
	}

	JsonObject TeamOf(int uid)
	{
		return TeamList().FirstOrDefault(t => Holds(t, "member", uid) || Holds(t, "dead", uid));
	}

	public JsonObject MyTeam()
	{
		return TeamOf(MyUid);
	}

	/// <summary>FactionTroopState: 0 no faction, 1 no troop, 2 at a site, 3 moving, 5 dead.</summary>
	public int MyTroopState()
	{
		JsonObject team = MyTeam();
		if (Int(FactionState, "myFaction") == 0)
			return 0;
		if (team == null)
			return 1;
		if (Holds(team, "dead", MyUid))
			return 5;
		return Int(team, "siteIDFrom") > 0 ? 3 : 2;
	}

	/// <summary>A team as the client's troop info reads it.</summary>
	public JsonObject TeamInfo(JsonObject team)
	{
		return new JsonObject { ["tid"] = Int(team, "tid"), ["tIndex"] = Int(team, "tIndex"), ["freeJoin"] = Int(team, "freeJoin"),
			["cycleArrive"] = Int(team, "cycleArrive"), ["siteID"] = Int(team, "siteID"), ["siteIDFrom"] = Int(team, "siteIDFrom"),
			["hourArrive"] = Int(team, "hourArrive"), ["member"] = Rows(team["member"]), ["dead"] = Rows(team["dead"]) };
	}

	public int SiteTroopCount(int siteID, int faction)
	{
		return TeamList().Count(t => Int(t, "siteID") == siteID && Int(t, "faction") == faction);
	}

	/// <summary>One page of the items: {pageSize, sizeKey, listKey}.</summary>
	JsonObject Page(JsonObject msg, List<JsonNode> items, string sizeKey, string listKey)
	{
		int size = Int(Teams, "pageSize");
		return Ok("pageSize", size, sizeKey, items.Count, listKey, new JsonArray(items.Skip(Int(msg, "page") * size).Take(size).ToArray()));
	}

	JsonObject LogRow(JsonObject log)
	{
		JsonObject row = new JsonObject { ["logID"] = Int(log, "logID"), ["atkSide"] = Int(log, "atkSide"), ["winner"] = Int(log, "winner") };
		for (int i = 1; i <= 2; i++)
		{
			JsonObject card = Card(Int(log, "uid" + i));
			row["serverid" + i] = Int(card, "serverid");
			row["nick" + i] = card["nick"].DeepClone();
		}
		return row;
	}

	[Route]
	JsonObject FactionSitePkLogList(JsonObject msg)
	{
		int site = Int(msg, "siteID");
		return Page(msg, Teams["pkLogs"].AsArray().Where(l => Int(l.AsObject(), "siteID") == site).Select(l => (JsonNode)LogRow(l.AsObject())).ToList(), "logSize", "logList");
	}

	[Route]
	JsonObject FactionSiteTeams(JsonObject msg)
	{
		int site = Int(msg, "siteID"), faction = Int(msg, "faction");
		List<JsonNode> rows = TeamList().Where(t => Int(t, "siteID") == site && Int(t, "faction") == faction).OrderBy(t => Int(t, "tIndex"))
			.Select(t => (JsonNode)new JsonObject { ["tid"] = Int(t, "tid"), ["freeJoin"] = Int(t, "freeJoin"), ["siteIDFrom"] = Int(t, "siteIDFrom"),
				["hourArrive"] = Int(t, "hourArrive"), ["member"] = Rows(t["member"]), ["dead"] = Rows(t["dead"]) }).ToList();
		return Page(msg, rows, "teamSize", "teamList");
	}

	/// <summary>Why the player can't join or create a team now, or null.</summary>
	string NoTeamReason()
	{
		if (Int(FactionState, "phase") != 1)
			return "not the join phase";
		if (Int(FactionState, "myFaction") == 0)
			return "no faction";
		return MyTeam() != null ? "already in a troop" : null;
	}

	/// <summary>Makes the player the leader of a new team at the site for teamPrice diamonds.</summary>
	[Route]
	JsonObject FactionTeamCreate(JsonObject msg)
	{
		string reason = NoTeamReason();
		if (reason != null)
			return Fail(reason);
		if (Int(Player, "diamond") < Int(Teams, "teamPrice"))
			return Fail("not enough diamonds");
		Player["diamond"] = Int(Player, "diamond") - Int(Teams, "teamPrice");
		JsonObject team = new JsonObject { ["tid"] = MyUid, ["faction"] = FactionState["myFaction"].DeepClone(), ["siteID"] = Int(msg, "siteID"),
			["siteIDFrom"] = 0, ["hourArrive"] = 0, ["cycleArrive"] = FactionState["cycle"].DeepClone(), ["tIndex"] = TeamList().Max(t => Int(t, "tIndex")) + 1,
			["freeJoin"] = Int(msg, "freeJoin"), ["member"] = new JsonArray(MyUid), ["dead"] = new JsonArray() };
		Teams["teams"].AsArray().Add(team);
		return Ok("teamInfo", TeamInfo(team), "leftDiamond", Player["diamond"]);
	}

	/// <summary>A free-join team of my side takes the player in (joinResult 1), another records the application (2).</summary>
	[Route]
	JsonObject FactionTeamApply(JsonObject msg)
	{
		string reason = NoTeamReason();
		JsonObject team = TeamList().FirstOrDefault(t => Int(t, "tid") == Int(msg, "tid"));
		if (reason != null)
			return Fail(reason);
		if (team == null || Int(team, "faction") != Int(FactionState, "myFaction"))
			return Fail("no such team of your side");
		if (team["member"].AsArray().Count + team["dead"].AsArray().Count >= Int(Teams, "teamSize"))
			return Fail("team full");
		if (Int(team, "freeJoin") == 1)
		{
			team["member"].AsArray().Add(MyUid);
			return Ok("joinResult", 1, "teamInfo", TeamInfo(team));
		}
		JsonObject applies = Teams["applies"].AsObject();
		string tid = Int(team, "tid").ToString();
		if (!applies.ContainsKey(tid))
			applies[tid] = new JsonArray();
		if (!applies[tid].AsArray().Any(u => u.GetValue<int>() == MyUid))
			applies[tid].AsArray().Add(MyUid);
		return Ok("joinResult", 2);
	}

	JsonArray MyApplies()
	{
		JsonObject team = MyTeam();
		JsonNode applies;
		if (team == null || Int(team, "tid") != MyUid || !Teams["applies"].AsObject().TryGetPropertyValue(MyUid.ToString(), out applies))
			return new JsonArray();
		return applies.AsArray();
	}

	/// <summary>The applications to the team the player leads, page by page.</summary>
	[Route]
	JsonObject FactionTeamApplyList(JsonObject msg)
	{
		return Page(msg, MyApplies().Select(u => (JsonNode)MemberRow(u.GetValue<int>())).ToList(), "applySize", "data");
	}

	/// <summary>Takes the applicant into the player's team in the Join phase; answers the team.</summary>
	[Route]
	JsonObject FactionTeamApplyAgree(JsonObject msg)
	{
		int uid = Int(msg, "applyuid");
		JsonArray applies = MyApplies();
		JsonNode apply = applies.FirstOrDefault(u => u.GetValue<int>() == uid);
		JsonObject team = MyTeam();
		if (Int(FactionState, "phase") != 1)
			return Fail("not the join phase");
		if (apply == null)
			return Fail("no such application");
		if (team["member"].AsArray().Count + team["dead"].AsArray().Count >= Int(Teams, "teamSize"))
			return Fail("team full");
		applies.Remove(apply);
		if (TeamOf(uid) != null)
			return Fail("already in a troop");
		team["member"].AsArray().Add(uid);
		return Ok("team", TeamInfo(team));
	}

	[Route]
	JsonObject FactionTroopDetail(JsonObject msg)
	{
		return Ok("troop", Card(Int(msg, "uid"))["troop"]);
	}

	/// <summary>The fights of the player's troop (or the player's own, with no troop), page by page.</summary>
	[Route]
	JsonObject FactionMyTroopPkLogList(JsonObject msg)
	{
		JsonObject team = MyTeam();
		HashSet<int> uids = new HashSet<int> { MyUid };
		if (team != null)
			uids.UnionWith(team["member"].AsArray().Concat(team["dead"].AsArray()).Select(u => u.GetValue<int>()));
		return Page(msg, Teams["pkLogs"].AsArray().Select(l => l.AsObject()).Where(l => uids.Contains(Int(l, "uid1")) || uids.Contains(Int(l, "uid2")))
			.Select(l => (JsonNode)LogRow(l)).ToList(), "logSize", "logList");
	}

	/// <summary>A fight's replay: both sides' names and troops, the attacking side and the winner, as a battle (atkName, defName, winner).</summary>
	[Route]
	JsonObject FactionPKLogReview(JsonObject msg)
	{
		JsonObject log = Teams["pkLogs"].AsArray().Select(l => l.AsObject()).FirstOrDefault(l => Int(l, "logID") == Int(msg, "logID"));
		if (log == null)
			return Fail("no such log");
		JsonObject answer = Ok("atkSide", log["atkSide"], "winner", log["winner"]);
		for (int i = 1; i <= 2; i++)
		{
			JsonObject card = Card(Int(log, "uid" + i));
			answer["nick" + i] = card["nick"].DeepClone();
			answer["troop" + i] = card["troop"].DeepClone();
		}
		answer["atkName"] = answer["nick" + Int(log, "atkSide")].DeepClone();
		answer["defName"] = answer["nick" + (3 - Int(log, "atkSide"))].DeepClone();
		return answer;
	}

	[Route]
	JsonObject GetPlayerInfo(JsonObject msg)
	{
		int uid = Int(msg, "uid");
		if (uid != MyUid && !Teams["players"].AsObject().ContainsKey(uid.ToString()))
			return Fail("no such player");
		JsonObject card = Card(uid);
		return Ok("uid", uid, "nick", card["nick"], "headIcon", card["icon"], "vip", card["vip"], "serverid", card["serverid"]);
	}
}

// Stand-in for the game server (faction battle routes): enter and leave the screen, join a side, buy
// buff, the ranking of the teams and its reward. State: world.json "faction" (chapter, myFaction, phase,
// cycle, buffPrice/buffTotal, myTeam, rwRecv, factions "1"/"2" with powerTotal/playerCount/buffNow/leader,
// ranking rows {tid,name,icon,nkill}, rankMedal by rank); phaseEnd/cycleEnd (ms) are set on first read
// from phaseSeconds/cycleSeconds; watching is 1 while the player has the screen open.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameWorld
{
	public JsonObject FactionState { get { return Data["faction"].AsObject(); } }

	JsonObject Side(int faction)
	{
		return FactionState["factions"][faction.ToString()].AsObject();
	}

	/// <summary>The end (ms) of the current phase, set from phaseSeconds when first asked.</summary>
	public long FactionPhaseEnd()
	{
		JsonObject f = FactionState;
		if (!f.ContainsKey("phaseEnd"))
			f["phaseEnd"] = Now + Int(f, "phaseSeconds") * 1000L;
		if (!f.ContainsKey("cycleEnd"))
			f["cycleEnd"] = Now + Int(f, "cycleSeconds") * 1000L;
		return f["phaseEnd"].GetValue<long>();
	}

	JsonObject Factions()
	{
		JsonObject factions = new JsonObject();
		for (int i = 1; i <= 2; i++)
		{
			JsonObject side = Side(i);
			factions[i.ToString()] = new JsonObject { ["faction"] = i, ["powerTotal"] = side["powerTotal"].DeepClone(), ["playerCount"] = side["playerCount"].DeepClone(), ["buffNow"] = side["buffNow"].DeepClone() };
		}
		return factions;
	}

	[Route]
	JsonObject FactionEnter(JsonObject msg)
	{
		JsonObject f = FactionState;
		long phaseEnd = FactionPhaseEnd();
		f["watching"] = 1;
		return Ok("factionID", f["chapter"], "myFaction", f["myFaction"], "phase", f["phase"], "tPhaseEnd", phaseEnd,
			"cycle", f["cycle"], "tCycleEnd", f["cycleEnd"], "factions", Factions());
	}

	[Route]
	JsonObject FactionLeave(JsonObject msg)
	{
		FactionState["watching"] = 0;
		return Ok();
	}

	/// <summary>Adds the player's power and one player to the side (faction 1 or 2) in the Join phase.</summary>
	[Route]
	JsonObject FactionJoinBattle(JsonObject msg)
	{
		JsonObject f = FactionState;
		int faction = Int(msg, "faction");
		if (Int(f, "phase") != 1)
			return Fail("not the join phase");
		if (Int(f, "myFaction") != 0)
			return Fail("already joined");
		JsonObject side = Side(faction);
		side["powerTotal"] = Int(side, "powerTotal") + Int(msg, "power");
		side["playerCount"] = Int(side, "playerCount") + 1;
		f["myFaction"] = faction;
		f["myPower"] = Int(msg, "power");
		return Ok("factions", Factions());
	}

	/// <summary>Spends buffPrice diamonds per step of my side's buff, up to buffTotal.</summary>
	[Route]
	JsonObject FactionBuyBuff(JsonObject msg)
	{
		JsonObject f = FactionState;
		int count = Int(msg, "count");
		if (Int(f, "myFaction") == 0)
			return Fail("no faction");
		JsonObject side = Side(Int(f, "myFaction"));
		int cost = count * Int(f, "buffPrice");
		if (count <= 0 || Int(side, "buffNow") + count > Int(f, "buffTotal"))
			return Fail("buff over the cap");
		if (Int(Player, "diamond") < cost)
			return Fail("not enough diamonds");
		Player["diamond"] = Int(Player, "diamond") - cost;
		side["buffNow"] = Int(side, "buffNow") + count;
		return Ok("leftDiamond", Player["diamond"], "buffNow", side["buffNow"]);
	}

	/// <summary>The teams ranked by kills, and my team's row with whether its reward was taken.</summary>
	[Route]
	JsonObject FactionRankListGet(JsonObject msg)
	{
		List<JsonObject> rows = RankRows();
		JsonObject self = rows.FirstOrDefault(r => Int(r, "tid") == Int(FactionState, "myTeam"));
		if (self == null)
			self = new JsonObject { ["tid"] = FactionState["myTeam"].DeepClone(), ["name"] = Player["nick"].DeepClone(), ["icon"] = Player["headIcon"].DeepClone(), ["nkill"] = 0, ["rank"] = 0 };
		self = (JsonObject)self.DeepClone();
		self["rwRecv"] = FactionState["rwRecv"].DeepClone();
		return Ok("list", new JsonArray(rows.ToArray()), "self", self);
	}

	List<JsonObject> RankRows()
	{
		List<JsonObject> rows = FactionState["ranking"].AsArray().Select(r => (JsonObject)r.DeepClone()).OrderByDescending(r => Int(r, "nkill")).ToList();
		for (int i = 0; i < rows.Count; i++)
			rows[i]["rank"] = i + 1;
		return rows;
	}

	/// <summary>Medals by my team's rank (rankMedal, the last entry for any lower rank), once.</summary>
	[Route]
	JsonObject FactionRankRewardGet(JsonObject msg)
	{
		JsonObject f = FactionState;
		if (Int(f, "rwRecv") == 1)
			return Fail("reward taken");
		JsonObject self = RankRows().FirstOrDefault(r => Int(r, "tid") == Int(f, "myTeam"));
		if (self == null)
			return Fail("not ranked");
		JsonArray medals = f["rankMedal"].AsArray();
		int medal = medals[System.Math.Min(Int(self, "rank"), medals.Count) - 1].GetValue<int>();
		Player["medal"] = Int(Player, "medal") + medal;
		f["rwRecv"] = 1;
		return Ok("reward", new JsonObject { ["type"] = new JsonArray(1), ["id"] = new JsonArray(2), ["num"] = new JsonArray(medal) });
	}
}

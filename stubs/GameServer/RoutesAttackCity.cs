// Stand-in for the game server (attack city routes): a city's armies and siege logs, the pre-attack
// duel between two armies there, and the siege log replays; seeded from world.json's "attackCity".
// Arrival and protection are seeded as ms from the first look at a city ("arriveIn", "protectIn").
using System;
using System.Text.Json.Nodes;

public partial class GameWorld
{
	long attackCityStart;

	JsonObject AttackCity { get { return Data["attackCity"].AsObject(); } }

	JsonObject City(int cityNo)
	{
		foreach (JsonNode city in AttackCity["cities"].AsArray())
			if (Int(city.AsObject(), "cityNo") == cityNo)
				return city.AsObject();
		return null;
	}

	JsonObject CityArmy(int troopId, out JsonObject city)
	{
		foreach (JsonNode c in AttackCity["cities"].AsArray())
			foreach (JsonNode army in c["armies"].AsArray())
				if (Int(army.AsObject(), "troopId") == troopId)
				{
					city = c.AsObject();
					return army.AsObject();
				}
		city = null;
		return null;
	}

	long ArmyTime(JsonObject army, string key)
	{
		if (attackCityStart == 0)
			attackCityStart = Now;
		return attackCityStart + army[key].GetValue<long>();
	}

	/// <summary>The city's state, armies (arrive and protect as server ms) and siege logs, and the player's duel count.</summary>
	[Route]
	JsonObject GetCitySummery(JsonObject msg)
	{
		JsonObject city = City(Int(msg, "cityNo"));
		if (city == null)
			return Fail("no such city");
		JsonArray armies = new JsonArray();
		foreach (JsonNode node in city["armies"].AsArray())
		{
			JsonObject army = node.DeepClone().AsObject();
			army["arrive"] = ArmyTime(army, "arriveIn");
			army["protect"] = ArmyTime(army, "protectIn");
			army.Remove("troop");
			armies.Add(army);
		}
		return Ok("cityNo", city["cityNo"], "state", city["state"], "nSiegePK", AttackCity["fightCount"], "armies", armies, "logs", city["logs"]);
	}

	/// <summary>My arrived troop fights an enemy's unprotected one: the stronger wins, the loser leaves the city,
	/// the winner keeps its soldiers less half the loser's share, the reward is diamonds by the loser's force.</summary>
	[Route]
	JsonObject AttackCityPreFight(JsonObject msg)
	{
		int count = AttackCity["fightCount"].GetValue<int>();
		JsonObject city, defCity;
		JsonObject atk = CityArmy(Int(msg, "troopId"), out city);
		JsonObject def = CityArmy(Int(msg, "defTroopId"), out defCity);
		if (count <= 0)
			return Fail("no duel left");
		if (atk == null || def == null || city != defCity || Int(atk, "uid") != Int(Player, "uid") || Int(def, "uid") != Int(msg, "peerUid"))
			return Fail("no such troops");
		if (ArmyTime(atk, "arriveIn") > Now || ArmyTime(def, "protectIn") > Now)
			return Fail("troop not arrived or protected");
		int atkForce = Int(atk, "force"), defForce = Int(def, "force");
		bool atkWin = atkForce >= defForce;
		JsonObject winner = atkWin ? atk : def, loser = atkWin ? def : atk;
		int winForce = Math.Max(1, Int(winner, "force")), loseForce = Int(loser, "force");
		foreach (JsonNode soldier in winner["troop"].AsArray())
		{
			int num = Int(soldier.AsObject(), "num");
			soldier["num"] = num - (int)((long)num * loseForce / (2L * winForce));
		}
		city["armies"].AsArray().Remove(loser);
		AttackCity["fightCount"] = count - 1;
		int diamonds = loseForce / 100;
		Player["diamond"] = Int(Player, "diamond") + diamonds;
		JsonObject battle = Ok("atkName", atk["nick"], "defName", def["nick"], "atkTroop", atk["troop"], "defTroop", def["troop"], "winner", atkWin ? 1 : -1);
		battle.Remove("code");
		JsonObject reward = new JsonObject { ["type"] = new JsonArray(1), ["id"] = new JsonArray(1), ["num"] = new JsonArray(diamonds) };
		return Ok("nSiegePK", count - 1, "battleInfo", battle, "reward", reward, "wintroopid", winner["troopId"], "wintroop", winner["troop"]);
	}

	/// <summary>Uses one speed-up order (prop 1006) on my army not yet arrived: it arrives speedUpOrder seconds earlier.
	/// arrive (server ms) and the orders left, propNum.</summary>
	[Route]
	JsonObject ACSpeedUp(JsonObject msg)
	{
		JsonObject city;
		JsonObject army = CityArmy(Int(msg, "troopId"), out city);
		if (army == null || Int(army, "uid") != Int(Player, "uid") || ArmyTime(army, "arriveIn") <= Now)
			return Fail("no such troop on its way");
		if (AddItem(6, 1006, 0) <= 0)
			return Fail("no speed-up order");
		army["arriveIn"] = army["arriveIn"].GetValue<long>() - Int(AttackCity, "speedUpOrder") * 1000L;
		return Ok("troopId", army["troopId"], "arrive", ArmyTime(army, "arriveIn"), "propNum", AddItem(6, 1006, -1));
	}

	/// <summary>Stores the force the client computed for the duel's winner.</summary>
	[Route]
	JsonObject UpdatePreFightWinnerForce(JsonObject msg)
	{
		JsonObject city;
		JsonObject army = CityArmy(Int(msg, "troopId"), out city);
		if (army == null)
			return Fail("no such troop");
		army["force"] = Int(msg, "force");
		return Ok("troopId", army["troopId"], "force", army["force"]);
	}

	/// <summary>The siege log's fight to replay, as a battle (atkName, defName, winner); peerUid is its defender (0 for the city's guards).</summary>
	[Route]
	JsonObject ACViewPklog(JsonObject msg)
	{
		foreach (JsonNode city in AttackCity["cities"].AsArray())
			foreach (JsonNode log in city["logs"].AsArray())
				if (Int(log.AsObject(), "pkLogId") == Int(msg, "pkLogId"))
				{
					JsonObject answer = Ok("atkName", log["atk"], "defName", log["def"], "winner", log["atkWin"].GetValue<bool>() ? 1 : -1);
					foreach (var kv in log.AsObject())
						answer[kv.Key] = kv.Value.DeepClone();
					return answer;
				}
		return Fail("no such log");
	}
}

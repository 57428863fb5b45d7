// Stand-in for the game server (army routes): heroes placed in buildings and soldiers, the troop set
// for an attack on a city and the hero sent with the family team, checked against world.json's
// "army" (owned heroes id -> level, soldiers with their count and heroes, buildings with their hero
// slots and heroes, the deploy limit of heroes per soldier); the player's troop as other routes show it,
// and what rewards give, added to the army or the player's items.
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameWorld
{
	JsonObject ArmyData { get { return Data["army"].AsObject(); } }

	/// <summary>Why the heroes can't go where at most limit heroes fit, or null.</summary>
	string CheckHeros(JsonArray heros, int limit)
	{
		if (heros.Count > limit)
			return "too many heroes";
		JsonNode stranger = heros.FirstOrDefault(id => !ArmyData["heros"].AsObject().ContainsKey(id.ToString()));
		return stranger == null ? null : "hero " + stranger + " is not yours";
	}

	/// <summary>Takes the heroes out of every building and soldier, then gives them to holder.</summary>
	void Place(JsonArray heros, JsonObject holder)
	{
		foreach (string kind in new[] { "buildings", "soldiers" })
			foreach (var kv in ArmyData[kind].AsObject())
			{
				JsonArray held = kv.Value["heros"].AsArray();
				foreach (JsonNode id in held.Where(h => heros.Any(n => n.GetValue<int>() == h.GetValue<int>())).ToList())
					held.Remove(id);
			}
		holder["heros"] = heros.DeepClone();
	}

	/// <summary>The player's soldiers at home as a troop: [{sid, num, pos, heros:[{id, level}]}].</summary>
	JsonArray MyTroop()
	{
		JsonArray troop = new JsonArray();
		foreach (var kv in ArmyData["soldiers"].AsObject().Where(kv => Int(kv.Value.AsObject(), "num") > 0))
			troop.Add(new JsonObject { ["sid"] = int.Parse(kv.Key), ["num"] = Int(kv.Value.AsObject(), "num"), ["pos"] = troop.Count,
				["heros"] = new JsonArray(kv.Value["heros"].AsArray().Select(id => (JsonNode)new JsonObject { ["id"] = id.GetValue<int>(), ["level"] = ArmyData["heros"][id.ToString()].DeepClone() }).ToArray()) });
		return troop;
	}

	/// <summary>Adds what a reward gives to the world: a hero (level 1) or soldiers to the army, props and
	/// hero souls to the player's items (kept as a reward: type, id, num).</summary>
	void Give(int type, int id, int num)
	{
		if (type == 2)
		{
			if (!ArmyData["heros"].AsObject().ContainsKey(id.ToString()))
				ArmyData["heros"][id.ToString()] = 1;
		}
		else if (type == 3)
			ArmyData["soldiers"][id.ToString()]["num"] = Int(ArmyData["soldiers"][id.ToString()].AsObject(), "num") + num;
		else
			AddItem(type, id, num);
	}

	/// <summary>Adds num (0 to read it, less than 0 to take) to the player's item of that type and id; its count now.</summary>
	int AddItem(int type, int id, int num)
	{
		JsonObject items = Player["items"].AsObject();
		JsonArray types = items["type"].AsArray(), ids = items["id"].AsArray(), nums = items["num"].AsArray();
		int i = 0;
		while (i < types.Count && (types[i].GetValue<int>() != type || ids[i].GetValue<int>() != id))
			i++;
		if (i == types.Count)
		{
			types.Add(type);
			ids.Add(id);
			nums.Add(0);
		}
		nums[i] = nums[i].GetValue<int>() + num;
		return nums[i].GetValue<int>();
	}

	/// <summary>heros: hero ids, bid. Refused for an unknown building, more heroes than its slots or a hero not owned.</summary>
	[Route]
	JsonObject DispatchHeroToBuilding(JsonObject msg)
	{
		JsonObject building = ArmyData["buildings"][msg["bid"].ToString()] as JsonObject;
		if (building == null)
			return Fail("no such building");
		string refusal = CheckHeros(msg["heros"].AsArray(), Int(building, "slots"));
		if (refusal != null)
			return Fail(refusal);
		Place(msg["heros"].AsArray(), building);
		return Ok("bid", msg["bid"], "heros", building["heros"]);
	}

	/// <summary>heros: hero ids, sid. Refused for an unknown soldier, more heroes than the deploy limit or a hero not owned.</summary>
	[Route]
	JsonObject DispatchHeroToSoldier(JsonObject msg)
	{
		JsonObject soldier = ArmyData["soldiers"][msg["sid"].ToString()] as JsonObject;
		if (soldier == null)
			return Fail("no such soldier");
		string refusal = CheckHeros(msg["heros"].AsArray(), Int(ArmyData, "deployLimit"));
		if (refusal != null)
			return Fail(refusal);
		Place(msg["heros"].AsArray(), soldier);
		return Ok("sid", msg["sid"], "heros", soldier["heros"]);
	}

	/// <summary>troops: [{sid, num, pos, heros:[{id, level}]}], kept as the troop for attacking cities. Refused for an
	/// unknown soldier, more soldiers than owned, more heroes than the deploy limit or a hero not owned.</summary>
	[Route]
	JsonObject SetAtkCityArmys(JsonObject msg)
	{
		foreach (JsonNode troop in msg["troops"].AsArray())
		{
			JsonObject soldier = ArmyData["soldiers"][troop["sid"].ToString()] as JsonObject;
			if (soldier == null)
				return Fail("no such soldier");
			if (Int(troop.AsObject(), "num") > Int(soldier, "num"))
				return Fail("not enough soldiers");
			string refusal = CheckHeros(new JsonArray(troop["heros"].AsArray().Select(h => (JsonNode)h["id"].GetValue<int>()).ToArray()), Int(ArmyData, "deployLimit"));
			if (refusal != null)
				return Fail(refusal);
		}
		ArmyData["atkCity"] = msg["troops"].DeepClone();
		return Ok("troops", ArmyData["atkCity"]);
	}

	/// <summary>hid: the hero joining the family team with the player. Refused for a hero not owned.</summary>
	[Route]
	JsonObject FamilyJoinTeam(JsonObject msg)
	{
		string refusal = CheckHeros(new JsonArray(msg["hid"].DeepClone()), 1);
		if (refusal != null)
			return Fail(refusal);
		ArmyData["familyTeam"] = Int(msg, "hid");
		return Ok("hid", ArmyData["familyTeam"]);
	}
}

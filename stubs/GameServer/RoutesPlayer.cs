// Stand-in for the game server (player routes): login and the heartbeat that hands over
// the pushes queued for the player.
using System.Text.Json.Nodes;

public partial class GameWorld
{
	/// <summary>The player's state (uid, nick, headIcon, vip, diamond, medal, ap, officer, items, ...), serverTime (ms), the notices and the family.</summary>
	[Route]
	JsonObject Login(JsonObject msg)
	{
		JsonObject answer = Ok("serverTime", Now, "notice", Data["notice"], "family", Data["attackCity"]["family"]);
		foreach (var kv in Player)
			answer[kv.Key] = kv.Value.DeepClone();
		// The army the player holds: soldiers by type (count), heroes owned by id (level), buildings by id (level).
		JsonObject soldiers = new JsonObject();
		foreach (var kv in Data["army"]["soldiers"].AsObject())
			soldiers[kv.Key] = kv.Value["num"].DeepClone();
		answer["soldiers"] = soldiers;
		answer["heros"] = Data["army"]["heros"].DeepClone();
		JsonObject buildings = new JsonObject();
		foreach (var kv in Data["army"]["buildings"].AsObject())
			buildings[kv.Key] = kv.Value["level"].DeepClone();
		answer["buildings"] = buildings;
		return answer;
	}

	/// <summary>serverTime and the queued pushes, e.g. {"type":"worldChat"}, {"type":"privateChat","data":{"send":{...},"recv":{...}}}.</summary>
	[Route]
	JsonObject Heartbeat(JsonObject msg)
	{
		JsonArray sent = new JsonArray(pushes.ToArray());
		pushes.Clear();
		return Ok("serverTime", Now, "pushes", sent);
	}
}

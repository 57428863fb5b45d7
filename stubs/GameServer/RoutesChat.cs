// Stand-in for the game server (chat routes): the world chat, the private chats of the player and
// his chat blacklist, kept under world.json's "chat" key; a chat sent to the player is pushed to him.
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameWorld
{
	JsonObject Chat { get { return Data["chat"].AsObject(); } }

	/// <summary>Stores the player's line (uid, nick, headIcon, vip, words, time) and pushes "worldChat".</summary>
	[Route]
	JsonObject SendWorldChatData(JsonObject msg)
	{
		Chat["world"].AsArray().Add(new JsonObject { ["uid"] = Int(Player, "uid"), ["nick"] = Player["nick"].DeepClone(),
			["headIcon"] = Int(Player, "headIcon"), ["vip"] = Int(Player, "vip"), ["words"] = msg["words"].DeepClone(), ["time"] = Now });
		Push("worldChat");
		return Ok();
	}

	/// <summary>The world lines later than time.</summary>
	[Route]
	JsonObject GetWorldChatData(JsonObject msg)
	{
		long time = msg["time"].GetValue<long>();
		return Ok("data", new JsonArray(Chat["world"].AsArray().Where(c => c["time"].GetValue<long>() > time).Select(c => c.DeepClone()).ToArray()));
	}

	/// <summary>Stores {send, recv} with the send time (tchat); answers it as data, and pushes it when the player receives it.</summary>
	[Route]
	JsonObject SendPrivateChatData(JsonObject msg)
	{
		JsonObject chat = new JsonObject { ["send"] = msg["send"].DeepClone(), ["recv"] = msg["recv"].DeepClone() };
		chat["send"]["tchat"] = Now;
		Chat["private"].AsArray().Add(chat);
		if (Int(chat["recv"].AsObject(), "uid") == Int(Player, "uid"))
			Push("privateChat", "data", chat);
		return Ok("data", chat);
	}

	/// <summary>The player's private chats (sent or received) later than time.</summary>
	[Route]
	JsonObject GetPrivateChatData(JsonObject msg)
	{
		long time = msg["time"].GetValue<long>();
		int uid = Int(Player, "uid");
		return Ok("data", new JsonArray(Chat["private"].AsArray().Where(c => c["send"]["tchat"].GetValue<long>() > time
			&& (Int(c["send"].AsObject(), "uid") == uid || Int(c["recv"].AsObject(), "uid") == uid)).Select(c => c.DeepClone()).ToArray()));
	}

	/// <summary>The player has read his private chats up to now (login hands it back).</summary>
	[Route]
	JsonObject MarkPrivateChatReadTime(JsonObject msg)
	{
		Player["lastPrivateChatReadTime"] = Now;
		return Ok();
	}

	/// <summary>The blacklisted players: [{peerid, nick}].</summary>
	[Route]
	JsonObject GetChatBlacklist(JsonObject msg)
	{
		return Ok("data", Chat["blacklist"]);
	}

	/// <summary>Blacklists a player who has chatted (his nick from his lines); refused for the player himself, one listed, or one unknown.</summary>
	[Route]
	JsonObject AddPlayerToChatBlacklist(JsonObject msg)
	{
		int peerid = Int(msg, "peerid");
		if (peerid == Int(Player, "uid") || Chat["blacklist"].AsArray().Any(b => Int(b.AsObject(), "peerid") == peerid))
			return Fail("already blacklisted or yourself");
		JsonNode line = Chat["world"].AsArray().Select(c => c.AsObject()).Concat(Chat["private"].AsArray().Select(c => c["send"].AsObject()))
			.FirstOrDefault(c => Int(c, "uid") == peerid);
		if (line == null)
			return Fail("no such player");
		Chat["blacklist"].AsArray().Add(new JsonObject { ["peerid"] = peerid, ["nick"] = line["nick"].DeepClone() });
		return Ok();
	}
}

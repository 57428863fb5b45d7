using System;
using SimpleJson;

/// <summary>
/// Another player's card, as the server sends it (uid, nick, headIcon, vip, serverid).
/// </summary>
public class PlayerInfo
{
	public int playerId;
	public string playerName;
	public int playerIconId;
	public int vip;
	public int serverId;

	public void Reset()
	{
		playerId = 0;
		playerName = string.Empty;
		playerIconId = 0;
		vip = 0;
		serverId = 0;
	}

	public void Parse(JsonObject data)
	{
		playerId = Convert.ToInt32(data["uid"]);
		playerName = Convert.ToString(data["nick"]);
		playerIconId = Convert.ToInt32(data["headIcon"]);
		vip = Convert.ToInt32(data["vip"]);
		serverId = Convert.ToInt32(data["serverid"]);
	}
}

/*
 * Each public request builds its body with Msg and hands it to a Send overload, which names the
 * route after the calling method and runs Post as a coroutine through CoroutineTool. Post waits
 * for the HTTP answer, swaps an unusable one for a CODE_NET_ERROR object, and then calls the
 * callback Send was given. The server base address is read once, lazily. After login,
 * StartHeartbeat polls on a timer, resyncing the server clock and passing chat pushes to
 * WorldChatUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using SimpleJson;
using GOLib.Tool;

/// <summary>
/// Requests to the game server: each method posts its message as JSON to Server/MethodName and calls
/// back in the player loop with the answer ("code", CODE_OK when accepted, else "msg"); the
/// two-argument callbacks also get the message sent. Site ids are sent in the server's form.
/// </summary>
public class NetworkManager
{
	public const int CODE_OK = 0;
	/// <summary>
	/// The server does not send this code; Post builds it when the answer is empty, is not a JSON
	/// object, or has no code.
	/// </summary>
	public const int CODE_NET_ERROR = -1;
	/// <summary>
	/// Seconds waited before each heartbeat, so the first poll goes out 3 seconds after
	/// StartHeartbeat.
	/// </summary>
	public const float HEARTBEAT_INTERVAL = 3f;

	private static string server;

	public static string Server
	{
		get
		{
			// On first use the address is read from the Resources text asset Settings/Network,
			// taking its "server" string; setting Server first skips the file.
			if (server == null)
			{
				JsonObject settings = SimpleJson.SimpleJson.DeserializeObject(Resources.Load<TextAsset>("Settings/Network").text) as JsonObject;
				server = settings["server"].ToString();
			}
			return server;
		}
		set { server = value; }
	}

	#region Transport

	static JsonObject Msg(params object[] keyValues)
	{
		JsonObject msg = new JsonObject();
		// Arguments are taken as key, value pairs, and an odd last argument is dropped, so
		// Msg("a", 1, "b") gives {"a":1}. A key that is not a string throws when cast, and a
		// repeated key keeps its last value.
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			msg[(string)keyValues[i]] = keyValues[i + 1];
		}
		return msg;
	}

	/// <summary>
	/// CallerMemberName makes the route the name of the method that calls Send, so FactionLeave
	/// posts to Server/FactionLeave. Renaming a request method therefore changes its URL, and Send
	/// must be called directly from that method.
	/// </summary>
	static void Send(JsonObject msg, Action<JsonObject> callback, [CallerMemberName] string route = null)
	{
		CoroutineTool.DoCoroutine(Post(route, msg, callback, null));
	}

	/// <summary>
	/// This overload leaves the one-argument callback null, so Post calls only the two-argument
	/// one.
	/// </summary>
	static void Send(JsonObject msg, Action<JsonObject, JsonObject> callback, [CallerMemberName] string route = null)
	{
		CoroutineTool.DoCoroutine(Post(route, msg, null, callback));
	}

	static IEnumerator Post(string route, JsonObject msg, Action<JsonObject> callback, Action<JsonObject, JsonObject> callbackWithMsg)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		// Passing a body makes WWW send a POST, with the message serialized to UTF-8 JSON.
		WWW www = new WWW(Server + "/" + route, Encoding.UTF8.GetBytes(SimpleJson.SimpleJson.SerializeObject(msg)), headers);
		yield return www;

		JsonObject data = null;
		if (!string.IsNullOrEmpty(www.text))
		{
			data = SimpleJson.SimpleJson.DeserializeObject(www.text) as JsonObject;
		}
		// Any unusable answer becomes {"code":-1,"msg":...}, carrying WWW's error text or, when
		// there is none, "no answer from" plus the route, so every callback gets a code.
		if (data == null || !data.ContainsKey("code"))
		{
			data = Msg("code", CODE_NET_ERROR, "msg", string.IsNullOrEmpty(www.error) ? "no answer from " + route : www.error);
		}
		// Send fills only one of the two callback slots, so at most one callback runs.
		if (callback != null)
		{
			callback(data);
		}
		if (callbackWithMsg != null)
		{
			callbackWithMsg(data, msg);
		}
	}

	static JsonArray HeroIds(List<Hero> heros)
	{
		JsonArray ids = new JsonArray();
		foreach (Hero hero in heros)
		{
			ids.Add(Convert.ToInt32(hero.Id));
		}
		return ids;
	}

	static int SiteID(int clientSiteId)
	{
		// Client site ids are row * 100 + column; the conversion to the server's numbering is left
		// to FactionBattleMap.
		return FactionBattleMap.SiteIDClientToServer(clientSiteId);
	}

	#endregion

	#region Login and heartbeat

	/// <summary>Answer: uid, nick, headIcon, vip, diamond, medal, ap, officer, serverTime (ms), soldiers (type: count), heros (id: level).</summary>
	public static void Login(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	/// <summary>Polls the server every HEARTBEAT_INTERVAL seconds for its pushes.</summary>
	public static void StartHeartbeat()
	{
		CoroutineTool.DoCoroutine(HeartbeatLoop());
	}

	static IEnumerator HeartbeatLoop()
	{
		// This loop never ends, and each StartHeartbeat call starts its own loop. A poll is sent
		// every interval without waiting for the previous answer.
		while (true)
		{
			yield return new WaitForSeconds(HEARTBEAT_INTERVAL);
			Heartbeat(HeartbeatFinish);
		}
	}

	static void Heartbeat(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	/// <summary>Pushes: {"type":"worldChat"}, {"type":"privateChat"} and {"type":"privateChat","data":{"send":..,"recv":..}}.</summary>
	static void HeartbeatFinish(JsonObject data)
	{
		// A failed poll is dropped, and the clock and chat stay as they were until the next poll.
		if (Convert.ToInt32(data["code"]) != CODE_OK)
		{
			return;
		}
		GameSystem.SetServerTime(Convert.ToInt64(data["serverTime"]));
		WorldChatUI chat = UISystem.Instance.worldChatUI;
		foreach (JsonObject push in data["pushes"] as JsonArray)
		{
			string type = push["type"].ToString();
			if (type == "worldChat")
			{
				chat.MarkAsNeedUpdateWorldChatData();
			}
			else if (type == "privateChat" && push.ContainsKey("data"))
			{
				// A privateChat push that carries data is delivered at once. This test must stay
				// before the bare privateChat branch, which would otherwise catch it, and other
				// push types are ignored.
				chat.ReceivePrivateChatData(push["data"] as JsonObject);
			}
			else if (type == "privateChat")
			{
				chat.MarkAsNeedUpdatePrivateChatData();
			}
		}
	}

	#endregion

	#region Heroes and attack city

	public static void DispatchHeroToBuilding(List<Hero> heros, BuildingId bid, Action<JsonObject> callback)
	{
		Send(Msg("heros", HeroIds(heros), "bid", Convert.ToInt32(bid)), callback);
	}

	public static void DispatchHeroToSoldier(List<Hero> heros, SoldierId sid, Action<JsonObject> callback)
	{
		Send(Msg("heros", HeroIds(heros), "sid", Convert.ToInt32(sid)), callback);
	}

	public static void SetAtkCityArmys(List<SetPreTroopData> troops, Action<JsonObject> callback)
	{
		JsonArray list = new JsonArray();
		foreach (SetPreTroopData troop in troops)
		{
			JsonArray heros = new JsonArray();
			foreach (Hero hero in troop.heros)
			{
				heros.Add(Msg("id", Convert.ToInt32(hero.Id), "level", hero.Level));
			}
			// Each troop becomes {"sid","num","pos","heros":[{"id","level"}]}, the same shape
			// GameSystem.ConstructSoldierList reads from the server.
			list.Add(Msg("sid", troop.sid, "num", troop.num, "pos", troop.pos, "heros", heros));
		}
		Send(Msg("troops", list), callback);
	}

	/// <summary>hid: the hero joining the family team with the player.</summary>
	public static void FamilyJoinTeam(int hid, Action<JsonObject> callback)
	{
		Send(Msg("hid", hid), callback);
	}

	public static void ACViewPklog(int pkLogId, Action<JsonObject> callback)
	{
		Send(Msg("pkLogId", pkLogId), callback);
	}

	public static void AttackCityPreFight(int troopId, int defTroopId, int peerUid, string defName, Action<JsonObject, JsonObject> callback)
	{
		Send(Msg("troopId", troopId, "defTroopId", defTroopId, "peerUid", peerUid, "defName", defName), callback);
	}

	/// <summary>Uses one speed-up order on my army on its way. Answer: troopId, arrive, propNum (orders left).</summary>
	public static void ACSpeedUp(int troopId, Action<JsonObject> callback)
	{
		Send(Msg("troopId", troopId), callback);
	}

	public static void UpdatePreFightWinnerForce(int troopId, int force, Action<JsonObject> callback)
	{
		Send(Msg("troopId", troopId, "force", force), callback);
	}

	public static void GetCitySummery(int cityNo, bool isOwn, Action<JsonObject> callback)
	{
		// isOwn goes as a JSON boolean, unlike freeJoin in FactionTeamCreate, which is sent as 1
		// or 0.
		Send(Msg("cityNo", cityNo, "isOwn", isOwn), callback);
	}

	public static void GetPlayerInfo(int uid, int serverid, Action<JsonObject> callback)
	{
		Send(Msg("uid", uid, "serverid", serverid), callback);
	}

	#endregion

	#region Faction battle

	public static void FactionEnter(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void FactionLeave(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void FactionJoinBattle(int faction, int power, Action<JsonObject, JsonObject> callback)
	{
		// The two-argument callback lets the handler read the faction and power back from the
		// message that was sent.
		Send(Msg("faction", faction, "power", power), callback);
	}

	public static void FactionBuyBuff(int count, Action<JsonObject> callback)
	{
		Send(Msg("count", count), callback);
	}

	public static void FactionBattleSummary(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void FactionRankListGet(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void FactionRankRewardGet(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void FactionSitePkLogList(int siteID, int page, Action<JsonObject> callback)
	{
		Send(Msg("siteID", SiteID(siteID), "page", page), callback);
	}

	public static void FactionSiteTeams(int siteID, int faction, int page, Action<JsonObject> callback)
	{
		// siteID is converted to the server's form, while faction and page are sent as given.
		Send(Msg("siteID", SiteID(siteID), "faction", faction, "page", page), callback);
	}

	public static void FactionTeamCreate(int siteID, bool freeJoin, Action<JsonObject> callback)
	{
		// The flag is sent as 1 or 0, not as a JSON boolean.
		Send(Msg("siteID", SiteID(siteID), "freeJoin", freeJoin ? 1 : 0), callback);
	}

	public static void FactionTeamApply(int tid, Action<JsonObject> callback)
	{
		Send(Msg("tid", tid), callback);
	}

	public static void FactionTeamApplyList(int page, Action<JsonObject> callback)
	{
		Send(Msg("page", page), callback);
	}

	public static void FactionTeamApplyAgree(int applyuid, Action<JsonObject, JsonObject> callback)
	{
		Send(Msg("applyuid", applyuid), callback);
	}

	public static void FactionTroopDetail(int uid, Action<JsonObject> callback)
	{
		Send(Msg("uid", uid), callback);
	}

	public static void FactionMyTroopPkLogList(int page, Action<JsonObject> callback)
	{
		Send(Msg("page", page), callback);
	}

	public static void FactionPKLogReview(int logID, Action<JsonObject> callback)
	{
		Send(Msg("logID", logID), callback);
	}

	/// <summary>route: the map cells passed on the way, each sent as its site id.</summary>
	public static void FactionTeamMove(int siteIDFrom, int siteID, ArrayList route, Action<JsonObject> callback)
	{
		JsonArray cells = new JsonArray();
		// The ArrayList items are cast to FactionBattleMapCell, and each becomes row * 100 +
		// column before conversion to the server's form; for example, row 3, column 12 gives 312.
		// The list keeps the route's order.
		foreach (FactionBattleMapCell cell in route)
		{
			cells.Add(SiteID(cell.row * 100 + cell.column));
		}
		// Both ends are converted too, so every site id in the message is in the server's form.
		Send(Msg("siteIDFrom", SiteID(siteIDFrom), "siteID", SiteID(siteID), "route", cells), callback);
	}

	public static void GetFactionBattleShopGoodsData(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void FactionBattleShopExchangeGoods(int id, Action<JsonObject> callback)
	{
		Send(Msg("id", id), callback);
	}

	public static void FactionBattleShopExchangeOfficer(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	#endregion

	#region Exclusive shop

	/// <summary>Answer: diamond, traderBuyCount, reward.</summary>
	public static void ExclusiveShopBuy(int traderId, Action<JsonObject> callback)
	{
		Send(Msg("traderId", traderId), callback);
	}

	/// <summary>Answer: diamond, traderBuyCount.</summary>
	public static void ExclusiveShopResetBuyCount(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	#endregion

	#region Chat

	public static void SendWorldChatData(string words, Action<JsonObject> callback)
	{
		Send(Msg("words", words), callback);
	}

	public static void SendPrivateChatData(int uid, string content, int headIcon, string nick, int vip,
		int recvUid, int recvHeadIcon, string recvNick, int recvVip, int recvServerid, Action<JsonObject> callback)
	{
		// The message nests a send object and a recv object, the same keys that a privateChat
		// push's data carries.
		Send(Msg("send", Msg("uid", uid, "content", content, "headIcon", headIcon, "nick", nick, "vip", vip),
			"recv", Msg("uid", recvUid, "headIcon", recvHeadIcon, "nick", recvNick, "vip", recvVip, "serverid", recvServerid)), callback);
	}

	public static void GetWorldChatData(long time, Action<JsonObject> callback)
	{
		Send(Msg("time", time), callback);
	}

	public static void GetPrivateChatData(long time, Action<JsonObject> callback)
	{
		Send(Msg("time", time), callback);
	}

	public static void MarkPrivateChatReadTime(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void GetChatBlacklist(Action<JsonObject> callback)
	{
		Send(Msg(), callback);
	}

	public static void AddPlayerToChatBlacklist(int peerid, Action<JsonObject> callback)
	{
		Send(Msg("peerid", peerid), callback);
	}

	#endregion
}

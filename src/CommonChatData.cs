/// <summary>
/// One chat line; the receive* fields are the other side of a private chat.
/// </summary>
public class CommonChatData
{
	public ChatType chatType;
	public int uid;
	public string playerName;
	public string words;
	public long time;
	public int headIconId;
	public int vip;
	public int serverId;
	public int receivePlayerId;
	public string receivePlayerName;
	public int receiveHeadIconId;
	public int receiveVip;
	public int receiveServerId;
}

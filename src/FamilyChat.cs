/*
 * Holds one family chat message. Parse fills it from a JSON object's uid, nick, words and time
 * fields, converting the numeric ones.
 */
using SimpleJson;
using System;

public class FamilyChat
{ 
	public int uid;
	public string name;
	public string words;
	public long time;
	
	public static FamilyChat Parse(JsonObject data)
	{
		FamilyChat chat = new FamilyChat();
		chat.uid = Convert.ToInt32(data["uid"]);
		chat.name = data["nick"].ToString();
		chat.words = data["words"].ToString();
		chat.time = Convert.ToInt64(data["time"]);
		return chat;
	}
}

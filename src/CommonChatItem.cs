/*
 * Fills the name, words, head icon and vip from a chat line, while a chatTime line only sets its
 * time text. Clicking another player's head icon prepares a private chat through the world chat
 * page, and the blacklist button hands the line's uid to that page.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows one chat message (the common, "my" and time items of the chat page all carry it).
/// </summary>
public class CommonChatItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel wordsLabel;
	public HeadIconForScaleItem headIconItem;
	public VipItem vipItem;

	private CommonChatData mCommonChatData;

	public CommonChatData CommonChatData
	{
		get { return mCommonChatData; }
		set
		{
			mCommonChatData = value;
			if (mCommonChatData.chatType == ChatType.chatTime)
			{
				// time is read as milliseconds since the Unix epoch in UTC and shown in local
				// time; for example, 0 shows 1970-01-01 00:00 UTC in the local zone.
				wordsLabel.text = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(mCommonChatData.time).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
				return;
			}
			nameLabel.text = mCommonChatData.playerName;
			wordsLabel.text = mCommonChatData.words;
			headIconItem.HeadIconId = mCommonChatData.headIconId;
			vipItem.VipLevel = mCommonChatData.vip;
		}
	}

	public void HeadIconOnClick()
	{
		// Clicking the player's own head icon does nothing.
		if (mCommonChatData.uid != Player.UID)
		{
			UISystem.Instance.worldChatUI.PrepareChatToPlayer(mCommonChatData.uid, mCommonChatData.playerName, mCommonChatData.headIconId, mCommonChatData.vip, mCommonChatData.serverId);
		}
	}

	public void BlacklistButtonOnClick()
	{
		UISystem.Instance.worldChatUI.AddPlayerToChatBlacklist(mCommonChatData.uid);
	}
}

using UnityEngine;

/// <summary>
/// Holds a place in the chat table and shows its message through a chat item taken from the
/// chat page's pool by the message's type (my own messages in the "my" item).
/// </summary>
public class ChatAgentItem : MonoBehaviour
{
	private CommonChatItem mChatItem;

	public CommonChatData CommonChatData
	{
		get { return mChatItem == null ? null : mChatItem.CommonChatData; }
		set
		{
			if (value.uid == Player.UID)
			{
				if (value.chatType == ChatType.world)
				{
					value.chatType = ChatType.myWorld;
				}
				else if (value.chatType == ChatType.family)
				{
					value.chatType = ChatType.myFamily;
				}
				else if (value.chatType == ChatType.privateChat)
				{
					value.chatType = ChatType.myPrivateChat;
				}
			}

			if (mChatItem != null && mChatItem.CommonChatData.chatType != value.chatType)
			{
				UISystem.Instance.worldChatUI.RecycleChatItem(mChatItem);
				mChatItem = null;
			}
			if (mChatItem == null)
			{
				mChatItem = UISystem.Instance.worldChatUI.GetAvailableChatItem(value.chatType, transform);
			}
			mChatItem.CommonChatData = value;
		}
	}
}

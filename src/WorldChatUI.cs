/*
 * Drives a sliding chat page with world, private, notice and blacklist tabs. World chat is pulled
 * on demand: MarkAsNeedUpdateWorldChatData raises a flag, Update throttles the request, and
 * GetWorldChatDataCallback merges, caps, sorts and de-duplicates the messages into a processed
 * list. RefreshItems binds that list to pooled ChatAgentItem rows, and the private tab shares the
 * same rows. Private messages arrive either one at a time through ReceivePrivateChatData or as a
 * batch through GetPrivateChatDatasCallback, and both paths drop senders in the blacklist
 * dictionary. The first open requests the blacklist, and its callback starts the first world and
 * private fetches; Update fetches nothing until then.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJson;
using System.Text;
using Holoville.HOTween;

public class WorldChatUI : BaseUI
{
    public UITable chatTable;
    public GameObject noticeContent;
	public UILabel noticeLabel;
    public UIScrollView noticeScrollView;
    public UIScrollView chatScrollView;
    public GameObject chatContent;
    public UIScrollView blacklistScrollView;
    public GameObject blacklistContent;
    public UILabel blacklistLabel;
    public GameObject worldChatInputContent;
    public GameObject privateChatInputContent;
    public Transform recycle;
    public UIInput wordsInput;
    public UIInput privateChatInput;
    public UILabel chatTargetLabel;
    public UIButtonStateEx worldChatButton;
    public UIButtonStateEx privateChatButton;
    public UIButtonStateEx noticeButton;
    public UIButtonStateEx blacklistButton;
    public UISprite privateChatRedPointSprite;
    public UIPanel helperPanel;

    /// <summary>
    /// Loaded in Init, so Init has to run before GetAvailableChatItem or AddNewItemToUsedItemList
    /// creates any row.
    /// </summary>
    private GameObject commonChatItemPrefab;
    private GameObject myChatItemPrefab;
    private GameObject chatTimePrefab;
    private GameObject chatAgentPrefab;

    /// <summary>
    /// Raw world messages, kept sorted by time and capped at Constant.MAX_WORLD_CHAT_DATA_COUNT.
    /// The processed list is rebuilt from it after each fetch, skipping a message whose uid and
    /// time both match the entry kept just before it, and it is the list that gets displayed.
    /// </summary>
    private List<CommonChatData> mWorldChatDataList = new List<CommonChatData>();
    private List<CommonChatData> mProcessedWorldChatDataList = new List<CommonChatData>();
    /// <summary>
    /// Private messages, capped at Constant.MAX_PRIVATE_CHAT_DATA_COUNT. The push path appends to
    /// this list and the processed list together and trims their oldest entries together.
    /// </summary>
    private List<CommonChatData> mPrivateChatDataList = new List<CommonChatData>();
    private List<CommonChatData> mProcessedPrivateChatDataList = new List<CommonChatData>();

    /// <summary>
    /// While true, the first visible show selects the world tab, requests the blacklist and sets
    /// the target label.
    /// </summary>
    private bool mIsFirstOpen = true;
    /// <summary>
    /// While no world data has arrived, sending a message resets the recorded world time to 0, so
    /// the next fetch starts from time 0.
    /// </summary>
    private bool mNeverReceiveWorldChatData = true;
    /// <summary>
    /// Set by MarkAsNeedUpdateWorldChatData and cleared by Update once the fetch is issued.
    /// </summary>
    private bool mNeedUpdateWorldChatData;
    /// <summary>
    /// Set when a private message arrives while the private tab is not shown, and consumed in
    /// OnPageShowAnimationFinish.
    /// </summary>
    private bool mNeedUpdatePrivateChat;
	/// <summary>
	/// Counts visible frames. After each fetch Update waits 8 frames before it issues the next one,
	/// so several marks in a row give one fetch every 8 frames at most.
	/// </summary>
	private int delayTimer;
	/// <summary>
	/// When true, the next RefreshItems or show moves the scroll view to the bottom and then clears
	/// the flag.
	/// </summary>
	private bool mNeedTurnToBottom;

	/// <summary>
	/// Row pool shared by the world and private tabs. After RefreshItems the used list holds
	/// exactly one row per displayed entry, and spare rows wait in the recycled list, parented
	/// under recycle.
	/// </summary>
	private List<ChatAgentItem> mUsedWorldChatItemList = new List<ChatAgentItem>();
    private List<ChatAgentItem> mRecycledWorldChatItemList = new List<ChatAgentItem>();

    /// <summary>
    /// Blocked player uid mapped to nick. Incoming world and private messages from these uids are
    /// dropped.
    /// </summary>
    private Dictionary<int, string> mChatBlacklistDict = new Dictionary<int, string>();

    /// <summary>
    /// Time sent with the last request. GetWorldChatDatas skips the request only when the recorded
    /// newest time is older than this value.
    /// </summary>
    private long mLastRecordWorldChatTime = -1;
    private long mLastRecordPrivateChatTime = -1;
    /// <summary>
    /// Newest message time seen so far, sent as the starting point of the next incremental fetch.
    /// </summary>
    private long mRecordedWorldChatTime;
    private long mRecordedPrivateChatTime;

    /// <summary>
    /// CommonChatItem pool keyed by chat type. RecycleChatItem fills it and GetAvailableChatItem
    /// drains it.
    /// </summary>
    private Dictionary<ChatType, List<CommonChatItem>> mChatItemDict = new Dictionary<ChatType, List<CommonChatItem>>();

    /// <summary>
    /// The one running page tween. It is killed before any new tween or direct position change, so
    /// two movements never run against each other.
    /// </summary>
    private Tweener mPageTweener;
    /// <summary>
    /// Arguments of a pending hide, stored until the hide tween finishes and then passed to the
    /// base SetPageVisible.
    /// </summary>
    private bool mCachedVisible = false;
    private int mCachedPopStackCount = 0;
    private int mCachedChangeVisibleCount = 0;

    /// <summary>
    /// Last visibility requested through SetPageVisible. The city UI hook uses it to snap the page
    /// back into view.
    /// </summary>
    private bool mIsShow;
    /// <summary>
    /// A target id of 0 means no private chat target, and ButtonSendToTargetOnClick refuses to
    /// send.
    /// </summary>
    private int mPrivateChatTargetId = 0;
    private int mPrivateChatTargetHeadIcon = 0;
    private int mPrivateChatTargetServerId = 0;
    private int mPrivateChatTargetVip = 0;
	private string mPrivateChatTargetName = string.Empty;
    /// <summary>
    /// Keeps Update from fetching until GetChatBlacklistCallback has run the first world and
    /// private fetches.
    /// </summary>
    private bool mIsFirstGetChatDatas = true;

	void Start()
	{
        // Registers this instance with UISystem and starts with the page object inactive.
        UISystem.Instance.worldChatUI = this;
        pageGameObject.SetActive(false);
	}
	
	void Update()
	{
        // 当这个UI可见的时候才收聊天消息
        if (IsVisible)
        {
            if (delayTimer > 0)
            {
                delayTimer--;
            }

            // A fetch needs all three: a pending mark, an expired throttle and the initial fetch
            // already done. The timer is then set to 8 frames.
            if (mNeedUpdateWorldChatData && delayTimer < 1 && !mIsFirstGetChatDatas)
            {
                GetWorldChatDatas();
                mNeedUpdateWorldChatData = false;
				delayTimer = 8;
            }
        }
	}

	#region Button Callback

    /// <summary>
    /// Shows the chat list with the world input and marks only the world button as pressed. The
    /// callbacks read these Press flags to decide which list to redraw. The shared rows are rebound
    /// to the processed world list and scrolled to the bottom.
    /// </summary>
    public void ButtonWorldChatOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);

        chatContent.SetActive(true);
        noticeContent.SetActive(false);
        blacklistContent.SetActive(false);
        worldChatInputContent.SetActive(true);
        privateChatInputContent.SetActive(false);

        worldChatButton.Press = true;
        privateChatButton.Press = false;
        noticeButton.Press = false;
        blacklistButton.Press = false;

        chatTable.repositionNow = true;
        mNeedTurnToBottom = true;
        RefreshItems(mProcessedWorldChatDataList);
    }

    /// <summary>
    /// Same switch as the world tab, but bound to the processed private list. It also hides the
    /// private red point and the city red dot, then reports the read time to the server.
    /// </summary>
    public void ButtonPrivateChatOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);

        chatContent.SetActive(true);
        noticeContent.SetActive(false);
        blacklistContent.SetActive(false);
        worldChatInputContent.SetActive(false);
        privateChatInputContent.SetActive(true);

        worldChatButton.Press = false;
        privateChatButton.Press = true;
        noticeButton.Press = false;
        blacklistButton.Press = false;

        chatTable.repositionNow = true;
        mNeedTurnToBottom = true;
        RefreshItems(mProcessedPrivateChatDataList);
        ShowPrivateChatRedPoint(false);
        UISystem.Instance.cityUI.ShowWorldChatRedDot(false);
        MarkPrivateChatReadTime();
    }

    /// <summary>
    /// Shows only the notice text. The two input containers keep whatever state they had.
    /// </summary>
    public void ButtonNoticeOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);

        chatContent.SetActive(false);
        noticeContent.SetActive(true);
        blacklistContent.SetActive(false);

        worldChatButton.Press = false;
        privateChatButton.Press = false;
        noticeButton.Press = true;
        blacklistButton.Press = false;
    }

    /// <summary>
    /// Shows the blacklist text and scrolls it back to its start.
    /// </summary>
    public void ButtonBlacklistOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);

        chatContent.SetActive(false);
        noticeContent.SetActive(false);
        blacklistContent.SetActive(true);

        worldChatButton.Press = false;
        privateChatButton.Press = false;
        noticeButton.Press = false;
        blacklistButton.Press = true;
        blacklistScrollView.ResetPosition();
    }

    #endregion

	#region Interface

	/// <summary>
	/// Loads the four row prefabs and parks the page off screen at x = -750.
	/// </summary>
	public void Init()
	{ 
        commonChatItemPrefab = Resources.Load("Prefab/ChatItemPrefabs/CommonChatItem") as GameObject;
        myChatItemPrefab = Resources.Load("Prefab/ChatItemPrefabs/MyChatItem") as GameObject;
        chatTimePrefab = Resources.Load("Prefab/ChatItemPrefabs/ChatTimeItem") as GameObject;
        chatAgentPrefab = Resources.Load("Prefab/ChatItemPrefabs/ChatAgentItem") as GameObject;
		
        SetToPageHideState();

        // Leaving the queue snaps the page off screen without a tween.
        Event_QuitQueue += (BaseUI page) =>
        {
            SetToPageHideState();
        };

        // When the city UI re-enters the queue and this page was last asked to show, it snaps back
        // into view without animation.
        UISystem.Instance.cityUI.Event_EnterQueue += (BaseUI page) =>
        {
            if (mIsShow)
            {
                SetToPageShowState();
            }
        };

        // Fills the notice tab from the notice UI's current data. Null data leaves the label
        // unchanged.
        UpdateNotice(UISystem.Instance.noticeUI.NoticeData);

        ShowPrivateChatRedPoint(false);
    }

    /// <summary>
    /// Parks an item in the pool for its data's chat type, or for world when it has no data. A null
    /// item is ignored.
    /// </summary>
    public void RecycleChatItem(CommonChatItem whichItem)
    {
        if (whichItem == null)
        {
            return;
        }

        ChatType key = ChatType.world;
        if (whichItem.CommonChatData != null)
        {
            key = whichItem.CommonChatData.chatType;
        }

        if (!mChatItemDict.ContainsKey(key))
        {
            mChatItemDict.Add(key, new List<CommonChatItem>());
        }

        mChatItemDict[key].Add(whichItem);
        whichItem.transform.parent = recycle;
    }

    /// <summary>
    /// Reuses the first pooled item of this type if there is one. Otherwise it instantiates under
    /// chatTable, using myChatItemPrefab for the three "my" types, chatTimePrefab for time rows and
    /// the common prefab for all other types. Either way the item is moved under root at the local
    /// origin.
    /// </summary>
    public CommonChatItem GetAvailableChatItem(ChatType type, Transform root)
    {
        CommonChatItem target = null;
        if (mChatItemDict.ContainsKey(type) && mChatItemDict[type].Count > 0)
        {
            target = mChatItemDict[type][0];
            target.transform.parent = root;
            target.transform.localPosition = Vector3.zero;
            mChatItemDict[type].RemoveAt(0);
            return target;
        }

        GameObject obj = null;
        switch (type)
        {
            case ChatType.world:
            case ChatType.family:
            case ChatType.privateChat:
                obj = NGUITools.AddChild(chatTable.gameObject, commonChatItemPrefab);
                break;
            case ChatType.myWorld:
            case ChatType.myFamily:
            case ChatType.myPrivateChat:
                obj = NGUITools.AddChild(chatTable.gameObject, myChatItemPrefab);
                break;
            case ChatType.chatTime:
                obj = NGUITools.AddChild(chatTable.gameObject, chatTimePrefab);
                break;
            default:
                obj = NGUITools.AddChild(chatTable.gameObject, commonChatItemPrefab);
                break;
		}

        target = obj.GetComponent<CommonChatItem>();        
        target.transform.parent = root;
        target.transform.localPosition = Vector3.zero;
        return target;
    }

    /// <summary>
    /// The city red dot is shown only while the page object is inactive in the hierarchy.
    /// </summary>
    public void MarkAsNeedUpdateWorldChatData()
    {
        mNeedUpdateWorldChatData = true;
        mNeverReceiveWorldChatData = false;
        UISystem.Instance.cityUI.ShowWorldChatRedDot(!pageGameObject.activeInHierarchy);
    }

    /// <summary>
    /// The private red point appears only when the private tab is not the selected one.
    /// </summary>
    public void MarkAsNeedUpdatePrivateChatData()
    {
        mNeedUpdatePrivateChat = true;
        UISystem.Instance.cityUI.ShowWorldChatRedDot(!pageGameObject.activeInHierarchy);
        ShowPrivateChatRedPoint(!privateChatButton.Press);
    }

    public void ShowPrivateChatRedPoint(bool show)
    {
        privateChatRedPointSprite.gameObject.SetActive(show);
    }

    public void MarkPrivateChatReadTime()
    {
        NetworkManager.MarkPrivateChatReadTime(MarkPrivateChatReadTimeCallback);
    }

    void MarkPrivateChatReadTimeCallback(JsonObject data)
    {
        
    }

    /// <summary>
    /// During the slide the chat table sits under helperPanel. OnPageShowAnimationFinish moves it
    /// back under the scroll view. The page eases to x = 0 over 0.4 s.
    /// </summary>
    void DoPageShowAnimation()
    {
        if (mPageTweener != null)
        {
            mPageTweener.Kill();
            mPageTweener = null;
        }

        TweenParms tp = new TweenParms();

        chatTable.transform.parent = helperPanel.transform;
        helperPanel.Refresh();
        chatScrollView.panel.Refresh();
        tp.Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutSine).OnComplete(OnPageShowAnimationFinish);
        mPageTweener = HOTween.To(pageGameObject.transform, 0.4f, tp);
    }

    IEnumerator MoveChatTableToHelperPanelDelay()
    {
        yield return 0;
        chatTable.transform.parent = helperPanel.transform;
        helperPanel.Refresh();
        chatScrollView.panel.Refresh();
    }

    /// <summary>
    /// Slides linearly to x = -750 over 0.35 s. Base visibility changes only in
    /// OnPageHideAnimationFinish, so the page stays visible while it moves out.
    /// </summary>
    void DoPageHideAnimation()
    {
        if (mPageTweener != null)
        {
            mPageTweener.Kill();
            mPageTweener = null;
        }

        TweenParms tp = new TweenParms();
        tp.Prop("localPosition", new Vector3(-750, 0, 0)).Ease(EaseType.Linear).OnComplete(OnPageHideAnimationFinish);
        mPageTweener = HOTween.To(pageGameObject.transform, 0.35f, tp);
    }

    void OnPageHideAnimationFinish()
    {
        // Applies the visibility arguments that SetPageVisible cached when it started the hide.
        base.SetPageVisible(mCachedVisible, mCachedPopStackCount, mCachedChangeVisibleCount);
    }

    /// <summary>
    /// Returns the table to the scroll view's panel first, then applies a pending private update.
    /// The list is redrawn and marked read only if the private tab is selected, but the flag is
    /// cleared either way.
    /// </summary>
    void OnPageShowAnimationFinish()
    {
        chatTable.transform.parent = chatScrollView.transform;
        chatScrollView.panel.Refresh();

        if (mNeedUpdatePrivateChat)
        {
            if (privateChatButton.Press)
            {
                RefreshItems(mProcessedPrivateChatDataList);
                MarkPrivateChatReadTime();
            }
            mNeedUpdatePrivateChat = false;
        }
    }

    /// <summary>
    /// Snaps off screen without touching base visibility.
    /// </summary>
    void SetToPageHideState()
    {
        if (mPageTweener != null)
        {
            mPageTweener.Kill();
            mPageTweener = null;
        }
        pageGameObject.transform.localPosition = new Vector3(-750, 0, 0);
    }

    /// <summary>
    /// Snaps into view, makes the base page visible and runs the show-finish step, so the table is
    /// reparented and pending private data is applied.
    /// </summary>
    public void SetToPageShowState()
    {
        if (mPageTweener != null)
        {
            mPageTweener.Kill();
            mPageTweener = null;
        }
        pageGameObject.transform.localPosition = new Vector3(0, 0, 0);
        base.SetPageVisible(true, 0, 0);
        OnPageShowAnimationFinish();
    }

	// popStackCount == 0 代表这个界面单独存在,没有与其它界面相关联
	// changeVisibleCount 有如下值 -1 ,0, +1, 代表visible属性更改的次数
	public override void SetPageVisible(bool visible, int popStackCount = 0, int changeVisibleCount = 0)
	{
        // Showing applies base visibility at once and then starts the slide-in. Hiding caches the
        // arguments and starts the slide-out, and base visibility follows only when that tween
        // finishes.
        mIsShow = visible;
        if (visible)
        {
            base.SetPageVisible(visible, popStackCount, changeVisibleCount); 
            mNeedTurnToBottom = true;

            // On show, the city red dot mirrors the private red point.
            UISystem.Instance.cityUI.ShowWorldChatRedDot(privateChatRedPointSprite.gameObject.activeSelf);

            chatTable.Reposition();
            
            // The first show selects the world tab, loads the blacklist and initial chat, and sets
            // the target label.
            if (mIsFirstOpen)
            {
                mIsFirstOpen = false;
                ButtonWorldChatOnClick();
                GetChatBlacklist();
                UpdatePrivateChatTarget();
            }
            else
            {
                // mNeedTurnToBottom was set just above, so this branch depends only on whether a
                // world fetch is pending. A pending fetch scrolls to the bottom in its own
                // RefreshItems.
                if (!mNeedUpdateWorldChatData && mNeedTurnToBottom)
                {
                    // A bottom pivot plus ResetPosition lines the content up with the panel's
                    // bottom edge. The pivot then returns to top, so content that fits without
                    // scrolling stays aligned to the top.
                    if (chatScrollView.shouldMoveVertically)
                    {
                        chatScrollView.contentPivot = UIWidget.Pivot.Bottom;
                    }
                    
                    chatScrollView.ResetPosition();
                    chatScrollView.contentPivot = UIWidget.Pivot.Top;
                    mNeedTurnToBottom = false;
                }
            }
            DoPageShowAnimation();
        }
        else
        {
            mCachedVisible = visible;
            mCachedPopStackCount = popStackCount;
            mCachedChangeVisibleCount = changeVisibleCount;
            DoPageHideAnimation();
        }
    }

    /// <summary>
    /// Accepts 1 to 100 characters. The callback only clears the input, and the world list is not
    /// changed here.
    /// </summary>
    public void ButtonSendOnClick()
    {
        if (wordsInput.value.Length > 100)
        {
            UISystem.ShowDialog(LocalizationTool.GetText("world_chat_length_error"));
            return;
        }
        else if (wordsInput.value.Length <= 0)
        {
            UISystem.ShowDialog(LocalizationTool.GetText("world_chat_no_words_send"));
            return;
        }

        mNeedTurnToBottom = true;

        // Until any world data arrives, the next fetch is asked to start from time 0.
        if (mNeverReceiveWorldChatData)
        {
            mRecordedWorldChatTime = 0;
        }
        
        NetworkManager.SendWorldChatData(wordsInput.value, SendWorldChatDataCallback);
    }

    /// <summary>
    /// Needs a chosen target and 1 to 100 characters. It sends the full sender and target profile,
    /// and on success the callback pushes the server's echo into the private list.
    /// </summary>
    public void ButtonSendToTargetOnClick()
    {
        if (mPrivateChatTargetId == 0)
        {
            UISystem.ShowDialog(LocalizationTool.GetText("no_chat_target"));
            return;
        }
        if (privateChatInput.value.Length > 100)
        {
            UISystem.ShowDialog(LocalizationTool.GetText("world_chat_length_error"));
            return;
        }
        else if (privateChatInput.value.Length <= 0)
        {
            UISystem.ShowDialog(LocalizationTool.GetText("world_chat_no_words_send"));
            return;
        }

        NetworkManager.SendPrivateChatData(Player.UID, privateChatInput.value, Player.HeadIconId, Player.PlayerName, Player.Vip,
            mPrivateChatTargetId, mPrivateChatTargetHeadIcon, mPrivateChatTargetName, mPrivateChatTargetVip, mPrivateChatTargetServerId, 
            SendPrivateChatDataCallback);
        mNeedTurnToBottom = true;
    }

    public void ButtonCloseOnClick()
    {
        SetPageVisible(false, 0, 0);
    }

	#endregion

	#region Assistant Methods

    /// <summary>
    /// Decides whether to stick to the bottom. Take a clip centre y of 0 and a height of 600, so
    /// clipMinY is -300. Content ending at -305 gives -295 &gt; -300, so the view follows new rows.
    /// Content ending at -400 means the user has scrolled up, and the position is kept. Content
    /// that does not scroll vertically also sticks.
    /// </summary>
    void RefreshItems(List<CommonChatData> whichList)
    {
        Bounds nowBounds = chatScrollView.bounds;
        Vector4 finalRegion = chatScrollView.panel.finalClipRegion;
        float contentMinY = nowBounds.min.y;
        float clipMinY = finalRegion.y - finalRegion.w / 2.0f;

        mNeedTurnToBottom |= (contentMinY + 10f) > clipMinY;
        mNeedTurnToBottom = mNeedTurnToBottom || (!chatScrollView.shouldMoveVertically);

        // Makes the used row count equal the list length. Spare rows leave from the front and new
        // rows join at the end: 5 used rows and 3 entries recycle 2.
        int countDis = mUsedWorldChatItemList.Count - whichList.Count;

        if (countDis > 0)
        {
            for (int i = 0; i < countDis; ++i)
            {
                RecycleItemFromUsedItemList();
            }
        }
        
        if (countDis < 0)
        {
            for (int i = 0; i < -countDis; ++i)
            {
                AddNewItemToUsedItemList();
            }
        }

        // Binds rows to entries by index. Each row is named after the entry time, with "-d"
        // appended to every row that is not a time row.
        for (int i = 0; i < whichList.Count; ++i)
        {
            mUsedWorldChatItemList[i].CommonChatData = whichList[i];
            mUsedWorldChatItemList[i].name = whichList[i].time.ToString();
            if (whichList[i].chatType != ChatType.chatTime)
            {
                mUsedWorldChatItemList[i].name += "-d";
            }
        }

        chatTable.Reposition();

        if (mNeedTurnToBottom)
        {
            chatScrollView.InvalidateBounds();
            if (chatScrollView.shouldMoveVertically)
            {
                chatScrollView.contentPivot = UIWidget.Pivot.Bottom;
            }

            chatScrollView.ResetPosition();
            chatScrollView.contentPivot = UIWidget.Pivot.Top;
            mNeedTurnToBottom = false;
        }

        // Turning the table object off and on runs OnDisable and OnEnable on it and on its
        // children.
        chatTable.gameObject.SetActive(false);
        chatTable.gameObject.SetActive(true);
    }

    /// <summary>
    /// Prefers the oldest recycled row and reparents it under the table. Only an empty recycle list
    /// causes a new row to be instantiated.
    /// </summary>
    void AddNewItemToUsedItemList()
    {
        if (mRecycledWorldChatItemList.Count > 0)
        {
            ChatAgentItem target = mRecycledWorldChatItemList[0];
            target.transform.parent = chatTable.transform;
            mUsedWorldChatItemList.Add(target);
            mRecycledWorldChatItemList.RemoveAt(0);
        }
        else
        {
            GameObject obj = NGUITools.AddChild(chatTable.gameObject, chatAgentPrefab);
            ChatAgentItem target = obj.GetComponent<ChatAgentItem>();
            mUsedWorldChatItemList.Add(target);
        }
    }

    /// <summary>
    /// Takes rows from the front of the used list. An empty list does nothing.
    /// </summary>
    void RecycleItemFromUsedItemList()
    {
        if (mUsedWorldChatItemList.Count > 0)
        {
            ChatAgentItem target = mUsedWorldChatItemList[0];
            target.transform.parent = recycle;
            mRecycledWorldChatItemList.Add(target);
            mUsedWorldChatItemList.RemoveAt(0);
        }
    }

    #endregion

    #region Network Callback

    /// <summary>
    /// Any code other than CODE_OK leaves every list and the recorded time unchanged.
    /// </summary>
    void GetWorldChatDataCallback(JsonObject data)
    {
        int code = Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("GetWorldChatdataCallback --------------- with code:{0} data:{1}", code, data));

        if (code == NetworkManager.CODE_OK)
        {
            mProcessedWorldChatDataList.Clear();

            JsonArray chatDatas = data["data"] as JsonArray;
            int addedItemCount = chatDatas.Count;
            int willBeCount = addedItemCount + mWorldChatDataList.Count;
            // Trims the oldest entries before appending. With a cap of 100, 90 stored and 30
            // incoming, the total would be 120, so 20 are removed. If the batch alone reaches the
            // cap, all stored entries go and the whole batch is still appended.
            if (willBeCount > Constant.MAX_WORLD_CHAT_DATA_COUNT) // 如果超过储存的聊天记录上限需要移除一部分
            {
                int removeCount = willBeCount - Constant.MAX_WORLD_CHAT_DATA_COUNT;
                if (removeCount > mWorldChatDataList.Count)
                {
                    removeCount = mWorldChatDataList.Count;
                }
                mWorldChatDataList.RemoveRange(0, removeCount);
            }
            
            for (int i = 0; i < chatDatas.Count; ++i)
            {
                CommonChatData newData = new CommonChatData();
                newData.uid = Convert.ToInt32((chatDatas[i] as JsonObject)["uid"]);
                newData.playerName = Convert.ToString((chatDatas[i] as JsonObject)["nick"]);
                newData.words = Convert.ToString((chatDatas[i] as JsonObject)["words"]);
                newData.time = Convert.ToInt64((chatDatas[i] as JsonObject)["time"]);
                // headIcon and vip are optional and keep their defaults when absent.
                if ((chatDatas[i] as JsonObject).ContainsKey("headIcon"))
                {
                    newData.headIconId = Convert.ToInt32((chatDatas[i] as JsonObject)["headIcon"]);
                }
                if ((chatDatas[i] as JsonObject).ContainsKey("vip"))
                {
                    newData.vip = Convert.ToInt32((chatDatas[i] as JsonObject)["vip"]);
                }
                
                newData.chatType = ChatType.world;

                if (!mChatBlacklistDict.ContainsKey(newData.uid))
                {
                    mWorldChatDataList.Add(newData);
                }
            }

            // Sorts ascending by time, so the last element is the newest.
            mWorldChatDataList.Sort(SortByTime);

            if (mWorldChatDataList.Count > 0)
            {
                mRecordedWorldChatTime = mWorldChatDataList[mWorldChatDataList.Count - 1].time;
            }

            // Skips an entry whose uid and time both match the previous kept one. For example, uid
            // 7 at time 500 twice in a row shows once.
            long lastRecordedTime = -1;
            int lastRecordedPlayerUID = -1;
            for (int i = 0; i < mWorldChatDataList.Count; ++i)
            {
                if (mWorldChatDataList[i].uid != lastRecordedPlayerUID || mWorldChatDataList[i].time != lastRecordedTime)
                {
                    mProcessedWorldChatDataList.Add(mWorldChatDataList[i]);
                    lastRecordedPlayerUID = mWorldChatDataList[i].uid;
                    lastRecordedTime = mWorldChatDataList[i].time;
                }
            }

            // Redraws only when the world tab is selected and visible. Otherwise the processed
            // list waits for ButtonWorldChatOnClick.
            if (worldChatButton.Press && IsVisible)
            {
                RefreshItems(mProcessedWorldChatDataList);
            }

            mNeverReceiveWorldChatData = false;
        }
    }

    void SendWorldChatDataCallback(JsonObject data)
    {
        int code = Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("SendWorldChatDataCallback --------------- with code:{0} data:{1}", code, data));

        if (code == NetworkManager.CODE_OK)
        {
            wordsInput.value = string.Empty;
        }
    }

	void SendPrivateChatDataCallback(JsonObject data)
    {
        int code = Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("SendPrivateChatDataCallback --------------- with code:{0} data:{1}", code, data));

        if (code == NetworkManager.CODE_OK)
        {
            privateChatInput.value = string.Empty;
            // Routes the server's copy of the sent message through the push path, so it appears
            // without a fetch.
            if (data.ContainsKey("data"))
            {
                ReceivePrivateChatData(data["data"] as JsonObject);
            }
        }
    }

    /// <summary>
    /// Adds one pushed private message. It counts as unread when its send time is later than
    /// Player.LastPrivateChatReadTime.
    /// </summary>
    public void ReceivePrivateChatData(JsonObject data)
    {
        Debug.Log(string.Format("ReceivePrivateChatData --------------- data {0} ,", data));

        JsonObject senderData = data["send"] as JsonObject;
        JsonObject recvData = data["recv"] as JsonObject;

        bool needMarkThisNewPrivateChatMessage = false;

        // senderData
        int uid = Convert.ToInt32(senderData["uid"]);
        string words = Convert.ToString(senderData["content"]);
        int headIconId = Convert.ToInt32(senderData["headIcon"]);
        string playerName = Convert.ToString(senderData["nick"]);
        int vip = Convert.ToInt32(senderData["vip"]);
        long sendTime = Convert.ToInt64(senderData["tchat"]);
        needMarkThisNewPrivateChatMessage = sendTime > Player.LastPrivateChatReadTime;
        int serverId = 0;
        if (senderData.ContainsKey("serverid"))
        {
            serverId = Convert.ToInt32(senderData["serverid"]);
        }

        // receiver data
        int receiverUid = Convert.ToInt32(recvData["uid"]);
        int receiveHeadIconId = Convert.ToInt32(recvData["headIcon"]);
        string receivePlayerName = Convert.ToString(recvData["nick"]);
        int receiveVip = Convert.ToInt32(recvData["vip"]);
        int receivingServerId = 0;
        if (recvData.ContainsKey("serverid"))
        {
            receivingServerId = Convert.ToInt32(recvData["serverid"]);
        }
        
        CommonChatData newData = new CommonChatData();
        // Messages sent by the local player get the "my" type, the others get privateChat.
        if (uid == Player.UID)
        {
            newData.chatType = ChatType.myPrivateChat;
        }
        else
        {
            newData.chatType = ChatType.privateChat;
        }
        newData.headIconId = headIconId;
        newData.playerName = playerName;
        newData.time = sendTime;
        newData.uid = uid;
        newData.vip = vip;
        newData.words = words;
        newData.serverId = serverId;
        newData.receiveHeadIconId = receiveHeadIconId;
        newData.receivePlayerId = receiverUid;
        newData.receivePlayerName = receivePlayerName;
        newData.receiveVip = receiveVip;
        newData.receiveServerId = receivingServerId;

        // The blacklist check runs after parsing, and a blocked sender changes nothing.
        if (mChatBlacklistDict.ContainsKey(newData.uid))
        {
            return;
        }

        // Only the newest entry is compared. For example, a push matching the send echo's uid and
        // time is dropped.
        if (mPrivateChatDataList.Count > 0)
        {
            int lastIndex = mPrivateChatDataList.Count - 1;
            if (mPrivateChatDataList[lastIndex].uid == newData.uid && mPrivateChatDataList[lastIndex].time == newData.time)
            {
                return;
            }
        }

        // At the cap, the oldest entry is dropped from both lists before the new one is appended.
        if (mPrivateChatDataList.Count >= Constant.MAX_PRIVATE_CHAT_DATA_COUNT)
        {
            mPrivateChatDataList.RemoveAt(0);
            mProcessedPrivateChatDataList.RemoveAt(0);
        }

        mPrivateChatDataList.Add(newData);
        mProcessedPrivateChatDataList.Add(newData);
        mRecordedPrivateChatTime = newData.time;

        // When the private tab is not on screen, only an unread message raises the red dots and
        // the pending flag.
        if (privateChatButton.Press && IsVisible)
        {
            RefreshItems(mProcessedPrivateChatDataList);
        }
        else
        {
            if (needMarkThisNewPrivateChatMessage)
            {
                MarkAsNeedUpdatePrivateChatData();
            }
        }
    }

    /// <summary>
    /// Sends the newest recorded time as the starting point. The callback then advances
    /// mRecordedWorldChatTime.
    /// </summary>
    void GetWorldChatDatas()
    {
        if (mLastRecordWorldChatTime > mRecordedWorldChatTime)
        {
            return;
        }
        mLastRecordWorldChatTime = mRecordedWorldChatTime;
        NetworkManager.GetWorldChatData(mRecordedWorldChatTime, GetWorldChatDataCallback);
    }

    /// <summary>
    /// Same gate as the world fetch, but on the private times.
    /// </summary>
    void GetPrivateChatDatas()
    {
        if (mLastRecordPrivateChatTime > mRecordedPrivateChatTime)
        {
            return;
        }
        mLastRecordPrivateChatTime = mRecordedPrivateChatTime;
        NetworkManager.GetPrivateChatData(mRecordedPrivateChatTime, GetPrivateChatDatasCallback);
    }

    /// <summary>
    /// Batch counterpart of ReceivePrivateChatData. It trims like the world callback but does not
    /// sort, so entries stay in response order, and the recorded time comes from the last element.
    /// </summary>
    void GetPrivateChatDatasCallback(JsonObject data)
    {
        int code = Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("GetPrivateChatDatasCallback --------------- with code:{0} data:{1}", code, data));

        if (code == NetworkManager.CODE_OK)
        {
            JsonArray chatDatas = data["data"] as JsonArray;

            bool needMarkThisNewPrivateChatMessage = false;

            int addedItemCount = chatDatas.Count;
            int willBeCount = addedItemCount + mPrivateChatDataList.Count;
            int removeCount = willBeCount - Constant.MAX_PRIVATE_CHAT_DATA_COUNT;
            if (removeCount > 0)
            {
                if (removeCount > mPrivateChatDataList.Count)
                {
                    removeCount = mPrivateChatDataList.Count;
                }
                mPrivateChatDataList.RemoveRange(0, removeCount);
            }

            int addedCount = 0;

            foreach (JsonObject jsonObj in chatDatas)
            {
                JsonObject senderData = jsonObj["send"] as JsonObject;
                JsonObject recvData = jsonObj["recv"] as JsonObject;

                // senderData
                int uid = Convert.ToInt32(senderData["uid"]);
                string words = Convert.ToString(senderData["content"]);
                int headIconId = Convert.ToInt32(senderData["headIcon"]);
                string playerName = Convert.ToString(senderData["nick"]);
                int vip = Convert.ToInt32(senderData["vip"]);
                long sendTime = Convert.ToInt64(senderData["tchat"]);
                // One unread message anywhere in the batch is enough to raise the marker.
                needMarkThisNewPrivateChatMessage |= sendTime > Player.LastPrivateChatReadTime;
                int serverId = 0;
                if (senderData.ContainsKey("serverid"))
                {
                    serverId = Convert.ToInt32(senderData["serverid"]);
                }

                // receiver data
                int receiverUid = Convert.ToInt32(recvData["uid"]);
                int receiveHeadIconId = Convert.ToInt32(recvData["headIcon"]);
                string receivePlayerName = Convert.ToString(recvData["nick"]);
                int receiveVip = Convert.ToInt32(recvData["vip"]);
                int receivingServerId = 0;
                if (recvData.ContainsKey("serverid"))
                {
                    receivingServerId = Convert.ToInt32(recvData["serverid"]);
                }

                CommonChatData newData = new CommonChatData();
                if (uid == Player.UID)
                {
                    newData.chatType = ChatType.myPrivateChat;
                }
                else
                {
                    newData.chatType = ChatType.privateChat;
                }
                newData.headIconId = headIconId;
                newData.playerName = playerName;
                newData.time = sendTime;
                newData.uid = uid;
                newData.vip = vip;
                newData.words = words;
                newData.serverId = serverId;
                newData.receiveHeadIconId = receiveHeadIconId;
                newData.receivePlayerId = receiverUid;
                newData.receivePlayerName = receivePlayerName;
                newData.receiveVip = receiveVip;
                newData.receiveServerId = receivingServerId;

                if (!mChatBlacklistDict.ContainsKey(newData.uid))
                {
                    mPrivateChatDataList.Add(newData);
                    addedCount += 1;
                }
            }

            if (mPrivateChatDataList.Count > 0)
            {
                mRecordedPrivateChatTime = mPrivateChatDataList[mPrivateChatDataList.Count - 1].time;
            }

            // Rebuilds the processed list from scratch with the same rule used for world data:
            // skip an entry whose uid and time match the one kept before it.
            mProcessedPrivateChatDataList.Clear();

            int lastRecordPlayerUid = -1;
            long lastRecordTime = -1;
            for (int i = 0; i < mPrivateChatDataList.Count; ++i)
            {
                if (mPrivateChatDataList[i].uid != lastRecordPlayerUid || mPrivateChatDataList[i].time != lastRecordTime)
                {
                    mProcessedPrivateChatDataList.Add(mPrivateChatDataList[i]);
                    lastRecordPlayerUid = mPrivateChatDataList[i].uid;
                    lastRecordTime = mPrivateChatDataList[i].time;
                }
            }

            // If every message in the batch was blocked, the UI is not touched.
            if (addedCount > 0)
            {
                if (IsVisible && privateChatButton.Press)
                {
                    RefreshItems(mProcessedPrivateChatDataList);
                }
                else
                {
                    if (needMarkThisNewPrivateChatMessage)
                    {
                        MarkAsNeedUpdatePrivateChatData();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ascending by time, with equal times returning 0.
    /// </summary>
    int SortByTime(CommonChatData a, CommonChatData b)
    {
        return a.time > b.time ? 1 : (a.time < b.time ? -1 : 0);
    }

    /// <summary>
    /// Writes the title line, then the content line plus a blank line, for each notice entry in
    /// order.
    /// </summary>
    void UpdateNotice(JsonArray noticeData)
    {
        if (noticeData == null)
        {
            return;
        }

        noticeLabel.text = string.Empty;
        foreach(JsonObject data in noticeData)
        {
            noticeLabel.text = string.Format("{0}{1}\n", noticeLabel.text, data["title"].ToString());
            noticeLabel.text = string.Format("{0}{1}\n\n", noticeLabel.text, data["content"].ToString());
        }
    }

    void GetChatBlacklist()
    {
        NetworkManager.GetChatBlacklist(GetChatBlacklistCallback);
    }

    /// <summary>
    /// On success, replaces the whole dictionary with the server list, and a repeated peerid keeps
    /// its first nick.
    /// </summary>
    void GetChatBlacklistCallback(JsonObject data)
    {
        int code = Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("GetChatBlacklistCallback --------------- with code:{0} data:{1}", code, data));

        if (code == NetworkManager.CODE_OK)
        {
            mChatBlacklistDict.Clear();
            JsonArray blackList = data["data"] as JsonArray;
            foreach (JsonObject jsonData in blackList)
            {
                int peerid = Convert.ToInt32(jsonData["peerid"]);
                string playerName = Convert.ToString(jsonData["nick"]);
                if (!mChatBlacklistDict.ContainsKey(peerid))
                {
                    mChatBlacklistDict.Add(peerid, playerName);
                }
            }
            RefreshBlackList();
        }

        // Runs whatever the response code, so a failed blacklist request still starts the first
        // world and private fetches.
        if (mIsFirstGetChatDatas)
        {
            GetWorldChatDatas();
            GetPrivateChatDatas();
            mIsFirstGetChatDatas = false;
        }
    }

    /// <summary>
    /// One nick per line, in dictionary enumeration order.
    /// </summary>
    void RefreshBlackList()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<int, string> kv in mChatBlacklistDict)
        {
            sb.Append(kv.Value + "\n");
        }
        blacklistLabel.text = sb.ToString();
        blacklistScrollView.ResetPosition();
    }

    /// <summary>
    /// Requests the add only for players not yet listed. Entries already stored from that player
    /// stay, and only later messages are filtered.
    /// </summary>
    public void AddPlayerToChatBlacklist(int playerId)
    {
        if (!mChatBlacklistDict.ContainsKey(playerId))
        {
            NetworkManager.AddPlayerToChatBlacklist(playerId, AddPlayerToChatBlacklistCallback);
        }
    }

    /// <summary>
    /// Switches to the private tab first and then stores the target. serverId defaults to 0 when
    /// omitted.
    /// </summary>
    public void PrepareChatToPlayer(int playerId, string playerName, int headIcon, int vip, int serverId = 0)
    {
        ButtonPrivateChatOnClick();
        mPrivateChatTargetId = playerId;
        mPrivateChatTargetName = playerName;
        mPrivateChatTargetHeadIcon = headIcon;
        mPrivateChatTargetVip = vip;
        mPrivateChatTargetServerId = serverId;

        UpdatePrivateChatTarget();
    }

    void AddPlayerToChatBlacklistCallback(JsonObject data)
    {
        // The result code is only logged, and the blacklist is fetched again after any reply.
        int code = Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("AddPlayerToChatBlacklistCallback --------------- with code:{0} data:{1}", code, data));

        // 无论成功还是失败都重新请求黑名单,因为有可能被更换账户
        GetChatBlacklist();
    }

    bool IsPlayerInChatBlacklist(int playerId)
    {
        return mChatBlacklistDict.ContainsKey(playerId);
    }

    /// <summary>
    /// Shows the localized no-target text while the target id is 0, and the stored nick otherwise.
    /// </summary>
    void UpdatePrivateChatTarget()
    {
        if (mPrivateChatTargetId == 0)
        {
            chatTargetLabel.text = LocalizationTool.GetText("no_chat_target");
        }
        else
        {
            chatTargetLabel.text = mPrivateChatTargetName;
        }
    }

	#endregion
}

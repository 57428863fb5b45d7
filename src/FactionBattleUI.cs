/*
 * Drives the faction battle screen: a chapter list, a join page for choosing one of two factions,
 * and a map page for the fight. Replies to NetworkManager requests arrive in the *Finish handlers.
 * These copy the JSON into faction1/faction2, the site dictionary and the shared FBMyInfo, then
 * call the Refresh methods that write labels, sliders and buttons. Much of the state is static
 * (chapter id, phase, my info, item pools) and is reached through the static instance set in
 * Start, so Start must run before the phase setter or the static helpers are used. The dynamic
 * atlas loads asynchronously, so visibility is applied again when loading ends. List rows are
 * pooled: removed rows are parked under recycle and reused by the Add methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;
using SLGSanGuo.DataClass;

public class FactionBattleUI : BaseUI
{
	/// <summary>
	/// Local x distance the pointer covers when the battle slider is full; RefreshPointer turns a
	/// slider value of 0.5 into x = 253.
	/// </summary>
	private const float pointerLength = 506.0f;
	/// <summary>
	/// Set in Start. The static phase setter, the static list helpers and the arrive prompt all go
	/// through it, so they need Start to have run first.
	/// </summary>
	public static FactionBattleUI instance;
	public UIAtlas factionAtlas;
	/// <summary>
	/// Sprites that receive the faction atlas once AfterLoadAtlas has it.
	/// </summary>
	public UISprite[] dynamicSprites;
	public UILabel factionBattleNameLabel;
	public UILabel phaseInfo;
	public GameObject pageChapterList;
	public GameObject pageJoinBattle;
	public GameObject pageMap;
	public GameObject pageChapterButtons;
	public GameObject pageJoinButtons;
	public GameObject pageMapButtons;
	/// <summary>
	/// Parent for pooled chapter and PK log items while they are not shown.
	/// </summary>
	public Transform recycle;
	public UILabel mapPhaseLabel;
	public UIGrid chapterList;
	public UIScrollView chapterListScrollView;
	public GameObject rankPageBar;
	public GameObject rankBarInfo;
	public UIButtonStateEx rankRewardButtonState;

	public HeadIconForScaleItem headIconItemA;
	public HeadIconForScaleItem headIconItemB;
	public UILabel leaderNameLabelA;
	public UILabel leaderNameLabelB;
	public UILabel powerLabelA;
	public UILabel powerLabelB;
	public UILabel joinPlayerCountLabelA;
	public UILabel joinPlayerCountLabelB;
	public UILabel buffLabelA;
	public UILabel buffLabelB;
	public UILabel rewardMultipleLabelA;
	public UILabel rewardMultipleLabelB;
	public UILabel totalPowerLabelA;
	public UILabel totalPowerLabelB;
	public UISprite powerSliderA;
	public UISprite powerSliderB;
	public UISprite sliderAForeBG;
	public UISprite sliderBForeBG;
	public UISprite btnMyTroopDeadSprite;

	public UISlider sliderA;
	public UISlider sliderB;
	public UISlider factionBattleSlider;
	public UISprite pointer;

	public UILabel btnJoinLabelA;
	public UILabel btnJoinLabelB;
	public GameObject joinButton1;
	public GameObject joinButton2;

	public FBBuffBuyDialog buyBuffDlg;
	public FactionBattleSiteDetailPage siteDetailPage;
	public FactionBattleTroopDetailPage troopDetailPage;
	public FactionBattleTeamApplyPage teamApplyPage;

	[HideInInspector]
	public GameObject myInfoItem;
	[HideInInspector]
	public UISprite myInfoItemSprite;
	public GameObject worldChatButton;
	public GameObject worldChatActive;
	public GameObject worldChatDeactive;
	public UILabel arrivePromptLabel;

	/// <summary>
	/// Latest visibility requested. AfterLoadAtlas reads it because the atlas finishes loading
	/// later, and the page may have been hidden in between.
	/// </summary>
	private bool mPageVisible = false;

	/// <summary>
	/// Chapter id reported by the server in FactionEnterFinish. It is static, so it is shared
	/// through CurrentChapterID and used to build text keys such as fb_map_title_{id}.
	/// </summary>
	private static int currentFBID = 0;

	public static int CurrentChapterID {
		get { return currentFBID; }
		set { currentFBID = value; }
	}
	private SelfRankData selfRankData = new SelfRankData();

	/// <summary>
	/// Stays Join until the first FactionEnter reply sets the phase.
	/// </summary>
	private static FactionBattlePhase currentPhase = FactionBattlePhase.Join;

	public static FactionBattlePhase CurrentPhase {
		get { return currentPhase; }
		// Setting the phase has side effects. It rewrites the phase text and join buttons and
		// clears PK logs. It switches the battlefield to night in Rest and shows armies only in
		// Fight. If the map page is open, it also requests a fresh summary. instance and fbMyInfo
		// must already exist.
		set {
			currentPhase = value;
			instance.RefreshPhaseInfo();
			FactionBattlePKLog.ClearAllPKLogs();
			FactionBattleBattleFieldPage.SetNight(currentPhase == FactionBattlePhase.Rest);
			FactionBattleBattleFieldPage.ShowArmys(currentPhase == FactionBattlePhase.Fight);
			if(instance.pageMap.activeSelf) {
				NetworkManager.FactionBattleSummary(instance.FactionBattleSummaryFinish);
			}

		}
	}

	private static FactionBattleMyInfo fbMyInfo;

	public static FactionBattleMyInfo FBMyInfo {
		get { return fbMyInfo; }
		set { fbMyInfo = value; }
	}

	/// <summary>
	/// Buff of the faction the player has joined. It reads -1 and ignores writes when
	/// fbMyInfo.factionId is neither Faction1 nor Faction2, for example NoFaction.
	/// </summary>
	public int MyFactionBuff {
		get {
			if(fbMyInfo.factionId == FactionID.Faction1) {
				return faction1.buffNow;
			} else if(fbMyInfo.factionId == FactionID.Faction2) {
				return faction2.buffNow;
			}
			return -1;
		}
		set {
			if(fbMyInfo.factionId == FactionID.Faction1) {
				faction1.buffNow = value;
			} else if(fbMyInfo.factionId == FactionID.Faction2) {
				faction2.buffNow = value;
			}
		}
	}

	//FactionBattle map and fight info
	private GameObject fbMapPrefab;
	private FactionBattleMap fctBattleMap;

	public FactionBattleMap FctBattleMap {
		get { return fctBattleMap; }
		set { fctBattleMap = value; }
	}

	private GameObject fbMyInfoPrefab;



	//FactionBattle map data
	private Faction faction1 = new Faction();
	private Faction faction2 = new Faction();

	/// <summary>
	/// Map sites keyed by client-side site id; rebuilt from scratch on every summary reply.
	/// </summary>
	private Dictionary<int, FactionBattleSite> sites = new Dictionary<int, FactionBattleSite>();

	public Dictionary<int, FactionBattleSite> Sites {
		get { return sites; }
		set { sites = value; }
	}

	//FactionBattle phase data
	private long currentPhaseEndTime;
	private long tCycleEnd;
	private int cycle = 0;

	/// <summary>
	/// Localized texts cached in Init; phaseStr is replaced whenever RefreshPhaseInfo runs.
	/// </summary>
	private string timeFormatStr;
	private string phaseStr;
	private string leftStr;

	//pk
	private static bool showPKLog = false;

	public static bool ShowPKLog {
		get { return showPKLog; }
		set { showPKLog = value; }
	}

	private static GameObject attackCityProgressItemPrefab; //ac process prefab

	private static GameObject factionBattleChapterItemPrefab;
	/// <summary>
	/// Shown PK log items and parked ones waiting for reuse. Through the Add and RemoveAll methods
	/// an item moves between the two, sitting in one at a time.
	/// </summary>
	private static List<AttackCityProgressItem> pkLogItemList = new List<AttackCityProgressItem>();
	private static Queue<AttackCityProgressItem> recycledPkLogItemQueue = new Queue<AttackCityProgressItem>();

	public static List<AttackCityProgressItem> PKLogItemList {
		get { return pkLogItemList; }
	}

	public static Queue<AttackCityProgressItem> RecycledPkLogItemQueue {
		get { return recycledPkLogItemQueue; }
	}

	/// <summary>
	/// Same pooling pair for chapter rows, filled and drained by AddChapterItem and
	/// RemoveAllChapterItems.
	/// </summary>
	private static List<FactionBattleChapterItem> chapterItemList = new List<FactionBattleChapterItem>();
	private static Queue<FactionBattleChapterItem> recycledChapterItemQueue = new Queue<FactionBattleChapterItem>();

	//join battle confirm info
	private int confirmJoinFactionId = 0;

	public FactionBattleData CurrentFBData {
		get { return currentFBData; }
		set { currentFBData = value; }
	}
	private FactionBattleData currentFBData;

	/// <summary>
	/// Registers this page as the singleton and hides the page, the rank bar and the buy-buff
	/// dialog. It then builds the map and the player's marker from prefabs. The marker is parented
	/// under the map's mapScaleHelper2 so it moves and scales with the map, and it stays hidden
	/// until RefreshHorsePosition shows it.
	/// </summary>
	void Start()
	{
		UISystem.Instance.factionBattleUI = this;
		FactionBattleUI.instance = this;
		factionAtlas = null;

		// Stays hidden until a successful FactionEnter reply makes the page visible.
		this.pageGameObject.SetActive(false);
		this.rankPageBar.SetActive(false);
		this.buyBuffDlg.gameObject.SetActive(false);

		siteDetailPage.Init();
		troopDetailPage.Init();
		teamApplyPage.Init();

		fbMapPrefab = Resources.Load("Prefab/FactionBattleMap") as GameObject;
		fbMyInfoPrefab = Resources.Load("Prefab/FactionBattleMyInfo") as GameObject;
		FctBattleMap = NGUITools.AddChild(pageMap, fbMapPrefab).GetComponent<FactionBattleMap>();
		FctBattleMap.transform.localPosition = new Vector3(0, 0, 0);

		fbMyInfo = NGUITools.AddChild(FctBattleMap.mapScaleHelper2.gameObject, fbMyInfoPrefab).GetComponent<FactionBattleMyInfo>();
		myInfoItem = fbMyInfo.transform.Find("MyInfoItem").gameObject;
		myInfoItemSprite = fbMyInfo.transform.Find("MyInfoItem/Actor").GetComponent<UISprite>();

		ShowMyInfo(false);
		// Leaving a queue returns to the chapter list.
		Event_QuitQueue+=HandleThisQuitQueue;
	}
	void HandleThisQuitQueue (BaseUI page)
	{
		ShowPage(FactionBattlePages.chapterPage);
	}
	/// <summary>
	/// Only the page matching pages, and its button bar, stay active; the rank bar is always
	/// hidden. Showing the chapter page parks all rows first, so RefreshChapterItemList does not
	/// append to the old ones.
	/// </summary>
	public void ShowPage(FactionBattlePages pages)
	{
		this.pageChapterList.SetActive(pages == FactionBattlePages.chapterPage);
		this.pageChapterButtons.SetActive(pages == FactionBattlePages.chapterPage);
		this.rankPageBar.SetActive(false);
		if(pages == FactionBattlePages.chapterPage) {
			RemoveAllChapterItems();
			RefreshChapterItemList();
		}
		this.pageMap.SetActive(pages == FactionBattlePages.fightPage);
		this.pageMapButtons.SetActive(pages == FactionBattlePages.fightPage);
		this.pageJoinBattle.SetActive(pages == FactionBattlePages.joinPage);
		this.pageJoinButtons.SetActive(pages == FactionBattlePages.joinPage);
	}

	/// <summary>
	/// Adds one row per configured battle, each wired to ChapterItemOnClick, then lays out the grid
	/// and resets the scroll view. Existing rows are not removed here, so callers park them first,
	/// as ShowPage does.
	/// </summary>
	public void RefreshChapterItemList()
	{
		FactionBattleDatas bData = DataManager.GetFactionBattleDatas();
		foreach(FactionBattleData f in bData.list) {
			FactionBattleChapterItem item = AddChapterItem(chapterList);
			item.ChapterData = f;
			item.Event_ItemOnClick = ChapterItemOnClick;
		}
		this.chapterList.Reposition();
		this.chapterListScrollView.ResetPosition();
	}

	/// <summary>
	/// Only the row whose id equals the chapter the server reported opens the join page; taps on
	/// any other row do nothing.
	/// </summary>
	public void ChapterItemOnClick(int chapterId)
	{
		if(chapterId == CurrentChapterID)
			ShowPage(FactionBattlePages.joinPage);
	}

	/// <summary>
	/// Prepares the battlefield page and loads the two item prefabs once; being static, they are
	/// reused by later Init calls. Text is cached here, so RefreshPhaseTime needs Init to have run.
	/// </summary>
	public void Init()
	{
		FactionBattleBattleFieldPage.Init();
		if(attackCityProgressItemPrefab == null) {
			attackCityProgressItemPrefab = Resources.Load("Prefab/AttackCityProgressItem") as GameObject;
		}
		if(factionBattleChapterItemPrefab == null) {
			factionBattleChapterItemPrefab = Resources.Load("Prefab/FactionBattleChapterItem") as GameObject;
		}

		ShowPage(FactionBattlePages.chapterPage);
		this.timeFormatStr = TextManager.GetText("time_style_ddhhmmss_");
		this.phaseStr = TextManager.GetText(string.Format("fb_phase_{0}", (int)CurrentPhase));
		this.leftStr = TextManager.GetText("left");
	}

	/// <summary>
	/// Asks the server to enter. The page becomes visible only in FactionEnterFinish, when the
	/// reply code is OK.
	/// </summary>
	public void Enter(bool show)
	{
		NetworkManager.FactionEnter(FactionEnterFinish);
	}

	/// <summary>
	/// Showing requests the faction atlas only if none is held, and AfterLoadAtlas finishes the
	/// show and builds the map. Hiding tells the server the player left and cancels pending atlas
	/// loads. It drops the atlas so the next show reloads it, brings back the main and army group
	/// pages, and hides the city page.
	/// </summary>
	public override void SetPageVisible(bool visible, int popStackCount = 0, int changeVisibleCount = 0)
	{
		this.mPageVisible = visible;
		if(visible) {
			if(factionAtlas == null) {
				DynamicAtlasProvider.Instance.ProvideAtlasForPage(DynamicAtlasEnum.Faction, this.pageGameObject, dynamicSprites, AfterLoadAtlas);
			}
			UISystem.PopPage(0);
			base.SetPageVisible(visible, 0, 0);
		} else {
			NetworkManager.FactionLeave(null);
			base.SetPageVisible(false, 0, 0);
			FctBattleMap.CancelMapAtlas();
			DynamicAtlasProvider.Instance.CancelProvideAtlasForPage(DynamicAtlasEnum.Faction, this.pageGameObject);
			factionAtlas = null;

			UISystem.PopPage(0);
			UISystem.Instance.mainUI.SetPageVisible(true, 0, 0);
			UISystem.Instance.cityUI.SetPageVisible(false, 0, 0);
			UISystem.Instance.armyGroupUI.SetPageVisible(true, 0, 0);
		}
	}

	/// <summary>
	/// Runs when the dynamic atlas is ready and reapplies mPageVisible, since the page may have
	/// been hidden while loading. Only while still visible does it build the map and give each
	/// dynamic sprite the loaded atlas. If the loader dictionary has no faction entry, factionAtlas
	/// stays null and the sprites receive null.
	/// </summary>
	private void AfterLoadAtlas()
	{
		base.SetPageVisible(mPageVisible, 0, 0);

		if(mPageVisible) {
			UISystem.PopPage(0);
			base.SetPageVisible(mPageVisible, 0, 0);
			FctBattleMap.CreateMap();
			if(DynamicAtlasProvider.atlasLoaderDict.ContainsKey(DynamicAtlasEnum.Faction)) {
				factionAtlas = DynamicAtlasProvider.atlasLoaderDict[DynamicAtlasEnum.Faction].Atlas;
			}
			foreach(UISprite s in dynamicSprites) {
				s.atlas = factionAtlas;
			}

		}
	}
	/// <summary>
	/// Redraws the remaining-time text every frame while the page is visible.
	/// </summary>
	public void Update()
	{
		if(IsVisible) {
			RefreshPhaseTime();
		}
	}

	/// <summary>
	/// Needs CurrentFBData, which FactionEnterFinish loads before calling this. Head icon ids are
	/// the commander values plus 20000. Buff values are stored in tenths of a percent: buffNow 25
	/// shows as 2.5%.
	/// </summary>
	public void RefreshBaseInfo()
	{
		factionBattleNameLabel.text = TextManager.GetText(string.Format("fb_map_title_{0}", currentFBID));

		headIconItemA.HeadIconId = 20000 + CurrentFBData.Commander1;
		headIconItemB.HeadIconId = 20000 + CurrentFBData.Commander2;
		this.leaderNameLabelA.text = string.Format("{0}{1}", TextManager.GetText(string.Format("fb_faction_1_{0}", currentFBID)), TextManager.GetText("fb_leader_name"));
		this.leaderNameLabelB.text = string.Format("{0}{1}", TextManager.GetText(string.Format("fb_faction_2_{0}", currentFBID)), TextManager.GetText("fb_leader_name"));
		this.buffLabelA.text = string.Format("{0}: {1:0.0}%", TextManager.GetText("fb_buff"), faction1.buffNow * 0.1f);
		this.buffLabelB.text = string.Format("{0}: {1:0.0}%", TextManager.GetText("fb_buff"), faction2.buffNow * 0.1f);

		// Slider tints are reassigned on every refresh: a fixed blue for side A, red for side B.
		sliderAForeBG.color = new Color32(30, 144, 255, 255);
		sliderBForeBG.color = Color.red;
	}

	/// <summary>
	/// Formats the time left with the cached format and wraps the line in an NGUI color tag closed
	/// by [-]. Example: 90,061,000 ms left passes 1 day, 1 hour, 1 minute and 1 second as the four
	/// format arguments.
	/// </summary>
	public void RefreshPhaseTime()
	{
		TimeSpan ts = GetCurrentPhaseLeftTime();
		string timeStr = string.Format(timeFormatStr, ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
		phaseInfo.text = string.Format("[00AAA5]{0}  {1}: {2}[-]", phaseStr, leftStr, timeStr);
	}

	/// <summary>
	/// Join buttons depend on the phase and the player's faction. In Join with no faction, both
	/// buttons offer to join their side. After joining, only the player's own side keeps its
	/// button, relabeled to buy buff. In any other phase all of them are hidden. fbMyInfo must not
	/// be null.
	/// </summary>
	public void RefreshPhaseInfo()
	{
		phaseStr = TextManager.GetText(string.Format("fb_phase_{0}", (int)CurrentPhase));
		mapPhaseLabel.text = phaseStr;

		if(CurrentPhase == FactionBattlePhase.Join) {
			if(fbMyInfo.factionId == FactionID.NoFaction) {
				joinButton1.SetActive(true);
				joinButton2.SetActive(true);
				btnJoinLabelA.gameObject.SetActive(true);
				btnJoinLabelB.gameObject.SetActive(true);
				this.btnJoinLabelA.text = string.Format("{0}{1}", TextManager.GetText("fb_btn_join"), TextManager.GetText(string.Format("fb_faction_1_{0}", currentFBID)));
				this.btnJoinLabelB.text = string.Format("{0}{1}", TextManager.GetText("fb_btn_join"), TextManager.GetText(string.Format("fb_faction_2_{0}", currentFBID)));
			} else if(fbMyInfo.factionId == FactionID.Faction1) {
				joinButton1.SetActive(true);
				joinButton2.SetActive(false);
				btnJoinLabelA.gameObject.SetActive(true);
				btnJoinLabelB.gameObject.SetActive(false);
				this.btnJoinLabelA.text = TextManager.GetText("fb_buy_buff");
			} else if(fbMyInfo.factionId == FactionID.Faction2) {
				joinButton1.SetActive(false);
				joinButton2.SetActive(true);
				btnJoinLabelA.gameObject.SetActive(false);
				btnJoinLabelB.gameObject.SetActive(true);
				this.btnJoinLabelB.text = TextManager.GetText("fb_buy_buff");
			}
		} else {
			joinButton1.SetActive(false);
			joinButton2.SetActive(false);
			btnJoinLabelA.gameObject.SetActive(false);
			btnJoinLabelB.gameObject.SetActive(false);
		}
	}

	private void RefreshCurrentPhase(JsonObject data)
	{

	}

	/// <summary>
	/// While both totals are below 100,000,000 (200000 × 500), each slider is its total over that
	/// cap, so 50,000,000 fills half. Once either total reaches the cap, the stronger side is full
	/// and the weaker is shown as a ratio of the stronger. Example: 150,000,000 vs 75,000,000 gives
	/// 1 and 0.5.
	/// </summary>
	public void RefreshABInfo()
	{
		int factor = 500;
		int maxPower = 200000;
		int totalMaxPower = maxPower * factor;
		if(faction1.powerTotal < totalMaxPower && faction2.powerTotal < totalMaxPower) {
			sliderA.value = (float)faction1.powerTotal / maxPower / factor;
			sliderB.value = (float)faction2.powerTotal / maxPower / factor;
		} else if(faction1.powerTotal >= faction2.powerTotal) {
			sliderA.value = 1f;
			sliderB.value = (float)faction2.powerTotal / (float)faction1.powerTotal;
		} else {
			sliderB.value = 1f;
			sliderA.value = (float)faction1.powerTotal / (float)faction2.powerTotal;
		}
		this.powerLabelA.text = string.Format("{0}: {1}", TextManager.GetText("army_force_total"), faction1.powerTotal);
		this.powerLabelB.text = string.Format("{0}: {1}", TextManager.GetText("army_force_total"), faction2.powerTotal);
		this.joinPlayerCountLabelA.text = string.Format("{0}: {1}", TextManager.GetText("fb_join_player"), faction1.playerCount);
		this.joinPlayerCountLabelB.text = string.Format("{0}: {1}", TextManager.GetText("fb_join_player"), faction2.playerCount);

		// Reward multiples: the stronger side keeps 1, and the weaker gets stronger/weaker capped
		// at 2, or 1 if its total is 0. Examples: 300 vs 200 gives B 1.50, and 300 vs 100 gives 3,
		// capped to 2.00. Equal totals give both sides 1.
		float multipleA = 1.0f;
		float multipleB = 1.0f;
		if(faction1.powerTotal >= faction2.powerTotal) {
			multipleA = 1.0f;
			if(faction2.powerTotal == 0) {
				multipleB = 1.0f;
			} else {
				multipleB = (float)faction1.powerTotal / (float)faction2.powerTotal;
			}
		} else {
			multipleB = 1.0f;
			if(faction1.powerTotal == 0) {
				multipleA = 1.0f;
			} else {
				multipleA = (float)faction2.powerTotal / (float)faction1.powerTotal;
			}
		}
		if(multipleA > 2.0f) {
			multipleA = 2.0f;
		}
		if(multipleB > 2.0f) {
			multipleB = 2.0f;
		}
		this.rewardMultipleLabelA.text = string.Format("{0}: {1:0.00}", TextManager.GetText("fb_reward_multiple"), multipleA);
		this.rewardMultipleLabelB.text = string.Format("{0}: {1:0.00}", TextManager.GetText("fb_reward_multiple"), multipleB);
	}

	/// <summary>
	/// Turns negative once the end time has passed, so the shown components come out zero or
	/// negative then.
	/// </summary>
	public TimeSpan GetCurrentPhaseLeftTime()
	{
		return TimeSpan.FromMilliseconds(currentPhaseEndTime - GameSystem.GetCurrentServerTimeLong());
	}

	/// <summary>
	/// Called by the buy-buff dialog. A count of 0 sends nothing, and the result comes back in
	/// FactionBuyBuffFinish.
	/// </summary>
	public void BuyBuffConfirm(bool confirmed)
	{
		if(confirmed) {
			SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_soldier_confirm);
			if(buyBuffDlg.useCount > 0) {
				NetworkManager.FactionBuyBuff(buyBuffDlg.useCount, FactionBuyBuffFinish);
			}
		}
	}

	/// <summary>
	/// Sends the player's total fighting power with the join request; the reply is handled in
	/// FactionJoinBattleFinish.
	/// </summary>
	public void JoinBattle(int factionId)
	{
		NetworkManager.FactionJoinBattle(factionId, Player.TotalFightingPower, FactionJoinBattleFinish);
	}

	public void BuyBuffDlgButtonCloseOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		this.buyBuffDlg.gameObject.SetActive(false);
	}

	/// <summary>
	/// One button, two roles depending on faction. A player already in Faction1 gets the buy-buff
	/// dialog seeded with the current buff; anyone else gets a yes/no prompt to join Faction1.
	/// </summary>
	public void JoinAButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if(fbMyInfo.factionId == FactionID.Faction1) {
			buyBuffDlg.Refresh(MyFactionBuff);
			buyBuffDlg.SetConfirmCallback(BuyBuffConfirm);
			buyBuffDlg.Show(true);
		} else {
			UISystem.ShowDialog(string.Format(TextManager.GetText("fb_join_battle_prompt"),  TextManager.GetText(string.Format("fb_faction_1_{0}", currentFBID))), 
			                    string.Empty, 
			                    ConfirmStyle.YesNo, XiaoChanStyle.normal, 
			                    JoinBattleConfirmCallback, null, string.Empty, string.Empty, true);
			// Records the choice that JoinBattleConfirmCallback sends on yes.
			confirmJoinFactionId = (int)FactionID.Faction1;
		}
	}

	/// <summary>
	/// Mirror of JoinAButtonOnClick for Faction2 and the B-side button.
	/// </summary>
	public void JoinBButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if(fbMyInfo.factionId == FactionID.Faction2) {
			buyBuffDlg.Refresh(MyFactionBuff);
			buyBuffDlg.SetConfirmCallback(BuyBuffConfirm);
			buyBuffDlg.Show(true);
		} else {
			UISystem.ShowDialog(string.Format(TextManager.GetText("fb_join_battle_prompt"), TextManager.GetText(string.Format("fb_faction_2_{0}", currentFBID))), 
			                    string.Empty, 
			                    ConfirmStyle.YesNo, XiaoChanStyle.normal, 
			                    JoinBattleConfirmCallback, null, string.Empty, string.Empty, true);
			confirmJoinFactionId = (int)FactionID.Faction2;
		}
	}

	public void JoinBattleConfirmCallback(bool result)
	{
		if(result) {
			JoinBattle(confirmJoinFactionId);
		}
	}

	public void EnterMapButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		NetworkManager.FactionBattleSummary(FactionBattleSummaryFinish);
	}

	/// <summary>
	/// Goes back to the join page at once, then re-enters to refresh the counts. FactionEnterFinish
	/// ends by switching to the chapter page, so the callback switches back to the join page
	/// afterwards.
	/// </summary>
	public void PageMapButtonCloseOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		ShowPage(FactionBattlePages.joinPage);
		ShowFactionBattleSlider(false);
		NetworkManager.FactionEnter((data) => { FactionEnterFinish(data); ShowPage(FactionBattlePages.joinPage); });
	}

	public void MyTeamButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		teamApplyPage.ShowMyTeam();
	}

	public void TeamApplyButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		teamApplyPage.ShowTeamApply();
	}

	/// <summary>
	/// Personal PK logs are refused during the Fight phase with a dialog.
	/// </summary>
	public void MyPKLogButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if(CurrentPhase != FactionBattlePhase.Fight) {
			teamApplyPage.ShowMyPKLogs();
		} else {
			UISystem.ShowDialog(TextManager.GetText("fb_no_detail_when_figiting"), string.Empty, 
			                    ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
		}
	}

	public void PageJoinButtonCloseOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		ShowPage(FactionBattlePages.chapterPage);
	}

	public void PageChapterButtonCloseOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		this.SetPageVisible(false, 0, 1);
	}

	public void ShopButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		UISystem.Instance.factionBattleShopUI.SetPageVisible(true, 0, 0);
	}

	public void RankButtonOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		// Rankings are available only in the Operate, Rest or Reward phases; any other phase shows
		// a dialog instead.
		if(CurrentPhase == FactionBattlePhase.Operate || CurrentPhase == FactionBattlePhase.Rest || CurrentPhase == FactionBattlePhase.Reward) {
			UISystem.Instance.rankingUI.SetPageVisible(true, 0, 0);
			pageChapterButtons.SetActive(false);
			rankPageBar.SetActive(true);
			RefreshRankRewardGainButton();
			// Removing before adding keeps a single subscription however often the button is
			// pressed.
			UISystem.Instance.rankingUI.Event_RankPageClose -=RankPageClose;
			UISystem.Instance.rankingUI.Event_RankPageClose +=RankPageClose;
			NetworkManager.FactionRankListGet(FactionRankListGetFinish);
		} else {
			UISystem.ShowDialog(TextManager.GetText("fb_no_rank_current_phase"), string.Empty, 
			                    ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
		}
	}

	/// <summary>
	/// On an OK code, copies the server's chapter id, my faction, phase, phase and cycle end times,
	/// and both factions' totals into this page. myFaction is set before CurrentPhase because the
	/// phase setter redraws the join buttons from it. Any other code leaves state and visibility
	/// unchanged.
	/// </summary>
	public void FactionEnterFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data ["code"]);
		Debug.Log(string.Format("FactionEnterFinished --------------- with code:{0} data:{1}", code, data));
		if(NetworkManager.CODE_OK == code) {
			currentFBID = Convert.ToInt32(data ["factionID"]);
			fbMyInfo.factionId = (FactionID)Convert.ToInt32(data ["myFaction"]);
			CurrentPhase = (FactionBattlePhase)Convert.ToInt32(data ["phase"]);
			currentPhaseEndTime = Convert.ToInt64(data ["tPhaseEnd"]);
			cycle = Convert.ToInt32(data ["cycle"]);
			tCycleEnd = Convert.ToInt64(data ["tCycleEnd"]);

			JsonObject factionData = data ["factions"] as JsonObject;
			JsonObject faction1Data = factionData ["1"] as JsonObject;
			faction1.id = (FactionID)Convert.ToInt32(faction1Data ["faction"]);
			faction1.powerTotal = Convert.ToInt32(faction1Data ["powerTotal"]);
			faction1.playerCount = Convert.ToInt32(faction1Data ["playerCount"]);
			faction1.buffNow = Convert.ToInt32(faction1Data ["buffNow"]);

			JsonObject faction2Data = factionData ["2"] as JsonObject;
			faction2.id = (FactionID)Convert.ToInt32(faction2Data ["faction"]);
			faction2.powerTotal = Convert.ToInt32(faction2Data ["powerTotal"]);
			faction2.playerCount = Convert.ToInt32(faction2Data ["playerCount"]);
			faction2.buffNow = Convert.ToInt32(faction2Data ["buffNow"]);

			// Reloads the static battle data only when there is none or the chapter id changed.
			if(CurrentFBData == null || CurrentFBData.ID != currentFBID)
				CurrentFBData = DataManager.GetFactionBattleData(currentFBID);
			RefreshBaseInfo();
			RefreshPhaseTime();
			RefreshABInfo();

			SetPageVisible(true, 0, 0);
			ShowPage(FactionBattlePages.chapterPage);
		}
	}

	/// <summary>
	/// Refreshes both factions' totals, then takes the joined faction from msg["faction"]. That
	/// value is read as a nullable int and cast, so a missing or non-int value throws. Redrawing
	/// then leaves only the joined side's button, showing buy buff.
	/// </summary>
	public void FactionJoinBattleFinish(JsonObject data, JsonObject msg)
	{
		int code = Convert.ToInt32(data ["code"]);
		Debug.Log(string.Format("FactionJoinBattleFinish --------------- with code:{0} data:{1}", code, data));
		if(NetworkManager.CODE_OK == code) {
			JsonObject factionData = data ["factions"] as JsonObject;
			JsonObject faction1Data = factionData ["1"] as JsonObject;
			faction1.id = (FactionID)Convert.ToInt32(faction1Data ["faction"]);
			faction1.powerTotal = Convert.ToInt32(faction1Data ["powerTotal"]);
			faction1.playerCount = Convert.ToInt32(faction1Data ["playerCount"]);
			faction1.buffNow = Convert.ToInt32(faction1Data ["buffNow"]);
			
			JsonObject faction2Data = factionData ["2"] as JsonObject;
			faction2.id = (FactionID)Convert.ToInt32(faction2Data ["faction"]);
			faction2.powerTotal = Convert.ToInt32(faction2Data ["powerTotal"]);
			faction2.playerCount = Convert.ToInt32(faction2Data ["playerCount"]);
			faction2.buffNow = Convert.ToInt32(faction2Data ["buffNow"]);

			fbMyInfo.factionId = (FactionID)(int)(msg ["faction"] as int?);
			RefreshPhaseInfo();
			RefreshABInfo();
		}
	}

	/// <summary>
	/// Rebuilds the site dictionary, converting each server site id to the client id used as key;
	/// Dictionary.Add throws if two sites map to the same id. Sites without ispk keep the default
	/// isPK of a new FactionBattleSite. Troop info is loaded only when the reply has mine, the
	/// troop is not in PK and troopInfo is present; PK, or no mine at all, resets FBMyInfo. On a
	/// failed code only the battle slider is hidden.
	/// </summary>
	public void FactionBattleSummaryFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data ["code"]);
		Debug.Log(string.Format("FactionBattleSummaryFinish --------------- with code:{0} data:{1}", code, data));
		if(NetworkManager.CODE_OK == code) {
			cycle = Convert.ToInt32(data ["cycleNow"]);

			Sites.Clear();
			JsonArray siteDataArray = data ["sites"] as JsonArray;
			foreach(JsonObject siteData in siteDataArray) {

				FactionBattleSite site = new FactionBattleSite();
				site.id = Convert.ToInt32(siteData ["id"]);
				site.id = FactionBattleMap.SiteIDServerToClient(site.id);
				site.factionId = (FactionID)Convert.ToInt32(siteData ["faction"]);
				site.troopNum1 = Convert.ToInt32(siteData ["troopNum1"]);
				site.troopNum2 = Convert.ToInt32(siteData ["troopNum2"]);
				if(siteData.ContainsKey("ispk")) {
					site.isPK = Convert.ToInt32(siteData ["ispk"]) == 1;
				}
				Sites.Add(site.id, site);
			}
			// Hidden first; RefreshMyInfo shows it again only when the troop is moving.
			instance.arrivePromptLabel.gameObject.SetActive(false);
			if(data.ContainsKey("mine")) {
				JsonObject troopInfoMine = data ["mine"] as JsonObject;
				FBMyInfo.troopState = (FactionTroopState)Convert.ToInt32(troopInfoMine["troopState"]);

				if(FBMyInfo.troopState != FactionTroopState.PK) {
					if(troopInfoMine.ContainsKey("troopInfo")) {
						RefreshMyInfo(troopInfoMine ["troopInfo"] as JsonObject);
					}

				} else {
					FBMyInfo.Reset ();
				}
			} else {
				FBMyInfo.Reset ();
			}
			FBMyInfo.Refresh ();
			// Map page is shown before the map redraws itself from the new site data.
			ShowPage(FactionBattlePages.fightPage);
			FctBattleMap.CoroutineRefresh();
			FctBattleMap.SetCityBG();
			FctBattleMap.RefreshSlider();
		} else {
			UISystem.Instance.factionBattleUI.ShowFactionBattleSlider(false);
		}
	}

	/// <summary>
	/// siteID is split into siteID / 100 and siteID % 100 for the cell lookup: 1203 gives 12 and 3.
	/// The text joins the arrival hour, the hour and arrive texts, and the site's name.
	/// </summary>
	public static void ShowMyArrivePrompt()
	{
		if(FBMyInfo.troopState == FactionTroopState.Moving) {
			instance.arrivePromptLabel.gameObject.SetActive(true);
			FactionMapCellData fmcd = DataManager.GetFactionMapCellData(FBMyInfo.siteID / 100, FBMyInfo.siteID % 100);
			instance.arrivePromptLabel.text = string.Format("{0}{1}{2}{3}", FBMyInfo.hourArrive, TextManager.GetText("hour"), TextManager.GetText("arrive"), TextManager.GetText(fmcd.NameLocKey));
		} else {
			instance.arrivePromptLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With justMember false, copies team, index, free-join flag, arrival cycle and both site ids
	/// (converted to client ids), plus hourArrive when present; otherwise the old hourArrive is
	/// kept. With justMember true only the member list changes. The list is rebuilt with living
	/// members first, then dead ones with alive = false; both the member and dead arrays must be
	/// present.
	/// </summary>
	public static void RefreshMyInfo(JsonObject myTroopInfoData, bool justMember = false)
	{
		if(!justMember) {
			FBMyInfo.teamId = Convert.ToInt32(myTroopInfoData ["tid"]);
			FBMyInfo.tIndex = Convert.ToInt64(myTroopInfoData ["tIndex"]);
			FBMyInfo.freeJoin = Convert.ToInt32(myTroopInfoData ["freeJoin"]) == 1 ? true : false;
			FBMyInfo.cycleArrive = Convert.ToInt32(myTroopInfoData ["cycleArrive"]);
			FBMyInfo.siteID = Convert.ToInt32(myTroopInfoData ["siteID"]);
			FBMyInfo.fromSiteID = Convert.ToInt32(myTroopInfoData ["siteIDFrom"]);
			FBMyInfo.siteID = FactionBattleMap.SiteIDServerToClient(FBMyInfo.siteID);
			FBMyInfo.fromSiteID = FactionBattleMap.SiteIDServerToClient(FBMyInfo.fromSiteID);

			
			if(myTroopInfoData.ContainsKey("hourArrive")) {
				FBMyInfo.hourArrive = Convert.ToInt32(myTroopInfoData ["hourArrive"]);
			}
		}
		// Runs before members are rebuilt and reads troopState, which the caller sets beforehand.
		ShowMyArrivePrompt();
		FBMyInfo.members.Clear();
		JsonArray memberArray = myTroopInfoData ["member"] as JsonArray;
		foreach(JsonObject memberData in memberArray) {
			FactionBattleTeamMember member = new FactionBattleTeamMember();
			member.uid = Convert.ToInt32(memberData ["uid"]);
			member.serverid = Convert.ToInt32(memberData ["serverid"]);
			member.nick = memberData ["nick"].ToString();
			member.icon = Convert.ToInt32(memberData ["icon"]);
			member.alive = true;
			member.power = Convert.ToInt32(memberData ["power"]);
			FBMyInfo.members.Add(member);
		}
		JsonArray memberDeadArray = myTroopInfoData ["dead"] as JsonArray;
		foreach(JsonObject memberDeadData in memberDeadArray) {
			FactionBattleTeamMember member = new FactionBattleTeamMember();
			member.uid = Convert.ToInt32(memberDeadData ["uid"]);
			member.nick = memberDeadData ["nick"].ToString();
			member.serverid = Convert.ToInt32(memberDeadData ["serverid"]);
			member.power = Convert.ToInt32(memberDeadData ["power"]);
			member.icon = Convert.ToInt32(memberDeadData ["icon"]);
			member.alive = false;
			FBMyInfo.members.Add(member);
		}
	}

	/// <summary>
	/// Updates the player's diamond balance from leftDiamond and stores the new buff on the
	/// player's faction; any faction other than Faction1 is written to faction2. Only the base info
	/// labels are redrawn.
	/// </summary>
	public void FactionBuyBuffFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data ["code"]);
		Debug.Log(string.Format("FactionBuyBuffFinish --------------- with code:{0} data:{1}", code, data));
		if(NetworkManager.CODE_OK == code) {
			Player.YuanBao = Convert.ToInt32(data ["leftDiamond"]);
			if(fbMyInfo.factionId == FactionID.Faction1) {
				faction1.buffNow = Convert.ToInt32(data ["buffNow"]);
			} else {
				faction2.buffNow = Convert.ToInt32(data ["buffNow"]);
			}
			RefreshBaseInfo();
		}
	}

	/// <summary>
	/// Reuses a parked item when one exists, moving it under the grid; otherwise it creates one
	/// from the prefab loaded in Init. Either way the item is tracked in chapterItemList so
	/// RemoveAllChapterItems can park it later.
	/// </summary>
	public static FactionBattleChapterItem AddChapterItem(UIGrid grid)
	{
		FactionBattleChapterItem item = null;
		if(recycledChapterItemQueue.Count > 0) {
			item = recycledChapterItemQueue.Dequeue();
			item.transform.parent = grid.transform;
			chapterItemList.Add(item);
		} else {
			GameObject go = NGUITools.AddChild(grid.gameObject, factionBattleChapterItemPrefab);
			item = go.GetComponent<FactionBattleChapterItem>();
			chapterItemList.Add(item);
		}
		return item;
	}

	/// <summary>
	/// Parks every shown row under instance.recycle and clears the shown list; the objects stay
	/// alive for reuse.
	/// </summary>
	public static void RemoveAllChapterItems()
	{
		foreach(FactionBattleChapterItem item in chapterItemList) {
			recycledChapterItemQueue.Enqueue(item);
			item.transform.parent = instance.recycle;
		}
		chapterItemList.Clear();
	}

	/// <summary>
	/// Same reuse-or-create pattern as AddChapterItem, for PK log rows.
	/// </summary>
	public static AttackCityProgressItem AddPKLogItem(UIGrid grid)
	{
		AttackCityProgressItem acpi = null;
		if(RecycledPkLogItemQueue.Count > 0) {
			acpi = RecycledPkLogItemQueue.Dequeue();
			acpi.transform.parent = grid.transform;
			PKLogItemList.Add(acpi);
		} else {
			GameObject go = NGUITools.AddChild(grid.gameObject, attackCityProgressItemPrefab);
			acpi = go.GetComponent<AttackCityProgressItem>();
			PKLogItemList.Add(acpi);
		}
		return acpi;
	}

	/// <summary>
	/// Parks every item handed out by AddPKLogItem or AddFactionBattleListItem, since both use the
	/// same list and queue.
	/// </summary>
	public static void RemoveAllPKLogItems()
	{
		foreach(AttackCityProgressItem acpi in PKLogItemList) {
			RecycledPkLogItemQueue.Enqueue(acpi);
			acpi.transform.parent = instance.recycle;
		}
		PKLogItemList.Clear();
	}

	/// <summary>
	/// Draws from, and adds to, the same pool as AddPKLogItem.
	/// </summary>
	public static AttackCityProgressItem AddFactionBattleListItem(UIGrid grid)
	{
		AttackCityProgressItem acpi = null;
		if(RecycledPkLogItemQueue.Count > 0) {
			acpi = RecycledPkLogItemQueue.Dequeue();
			acpi.transform.parent = grid.transform;
			PKLogItemList.Add(acpi);
		} else {
			GameObject go = NGUITools.AddChild(grid.gameObject, attackCityProgressItemPrefab);
			acpi = go.GetComponent<AttackCityProgressItem>();
			PKLogItemList.Add(acpi);
		}
		return acpi;
	}

	/// <summary>
	/// If the reward was already received, this only shows a dialog. Otherwise it asks the server,
	/// and FactionRankRewardGetFinish marks the reward received.
	/// </summary>
	public void ButtonRankRewardOnClick(GameObject obj)
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if(selfRankData.rewardIsRecv) {
			UISystem.ShowDialog(TextManager.GetText("ac_has_got_reward"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
		} else {
			NetworkManager.FactionRankRewardGet(FactionRankRewardGetFinish);
		}
	}

	/// <summary>
	/// Rank bar info shows only for a player who belongs to a faction; the button's Press state
	/// mirrors whether the reward was received.
	/// </summary>
	private void RefreshRankRewardGainButton()
	{
		if(FBMyInfo.factionId != FactionID.NoFaction) {
			rankBarInfo.SetActive(true);
			if(selfRankData.rewardIsRecv) {
				rankRewardButtonState.Press = true;
			} else {
				rankRewardButtonState.Press = false;
			}
		} else {
			rankBarInfo.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the ranking page's shared list and self entry from the reply, appending the team text
	/// to each name. It records the player's own rank and whether rwRecv is 1, updates the reward
	/// button, and asks the ranking page to redraw.
	/// </summary>
	private void FactionRankListGetFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data ["code"]);
		Debug.Log(string.Format("FactionRankListGetFinish --------------- with code:{0} data:{1}", code, data));
		if(NetworkManager.CODE_OK == code) {
			List<ACRankingData> list = UISystem.Instance.rankingUI.AcRankingList;
			list.Clear();

			JsonArray dataArray = data ["list"] as JsonArray;
			foreach(JsonObject d in dataArray) {
				ACRankingData rd = new ACRankingData();
				rd.nkill = Convert.ToInt32(d ["nkill"]);
				rd.playerName = string.Format("{0}{1}", d ["name"].ToString(), TextManager.GetText("fb_team"));
				rd.playerIcon = Convert.ToInt32(d ["icon"]);
				rd.teamid = Convert.ToInt32(d ["tid"]);
				rd.ranking = Convert.ToInt32(d ["rank"]);

				list.Add(rd);
			}

			ACRankingData koRankData = UISystem.Instance.rankingUI.KoRankingData;
			JsonObject selfData = data ["self"] as JsonObject;
			koRankData.koUid = Convert.ToInt32(selfData ["tid"]);
			koRankData.playerName = string.Format("{0}{1}", selfData ["name"].ToString(), TextManager.GetText("fb_team"));
			koRankData.ranking = Convert.ToInt32(selfData ["rank"]);
			koRankData.nkill = Convert.ToInt32(selfData ["nkill"]);
			koRankData.playerIcon = Convert.ToInt32(selfData ["icon"]);

			selfRankData.rank = Convert.ToInt32(selfData ["rank"]);
			selfRankData.rewardIsRecv = Convert.ToInt32(selfData ["rwRecv"]) == 1 ? true : false;
			RefreshRankRewardGainButton();

			UISystem.Instance.rankingUI.RefreshForACRankingData();
		}
	}

	/// <summary>
	/// Restores the chapter buttons hidden by RankButtonOnClick.
	/// </summary>
	public void RankPageClose()
	{
		pageChapterButtons.SetActive(true);

		rankPageBar.SetActive(false);
	}

	/// <summary>
	/// Returns Reward1Count of the first type 1 row whose inclusive range contains rank, or 0 if
	/// none does. Example: rank 5 with a row from 4 to 10 gives that row's count.
	/// </summary>
	private int GetACRankReward(int rank)
	{
		int reward = 0;
		AttackCityRewardDatas data = DataManager.GetAttackCityRewardDatas();
		foreach(AttackCityRewardData r in data.list) {
			if(r.RankingType == 1 && rank >= r.RankFrom && rank <= r.RankTo) {
				reward = r.Reward1Count;
				break;
			}
		}
		return reward;
	}

	/// <summary>
	/// Scans from the end, so the last type 2 row wins; returns 0 if there is none.
	/// </summary>
	private int GetACRankKoReward()
	{
		int reward = 0;
		AttackCityRewardDatas data = DataManager.GetAttackCityRewardDatas();
		for(int i = data.list.Count - 1; i >= 0; i--) {
			if(data.list[i].RankingType == 2) {
				reward = data.list[i].Reward1Count;
				break;
			}
		}
		return reward;
	}

	/// <summary>
	/// Shows the received items in a reward dialog and marks the reward received, so the button
	/// then shows pressed.
	/// </summary>
	public void FactionRankRewardGetFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data ["code"]);
		Debug.Log(string.Format("AcRankDataFinish --------------- with code:{0} data:{1}", code, data));
		if(NetworkManager.CODE_OK == code) {
			UISystem.ShowRewardDialog(LocalizationTool.GetText("receive"), LocalizationTool.GetText("confirm"), ItemHelper.ReceiveItems(data ["reward"] as JsonObject, false, false), false, string.Empty, null, null);

			selfRankData.rewardIsRecv = true;
			RefreshRankRewardGainButton();
		}
	}

	public void ChapterListHelpOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		UISystem.ShowHelpTipDialog(LocalizationTool.GetText("help_tip_faction_battle_chapter_List"), LocalizationTool.GetText("help_title_faction_battle_chapter_List"));
	}

	public void JoinHelpOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		UISystem.ShowHelpTipDialog(LocalizationTool.GetText("help_tip_faction_battle_join"), LocalizationTool.GetText("help_title_faction_battle_join"));
	}

	public void MapHelpOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		UISystem.ShowHelpTipDialog(LocalizationTool.GetText("help_tip_faction_battle_map"), LocalizationTool.GetText("help_title_faction_battle_map"));
	}

	public void ShowMyInfo(bool isShow)
	{
		if(isShow)
			myInfoItem.SetActive(true);
		else
			myInfoItem.SetActive(false);
	}

	/// <summary>
	/// Three cases. On first entry with a parent, the marker snaps to that parent's origin. If the
	/// site position did not change, it sits at the map cell of the last position under FBMyInfo.
	/// Otherwise it is placed at the world position pos. The facing is updated afterwards.
	/// </summary>
	public void RefreshHorsePosition(Vector3 pos, bool isFirstTimeEnter = false, Transform parent = null)
	{
		ShowMyInfo(true);
		if(isFirstTimeEnter && parent != null) {
			myInfoItem.transform.parent = parent;
			myInfoItem.transform.localPosition = Vector3.zero;
		} else if(FBMyInfo.lastSitePosX == FBMyInfo.sitePosX && FBMyInfo.lastSitePosY == FBMyInfo.sitePosY) {
			myInfoItem.transform.parent = FBMyInfo.transform;
			myInfoItem.transform.localPosition = FctBattleMap.GetMapCellPosition(FBMyInfo.lastSitePosX, FBMyInfo.lastSitePosY, true);
		} else {
			myInfoItem.transform.parent = FBMyInfo.transform;
			myInfoItem.transform.position = pos;
		}
		SetMyInfoItemRotation();
	}

	/// <summary>
	/// Compares the new and last sitePosY: a larger new value flips the sprite horizontally, and
	/// any other case leaves it unflipped.
	/// </summary>
	public void SetMyInfoItemRotation()
	{
		if(FBMyInfo.sitePosY > FBMyInfo.lastSitePosY) {
			myInfoItemSprite.flip = UIBasicSprite.Flip.Horizontally;
		} else {
			myInfoItemSprite.flip = UIBasicSprite.Flip.Nothing;
		}
	}

	public int GetCurrentCycle()
	{
		return cycle;
	}

	public void ShowTroopDeadSprite(bool isDead)
	{
		if(isDead) {
			this.btnMyTroopDeadSprite.gameObject.SetActive(true);
		} else {
			this.btnMyTroopDeadSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Goes through the UISystem reference instead of this, so it acts on whatever faction battle
	/// page UISystem holds.
	/// </summary>
	public void ShowFactionBattleSlider(bool isShow)
	{
		UISystem.Instance.factionBattleUI.factionBattleSlider.gameObject.SetActive(isShow);
	}

	public void ButtonWorldChatOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		UISystem.Instance.worldChatUI.SetPageVisible(true, 0, 0);
	}

	/// <summary>
	/// Moves the pointer along x in proportion to the battle slider; y and z keep their current
	/// values.
	/// </summary>
	public void RefreshPointer()
	{
		Vector3 position = pointer.transform.localPosition;
		position.x = pointerLength * factionBattleSlider.value;
		pointer.transform.localPosition = position;
	}
}

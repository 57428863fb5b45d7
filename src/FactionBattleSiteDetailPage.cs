/*
 * Shows one battle site's detail panel with three tabs: the site's PK log and the team lists of
 * the two factions. Each tab switch or page step sends a NetworkManager request, and the matching
 * finish callback parses the reply into the static lists currentSitePKLogDatas or fbTeams, updates
 * the page label and rebuilds the rows. Team rows are pooled: RemoveAllFactionBattleTeamItems
 * parks them under the recycle transform, and AddFactionBattleItem reuses them before
 * instantiating new ones. Init loads the row prefab, and Show then sets the site and opens the tab
 * for the player's own faction. The panel also drives team creation through a confirm dialog with
 * a free-join toggle.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

/// <summary>
/// One PK log row parsed from the site log reply. atkSide keeps 1 when the reply has no atkSide
/// key.
/// </summary>
public class FactionPKLogData
{
	public int logID;
	public int serverid1;
	public int serverid2;
	public string nick1;
	public string nick2;
	public int winner;
	public int atkSide = 1;
}

public class FactionBattleSiteDetailPage : MonoBehaviour
{
	public GameObject tabPKLog;
	public GameObject tabFaction1;
	public GameObject tabFaction2;
	
	public UIScrollView sitePKLogAndTeamListScrollView;
	public UIGrid troopList;
	public UIGrid pkLogList;

	public Transform recycle;
	public GameObject createTeamDlg;
	public UILabel createTeamDlgContentLabel;
	public GameObject dlgFreeJoinChecker;

	public UILabel tabFaction1Label;
	public UILabel tabFaction2Label;
	public UILabel countLabel;
	public GameObject hasPKLogPrompt;

	/// <summary>
	/// Team data for the page being viewed. It is static and filled by ParseTeamListData, which
	/// only appends, so callers clear it first.
	/// </summary>
	[HideInInspector] public static List< FactionBattleTeam > fbTeams = new List< FactionBattleTeam >();

	private List<FactionBattleTeamItem> teamItemList = new List<FactionBattleTeamItem>(10);

	/// <summary>
	/// Rows parked under the recycle transform, which AddFactionBattleItem takes before
	/// instantiating new ones.
	/// </summary>
	private Queue< FactionBattleTeamItem> recycledTroopItemQueue = new Queue< FactionBattleTeamItem>(10);

	public static int CurrentSiteId
	{
		get{ return currentSiteId; }
		// Setting the site also registers it with FactionBattlePKLog and binds
		// currentSitePKLogDatas to that site's stored list. Show sets it before any request, so
		// log replies fill the store of the site being viewed.
		set
		{
			currentSiteId = value;
			FactionBattlePKLog.AddNewSite( CurrentSiteId );
			currentSitePKLogDatas = FactionBattlePKLog.PKLogDatas(CurrentSiteId);
		}
	}
	private static int currentSiteId = 0;

	private FBSiteDetailTab currentTab = FBSiteDetailTab.None;
	private static List<FactionPKLogData> currentSitePKLogDatas;
	private int pkLogSize = 0;
	/// <summary>
	/// Default page sizes, overwritten by pageSize from each server reply.
	/// </summary>
	private int pkLogCntPerPage = 10;
	private int currentPKLogIndex = 0;
	private int teamItemSize = 0;
	private int teamItemCntPerPage = 10;
	private int currentTeamIndex = 0;
	/// <summary>
	/// Faction whose teams the troop tabs request. It is None while the PK log tab is open, which
	/// makes DownloadAndRefreshSiteTeams send nothing.
	/// </summary>
	public static FactionID currentTeamFaction;
	
	private GameObject factionBattleTeamItemPrefab;
	
	void Start()
	{
	}

	public void Init()
	{
		if( factionBattleTeamItemPrefab ==  null)
		{
			factionBattleTeamItemPrefab = Resources.Load( "Prefab/FactionBattleTeamItem" ) as GameObject;
		}
		
		createTeamDlg.SetActive( false );
		dlgFreeJoinChecker.SetActive( true );
		gameObject.SetActive(false);
	}

	public void Show( int siteId )
	{
		// Rows left from a previous site are recycled before the new site's data arrives.
		RemoveAllFactionBattleTeamItems();
		CurrentSiteId = siteId;
		tabFaction1Label.text = TextManager.GetText(string.Format("fb_faction_1_{0}", FactionBattleUI.CurrentChapterID));
		tabFaction2Label.text = TextManager.GetText(string.Format("fb_faction_2_{0}", FactionBattleUI.CurrentChapterID));

		
		gameObject.SetActive(true);
		
		currentTeamIndex = 0;
		currentPKLogIndex = 0;
		countLabel.text = string.Format("{0}/{1}", 0, 0);
	
		// The prompt appears only when this site's entry in FactionBattleUI has isPK set.
		hasPKLogPrompt.SetActive( FactionBattleUI.instance.Sites[ CurrentSiteId ].isPK );

		// Resetting to None defeats the same-tab check in SwitchTab, so the first tab always
		// loads, even when it matches the tab that was open last time.
		currentTab = FBSiteDetailTab.None;

		if( FactionBattleUI.FBMyInfo.factionId == FactionID.Faction1 )
		{
			SwitchTab( FBSiteDetailTab.FactionTroop1 );
		}
		else
		{
			SwitchTab( FBSiteDetailTab.FactionTroop2 );
		}
	}

	public void SwitchTab( FBSiteDetailTab tab )
	{
		// Clicking the tab that is already open sends no request.
		if( tab == currentTab )
		{
			return;
		}
		currentTab = tab;
		// Switching tabs restarts team paging at the first page. currentPKLogIndex is kept, so the
		// log tab loads at its current page.
		currentTeamIndex = 0;
		// Both row kinds are cleared because both lists share one scroll view.
		FactionBattleUI.RemoveAllPKLogItems();
		RemoveAllFactionBattleTeamItems();

		switch( tab )
		{
		case FBSiteDetailTab.PKLog:
			tabPKLog.SetActive( true );
			tabFaction1.SetActive( false );
			tabFaction2.SetActive( false );
			currentTeamFaction = FactionID.None;
			NetworkManager.FactionSitePkLogList( CurrentSiteId, currentPKLogIndex, FactionSitePKLogListFinish);
			break;
		case FBSiteDetailTab.FactionTroop1:
			tabPKLog.SetActive( false );
			tabFaction1.SetActive( true );
			tabFaction2.SetActive( false );
			currentTeamFaction = FactionID.Faction1;
			DownloadAndRefreshSiteTeams();
			break;
		case FBSiteDetailTab.FactionTroop2:
			tabPKLog.SetActive( false );
			tabFaction1.SetActive( false );
			tabFaction2.SetActive( true );
			currentTeamFaction = FactionID.Faction2;
			DownloadAndRefreshSiteTeams();
			break;
		}
	}

	public void RefreshTeamItemList()
	{
		RemoveAllFactionBattleTeamItems();

		int index = 0;

		foreach( FactionBattleTeam fbTeam in fbTeams )
		{
			FactionBattleTeamItem teamItem = AddFactionBattleItem();
	
			teamItem.TeamData = fbTeam;
			
			index++;

		}

		// The grid is laid out and the view reset only after all rows are added, so the list
		// starts at its top.
		troopList.Reposition();
		sitePKLogAndTeamListScrollView.ResetPosition();
	}

	public void FactionSitePKLogListFinish( JsonObject data)
	{
		int code = Convert.ToInt32( data["code"] );
		Debug.Log( string.Format( "FactionSitePKLogListFinish --------------- with code:{0} data:{1}", code, data ) );

		// The label is reset before the code check, so a failed reply shows 0/0.
		countLabel.text = string.Format("{0}/{1}", 0, 0);
		if ( NetworkManager.CODE_OK == code )
		{
			currentSitePKLogDatas.Clear();
			
			pkLogCntPerPage = Convert.ToInt32( data[ "pageSize" ] );
			pkLogSize = Convert.ToInt32( data[ "logSize" ] );

			if( pkLogSize > 0 )
			{
				int pageCount = CommonTools.ComputePageCount( pkLogSize, pkLogCntPerPage );
				
				// The label shows a 1-based page: index 0, when ComputePageCount gives 3, reads
				// 1/3.
				countLabel.text = string.Format("{0}/{1}", currentPKLogIndex + 1, pageCount);
			}
			else
			{
				countLabel.text = string.Format("{0}/{1}", 0, 0);
			}

			JsonArray logList = data["logList"] as JsonArray;
			foreach( JsonObject it in logList )
			{
				FactionPKLogData pklogData = new FactionPKLogData();
				
				pklogData.logID = Convert.ToInt32 ( it[ "logID" ] );
				pklogData.serverid1 = Convert.ToInt32 ( it[ "serverid1" ] );
				pklogData.serverid2 = Convert.ToInt32 ( it[ "serverid2" ] );
				pklogData.nick1 = it[ "nick1" ].ToString();
				pklogData.nick2 = it[ "nick2" ].ToString();
				pklogData.winner = Convert.ToInt32 ( it[ "winner" ] );
				if (it.ContainsKey("atkSide")) {
					pklogData.atkSide = Convert.ToInt32 (it [ "atkSide" ] );
				}
				currentSitePKLogDatas.Add(pklogData);
			}
			
			RefreshSitePKLogList();
		}
	}

	public void FactionSiteTeamsFinish( JsonObject data)
	{
		int code = Convert.ToInt32( data["code"] );
		Debug.Log( string.Format( "FactionSiteTeamsFinish --------------- with code:{0} data:{1}", code, data ) );

		countLabel.text = string.Format("{0}/{1}", 0, 0);
		if ( NetworkManager.CODE_OK == code )
		{
			// Cleared here because ParseTeamListData only appends.
			fbTeams.Clear();
		
			teamItemCntPerPage = Convert.ToInt32( data[ "pageSize" ] );
			teamItemSize = Convert.ToInt32( data[ "teamSize" ] );

			if( teamItemSize > 0 )
			{
				int pageCount = CommonTools.ComputePageCount( teamItemSize, teamItemCntPerPage );
				
				countLabel.text = string.Format("{0}/{1}", currentTeamIndex + 1, pageCount);
			}
			else
			{
				countLabel.text = string.Format("{0}/{1}", 0, 0);
			}

			ParseTeamListData(data["teamList"] as JsonArray);
			RefreshTeamItemList();
		}

	}

	public static void ParseTeamListData(JsonArray teamListData)
	{
		foreach( JsonObject item in teamListData )
		{
			// A missing freeJoin key counts as free to join. Otherwise only the value 1 means free
			// join.
			bool freeJoin = true;
			if (item.ContainsKey("freeJoin")) {
				freeJoin = Convert.ToInt32(item ["freeJoin"])  == 1;
			}
			// hourArrive stays -1 unless the team came from another site, meaning siteIDFrom is
			// above 0.
			int hourArrive = -1;
			var siteIDFrom = Convert.ToInt32(item ["siteIDFrom"]);
			if (siteIDFrom > 0) {
				hourArrive = Convert.ToInt32(item ["hourArrive"]);
			}
			FactionBattleTeam fbTeam = new FactionBattleTeam( Convert.ToInt32( item[ "tid" ] ), hourArrive, freeJoin);
			fbTeams.Add(fbTeam);

			SimpleJson.JsonArray memberArr = item [ "member"] as JsonArray;

			foreach( JsonObject memberData in memberArr )
			{
				FactionBattleTeamMember fbTeamMember = new FactionBattleTeamMember();
				fbTeamMember.uid = Convert.ToInt32 (memberData [ "uid" ] );
				fbTeamMember.nick = memberData[ "nick" ].ToString();

				fbTeamMember.serverid = Convert.ToInt32 ( memberData [ "serverid" ] );
				fbTeamMember.power = Convert.ToInt32 ( memberData [ "power" ] );
				fbTeamMember.icon = Convert.ToInt32 ( memberData [ "icon" ] );
				fbTeamMember.alive = true;
				fbTeam.members.Add(fbTeamMember);
			}

			// Dead members are appended after the living ones with alive false. Their uid is not
			// read from the reply.
			SimpleJson.JsonArray memberDeadArr = item [ "dead"] as JsonArray;

			foreach( JsonObject memberData in memberDeadArr )
			{
				FactionBattleTeamMember fbTeamMember = new FactionBattleTeamMember();

				fbTeamMember.nick = memberData[ "nick" ].ToString();
				
				fbTeamMember.serverid = Convert.ToInt32 ( memberData [ "serverid" ] );
				fbTeamMember.power = Convert.ToInt32 ( memberData [ "power" ] );
				fbTeamMember.icon = Convert.ToInt32 ( memberData [ "icon" ] );
				fbTeamMember.alive = false;
				fbTeam.members.Add(fbTeamMember);
			}

			// The first member names the team. Living members are added first, so that is the
			// first living member when there is one.
			if( fbTeam.members.Count > 0 )
			{
				fbTeam.teamName = fbTeam.members[0].nick;
			}

		}
	}

	public void FactionTeamCreateFinish( JsonObject data )
	{
		int code = Convert.ToInt32( data["code"] );
		Debug.Log( string.Format( "FactionTeamCreateFinish --------------- with code:{0} data:{1}", code, data ) );
		if ( NetworkManager.CODE_OK == code )
		{
			// On success the player's team info is refreshed, the troop is marked as stationed
			// here and this site is stored as the last site. The diamond balance is then taken
			// from the reply before the team list and battle summary are reloaded.
			FactionBattleUI.RefreshMyInfo( data["teamInfo"] as JsonObject, false );
			FactionBattleUI.FBMyInfo.troopState = FactionTroopState.AtSite;
			SetLastSiteRowColumn();
			Player.YuanBao =  Convert.ToInt32(data["leftDiamond"]);
			DownloadAndRefreshSiteTeams();
			NetworkManager.FactionBattleSummary(FactionBattleUI.instance.FactionBattleSummaryFinish);
		}
		
		// The dialog closes whatever the result code.
		createTeamDlg.SetActive(false);
	}

	public void DownloadAndRefreshSiteTeams()
	{
		if( currentTeamFaction != FactionID.None ){
			NetworkManager.FactionSiteTeams ( CurrentSiteId, (int) currentTeamFaction, currentTeamIndex, FactionSiteTeamsFinish );
		}
	}

	// - [ Retrieve ] ---------------------------------------------------------
	public FactionBattleTeamItem AddFactionBattleItem()
	{
		FactionBattleTeamItem teamItem;
		
		// A reused row is only reparented, so its old TeamData stays until the caller assigns new
		// data.
		if( recycledTroopItemQueue.Count > 0 )
		{
			teamItem = recycledTroopItemQueue.Dequeue();
			
			teamItem.transform.parent = troopList.transform;
		}
		else
		{
			GameObject itemObj = NGUITools.AddChild( troopList.gameObject, factionBattleTeamItemPrefab );
			
			teamItem = itemObj.GetComponent< FactionBattleTeamItem >();
		}
		
		teamItemList.Add( teamItem );
		
		return teamItem;
	}

	// - [ Recycle ] ---------------------------------------------------------
	public void RemoveAllFactionBattleTeamItems()
	{
		foreach( FactionBattleTeamItem item in teamItemList )
		{
			recycledTroopItemQueue.Enqueue(item);
			// Rows are moved under recycle rather than destroyed, and are queued for
			// AddFactionBattleItem.
			item.transform.parent = recycle;
		}
		
		teamItemList.Clear();
	}

	private void RefreshSitePKLogList()
	{
		FactionBattleUI.RemoveAllPKLogItems();
		foreach( FactionPKLogData it in currentSitePKLogDatas )
		{
			AttackCityProgressItem pkLogItem = FactionBattleUI.AddPKLogItem( pkLogList );
			pkLogItem.transform.localScale = new Vector3(1f, 1f, 1f);
			
			pkLogItem.SetFactionBattleData( it );
		}

		pkLogList.Reposition();
		
		sitePKLogAndTeamListScrollView.ResetPosition();
	}

	public void TabPKLogOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );
		
		SwitchTab( FBSiteDetailTab.PKLog );
	}

	public void TabMyTroopOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );
		
		SwitchTab( FBSiteDetailTab.FactionTroop1 );
	}

	public void TabEnemyTroopOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );
		
		SwitchTab( FBSiteDetailTab.FactionTroop2 );
	}

	public void TeamCreateOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );
		// Creation is allowed only in the Join phase. Within it, a player not in the battle, a
		// player already in a troop, or one viewing a site held by another faction gets a message
		// instead of the dialog.
		if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join) {
			if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.None) {
				UISystem.ShowDialog (TextManager.GetText ("fb_need_join_battle"));
				return;
			}
			if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.NoJoinTroop) {
				if (FactionBattleUI.FBMyInfo.factionId == UISystem.Instance.factionBattleUI.Sites[CurrentSiteId].factionId) {
					createTeamDlg.SetActive( true );
					createTeamDlgContentLabel.text = string.Format(TextManager.GetText("fb_create_team_detail"), Constant.factionTroopCreatePrice);
				} else {
					UISystem.ShowDialog (TextManager.GetText ("fb_create_troop_just_self_site"));
				}
				return;
			} 
			UISystem.ShowDialog (TextManager.GetText ("fb_has_join_troop"));
			return;
		}
		UISystem.ShowDialog (TextManager.GetText ("fb_no_join_phase_no_troop"));
	}

	public void TeamCreateDlgConfirmOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );

		// The free-join flag sent is the checker's visibility. Init turns the checker on, so new
		// teams are free to join unless the player toggles it off.
		NetworkManager.FactionTeamCreate( CurrentSiteId, dlgFreeJoinChecker.activeSelf, FactionTeamCreateFinish);
	}

	public void TeamCreateDlgCheckFreeJoinOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );

		dlgFreeJoinChecker.SetActive(!dlgFreeJoinChecker.activeSelf);
	}

	public void TeamCreateDlgCloseOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );

		createTeamDlg.SetActive(false);
	}

	public void ButtonPreviousOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );
		
		switch( currentTab )
		{
		case FBSiteDetailTab.PKLog:
			// Previous stops at page 0 without sending a request.
			if( currentPKLogIndex > 0 )
			{
				currentPKLogIndex--;
				
				NetworkManager.FactionSitePkLogList( CurrentSiteId, currentPKLogIndex, FactionSitePKLogListFinish);
			}
			break;
		case FBSiteDetailTab.FactionTroop1:
		case FBSiteDetailTab.FactionTroop2:
			if( currentTeamIndex > 0 )
			{
				currentTeamIndex--;
				
				NetworkManager.FactionSiteTeams ( CurrentSiteId, (int) currentTeamFaction, currentTeamIndex, FactionSiteTeamsFinish );
			}
			break;
		}
	}
	
	public void ButtonNextOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );
		
		switch( currentTab )
		{
		case FBSiteDetailTab.PKLog:
			// Next stops at the last page: when ComputePageCount gives 3, the index goes no higher
			// than 2.
			int pageCount = CommonTools.ComputePageCount(pkLogSize, pkLogCntPerPage);
			if( currentPKLogIndex < pageCount - 1 )
			{
				currentPKLogIndex ++;
				
				NetworkManager.FactionSitePkLogList( CurrentSiteId, currentPKLogIndex, FactionSitePKLogListFinish);
			}
			break;
		case FBSiteDetailTab.FactionTroop1:
		case FBSiteDetailTab.FactionTroop2:

			int teamPageCount = CommonTools.ComputePageCount(teamItemSize, teamItemCntPerPage);
			if( currentTeamIndex < teamPageCount - 1 )
			{
				currentTeamIndex ++;
				
				NetworkManager.FactionSiteTeams ( CurrentSiteId, (int) currentTeamFaction, currentTeamIndex, FactionSiteTeamsFinish );
			}
			break;
		}
	}

	public void ButtonCloseOnClick()
	{
		SoundSystem.Instance.PlayUISFX( sfxClipName.sfx_button_press );
		
		gameObject.SetActive(false);
	}

	public void SetLastSiteRowColumn()
	{
		// Site ids pack row and column as row * 100 + column, so site 305 gives row 3 and column
		// 5.
		FactionBattleUI.FBMyInfo.lastSitePosX = CurrentSiteId / 100;
		FactionBattleUI.FBMyInfo.lastSitePosY = CurrentSiteId % 100;
	}

	public void SetSiteRowColumn(int row, int col)
	{
		FactionBattleUI.FBMyInfo.sitePosX = row;
		FactionBattleUI.FBMyInfo.sitePosY = col;
	}
}

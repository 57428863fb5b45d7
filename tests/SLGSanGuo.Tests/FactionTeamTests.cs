/*
 * Tests the team side of the faction battle: site detail lists, creating and joining troops,
 * refusals, troop details, my team and its applications, my fight logs, and the parsing helpers.
 * Most tests open the map against the TestWorld's stock team data. They call UI handlers directly
 * and advance ten frames through Act before asserting. Refusals arrive as a common dialog whose
 * text is a localized key; CloseDialog checks that text and dismisses the dialog before the next
 * step. The last test runs without a world and calls the static parser, the page counter and a log
 * item directly.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class FactionTeamTests
{
	static FactionBattleUI UI { get { return UISystem.Instance.factionBattleUI; } }
	static FactionBattleSiteDetailPage Site { get { return UI.siteDetailPage; } }
	static FactionBattleTeamApplyPage Apply { get { return UI.teamApplyPage; } }

	static JsonObject Teams(TestWorld world) { return world.Server.World.Data["factionTeams"].AsObject(); }

	static JsonObject Team(TestWorld world, int tid)
	{
		// First throws if no team has the id, so a missing team fails the test at once.
		return Teams(world)["teams"].AsArray().Select(t => t.AsObject()).First(t => (int)t["tid"] == tid);
	}

	/// <summary>Joins side 1 on the server, enters the battle and opens the map.</summary>
	static void OpenMap(TestWorld world, int faction = 1)
	{
		// My side is set on the server before entering; faction 0 leads to the need-to-join
		// refusal in the refusal test.
		world.Server.World.FactionState["myFaction"] = faction;
		EngineRunner.Call("FactionBattleUI", "Enter", "true");
		// Entering gets five frames before the map button is pressed, and the wait needs both the
		// map page shown and at least one site from the summary.
		EngineRunner.Frames(5);
		UI.EnterMapButtonOnClick();
		TestWorld.Until(() => UI.pageMap.activeSelf && UI.Sites.Count > 0, "the map did not open");
	}

	static void Act(System.Action act)
	{
		act();
		// Ten frames after each action give its results time to reach the UI before the caller
		// asserts.
		EngineRunner.Frames(10);
	}

	static void OpenSite(string cell)
	{
		Act(() => EngineRunner.Call("FactionBattleMapCell@" + cell + "MapCell", "CityMapCellOnClick"));
	}

	static T[] Rows<T>(UIGrid grid) where T : Component
	{
		// Reads one component from each grid child in child order; a child without T gives null.
		return Enumerable.Range(0, grid.transform.childCount).Select(i => grid.transform.GetChild(i).GetComponent<T>()).ToArray();
	}

	static string Text(string key) { return TextManager.GetText(key); }

	static void CloseDialog(string expected)
	{
		Assert.Equal(expected, TestWorld.Dialog);
		UISystem.Instance.dialog.YesButtonOnClick();
	}

	[Fact]
	public void SiteDetail_OpensOnMySide_ListsTeamsPageByPage_HidesEnemyPower_PkLogsMarkTheAttacker()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			OpenMap(world);
			OpenSite("0304");
			Assert.True(Site.tabFaction1.activeSelf);
			FactionBattleTeamItem[] rows = Rows<FactionBattleTeamItem>(Site.troopList);
			// Page one of my side lists three troops and the fourth appears on page 2, so these
			// lists show three rows a page.
			Assert.Equal(new[] { "Zhang Fei's troop", "Guan Yu's troop", "Huang Zhong's troop" }, rows.Select(r => r.teamNameLabel.text));
			Assert.Equal(new[] { "Power: 100000", "Power: 55000", "Power: 71000" }, rows.Select(r => r.teamPowerLabel.text));
			Assert.Equal(new[] { "Arrived", "Arrived", "2h to reach " }, rows.Select(r => r.arriveTimeLabel.text));
			Assert.Equal("Zhao Yun", rows[0].teamMemberItemList[1].playerNameLabel.text);
			Assert.True(rows[0].teamMemberItemList[2].freePlus.activeSelf && !rows[0].teamMemberItemList[2].applyPlus.activeSelf);
			Assert.True(rows[1].teamMemberItemList[1].applyPlus.activeSelf && !rows[1].teamMemberItemList[1].freePlus.activeSelf);
			Assert.True(rows[2].teamMemberItemList[1].mask.activeSelf);
			Assert.Equal("1/2", Site.countLabel.text);

			Act(Site.ButtonNextOnClick);
			Assert.Equal(new[] { "Ma Dai's troop" }, Rows<FactionBattleTeamItem>(Site.troopList).Select(r => r.teamNameLabel.text));
			Assert.Equal("2/2", Site.countLabel.text);

			Act(Site.TabEnemyTroopOnClick);
			rows = Rows<FactionBattleTeamItem>(Site.troopList);
			Assert.Equal(new[] { "Cao Ren's troop" }, rows.Select(r => r.teamNameLabel.text));
			// Enemy troop power is shown as ??? rather than a number.
			Assert.Equal("Power: ???", rows[0].teamPowerLabel.text);
			Assert.Equal("1/1", Site.countLabel.text);

			Act(Site.TabPKLogOnClick);
			AttackCityProgressItem[] logs = Rows<AttackCityProgressItem>(Site.pkLogList);
			Assert.Equal(new[] { "Cao Ren", "Liu Bei", "Liu Bei" }, logs.Select(l => l.attackerNameLabel.text));
			Assert.Equal(new[] { "Zhang Fei", "Xiahou Dun", "Cao Ren" }, logs.Select(l => l.defencerNameLabel.text));
			// Only the first and third logs mark the attack as won.
			Assert.Equal(new[] { true, false, true }, logs.Select(l => l.attackWin.activeSelf));
			Assert.Equal("1/2", Site.countLabel.text);
		}
	}

	[Fact]
	public void CreateTeam_OnMySiteInTheJoinPhase_MakesMeItsLeader_TakesTheDiamonds_ReloadsTeamsAndSummary()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			OpenMap(world);
			OpenSite("0104");
			// 0104 is my own site, Wulin, so creating a troop there is offered, with a 50-diamond
			// prompt.
			Site.TeamCreateOnClick();
			Assert.True(Site.createTeamDlg.activeSelf);
			Assert.Equal("Create a troop here for 50 diamonds?", Site.createTeamDlgContentLabel.text);
			// One click on the free-join check leaves the created team with freeJoin 0 on the
			// server.
			Site.TeamCreateDlgCheckFreeJoinOnClick();
			Act(Site.TeamCreateDlgConfirmOnClick);

			Assert.False(Site.createTeamDlg.activeSelf);
			Assert.Equal(10001, FactionBattleUI.FBMyInfo.teamId);
			Assert.True(FactionBattleUI.FBMyInfo.iAmLeader);
			Assert.Equal(FactionTroopState.AtSite, FactionBattleUI.FBMyInfo.troopState);
			// The 50 diamonds are taken on both client and server, leaving 950 on each.
			Assert.Equal(950, Player.YuanBao);
			Assert.Equal(950, (int)world.Server.World.Player["diamond"]);
			Assert.Equal(0, (int)Team(world, 10001)["freeJoin"]);
			// The reloaded summary counts the new side-1 troop at site 104, and the detail list
			// shows it as the only troop there.
			Assert.Equal(1, UI.Sites[104].troopNum1);
			Assert.Equal(new[] { "Liu Bei's troop" }, Rows<FactionBattleTeamItem>(Site.troopList).Select(r => r.teamNameLabel.text));
		}
	}

	/// <summary>Opens site 0304 and tries to create a troop there, then to take a free slot on my side's tab or the enemy's.</summary>
	static void CreateThenTakeSlot(TestWorld world, int faction, string createRefusal, bool enemyTab, string slotRefusal)
	{
		// Each call reopens the map with the given side, so server state changed between calls
		// takes effect; a refusal must appear after creating and again after clicking slot 2 of
		// the first listed troop.
		OpenMap(world, faction);
		OpenSite("0304");
		Site.TeamCreateOnClick();
		CloseDialog(Text(createRefusal));
		if (enemyTab)
			Act(Site.TabEnemyTroopOnClick);
		Rows<FactionBattleTeamItem>(Site.troopList)[0].teamMemberItemList[2].ItemOnClick();
		CloseDialog(Text(slotRefusal));
	}

	[Fact]
	public void CreateTeamAndEmptySlot_WithoutASide_OnTheOtherSide_InATroop_OrOutsideTheJoinPhase_SayWhy()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// Without a side, both actions are refused for that reason.
			CreateThenTakeSlot(world, 0, "fb_need_join_battle", false, "fb_need_join_battle");
			// On side 1 at 0304, which is not my site, creating is refused, and a slot on the
			// enemy tab is refused as belonging to the other side.
			CreateThenTakeSlot(world, 1, "fb_create_troop_just_self_site", true, "fb_just_join_your_faction");

			// Adding 10001 to team 10005's members puts me in a troop, so both actions give the
			// in-a-troop refusal.
			Team(world, 10005)["member"].AsArray().Add(10001);
			CreateThenTakeSlot(world, 1, "fb_has_join_troop", false, "fb_has_join_troop");

			world.Server.World.FactionState["phase"] = 2;
			CreateThenTakeSlot(world, 1, "fb_no_join_phase_no_troop", false, "fb_no_join_phase_no_troop");
		}
	}

	[Fact]
	public void EmptySlot_AfterConfirming_RecordsAnApplication_OrAFreeJoinTeamTakesMeAtOnce()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			OpenMap(world);
			OpenSite("0304");
			Rows<FactionBattleTeamItem>(Site.troopList)[1].teamMemberItemList[1].ItemOnClick();
			Assert.Equal("Join the troop of Guan Yu?", TestWorld.Dialog);
			Act(UISystem.Instance.dialog.YesButtonOnClick);
			CloseDialog(Text("fb_join_team_applyed"));
			Assert.Contains(10001, Teams(world)["applies"]["10004"].AsArray().Select(u => (int)u));
			Assert.Equal(FactionTroopState.NoJoinTroop, FactionBattleUI.FBMyInfo.troopState);

			Rows<FactionBattleTeamItem>(Site.troopList)[0].teamMemberItemList[2].ItemOnClick();
			Act(UISystem.Instance.dialog.YesButtonOnClick);
			CloseDialog(Text("fb_join_team_joined"));
			Assert.Equal(10002, FactionBattleUI.FBMyInfo.teamId);
			Assert.Equal(new[] { "Zhang Fei", "Zhao Yun", "Liu Bei" }, FactionBattleUI.FBMyInfo.members.Select(m => m.nick));
			Assert.Equal(FactionTroopState.AtSite, FactionBattleUI.FBMyInfo.troopState);
			Assert.Equal("Liu Bei", Rows<FactionBattleTeamItem>(Site.troopList)[0].teamMemberItemList[2].playerNameLabel.text);
		}
	}

	[Fact]
	public void TroopDetail_ShowsTheMembersArmiesAndHeroes_ChatOnATeammateOpensAPrivateChat()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// Putting me into team 10002 first makes slot 2 of the first troop my own; its detail
			// has no chat button, while the leader's slot 0 has one.
			Team(world, 10002)["member"].AsArray().Add(10001);
			OpenMap(world);
			OpenSite("0304");
			FactionBattleTroopDetailPage detail = UI.troopDetailPage;
			Act(Rows<FactionBattleTeamItem>(Site.troopList)[0].teamMemberItemList[2].ItemOnClick);
			Assert.False(detail.chatButton.activeSelf);
			// Army lines end with their troop count: x600 for mine, x400 for the leader's.
			Assert.EndsWith(" x600", detail.detailArmysTable.transform.GetChild(0).GetComponent<ArmySimpleInfoItem>().nameLabel.text);

			Act(Rows<FactionBattleTeamItem>(Site.troopList)[0].teamMemberItemList[0].ItemOnClick);
			Assert.True(detail.gameObject.activeSelf && detail.chatButton.activeSelf);
			Assert.Equal("Zhang Fei", detail.ownerNameLabel.text);
			Assert.Equal("1S", detail.familyLabel.text);
			Assert.Equal("52000", detail.fightingForceLabel.text);
			Assert.Equal(20003, detail.ownerIconItem.HeadIconId);
			ArmySimpleInfoItem army = detail.detailArmysTable.transform.GetChild(0).GetComponent<ArmySimpleInfoItem>();
			Assert.EndsWith(" x400", army.nameLabel.text);
			Assert.Equal(Text("hero_name_3"), army.subItemTable.transform.GetChild(0).GetComponent<ArmySimpleInfoItem>().nameLabel.text);

			// Chat opens the world chat aimed at the owner shown in the detail.
			Act(detail.ButtonChatOnClick);
			Assert.True(UISystem.Instance.worldChatUI.IsVisible);
			Assert.Equal("Zhang Fei", UISystem.Instance.worldChatUI.chatTargetLabel.text);
		}
	}

	[Fact]
	public void MyTeamAndApplications_ListPageByPage_AgreeTakesTheApplicantIn_AndItsRowLeavesForGood()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// Adds my own team 10001, with me as its only member and 10006 dead, so the apply page
			// lists applications to it, three a page over two pages.
			Teams(world)["teams"].AsArray().Add(JsonNode.Parse("{\"tid\": 10001, \"faction\": 1, \"siteID\": 205, \"siteIDFrom\": 0, \"hourArrive\": 0, \"cycleArrive\": 1, \"tIndex\": 9, \"freeJoin\": 0, \"member\": [10001], \"dead\": [10006]}"));
			OpenMap(world);
			Act(UI.TeamApplyButtonOnClick);
			Assert.Equal(new[] { "1S Wei Yan", "2S Jiang Wei", "3S Pang Tong" }, Rows<FactionBattleTeamApplyItem>(Apply.teamList).Select(r => r.playerNameLabel.text));
			Assert.Equal("1/2", Apply.countLabel.text);

			// Agreeing puts the applicant between me and the dead member and drops its row; paging
			// away and back keeps it gone, and the fourth applicant moves onto page one, which is
			// now 1/1.
			Act(Rows<FactionBattleTeamApplyItem>(Apply.teamList)[0].ButtonAgreeOnClick);
			Assert.Equal(new[] { "Liu Bei", "Wei Yan", "Ma Chao" }, FactionBattleUI.FBMyInfo.members.Select(m => m.nick));
			Assert.Equal(new[] { "2S Jiang Wei", "3S Pang Tong" }, Rows<FactionBattleTeamApplyItem>(Apply.teamList).Select(r => r.playerNameLabel.text));

			Act(Apply.ButtonNextOnClick);
			Act(Apply.ButtonPreviousOnClick);
			Assert.Equal(new[] { "2S Jiang Wei", "3S Pang Tong", "1S Fa Zheng" }, Rows<FactionBattleTeamApplyItem>(Apply.teamList).Select(r => r.playerNameLabel.text));
			Assert.Equal("1/1", Apply.countLabel.text);

			Act(UI.MyTeamButtonOnClick);
			FactionBattleTeamApplyItem[] rows = Rows<FactionBattleTeamApplyItem>(Apply.teamList);
			Assert.Equal(new[] { "1S Liu Bei", "1S Wei Yan", "2S Ma Chao" }, rows.Select(r => r.playerNameLabel.text));
			// The my-team view prefixes each member's name, and only the dead member's head is
			// masked.
			Assert.Equal(new[] { false, false, true }, rows.Select(r => r.headMask.activeSelf));
		}
	}

	[Fact]
	public void MyPkLogs_ListPageByPage_ALogOpensItsReplay_NoneWhileFighting()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			OpenMap(world);
			Act(UI.MyPKLogButtonOnClick);
			Assert.Equal(new[] { "Xiahou Dun", "Cao Ren", "Xu Huang" }, Rows<AttackCityProgressItem>(Apply.myTroopPKLogList).Select(l => l.defencerNameLabel.text));
			// My logs also show three a page, and page 2 holds the fourth.
			Assert.Equal("1/2", Apply.countLabel.text);
			Act(Apply.ButtonNextOnClick);
			AttackCityProgressItem log = Rows<AttackCityProgressItem>(Apply.myTroopPKLogList).Single();
			Assert.Equal("Zhang Liao", log.attackerNameLabel.text);
			Assert.Equal("2/2", Apply.countLabel.text);

			// Clicking a log opens the battle replay in place of the map, with me as defender;
			// closing it brings the map back and clears ShowPKLog.
			Act(log.OnClick);
			Assert.True(UISystem.Instance.battleUI.IsVisible);
			Assert.False(UI.pageMap.activeSelf);
			Assert.False(BattleManager.iAmAttacker);
			Assert.Equal("Zhang Liao", UISystem.Instance.battleUI.attackerNameLabel.text);
			UISystem.Instance.battleUI.OnCloseButtonClick();
			Assert.True(UI.pageMap.activeSelf && !FactionBattleUI.ShowPKLog);

			// With phase 3 on the server, the same button shows a refusal instead of logs.
			world.Server.World.FactionState["phase"] = 3;
			OpenMap(world);
			UI.MyPKLogButtonOnClick();
			CloseDialog(Text("fb_no_detail_when_figiting"));
		}
	}

	[Fact]
	public void TeamListParsing_PageCounts_AndPkLogWinnerMarksFromTheAttackersSide()
	{
		// No TestWorld is booted: the engine is reset and the static fbTeams is cleared, so only
		// the two parsed teams are in it.
		EngineRunner.Reset();
		FactionBattleSiteDetailPage.fbTeams.Clear();
		FactionBattleSiteDetailPage.ParseTeamListData(SimpleJson.SimpleJson.DeserializeObject(
			"[{\"tid\": 7, \"siteIDFrom\": 0, \"hourArrive\": 5, \"member\": [{\"uid\": 1, \"nick\": \"A\", \"serverid\": 1, \"power\": 3, \"icon\": 9}], \"dead\": [{\"nick\": \"B\", \"serverid\": 2, \"power\": 4, \"icon\": 8}]}," +
			" {\"tid\": 8, \"freeJoin\": 0, \"siteIDFrom\": 205, \"hourArrive\": 2, \"member\": [], \"dead\": []}]") as SimpleJson.JsonArray);
		// The two entries show the parse rules: a missing freeJoin reads as true, siteIDFrom 0
		// turns hourArrive into -1 while 205 keeps 2, the name comes from the first member's nick
		// and is null with no members, and dead entries become members with alive false.
		FactionBattleTeam[] teams = FactionBattleSiteDetailPage.fbTeams.ToArray();
		Assert.Equal(new[] { 7, 8 }, teams.Select(t => t.id));
		Assert.Equal(new[] { true, false }, teams.Select(t => t.freeJoin));
		Assert.Equal(new[] { -1, 2 }, teams.Select(t => t.hourArrive));
		Assert.Equal(new[] { "A", null }, teams.Select(t => t.teamName));
		Assert.Equal(new[] { true, false }, teams[0].members.Select(m => m.alive));

		// The page count rounds up: 0 items give 0 pages, 1 and 10 give 1, and 11 gives 2.
		Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { 0, 1, 10, 11 }.Select(n => CommonTools.ComputePageCount(n, 10)));

		AttackCityProgressItem item = new GameObject("log").AddComponent<AttackCityProgressItem>();
		// Each case is {atkSide, winner}: side 1 makes nick1 the attacker and side 2 makes nick2;
		// winner 1 marks attack win and defence fail, 0 marks both ties, and -1 marks attack fail
		// and defence win, so the two rows mirror each other in every case.
		foreach (int[] c in new[] { new[] { 1, 1 }, new[] { 2, -1 }, new[] { 2, 0 } })
		{
			item.SetFactionBattleData(new FactionPKLogData { nick1 = "S1", nick2 = "S2", atkSide = c[0], winner = c[1] });
			Assert.Equal(c[0] == 1 ? "S1" : "S2", item.attackerNameLabel.text);
			Assert.Equal(new[] { c[1] == 1, c[1] == 0, c[1] == -1, c[1] == -1, c[1] == 0, c[1] == 1 },
				new[] { item.attackWin, item.attackTie, item.attackFail, item.defenceWin, item.defenceTie, item.defenceFail }.Select(g => g.activeSelf));
		}
	}
}

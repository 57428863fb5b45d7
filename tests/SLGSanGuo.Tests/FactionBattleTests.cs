/*
 * Exercises the faction battle screen against the test server's faction state. Each fact boots a
 * TestWorld and may edit FactionState before calling Enter. Enter calls the screen through the
 * engine and waits until the name label and faction atlas are filled, so the screen shows those
 * server edits. Actions then go through button handlers and the shared dialog. TestWorld.Dialog
 * holds the open dialog's text, and Until waits for server answers to reach the UI.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class FactionBattleTests
{
	static FactionBattleUI UI { get { return UISystem.Instance.factionBattleUI; } }

	static JsonObject Faction(TestWorld world)
	{
		return world.Server.World.FactionState;
	}

	static void Enter()
	{
		// Clearing the name first makes the wait below see a fresh fill rather than the text of an
		// earlier Enter.
		UI.factionBattleNameLabel.text = "";
		EngineRunner.Call("FactionBattleUI", "Enter", "true");
		TestWorld.Until(() => UI.factionBattleNameLabel.text != "" && UI.factionAtlas != null, "the faction battle screen did not open");
	}

	static void SetPower(TestWorld world, int power1, int power2)
	{
		// Power totals are written under faction keys "1" and "2", and the next Enter reads them.
		Faction(world)["factions"]["1"]["powerTotal"] = power1;
		Faction(world)["factions"]["2"]["powerTotal"] = power2;
	}

	[Fact]
	public void Enter_FillsTheJoinPageFromTheServer_AndShowsTheChapterList()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Enter();
			Assert.True(UI.IsVisible);
			Assert.True(UI.pageChapterList.activeSelf);
			Assert.False(UI.pageJoinBattle.activeSelf);
			Assert.Equal("Battle of Red Cliffs", UI.factionBattleNameLabel.text);
			Assert.Equal("Shu commander", UI.leaderNameLabelA.text);
			Assert.Equal("Wei commander", UI.leaderNameLabelB.text);
			Assert.Equal(20001, UI.headIconItemA.HeadIconId);
			Assert.Equal(20002, UI.headIconItemB.HeadIconId);
			Assert.Equal("Buff: 1.5%", UI.buffLabelA.text);
			Assert.Equal("Buff: 0.5%", UI.buffLabelB.text);
			Assert.Equal("Total power: 1200000", UI.powerLabelA.text);
			Assert.Equal("Players: 9", UI.joinPlayerCountLabelB.text);
			Assert.Equal("Reward multiple: 1.00", UI.rewardMultipleLabelA.text);
			Assert.Equal("Reward multiple: 1.50", UI.rewardMultipleLabelB.text);
			// The sliders are power divided by 100000000: 1200000 gives 0.012 and 800000 gives
			// 0.008. The weaker side's multiple is 1200000 / 800000 = 1.50, and the stronger
			// side's is 1.00.
			Assert.Equal(0.012f, UI.sliderA.value, 5);
			Assert.Equal(0.008f, UI.sliderB.value, 5);
			Assert.True(UI.joinButton1.activeSelf && UI.joinButton2.activeSelf);
			Assert.Equal("Join Shu", UI.btnJoinLabelA.text);
			Assert.Equal("Join Wei", UI.btnJoinLabelB.text);
		}
	}

	[Fact]
	public void RewardMultiple_IsOneAgainstZeroPower_AndAtMostTwo_SlidersScaleToTheStrongerPastTheCap()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			SetPower(world, 0, 500);
			Enter();
			// With side A at zero power, both multiples read 1.00.
			Assert.Equal("Reward multiple: 1.00", UI.rewardMultipleLabelA.text);
			Assert.Equal("Reward multiple: 1.00", UI.rewardMultipleLabelB.text);

			SetPower(world, 100, 900);
			Enter();
			// 900 / 100 = 9 is capped at 2.00 for the weaker side.
			Assert.Equal("Reward multiple: 2.00", UI.rewardMultipleLabelA.text);
			Assert.Equal("Reward multiple: 1.00", UI.rewardMultipleLabelB.text);

			SetPower(world, 150000000, 50000000);
			Enter();
			// Past 100000000 the sliders scale to the stronger side instead: 150000000 gives 1,
			// and 50000000 gives 50000000 / 150000000 = 1/3.
			Assert.Equal(1f, UI.sliderA.value);
			Assert.Equal(1f / 3, UI.sliderB.value, 5);
		}
	}

	[Fact]
	public void Chapters_AreOnePerTableRow_TheCurrentOpensTheJoinPage_AnotherIsNotOpen()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Enter();
			FactionBattleChapterItem[] items = Enumerable.Range(0, UI.chapterList.transform.childCount)
				.Select(i => UI.chapterList.transform.GetChild(i).GetComponent<FactionBattleChapterItem>()).ToArray();
			// There is one item per chapter table row, IDs 1 and 2, and only the first shows as
			// open.
			Assert.Equal(new[] { 1, 2 }, items.Select(i => i.ChapterData.ID));
			Assert.True(items[0].bgOpen.activeSelf);
			Assert.False(items[1].bgOpen.activeSelf);

			// A chapter that is not open only raises a dialog and leaves the list shown.
			items[1].ItemOnClick();
			Assert.Equal("This chapter is not open yet.", TestWorld.Dialog);
			Assert.True(UI.pageChapterList.activeSelf);
			UISystem.Instance.dialog.YesButtonOnClick();

			items[0].ItemOnClick();
			Assert.True(UI.pageJoinBattle.activeSelf);
			Assert.True(UI.pageJoinButtons.activeSelf);
			Assert.False(UI.pageChapterList.activeSelf);
		}
	}

	[Fact]
	public void PhaseTimer_ShowsThePhaseAndTheTimeLeftEachFrame()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// phaseEnd is Now plus 1 day, 1 hour, 1 minute and 30 seconds. The check leaves out
			// the seconds because frames pass before it.
			Faction(world)["phaseEnd"] = world.Server.World.Now + ((24 + 1) * 3600 + 61 + 30) * 1000L;
			Enter();
			Assert.StartsWith("[00AAA5]Joining  Left: 1d 01:01:", UI.phaseInfo.text);
			// A TimeShift of 60000 moves the server clock a minute on. After a wait of one
			// heartbeat interval, the label reads 1d 01:00.
			world.Server.World.TimeShift = 60000;
			EngineRunner.Wait(NetworkManager.HEARTBEAT_INTERVAL + 1);
			Assert.StartsWith("[00AAA5]Joining  Left: 1d 01:00:", UI.phaseInfo.text);
		}
	}

	[Fact]
	public void JoinSide_AsksFirst_AddsMyPowerAndMe_ThenTheButtonBuysBuff()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// Giving the first soldier type 100 population makes the player's power nonzero, so
			// the join visibly adds it.
			GameSystem.Soldiers.Values.First().Data.PopulationCount = 100;
			int power = Player.TotalFightingPower;
			Assert.True(power > 0);
			Enter();
			UI.ChapterItemOnClick(1);

			UI.JoinBButtonOnClick();
			Assert.Equal("Join the side of Wei? You cannot change sides in this battle.", TestWorld.Dialog);
			// Answering No leaves myFaction at 0 on the server. The check waits a few frames so
			// that any request sent would already have arrived.
			UISystem.Instance.dialog.NoButtonOnClick();
			EngineRunner.Frames(5);
			Assert.Equal(0, (int)Faction(world)["myFaction"]);

			UI.JoinBButtonOnClick();
			UISystem.Instance.dialog.YesButtonOnClick();
			// After Yes, Wei's total is its 800000 plus the player's power and its player count is
			// 9 + 1 = 10. Shu's join button hides, and Wei's button becomes Buy buff.
			TestWorld.Until(() => FactionBattleUI.FBMyInfo.factionId == FactionID.Faction2, "the join was not answered");
			Assert.Equal(800000 + power, (int)Faction(world)["factions"]["2"]["powerTotal"]);
			Assert.Equal("Total power: " + (800000 + power), UI.powerLabelB.text);
			Assert.Equal("Players: 10", UI.joinPlayerCountLabelB.text);
			Assert.False(UI.joinButton1.activeSelf);
			Assert.Equal("Buy buff", UI.btnJoinLabelB.text);

			// Once the player has joined, the same button opens the buff dialog with no confirm.
			UI.JoinBButtonOnClick();
			Assert.Null(TestWorld.Dialog);
			Assert.True(UI.buyBuffDlg.gameObject.activeSelf);
		}
	}

	[Fact]
	public void BuyBuff_SpendsDiamondsForMySide_AndCloseHidesTheDialog()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// myFaction 1 on the server puts the player on Shu already, so JoinA opens the buff
			// dialog directly.
			Faction(world)["myFaction"] = 1;
			Enter();
			UI.JoinAButtonOnClick();
			FBBuffBuyDialog dlg = UI.buyBuffDlg;
			// The count starts at 1, and two plus presses take it to 3. The label shows the
			// diamonds left after buying those 3.
			Assert.Equal("1", dlg.numberLabel.text);
			dlg.adjustNumberControl.PlusButtonOnClick();
			dlg.adjustNumberControl.PlusButtonOnClick();
			Assert.Equal("3", dlg.numberLabel.text);
			Assert.Equal("970", dlg.speedUpItemLabel.text);
			dlg.YesButtonOnClick();
			// The buff rises from 15 to 18, shown as 1.8%. The diamonds are spent on both the
			// client and the server.
			TestWorld.Until(() => UI.buffLabelA.text == "Buff: 1.8%", "the buff was not bought");
			Assert.Equal(970, Player.YuanBao);
			Assert.Equal(970, (int)world.Server.World.Player["diamond"]);
			Assert.Equal(18, UI.MyFactionBuff);

			UI.JoinAButtonOnClick();
			Assert.True(dlg.gameObject.activeSelf);
			UI.BuyBuffDlgButtonCloseOnClick();
			Assert.False(dlg.gameObject.activeSelf);
		}
	}

	[Fact]
	public void BuffDialog_StartsAtZeroWithoutDiamonds_StopsAtWhatDiamondsPay_AndAtTheBuffCap()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Faction(world)["myFaction"] = 1;
			Enter();
			FBBuffBuyDialog dlg = UI.buyBuffDlg;
			Player.YuanBao = 5;
			UI.JoinAButtonOnClick();
			// With 5 diamonds the count starts at 0, and plus cannot raise it.
			Assert.Equal("0", dlg.numberLabel.text);
			dlg.adjustNumberControl.PlusButtonOnClick();
			Assert.Equal(0, dlg.useCount);

			// With 25 diamonds, two presses from 1 reach only 2.
			Player.YuanBao = 25;
			UI.JoinAButtonOnClick();
			dlg.adjustNumberControl.PlusButtonOnClick();
			dlg.adjustNumberControl.PlusButtonOnClick();
			Assert.Equal("2", dlg.numberLabel.text);

			Player.YuanBao = 1000;
			// Two short of factionBuffTotal, the count stops at 2 even with 1000 diamonds.
			UI.MyFactionBuff = Constant.factionBuffTotal - 2;
			UI.JoinAButtonOnClick();
			dlg.adjustNumberControl.PlusButtonOnClick();
			dlg.adjustNumberControl.PlusButtonOnClick();
			Assert.Equal(2, dlg.useCount);
		}
	}

	[Fact]
	public void Ranking_FillsTheRankingUI_RewardIsCreditedOnce()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Faction(world)["phase"] = (int)FactionBattlePhase.Operate;
			Faction(world)["myFaction"] = 1;
			Enter();
			int medal = Player.FactionBattleMedal;
			UI.RankButtonOnClick();
			RankingUI ranking = UISystem.Instance.rankingUI;
			// In the Operate phase the rank button fetches three rows, and the player's own row is
			// copied into myRankLabel.
			TestWorld.Until(() => ranking.AcRankingList.Count == 3, "the ranking did not come");
			Assert.True(ranking.IsVisible);
			// Carriage returns are removed so the check does not depend on line endings.
			Assert.Equal("1  Zhang Fei's troop  42\n2  Liu Bei's troop  30\n3  Zhao Yun's troop  17", ranking.rankListLabel.text.Replace("\r", ""));
			Assert.Equal("2  Liu Bei's troop  30", ranking.myRankLabel.text);
			Assert.True(UI.rankBarInfo.activeSelf);
			Assert.False(UI.rankRewardButtonState.Press);

			// The reward credits 200 medals and presses the button.
			UI.ButtonRankRewardOnClick(null);
			TestWorld.Until(() => TestWorld.Dialog != null, "no reward dialog");
			Assert.Equal("Faction battle medal x200", TestWorld.Dialog);
			Assert.Equal(medal + 200, Player.FactionBattleMedal);
			Assert.True(UI.rankRewardButtonState.Press);
			UISystem.Instance.dialog.YesButtonOnClick();

			// A second claim only shows the already-taken dialog.
			UI.ButtonRankRewardOnClick(null);
			Assert.Equal("You have already taken this reward.", TestWorld.Dialog);
			UISystem.Instance.dialog.YesButtonOnClick();

			// Closing the ranking brings back the chapter buttons and hides the rank bar.
			ranking.ButtonCloseOnClick();
			Assert.True(UI.pageChapterButtons.activeSelf);
			Assert.False(UI.rankPageBar.activeSelf);
		}
	}

	[Fact]
	public void RankButton_OpensInOperateRestAndReward_ElseSaysNoRanking()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			foreach (FactionBattlePhase phase in new[] { FactionBattlePhase.Join, FactionBattlePhase.Operate, FactionBattlePhase.Fight, FactionBattlePhase.Rest, FactionBattlePhase.Reward })
			{
				Faction(world)["phase"] = (int)phase;
				Enter();
				UI.RankButtonOnClick();
				// Ranking opens in Operate, Rest and Reward, while Join and Fight give the dialog.
				// RankPageClose resets the page before the next phase.
				bool open = phase != FactionBattlePhase.Join && phase != FactionBattlePhase.Fight;
				Assert.Equal(open ? null : "The ranking is not available in this phase.", TestWorld.Dialog);
				Assert.Equal(open, UI.rankPageBar.activeSelf);
				if (!open)
					UISystem.Instance.dialog.YesButtonOnClick();
				UI.RankPageClose();
			}
		}
	}

	[Fact]
	public void Leave_HidesTheScreen_TellsTheServer_AndShowsTheMainPages_HelpShopAndChatOpen()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Enter();
			// The server's watching flag is 1 while the screen is entered.
			Assert.Equal(1, (int)Faction(world)["watching"]);
			UI.ChapterListHelpOnClick();
			Assert.Equal("Faction battle", UISystem.Instance.dialog.titleLabel.text);
			UISystem.Instance.dialog.YesButtonOnClick();
			UI.ShopButtonOnClick();
			Assert.True(UISystem.Instance.factionBattleShopUI.IsVisible);
			UI.ButtonWorldChatOnClick();
			Assert.True(UISystem.Instance.worldChatUI.IsVisible);

			// Leaving sets watching back to 0, pops the shop shown on top, releases the faction
			// atlas, and shows the main and army group UIs but not the city.
			UI.PageChapterButtonCloseOnClick();
			TestWorld.Until(() => (int)Faction(world)["watching"] == 0, "FactionLeave was not sent");
			Assert.False(UI.IsVisible || UISystem.Instance.factionBattleShopUI.IsVisible);    // the pages shown on top are popped
			Assert.Null(UI.factionAtlas);
			Assert.True(UISystem.Instance.mainUI.IsVisible);
			Assert.False(UISystem.Instance.cityUI.IsVisible);
			Assert.True(UISystem.Instance.armyGroupUI.IsVisible);
		}
	}
}

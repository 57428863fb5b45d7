/*
 * Drives the attack-city page against the fake server's city data: ShowCity asks for city 3 and
 * waits until a new set of army cards has been built, and Card picks one card by troop id. Tests
 * then move the server clock, advance frames or click buttons, and read card labels, which widgets
 * are active and the server's JSON after each request. Add instantiates a prefab under the UI root
 * for widgets tested outside any page.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class AttackCityTests
{
	static AttackCityUI UI { get { return UISystem.Instance.attackCityUI; } }

	/// <summary>
	/// The server's first city as an editable object, so a test can change its state before showing
	/// the page again.
	/// </summary>
	static JsonObject City(TestWorld world)
	{
		return world.Server.World.Data["attackCity"]["cities"][0].AsObject();
	}

	static void ShowCity()
	{
		// Remembering the first card lets the wait tell a rebuilt list from the one already shown;
		// two frames then run before the caller reads the cards.
		AttackCityArmyItem before = UI.armyItemList.FirstOrDefault();
		EngineRunner.Call("AttackCityUI", "ShowCity", "3");
		TestWorld.Until(() => UI.armyItemList.Count > 0 && UI.armyItemList[0] != before, "the city's armies did not show");
		EngineRunner.Frames(2);
	}

	static AttackCityArmyItem Card(int troopId)
	{
		// Single fails the test unless exactly one card has this troop id.
		return UI.armyItemList.Single(item => item.TroopId == troopId);
	}

	static string Buttons(AttackCityArmyItem card)
	{
		// Visible buttons in a fixed order, each followed by a space, then the protected label's
		// own text; an empty string means none is shown.
		return (card.buttonAdjustPos.activeSelf ? "adjust " : "") + (card.buttonSpeedUp.activeSelf ? "speedup " : "")
			+ (card.buttonAttackHim.activeSelf ? "attack " : "") + (card.protectedLabel.gameObject.activeSelf ? card.protectedLabel.text : "");
	}

	static T Add<T>(string prefab) where T : Component
	{
		// Loads Prefab/ plus the name, adds it as a child of the UI root and returns the wanted
		// component.
		return NGUITools.AddChild(UISystem.Instance.gameObject, Resources.Load("Prefab/" + prefab) as GameObject).GetComponent<T>();
	}

	[Fact]
	public void ArmyCards_ShowSideOwnerArrivalAndTheButtonsOfDeclareAndSend_CountingDownToArrival()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			ShowCity();
			Assert.True(UI.IsVisible);
			Assert.Equal(new[] { 101, 102, 201, 301, 302 }, UI.armyItemList.Select(item => item.TroopId));
			Assert.Equal("Order 1", Card(101).arriveTimeLabel.text);
			Assert.Equal("Power: 5200", Card(101).fightForceLabel.text);
			Assert.Equal("Liu Bei", Card(101).playerNameLabel.text);
			// Card 101 is the player's: outlined on a blue background; 201 has no outline and 301
			// is drawn on red.
			Assert.True(Card(101).outlineSprite.activeSelf && Card(101).blueBG.activeSelf && !Card(101).redBG.activeSelf);
			Assert.False(Card(201).outlineSprite.activeSelf);
			Assert.True(Card(301).redBG.activeSelf && !Card(301).blueBG.activeSelf);
			// 101 has arrived and offers adjust, 102 is still marching and offers speed-up, 302
			// can be attacked and 301 shows its protection instead.
			Assert.Equal("adjust ", Buttons(Card(101)));
			Assert.Equal("speedup ", Buttons(Card(102)));
			Assert.Equal("", Buttons(Card(201)));
			// the client's clock may lag the server's by a moment, which adds the minute begun
			Assert.Matches("^Protected for 1[01] min$", Buttons(Card(301)));
			Assert.Equal("attack ", Buttons(Card(302)));
			Assert.Matches(@"^Arrives in 00:1[45]:\d\d$", Card(102).arriveTimeLabel.text);

			// Times are in milliseconds: 1500 before arrival reads as one second left.
			GameSystem.SetServerTime(Card(102).ArriveTimeStamp - 1500);
			EngineRunner.Frames(1);
			Assert.Equal("Arrives in 00:00:01", Card(102).arriveTimeLabel.text);
			// Enough frames to pass the arrival, after which the card shows its order and reports
			// itself arrived.
			EngineRunner.Frames(46);
			Assert.Equal("Order 2", Card(102).arriveTimeLabel.text);
			Assert.True(Card(102).CheckArrived());
		}
	}

	[Fact]
	public void CardRules_OrderOutsideDeclare_AdjustOnlyOnMyFamilysCity_RecallForm_AndSpeedUpEstimate()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			ShowCity();
			bool arrived;
			// 900.5 s remain: one order of 600000 ms leaves 300500 ms, shown as 00:05:00; two
			// orders exceed the time left, so arrival is immediate.
			GameSystem.SetServerTime(Card(102).ArriveTimeStamp - 900500);
			Assert.Equal("00:05:00", Card(102).ExpectArriveTime(1, out arrived));
			Assert.False(arrived);
			Assert.Equal("Arrives at once", Card(102).ExpectArriveTime(2, out arrived));
			Assert.True(arrived);

			// Recall form for troop 101 with hero 1 as leader and power 5200; it replaces the send
			// form.
			Card(101).SetRecallInfoContent(101, 1, 5200);
			Assert.False(Card(101).sendInfo.activeSelf);
			Assert.True(Card(101).recallInfo.activeSelf && Card(101).blueBG.activeSelf);
			Assert.Equal("Leader:" + GameSystem.Heros[(HeroId)1].NameText, Card(101).leaderNameLabel.text);
			Assert.Equal("Power: 5200", Card(101).recallFightForceLabel.text);
			Assert.Equal(20001, Card(101).playerIconItem.HeadIconId);
			// Leader id 0 shows Soldiers instead of a hero's name.
			Card(102).SetRecallInfoContent(102, 0, 3000);
			Assert.Equal("Leader:Soldiers", Card(102).leaderNameLabel.text);

			// Once the city is no longer among the family's own, card 101 loses its adjust button.
			Player.Family.OwnCityList.Clear();
			ShowCity();
			Assert.Equal("", Buttons(Card(101)));

			// State 0 on the server takes the page out of declare mode: a marching card already
			// shows its order and no speed-up or attack button appears.
			City(world)["state"] = 0;
			ShowCity();
			Assert.Equal(AttackCityState.None, UI.AttackCityState);
			Assert.Equal("Order 2", Card(102).arriveTimeLabel.text);
			Assert.Equal("", Buttons(Card(102)) + Buttons(Card(302)));
		}
	}

	[Fact]
	public void SpeedUp_WithoutOrdersSaysSo_ElseAsksWithTheArrivalAfterOne_UsesOneAndRefetchesTheEarlierArrival()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			ShowCity();
			// With no order held the dialog says so, and yes closes it.
			Card(102).SpeedUpButtonOnClick();
			Assert.Equal("You have no forced march order.", TestWorld.Dialog);
			UISystem.Instance.dialog.YesButtonOnClick();

			// Both server and client get two orders, so the use request can succeed.
			world.Server.World.Player["items"] = JsonNode.Parse("{\"type\": [6], \"id\": [1006], \"num\": [2]}");
			GameSystem.Resources[(ResourceId)1006].SetCount(2);
			long arrive = Card(102).ArriveTimeStamp;
			GameSystem.SetServerTime(arrive - 900500);
			Card(102).SpeedUpButtonOnClick();
			Assert.Equal("Use a forced march order? The army would arrive in 00:05:00. Orders owned: 2", TestWorld.Dialog);
			UISystem.Instance.dialog.YesButtonOnClick();
			// The summary is fetched again after the order is used; the new arrival is 600000 ms
			// earlier and one order remains.
			TestWorld.Until(() => Card(102).ArriveTimeStamp != arrive, "the summary was not fetched again");
			Assert.Equal(arrive - 600000, Card(102).ArriveTimeStamp);
			Assert.Equal(1, GameSystem.GetResourceCount((ResourceId)1006));
		}
	}

	[Fact]
	public void PreAttackDuel_ChoosesOnlyMyArrivedArmy_HeadIconShowsMyInfo_FightsWithTheCount_ShowsAndCreditsTheReward_ThenReportsTheWinnerAndRefetches()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			ShowCity();
			// Attacking 302 opens the duel panel, listing only the player's armies 101 and 102,
			// with select buttons in place of names.
			EngineRunner.Call("AttackCityArmyItem@army302", "ButtonAttackHimOnClick");
			PreAttackCityDetailContent duel = UI.preAttackCityDetailContent;
			Assert.True(duel.gameObject.activeSelf);
			AttackCityArmyItem[] mine = duel.grid.GetComponentsInChildren<AttackCityArmyItem>();
			Assert.Equal(new[] { 101, 102 }, mine.Select(item => item.TroopId));
			mine[1].HeadIconOnClick();
			Assert.True(UISystem.Instance.playerInfoUI.IsVisible);
			Assert.True(mine.All(item => item.selectButton.gameObject.activeSelf && !item.playerNameLabel.gameObject.activeSelf));

			// 102 hasn't arrived, so clicking it selects nothing; 101 toggles on, off and on
			// again, ending selected.
			mine[1].ButtonSelectOnClick();
			Assert.False(mine[1].selectButton.Press);
			mine[0].ButtonSelectOnClick();
			Assert.True(mine[0].selectButton.Press);
			mine[0].ButtonSelectOnClick();
			Assert.False(mine[0].selectButton.Press);
			mine[0].ButtonSelectOnClick();

			// Confirming fights at once: the battle opens with the player as attacker, the
			// skirmish count drops to 0, and the refetched summary has one army fewer and the duel
			// closed.
			duel.ButtonConfirmOnClick();
			TestWorld.Until(() => UISystem.Instance.battleUI.IsVisible, "the duel's battle did not open");
			Assert.Equal(0, Player.PreAttackCityFightCount);
			Assert.Equal(BattleType.PreAttackCity, UISystem.Instance.preBattleUI.BattleType);
			Assert.Equal("Xiahou Dun", UISystem.Instance.preBattleUI.PreAttackCityTarget);
			Assert.True(BattleManager.iAmAttacker && UI.ShowPKLog);
			TestWorld.Until(() => UI.armyItemList.Count == 4 && !duel.gameObject.activeSelf, "the city summary was not fetched again");
			// The winner's first troop keeps 182 soldiers and gets a new power, which card 101
			// shows; the 41-diamond reward brings the player to 1041 on server and client alike.
			JsonNode winner = City(world)["armies"][0];
			Assert.Equal(182, (int)winner["troop"][0]["num"]);
			Assert.NotEqual(5200, (int)winner["force"]);
			Assert.Equal("Power: " + (int)winner["force"], Card(101).fightForceLabel.text);
			Assert.Equal(1041, (int)world.Server.World.Player["diamond"]);
			BattleUI battle = UISystem.Instance.battleUI;
			Assert.Equal(new[] { "Liu Bei", "Xiahou Dun", "You attack", "Winner: Liu Bei", "Diamond x 41" },
				new[] { battle.attackerNameLabel, battle.defencerNameLabel, battle.mySideLabel, battle.winnerLabel, battle.rewardLabel }.Select(l => l.text));
			Assert.Equal(1041, Player.YuanBao);

			// With the count at 0 a second duel is refused before any battle starts.
			EngineRunner.Call("AttackCityArmyItem@army301", "ButtonAttackHimOnClick");
			duel.grid.GetComponentsInChildren<AttackCityArmyItem>()[0].ButtonSelectOnClick();
			duel.ButtonConfirmOnClick();
			Assert.Equal("No skirmishes left today.", TestWorld.Dialog);
		}
	}

	[Fact]
	public void SiegeLogReplay_HidesThePages_AndPlaysMeAsDefenderOnMyFamilysCityUnlessTheGuardsDefended_ClosingReturns()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			BattleUI battle = UISystem.Instance.battleUI;
			// Each case gives the log id, whether the player should replay as attacker, the shown
			// attacker and the winner line; 9001 on the family's city replays the player as
			// defender, while 9002, where the guards defended, and 9001 without a family replay as
			// attacker.
			foreach (string[] replay in new[] { new[] { "9001", "False", "Cao Ren", "Winner: Zhang Fei" }, new[] { "9002", "True", "Xiahou Dun", "Winner: Xiahou Dun" }, new[] { "9001/nofamily", "True", "Cao Ren", "Winner: Zhang Fei" } })
			{
				if (replay[0].EndsWith("/nofamily"))
					Player.Family = null;
				ShowCity();
				UISystem.Instance.worldMapUI.SetPageVisible(true);
				// Set to the opposite of the expected side, so the assert below proves the replay
				// set it.
				BattleManager.iAmAttacker = replay[1] != "True";
				EngineRunner.Call("AttackCityProgressItem@log" + replay[0].Split('/')[0], "OnClick");
				TestWorld.Until(() => UISystem.Instance.battleUI.IsVisible, "the replay did not open");
				Assert.False(UI.IsVisible || UISystem.Instance.worldMapUI.IsVisible || UISystem.Instance.cityUI.IsVisible);
				Assert.Equal(bool.Parse(replay[1]), BattleManager.iAmAttacker);
				Assert.Equal(BattleType.Invade, UISystem.Instance.preBattleUI.BattleType);
				Assert.Equal(new[] { replay[2], replay[3], replay[1] == "True" ? "You attack" : "You defend", "" },
					new[] { battle.attackerNameLabel, battle.winnerLabel, battle.mySideLabel, battle.rewardLabel }.Select(l => l.text));

				// Closing returns to the attack-city page with the PK log flag off.
				battle.OnCloseButtonClick();
				Assert.True(UI.IsVisible && !battle.IsVisible && !UI.ShowPKLog);
			}
		}
	}

	[Fact]
	public void ArmyWidgets_LeaderForASoldierType_SoldierIcon_DisablingReplacesTheNumber_EnablingClearsIt()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			AttackCityArmy army = Add<AttackCityArmy>("AttackCityArmy");
			army.SoldierId = (SoldierId)1002;
			Assert.Equal(GameSystem.Soldiers[(SoldierId)1002].SpriteNameText, army.battleArmyItem.soldierSprite.spriteName);
			// Setting the soldier shows its sprite and exactly one active leader marker.
			Assert.Single(army.leaders, leader => leader.activeSelf);

			PreBattleArmyItem item = Add<PreBattleArmyItem>("PreBattleArmyItem");
			item.SoldierId = (SoldierId)1001;
			item.NumberText = "300";
			Assert.Equal(GameSystem.Soldiers[(SoldierId)1001].SpriteNameText, item.armyIcon.spriteName);
			// Disabling masks the item, turns off its collider and replaces the number; enabling
			// clears the text rather than restoring 300.
			item.EnableArmy = false;
			Assert.True(item.armyMask.gameObject.activeSelf);
			Assert.False(item.GetComponent<BoxCollider2D>().enabled);
			Assert.Equal("No soldiers or heroes", item.numLabel.text);
			item.EnableArmy = true;
			Assert.False(item.armyMask.gameObject.activeSelf);
			Assert.True(item.GetComponent<BoxCollider2D>().enabled);
			Assert.Equal("", item.numLabel.text);
		}
	}

	[Fact]
	public void ArrowIndicator_FadesInThenLoops_AndFadesOut()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			ArrowIndicatorItem arrows = Add<ArrowIndicatorItem>("ArrowIndicatorItem");
			// Left arrow on: after four frames its tween is part way in, between 0.3 and 0.7, and
			// after ten it loops ping-pong toward 0.5 while the right arrow stays invisible.
			arrows.UpdateArrow(true, false);
			EngineRunner.Frames(4);
			Assert.InRange(arrows.arrowLeftSprite.value, 0.3f, 0.7f);
			EngineRunner.Frames(6);
			Assert.Equal(UITweener.Style.PingPong, arrows.arrowLeftSprite.style);
			Assert.Equal(0.5f, arrows.arrowLeftSprite.to);
			Assert.True(arrows.arrowLeftSprite.enabled);
			Assert.Equal(0f, arrows.arrowRightSprite.GetComponent<UISprite>().alpha);

			// Switching sides fades the left arrow to 0 and disables its tween, and the right
			// arrow takes over the loop.
			arrows.UpdateArrow(false, true);
			EngineRunner.Frames(10);
			Assert.Equal(0f, arrows.arrowLeftSprite.GetComponent<UISprite>().alpha);
			Assert.False(arrows.arrowLeftSprite.enabled);
			Assert.Equal(0.5f, arrows.arrowRightSprite.to);
		}
	}

	[Fact]
	public void BuildingAndTrainingChoices_NameAndGrowWhenChosen_FollowTheShownSoldier_AndHandItOver()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Building[] buildings = GameSystem.Buildings.Values.ToArray();
			QuickBuildingItem[] quick = buildings.Select(b => new GameObject("quick").AddComponent<QuickBuildingItem>()).ToArray();
			quick[0].Building = buildings[0];
			quick[1].Building = buildings[1];
			Assert.Equal(buildings[1].NameText, quick[1].nameLabel.text);
			// The chosen item grows to 1.25 and its name to 1.2; choosing another puts the first
			// back to 1.
			quick[0].QuickBuildingItemOnClick();
			Assert.Equal(new Vector3(1.25f, 1.25f, 1f), quick[0].transform.localScale);
			quick[1].QuickBuildingItemOnClick();
			Assert.Equal(Vector3.one, quick[0].transform.localScale);
			Assert.Equal(new Vector3(1.2f, 1.2f, 1f), quick[1].nameLabel.transform.localScale);

			Soldier a = GameSystem.Soldiers[(SoldierId)1001], b = GameSystem.Soldiers[(SoldierId)1002];
			ArmyTrainChoosingItem choice = new GameObject("choice").AddComponent<ArmyTrainChoosingItem>();
			// The labels follow whichever soldier was assigned last.
			choice.Soldier = a;
			Assert.Equal(a.NameText, choice.nameLabel.text);
			Assert.Equal(a.SpriteNameText, choice.imageSprite.spriteName);
			Assert.Equal(a.FinalAttack.ToString(), choice.attackLabel.text);
			choice.Soldier = b;
			Assert.Equal(b.NameText, choice.nameLabel.text);
			Assert.Equal("Lv." + b.DisplayLevel, choice.levelLabel.text);
			Assert.Equal(b.FinalHP.ToString(), choice.hpLabel.text);

			UISystem.Instance.armyTrainChoosingUI.SetPageVisible(true);
			// Clicking a choice closes the choosing page.
			choice.ItemOnClick();
			Assert.False(UISystem.Instance.armyTrainChoosingUI.IsVisible);
		}
	}
}

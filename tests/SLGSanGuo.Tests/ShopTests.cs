/*
 * Drives the faction battle shop and the exclusive trader shop in a booted TestWorld, and checks
 * what each action changes. Actions go through EngineRunner.Call and the item click handlers; the
 * tests then check labels, dialogs, Player fields and the in-process server's player record. The
 * helpers query the grids again on every call, so after a purchase they see the rebuilt rows. Each
 * test boots and disposes its own world, so medals, heroes and buy counts start from what a fresh
 * server gives.
 */
using System.Linq;
using SLGSanGuo.DataClass;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Read on each access rather than cached, so these follow whatever UISystem.Instance holds in
	/// the current world.
	/// </summary>
	static FactionBattleShopUI Shop { get { return UISystem.Instance.factionBattleShopUI; } }
	static ExclusiveShopUI Exclusive { get { return UISystem.Instance.exclusiveShopUI; } }

	static FactionBattleShopItem[] Goods()
	{
		// The goods come from the server after the page opens, so this runs frames until the grid
		// holds the three rows the tests expect. If it never does, the test fails at Until's
		// 600-frame limit.
		TestWorld.Until(() => Shop.grid.transform.childCount == 3, "the goods did not come");
		// Passing true also returns rows under inactive objects, so this still works while the
		// common tab is hidden.
		return Shop.grid.GetComponentsInChildren<FactionBattleShopItem>(true);
	}

	static FactionBattleShopOfficerItem[] Officers()
	{
		return Shop.rankGrid.GetComponentsInChildren<FactionBattleShopOfficerItem>(true);
	}

	static int[] UpgradeButtons()
	{
		// Only officer rows whose upgrade button is shown are kept. The tests expect exactly one
		// such row, the rank just above the player's.
		return Officers().Where(o => o.upGrade.gameObject.activeSelf).Select(o => o.itemID).ToArray();
	}

	static ExclusiveShopItem[] Traders()
	{
		return Exclusive.grid.GetComponentsInChildren<ExclusiveShopItem>(true);
	}

	static void Yes()
	{
		// One helper serves for both confirming a purchase and closing the result or error dialog
		// that follows it.
		EngineRunner.Call("CommonDialog", "YesButtonOnClick");
	}

	[Fact]
	public void Open_ShowsMedals_TheServersGoods_AndTheRanksAboveMine_TabsSwitch()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			EngineRunner.Call("FactionBattleUI", "ShopButtonOnClick");
			FactionBattleShopItem[] goods = Goods();
			Assert.True(Shop.IsVisible);
			Assert.Equal("500", Shop.leftMedalCountLebel.text);
			Assert.Equal(new[] { "Guan Yu", "Forced march order x 5", "Spearmen x 50" }, goods.Select(g => g.labelTitle.text));
			Assert.Equal(new[] { "200", "100", "1000" }, goods.Select(g => g.labelCost.text));
			Assert.True(Shop.grid.gameObject.activeSelf && Shop.commonItemButton.Press);
			Assert.False(Shop.rankGrid.gameObject.activeSelf);

			// Switching to the rank tab must hide the goods grid and release the common tab's
			// button.
			EngineRunner.Call("FactionBattleShopUI", "RankItemButtonOnClick");
			Assert.True(Shop.rankGrid.gameObject.activeSelf && Shop.rankItemButton.Press);
			Assert.False(Shop.grid.gameObject.activeSelf || Shop.commonItemButton.Press);
			FactionBattleShopOfficerItem[] officers = Officers();
			Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005 }, officers.Select(o => o.itemID));
			Assert.Equal(new[] { "Captain", "100", "10" }, new[] { officers[0].officerLevelLabel.text, officers[0].costLabel.text, officers[0].officerDailySalaryLabel.text });
			// Of the five ranks listed, only the first has a usable upgrade button.
			Assert.Equal(new[] { 1001 }, UpgradeButtons());

			EngineRunner.Call("FactionBattleShopUI", "CommonItemButtonOnClick");
			Assert.True(Shop.grid.gameObject.activeSelf);
			Assert.False(Shop.rankGrid.gameObject.activeSelf);
		}
	}

	[Fact]
	public void BuyGoods_SpendsMedals_ReceivesTheItem_OwnedHeroAndTooFewMedalsGiveTheirDialogs()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// The hero is marked unowned so that buying goods[0] succeeds first; a later click on
			// the same row then meets the owned-hero dialog.
			GameSystem.Heros[(HeroId)3].Gained = false;
			// The count before buying is needed for the props + 5 check and for the "Owned:" line
			// in the dialog.
			int props = GameSystem.GetResourceCount((ResourceId)1006);
			EngineRunner.Call("FactionBattleUI", "ShopButtonOnClick");
			FactionBattleShopItem[] goods = Goods();

			goods[0].ShopItemBottonOnClick();
			Assert.Equal("Buy this item?", TestWorld.Dialog);
			Yes();
			// The hero costs 200, so 500 - 200 = 300. The server's record is checked too, so the
			// purchase is not only client-side.
			TestWorld.Until(() => Player.FactionBattleMedal == 300, "the hero was not bought");
			Assert.True(GameSystem.Heros[(HeroId)3].Gained);
			Assert.Equal("Guan Yu x1", TestWorld.Dialog);
			Assert.Equal("300", Shop.leftMedalCountLebel.text);
			Assert.Equal(300, (int)world.Server.World.Player["medal"]);
			Yes();

			goods[1].ShopItemBottonOnClick();
			// A prop's confirm dialog adds the owned count, which a hero's does not.
			Assert.Equal("Buy this item?\nOwned: " + props, TestWorld.Dialog);
			Yes();
			// 300 - 100 = 200.
			TestWorld.Until(() => Player.FactionBattleMedal == 200, "the prop was not bought");
			Assert.Equal(props + 5, GameSystem.GetResourceCount((ResourceId)1006));
			Assert.Equal("200", Shop.leftMedalCountLebel.text);
			Yes();

			goods[0].ShopItemBottonOnClick();
			Assert.Equal("You already have this hero.", TestWorld.Dialog);
			Yes();

			// This item costs 1000 against 200 medals. Confirming that dialog opens the recharge
			// page and spends nothing.
			goods[2].ShopItemBottonOnClick();
			Assert.Equal("Not enough faction battle medals.", TestWorld.Dialog);
			Yes();
			Assert.True(RechargeUI.instance.IsVisible);
			Assert.Equal(200, Player.FactionBattleMedal);
		}
	}

	[Fact]
	public void UpgradeOfficer_SetsRankAndMedals_DropsTheBoughtRank_TheNextGetsTheButton()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			EngineRunner.Call("FactionBattleUI", "ShopButtonOnClick");
			EngineRunner.Call("FactionBattleShopUI", "RankItemButtonOnClick");
			// Rank 1001 costs 100, so medals go from 500 to 400.
			Officers()[0].UpGradeButtonOnClick();
			TestWorld.Until(() => Player.Officer == 1001, "the rank was not bought");
			// One more frame lets the rank list rebuild after the player's officer changes, before
			// the rows are read.
			EngineRunner.Frames(1);
			Assert.Equal(400, Player.FactionBattleMedal);
			Assert.Equal("400", Shop.leftMedalCountLebel.text);
			Assert.Equal(1001, (int)world.Server.World.Player["officer"]);
			Assert.Equal(new[] { 1002, 1003, 1004, 1005 }, Officers().Select(o => o.itemID));
			Assert.Equal(new[] { 1002 }, UpgradeButtons());
		}
	}

	[Fact]
	public void ExclusiveShopItem_ShowsTheTraderRow_InfoIconByKind_PriceRedWhileDiamondsFallShort()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			ExclusiveShopItem[] traders = Traders();
			Assert.Equal(new[] { "Forced march orderx2", "Zhang Liao soulx10", "Cao Caox1" }, traders.Select(t => t.titleLabel.text));
			Assert.Equal(new[] { "60", "200", "1500" }, traders.Select(t => t.costLabel.text));
			Assert.All(traders, t => Assert.True(t.infoSprite.gameObject.activeSelf));
			// An extra Resource-kind row is built from the prefab to show that this kind hides the
			// info icon, unlike the three shipped rows.
			ExclusiveShopItem medal = NGUITools.AddChild(Exclusive.grid.gameObject, Resources.Load("Prefab/ExclusiveShopItem") as GameObject).GetComponent<ExclusiveShopItem>();
			medal.Reset(new TraderData { ID = 9, Type = (int)ItemType.Resource, Goods = 2, num = 5, price = 10 });
			Assert.False(medal.infoSprite.gameObject.activeSelf);

			// The price shows yellow while the player can afford it and red otherwise.
			Color yellow = Constant.ColorByteToFloat(255, 237, 0, 255);
			Assert.True(traders[0].costLabel.color == yellow);
			Assert.True(traders[2].costLabel.color == Color.red);
			// Price 1500 against 1500 diamonds is affordable, so it turns yellow; 1499 turns it
			// red again. The colour follows the YuanBao change with no refresh call.
			Player.YuanBao = 1500;
			Assert.True(traders[2].costLabel.color == yellow);
			Player.YuanBao = 1499;
			Assert.True(traders[2].costLabel.color == Color.red);
			traders[2].Reset(null);    // cleared: no longer follows the diamonds
			Player.YuanBao = 1500;
			Assert.True(traders[2].costLabel.color == Color.red);
		}
	}

	[Fact]
	public void ExclusiveShopItem_BuysThroughTheShopUI_TooFewDiamonds_NoCountLeftOffersTheReset()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			int props = GameSystem.GetResourceCount((ResourceId)1006);
			ExclusiveShopItem[] traders = Traders();
			traders[0].ItemOnClick();
			Assert.Equal("Buy this item?\nOwned: " + props, TestWorld.Dialog);
			Yes();
			// The goods cost 60, so diamonds go from 1000 to 940, and the day's buy count becomes
			// 1.
			TestWorld.Until(() => Player.YuanBao == 940, "the goods were not bought");
			Assert.Equal(1, Player.TraderBuyCount);
			Assert.Equal(props + 2, GameSystem.GetResourceCount((ResourceId)1006));
			Assert.Equal("Forced march order x2", TestWorld.Dialog);
			Yes();

			traders[2].ItemOnClick();
			Assert.Equal("Not enough diamonds.", TestWorld.Dialog);
			Yes();

			// The client and the server record are both set to the maximum, so they agree that no
			// purchases are left.
			world.Server.World.Player["traderBuyCount"] = Player.TraderBuyCount = Constant.TRADER_BUY_MAX;
			traders[0].ItemOnClick();
			Assert.Equal("No purchases left today. Reset them for 50 diamonds?", TestWorld.Dialog);
			Yes();
			TestWorld.Until(() => Player.TraderBuyCount == 0, "the buy count was not reset");
			// The reset costs 50: 940 - 50 = 890. Afterwards no dialog stays open.
			Assert.Equal(890, Player.YuanBao);
			Assert.Null(TestWorld.Dialog);

			// Logging in again on the same server shows that the count comes from what the server
			// kept.
			TestWorld.StartGame(world.Server.Url);
			TestWorld.Until(() => GameManager.GameState == GameManager.State.EnterGame, "the second login did not enter the game");
			Assert.Equal(2, GameSystem.GetResourceCount((ResourceId)1006));
		}
	}
}

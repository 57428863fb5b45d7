/*
 * Each test runs inside a TestWorld.Boot block and works on the static GameSystem through small
 * helpers, then checks both client objects and the fake server's JSON. Because the same hero and
 * soldier objects serve every test, Reset puts levels, stars, counts and storages back to one
 * baseline, and tests that change other state restore it before leaving. RunChain queues dispatch
 * steps in the given order, runs them and blocks until the completion callback hands back the
 * heroes of every failed step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Soldier storages, the hero dispatch chain against the server's "army", the resource agents,
/// equipment production and the workshop's prop items, on the booted game's GameSystem.
/// </summary>
public class ArmyTests
{
	/// <summary>
	/// H and S look a hero or soldier up by its number cast to the id enum; Ids keeps enumeration
	/// order, so array asserts check order as well as membership.
	/// </summary>
	static Hero H(int id) { return GameSystem.Heros[(HeroId)id]; }
	static Soldier S(int id) { return GameSystem.Soldiers[(SoldierId)id]; }
	static int[] Ids(IEnumerable<Hero> heros) { return heros.Select(h => (int)h.Id).ToArray(); }
	/// <summary>
	/// The fake server's record of the player's dispatches, which the chain steps write and the
	/// asserts read back.
	/// </summary>
	static JsonNode Army(TestWorld world) { return world.Server.World.Data["army"]; }

	/// <summary>
	/// Zeroes the Invade and AttackCity counts and empties both storages of every soldier, puts
	/// every hero back to level 1 and clears the chosen attack-city positions, so earlier tests
	/// leave nothing behind.
	/// </summary>
	static void Reset()
	{
		foreach (Soldier soldier in GameSystem.Soldiers.Values)
		{
			soldier.Data.Level = 1;
			soldier.Data.Star = 0;
			soldier.SetCount(SoldierState.Invade, 0);
			soldier.SetCount(SoldierState.AttackCity, 0);
			soldier.InvadeSoldierStorage.RemoveAllHeroes();
			soldier.AttackCityPreparedSoldierStorage.RemoveAllHeroes();
		}
		foreach (Hero hero in GameSystem.Heros.Values)
			hero.Level = 1;
		GameSystem.newAttackCityPkSoldiers.Clear();
	}

	static List<Hero> RunChain(params SingleBaseDispatchTask[] tasks)
	{
		DispatchTaskChain chain = new DispatchTaskChain();
		foreach (SingleBaseDispatchTask task in tasks)
			chain.AddDispatchTask(task);
		// failed starts null and only the callback sets it, so the wait ends on completion even
		// when no step failed and the list comes back empty.
		List<Hero> failed = null;
		chain.Run(f => failed = f);
		TestWorld.Until(() => failed != null, "the chain finished");
		return failed;
	}

	[Fact]
	public void Storage_TakesHeroesUpToTheLimit_SortedById_AndMovesThemBetweenStorages()
	{
		using (TestWorld.Boot())
		{
			Reset();
			BaseSoldierStorage army = S(1001).InvadeSoldierStorage, prepared = S(1002).AttackCityPreparedSoldierStorage;
			// Added out of order and one past the limit: the fourth hero stays Free and the kept
			// three come out sorted by id.
			army.AddHero(H(3)); army.AddHero(H(1)); army.AddHero(H(2)); army.AddHero(H(4));
			Assert.Equal(new[] { 1, 2, 3 }, Ids(army.Heros));                  // city level 1 deploys 3
			Assert.Equal(HeroState.InArmy, H(1).State);
			Assert.Equal(HeroState.Free, H(4).State);
			// HeroImpact sums the heroes' impacts: 90 for hero 1 and 95 each for heroes 2 and 3.
			Assert.Equal(90 + 95 + 95, army.HeroImpact);

			// A hero belongs to one storage at a time, so adding hero 2 here takes it out of the
			// army, leaving 1 and 3.
			prepared.AddHero(H(2));
			Assert.Equal(new[] { 1, 3 }, Ids(army.Heros));
			Assert.Same(prepared, H(2).IHeroStorage);
			Assert.Equal(HeroState.AttackCityPrepared, H(2).State);

			army.RemoveHero(H(1));
			Assert.Null(H(1).IHeroStorage);
			Assert.Equal(HeroState.Free, H(1).State);

			army.SetHerosToList(new List<Hero> { H(4), H(3), H(2), H(1) });     // past the limit: refused
			// A refused list leaves the storage as it was; hero 1 was removed above, so only hero
			// 3 remains.
			Assert.Equal(new[] { 3 }, Ids(army.Heros));
			// An accepted list replaces the contents: hero 3 is freed, hero 2 is pulled back out
			// of the prepared storage, and impact becomes 95 for hero 2 plus 92 for hero 4.
			army.SetHerosToList(new List<Hero> { H(4), H(2) });
			Assert.Equal(new[] { 2, 4 }, Ids(army.Heros));
			Assert.Empty(prepared.Heros);
			Assert.Equal(HeroState.Free, H(3).State);
			Assert.Equal(HeroState.InArmy, H(2).State);
			Assert.Equal(95 + 92, army.HeroImpact);

			army.RemoveAllHeroes();
			Assert.True(army.IsEmpty);
			Assert.Equal(HeroState.Free, H(4).State);
		}
	}

	[Fact]
	public void FightingPower_FollowsPopulationImpactStatsAndHeroes()
	{
		using (TestWorld.Boot())
		{
			Reset();
			Soldier spear = S(1001);
			BaseSoldierStorage army = spear.InvadeSoldierStorage;
			Assert.Equal(0, army.FightingPower);
			spear.SetCount(SoldierState.Invade, 500);
			// Integer division: (500 * 22 + 500 * 100) / 10 = (11000 + 50000) / 10 = 6100.
			Assert.Equal((500 * 22 + 500 * 100) / 10, army.FightingPower);   // attack 10 + defence 12, hp 100
			army.AddHero(H(1)); army.AddHero(H(2));
			// (impact/1000 + 1) * population * (attack + defence) + population * hp + the heroes' stats
			Assert.Equal((13035 + 50000 + 245 + 265) / 10, army.FightingPower);
			H(1).Level = 2;
			// Level 2 doubles hero 1's part from 245 to 490; the soldier part is unchanged.
			Assert.Equal((13035 + 50000 + 490 + 265) / 10, army.FightingPower);
			spear.SetCount(SoldierState.Invade, 2000);                          // army level 1 holds 1000
			// Population counts only up to what the army holds: 1.185 * 1000 * 22 = 26070, 1000 *
			// 100 = 100000, and the heroes give 490 + 265 = 755.
			Assert.Equal((26070 + 100000 + 755) / 10, army.FightingPower);
			spear.Data.Star = 1;                                                 // 20 + 24, hp 200
			spear.Data.Level = 2;                                                // + 2 + 2, hp + 20, holds 2000
			spear.SetCount(SoldierState.Invade, 2000);
			// Attack 22 plus defence 26 makes 48 and hp is 220: 1.185 * 2000 * 48 = 113760 and
			// 2000 * 220 = 440000.
			Assert.Equal((113760 + 440000 + 755) / 10, army.FightingPower);
			spear.SetCount(SoldierState.Invade, 0);
			// With no soldiers the heroes' 755 still counts, and 755 / 10 is 75.
			Assert.Equal(755 / 10, army.FightingPower);
			// Puts back the star and level this test changed.
			Reset();
		}
	}

	[Fact]
	public void DispatchChain_RunsInOrder_RecordsFailedStepsAndGoesOn()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Reset();
			List<Hero> empty = null;
			// An empty chain still calls back, with an empty list rather than null.
			new DispatchTaskChain().Run(f => empty = f);
			Assert.Empty(empty);
			S(1002).SetCount(SoldierState.Invade, 300);
			// Taken before the chain so the end can check that sending hero 1 with 1002's 300
			// soldiers raised it.
			int fightingPower = Player.TotalFightingPower;

			List<Hero> failed = RunChain(
				new SingleBuildingDispatchTask((BuildingId)2, new List<Hero> { H(1), H(2) }),
				new SingleInvadeSoldierDispatchTask((SoldierId)1001, new List<Hero> { H(3), H(4) }),  // hero 4 is not owned
				new SingleFamilyTeamDispatchTask(new List<Hero> { H(1), H(2) }),                      // one hero at most
				new SingleInvadeSoldierDispatchTask((SoldierId)1002, new List<Hero> { H(1) }));
			// A failed step reports all its heroes, in step order, and the chain goes on: steps 2
			// and 3 fail while steps 1 and 4 succeed.
			Assert.Equal(new[] { 3, 4, 1, 2 }, Ids(failed));
			Assert.Equal("hero 4 is not yours", TestWorld.Dialog);
			Assert.Equal("[2]", Army(world)["buildings"]["2"]["heros"].ToJsonString());   // hero 1 left after
			Assert.Equal("[1]", Army(world)["soldiers"]["1002"]["heros"].ToJsonString());
			// The failed invade step leaves 1001 without heroes and the failed family step leaves
			// familyTeam at 0, meaning no hero.
			Assert.Equal("[]", Army(world)["soldiers"]["1001"]["heros"].ToJsonString());
			Assert.Equal(0, (int)Army(world)["familyTeam"]);
			Assert.Equal(new[] { 1 }, Ids(S(1002).InvadeSoldierStorage.Heros));
			Assert.Empty(S(1001).InvadeSoldierStorage.Heros);
			Assert.True(Player.TotalFightingPower > fightingPower);
		}
	}

	[Fact]
	public void FamilyTeamStep_SendsOneHero_NoneWithoutRequest_AndFailsWithoutFamily()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Reset();
			List<Hero> failed = RunChain(
				new SingleFamilyTeamDispatchTask(new List<Hero> { H(3) }),
				new SingleFamilyTeamDispatchTask(new List<Hero>()),
				new SingleFamilyTeamDispatchTask(new List<Hero> { H(4) }));
			// Hero 3 is sent; the empty request sends no one and keeps hero 3; hero 4, not owned,
			// fails, so only it is reported and familyTeam stays 3.
			Assert.Equal(new[] { 4 }, Ids(failed));
			Assert.Equal(3, (int)Army(world)["familyTeam"]);

			Family family = Player.Family;
			// Without a family the step fails and reports its hero while the server keeps hero 3;
			// the family is then put back.
			Player.Family = null;
			Assert.Equal(new[] { 1 }, Ids(RunChain(new SingleFamilyTeamDispatchTask(new List<Hero> { H(1) }))));
			Player.Family = family;
			Assert.Equal(3, (int)Army(world)["familyTeam"]);
		}
	}

	[Fact]
	public void AttackCityStep_SendsEverySoldierType_WithGivenOrStoredHeroesAndPositions()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Reset();
			// Position 2 is chosen for 1001 only; the other types report position 0.
			GameSystem.newAttackCityPkSoldiers[(SoldierId)1001] = 2;
			S(1001).SetCount(SoldierState.AttackCity, 400);
			S(1002).SetCount(SoldierState.AttackCity, 100);
			S(1002).AttackCityPreparedSoldierStorage.AddHero(H(3));
			H(2).Level = 4;
			Dictionary<SoldierId, List<Hero>> given = new Dictionary<SoldierId, List<Hero>> { { (SoldierId)1001, new List<Hero> { H(1), H(2) } } };
			// One step sends every soldier type, 2001 too with 0 soldiers and no heroes: 1001
			// takes the given heroes with their levels, 1002 falls back to the hero in its
			// prepared storage.
			Assert.Empty(RunChain(new SingleAttackCitySoldierDispatchTask(given)));
			Assert.Equal("""[{"sid":1001,"num":400,"pos":2,"heros":[{"id":1,"level":1},{"id":2,"level":4}]},"""
				+ """{"sid":1002,"num":100,"pos":0,"heros":[{"id":3,"level":1}]},{"sid":2001,"num":0,"pos":0,"heros":[]}]""",
				Army(world)["atkCity"].ToJsonString());

			S(1001).SetCount(SoldierState.AttackCity, 700);                     // the server holds 600
			// A refused step fails every hero it carried, given and stored alike, and the server
			// keeps the earlier 400.
			Assert.Equal(new[] { 1, 2, 3 }, Ids(RunChain(new SingleAttackCitySoldierDispatchTask(given))));
			Assert.Equal("not enough soldiers", TestWorld.Dialog);
			Assert.Equal(400, (int)Army(world)["atkCity"][0]["num"]);
			Reset();
		}
	}

	[Fact]
	public void SoldierResourceAgent_CountIsTheSoldiersStockBothWays_UnlockedFollowsTheSoldier()
	{
		using (TestWorld.Boot())
		{
			Reset();
			Soldier spear = S(1001);
			Resource agent = GameSystem.Resources[(ResourceId)71001];
			int changes = 0;
			// Counts events from both sides; the soldier's change and the agent's own SetCount
			// fire once each, giving 2.
			agent.Event_CountChanged += r => changes++;
			spear.SetCount(SoldierState.Invade, 250);
			Assert.Equal(250, agent.ResourceCount);
			// Setting the agent writes through to the soldier's count and to its invade storage's
			// population.
			agent.SetCount(120);
			Assert.Equal(120, spear.Data.PopulationCount);
			Assert.Equal(120, spear.InvadeSoldierStorage.PopulationCount);
			Assert.Equal(2, changes);
			Assert.False(agent.Unlocked);
			spear.Data.Unlocked = true;
			Assert.True(agent.Unlocked);
			// Put back locked, since Reset doesn't touch Unlocked.
			spear.Data.Unlocked = false;
			Reset();
		}
	}

	[Fact]
	public void EquipmentProducer_MakesWhatTheScarcestResourceAllows_AndReservesIt()
	{
		using (TestWorld.Boot())
		{
			GameSystem.Resources[(ResourceId)11].SetCount(100);                 // wood
			GameSystem.Resources[(ResourceId)12].SetCount(30);                  // iron
			CondiEquipmentProducer producer = new CondiEquipmentProducer();
			producer.TakeEquipment(GameSystem.Resources[(ResourceId)301]);      // 10 wood, 5 iron
			producer.TakeEquipment(GameSystem.Resources[(ResourceId)302]);      // 20 wood
			producer.TakeEquipment(GameSystem.Resources[ResourceId.Diamond]);   // costs nothing: not taken
			// Rates of one resource add up across equipment: wood 10 + 20 = 30 and iron 5, and
			// Diamond added nothing.
			Assert.Equal(new[] { "11:30", "12:5" }, producer.ConsumingResourceList.Select(r => (int)r.resourceId + ":" + r.rate));
			Assert.Equal(3, producer.CondiProduce(10));                         // wood 100 / 30
			// The 3 made are reserved: 3 * 30 = 90 wood and 3 * 5 = 15 iron, though iron alone
			// would have allowed 6.
			Assert.Equal(new[] { 90, 15 }, producer.ConsumingResourceList.Select(r => r.condiConsumedCount));
			Assert.Equal(0, producer.CondiProduce(10));                         // 10 wood left unreserved
			// Reset drops both the taken equipment and the reservations: with only 301, wood
			// allows 100 / 10 = 10 and iron 30 / 5 = 6, so 6 are made.
			producer.Reset();
			producer.TakeEquipment(GameSystem.Resources[(ResourceId)301]);
			Assert.Equal(6, producer.CondiProduce(10));                         // iron 30 / 5
			// Zeroed so these counts don't carry into later tests.
			GameSystem.Resources[(ResourceId)11].SetCount(0);
			GameSystem.Resources[(ResourceId)12].SetCount(0);
		}
	}

	[Fact]
	public void PropItem_ShowsAndFollowsItsResource_ClickUsesProps_ResolvesSouls_DescribesOthers()
	{
		using (TestWorld.Boot())
		{
			Reset();
			Resource prop = GameSystem.Resources[(ResourceId)1006], soul = GameSystem.Resources[(ResourceId)80002];
			prop.SetCount(3);
			soul.SetCount(2);
			WorkshopUI workshop = UISystem.Instance.workshopUI;
			// Opening the page fills the grid with items named prop_ plus the resource id.
			EngineRunner.Call("WorkshopUI", "SetPageVisible", "true", "0", "0");
			PropResourceItem item = workshop.propGrid.transform.Find("prop_1006").GetComponent<PropResourceItem>();
			PropResourceItem soulItem = workshop.propGrid.transform.Find("prop_80002").GetComponent<PropResourceItem>();
			// A plain prop: icon by id, count as text, a quality outline on the Main atlas and a
			// top color from Constant's table.
			Assert.Equal(new object[] { "prop_1006", "3", "quality_outline_2", "Main", Constant.propItemTopColorArray[1] },
				new object[] { item.iconSprite.spriteName, item.countLabel.text, item.outlineSprite.spriteName, item.outlineSprite.atlas.name, item.backgroundSprite.TopColor });
			// A hero soul instead puts a hero icon under iconRoot, uses soul frame sprites on the
			// Person atlas and hides the common content.
			Assert.Equal(new object[] { "hero_soul_fg_5", "hero_soul_bg_5", "Person", "hero_2", false },
				new object[] { soulItem.outlineSprite.spriteName, soulItem.backgroundSprite.spriteName, soulItem.outlineSprite.atlas.name,
					soulItem.iconRoot.GetComponentsInChildren<BaseIconItem>()[0].iconSprite.spriteName, soulItem.commonContent.activeSelf });
			// Opening again must not stack a second hero icon on the soul item, and that icon's
			// own count label stays hidden.
			EngineRunner.Call("WorkshopUI", "SetPageVisible", "true", "0", "0");
			BaseIconItem soulIcon = Assert.Single(workshop.propGrid.transform.Find("prop_80002").GetComponent<PropResourceItem>().iconRoot.GetComponentsInChildren<BaseIconItem>());
			Assert.False(soulIcon.countLabel.gameObject.activeSelf);
			// Looked up again after the reopening so later steps act on the items now in the grid.
			soulItem = workshop.propGrid.transform.Find("prop_80002").GetComponent<PropResourceItem>();
			item = workshop.propGrid.transform.Find("prop_1006").GetComponent<PropResourceItem>();

			// The label follows the resource's count without reopening the page.
			prop.SetCount(1);
			Assert.Equal("1", item.countLabel.text);
			// A prop's click shows its description in a dialog with the no button visible.
			EngineRunner.Call("PropResourceItem@prop_1006", "ItemOnClick");
			Assert.Equal("Brings an army 10 minutes closer to its target.", TestWorld.Dialog);
			Assert.True(UISystem.Instance.dialog.noButton.activeSelf);

			EngineRunner.Call("PropResourceItem@prop_80002", "ItemOnClick");
			Assert.True(workshop.resolveHeroSoulDialog.gameObject.activeSelf);
			Assert.Equal("Cao Cao", workshop.resolveHeroSoulDialog.contentLabel.text);

			// At 0 the item moves under the recycle object at once, and after one frame the grid
			// lists only the soul item.
			prop.SetCount(0);
			Assert.Same(workshop.recycle, item.transform.parent);
			EngineRunner.Frames(1);
			Assert.Equal(new[] { "prop_80002" }, workshop.propGrid.GetComponentsInChildren<PropResourceItem>().Select(i => i.name));

			S(1001).SetCount(SoldierState.Invade, 5);
			// Giving the item a soldier's agent resource shows that other resources only get a
			// description, without the no button.
			soulItem.Resource = GameSystem.Resources[(ResourceId)71001];
			soulItem.ItemOnClick();
			Assert.Equal("Foot soldiers with spears.", TestWorld.Dialog);
			Assert.False(UISystem.Instance.dialog.noButton.activeSelf);
		}
	}
}

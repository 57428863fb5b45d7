/*
 * Drives the faction battle screen end to end in a booted TestWorld and checks what it draws and
 * does. Each test edits the server world's faction state, team list or map grid before the screen
 * opens. It then calls UI handlers by name through EngineRunner and uses TestWorld.Until to wait
 * for results that arrive later. Enter must come before anything reads map cells, since the grid
 * fills only after the screen is visible. Summary must follow Enter before owner colours, troop
 * counts, arrows and my own position appear.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class FactionMapTests
{
	static FactionBattleUI UI { get { return UISystem.Instance.factionBattleUI; } }
	static FactionBattleMap Map { get { return UI.FctBattleMap; } }
	static FactionBattleMyInfo Me { get { return FactionBattleUI.FBMyInfo; } }

	/// <summary>
	/// Cells are addressed as row then column on the 8 by 8 grid, so Cell(3, 4) is the object named
	/// 0304MapCell and matches client site 304 in UI.Sites.
	/// </summary>
	static FactionBattleMapCell Cell(int row, int column)
	{
		return Map.GetMapCell(row, column);
	}

	/// <summary>
	/// Builds one server team record whose member list holds only the team id itself, and each id
	/// in dead becomes a dead member, so Team(10001, 1, 205, 10002) gives a two-member team whose
	/// second member is dead.
	/// </summary>
	static JsonObject Team(int tid, int faction, int siteID, params int[] dead)
	{
		return new JsonObject { ["tid"] = tid, ["faction"] = faction, ["siteID"] = siteID, ["siteIDFrom"] = 0, ["hourArrive"] = 0, ["cycleArrive"] = 1,
			["tIndex"] = 1, ["freeJoin"] = 0, ["member"] = new JsonArray(tid), ["dead"] = new JsonArray(System.Array.ConvertAll(dead, d => (JsonNode)d)) };
	}

	/// <summary>Side 1 in the given phase; my team (10001, Zhang Fei dead) at Wulin 205, an enemy team at Chibi 405.</summary>
	static JsonObject Seed(TestWorld world, FactionBattlePhase phase)
	{
		world.Server.World.FactionState["phase"] = (int)phase;
		world.Server.World.FactionState["myFaction"] = 1;
		// Server site IDs here are client IDs plus 101: 205 is client 104 at cell 1,4 (Wulin) and
		// 405 is client 304 at cell 3,4 (Chibi), as the summary test checks.
		JsonObject mine = Team(10001, 1, 205, 10002);
		// Replaces the whole team list, so only these two teams exist; the returned object is the
		// one placed in the server's list, so tests can read fields the server rewrites later, as
		// the move test does with siteIDFrom and hourArrive.
		world.Server.World.Data["factionTeams"]["teams"] = new JsonArray(mine, Team(30001, 2, 405));
		return mine;
	}

	static void Enter()
	{
		EngineRunner.Call("FactionBattleUI", "Enter", "true");
		// A child count of 64 means every cell of the 8 by 8 grid exists; visibility alone is not
		// enough, since the close test shows the screen can be visible before the map is built.
		TestWorld.Until(() => UI.IsVisible && Map.mapGrid.transform.childCount == 64, "the map was not created");
	}

	static void Summary()
	{
		// Clearing Sites first makes the wait below need a fresh summary, because stale entries
		// would already meet the count of 6; the three frames afterwards let the cells pick the
		// summary up.
		UI.Sites.Clear();
		EngineRunner.Call("FactionBattleUI", "EnterMapButtonOnClick");
		TestWorld.Until(() => UI.Sites.Count == 6, "no summary");
		EngineRunner.Frames(3);
	}

	static float Angle(UISprite sprite)
	{
		// Normalises the z rotation into 0 to 360 and rounds it, so a stored -90 reads as 270 and
		// whole-degree asserts work.
		return (float)System.Math.Round((sprite.transform.eulerAngles.z % 360 + 360) % 360);
	}

	[Fact]
	public void CreateMap_DrawsEachSquareByItsTerrainAndNeighbours()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Enter();
			// Children are row-major with eight per row, so index 3*8+4 = 28 is row 3, column 4,
			// and names use two digits each for row and column.
			Assert.Equal("0304MapCell", Map.mapGrid.transform.GetChild(3 * 8 + 4).name);
			Assert.Equal("farm", Cell(0, 0).terrainImage.spriteName);
			// roads by their open sides: straight, T (down/left), corner, the blocked road's own sprite
			Assert.Equal("horizontal_straight_Road", Cell(1, 2).terrainImage.spriteName);
			Assert.Equal("vertical_straight_Road", Cell(2, 1).terrainImage.spriteName);
			Assert.Equal("T_Road", Cell(1, 3).terrainImage.spriteName);
			// Both T roads use one sprite and are turned by rotation to face their open sides: 0
			// degrees at 1,3 and 270 at 4,4.
			Assert.Equal(0f, Angle(Cell(1, 3).terrainImage));
			Assert.Equal("T_Road", Cell(4, 4).terrainImage.spriteName);
			Assert.Equal(270f, Angle(Cell(4, 4).terrainImage));
			Assert.Equal("cornerRoad", Cell(2, 3).terrainImage.spriteName);
			Assert.Equal(180f, Angle(Cell(2, 3).terrainImage));
			Assert.Equal("horizontal_straight_Road2", Cell(4, 3).terrainImage.spriteName);
			// river, its bend and the ferries across it
			Assert.Equal("right_inner_CornerRiver", Cell(5, 1).terrainImage.spriteName);
			Assert.Equal("horizontal_straight_River", Cell(5, 2).terrainImage.spriteName);
			// landImage holds the ground drawn under the river overlay.
			Assert.Equal("farm", Cell(5, 2).landImage.spriteName);
			Assert.Equal("vertical_straight_River", Cell(6, 1).terrainImage.spriteName);
			Assert.Equal("verticalFerryCrossing", Cell(5, 4).terrainImage.spriteName);
			// cities: sprite, the road under a small one, name, hidden arrow and fight effect
			Assert.Equal("bigCity", Cell(3, 4).terrainImage.spriteName);
			Assert.Equal(1.5f, Cell(3, 4).terrainImage.transform.localScale.x);
			Assert.Equal("smallCity", Cell(1, 4).terrainImage.spriteName);
			Assert.Equal("cornerRoad", Cell(1, 4).landImage.spriteName);
			Assert.Equal("reliveCity", Cell(6, 6).terrainImage.spriteName);
			Assert.Equal("Chibi", Cell(3, 4).cityNameLabel.text);
			Assert.False(Cell(3, 4).tipArrow.gameObject.activeSelf);
			Assert.False(Cell(3, 4).transform.Find("swordVFX").gameObject.activeSelf);
		}
		// roads, then lakes, down both side edges: each corner joins only its neighbour inside the map
		foreach (string terrain in new[] { "Road", "River" })
		{
			using (TestWorld world = TestWorld.Boot())
			{
				// The map table is edited before Enter, so the grid is built from the changed
				// data.
				int[,] grid = DataManager.GetFactionMapDatas(1).rowColumn;
				foreach (int row in new[] { 0, 1, 6, 7 })
				{
					// Rows 0, 1, 6 and 7 of both edge columns get the road code 1007 or the river
					// code 1009, so each corner's only same-terrain neighbour inside the map is
					// the vertical one, and the corner must still draw as a vertical straight
					// piece.
					grid[row, 0] = grid[row, 7] = terrain == "Road" ? 1007 : 1009;
				}
				Enter();
				foreach (FactionBattleMapCell corner in new[] { Cell(0, 0), Cell(0, 7), Cell(7, 0), Cell(7, 7) })
				{
					Assert.Equal("vertical_straight_" + terrain, corner.terrainImage.spriteName);
				}
			}
		}
	}

	[Fact]
	public void Close_BeforeTheAtlasAndMapArrive_GoesBackToTheMainScreen()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// Only visibility is awaited here, unlike in Enter, so the close click lands before
			// the map grid is filled.
			EngineRunner.Call("FactionBattleUI", "Enter", "true");
			TestWorld.Until(() => UI.IsVisible, "the screen did not open");
			EngineRunner.Call("FactionBattleUI", "PageChapterButtonCloseOnClick");
			Assert.False(UI.IsVisible);
			Assert.True(UISystem.Instance.mainUI.IsVisible);
		}
	}

	[Fact]
	public void Summary_ShowsTheFightPage_OwnersBySiteColour_TheSlider_AndMyHorseAtMyCity()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Seed(world, FactionBattlePhase.Operate);
			Enter();
			Summary();
			Assert.True(UI.pageMap.activeSelf);
			// Name backgrounds follow the site's owner: suffix 3 at Wulin, 1 at Chibi and 2 at
			// cell 6,4.
			Assert.Equal("nameLabelBG_3", Cell(1, 4).cityNameBG.spriteName);
			Assert.Equal("nameLabelBG_1", Cell(3, 4).cityNameBG.spriteName);
			Assert.Equal("nameLabelBG_2", Cell(6, 4).cityNameBG.spriteName);
			Assert.Equal(0.6f, UI.factionBattleSlider.value, 5);
			// The pointer's x is the slider value times 506, so 0.6 puts it at 303.6.
			Assert.Equal(506f * 0.6f, UI.pointer.transform.localPosition.x, 3);
			// The enemy team at server 405 counts as one side-2 troop at client site 304, which is
			// then marked as a fight.
			Assert.Equal(1, UI.Sites[304].troopNum2);
			Assert.True(UI.Sites[304].isPK);
			Assert.Equal(104, Me.siteID);
			Assert.True(Me.iAmLeader && Me.teamAlive);
			Assert.Equal(2, Me.members.Count);
			// The second member is the dead id passed to Team in Seed.
			Assert.False(Me.members[1].alive);
			Assert.True(UI.myInfoItem.activeSelf);
			// While not moving, the horse item is parented to my city's cell.
			Assert.Same(Cell(1, 4).transform, UI.myInfoItem.transform.parent);
			Assert.False(UI.arrivePromptLabel.gameObject.activeSelf);
			Assert.False(Map.battleArrow.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ReachableCities_StopAtTheFirstCity_SkipMySite_OwnAndNeutralPointUpEnemyDown()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Seed(world, FactionBattlePhase.Operate);
			DataManager.GetFactionMapDatas(1).rowColumn[2, 2] = 1007;   // closes the road loop 1,2-1,3-2,3-2,2, no city on it
			Enter();
			Summary();
			Assert.True(Cell(3, 4).tipArrow.gameObject.activeSelf);
			Assert.Equal("rank_08", Cell(3, 4).tipArrow.spriteName);
			Assert.True(Cell(4, 1).tipArrow.gameObject.activeSelf);
			Assert.Equal("rank_07", Cell(4, 1).tipArrow.spriteName);
			Assert.Equal(UIBasicSprite.Flip.Vertically, Cell(4, 1).tipArrow.flip);
			Assert.False(Cell(1, 4).tipArrow.gameObject.activeSelf);   // my own site, reached again round 1,3-2,3-2,4
			Assert.False(Cell(6, 4).tipArrow.gameObject.activeSelf);   // behind Chibi
			Assert.False(Cell(1, 1).tipArrow.gameObject.activeSelf);   // a relive city is passed, not a target
			Summary();   // a second search passes the same roads again
			Assert.True(Cell(4, 1).tipArrow.gameObject.activeSelf);
		}
	}

	[Fact]
	public void Route_IsTheShortest_AndSiteIdsConvertBetweenServerAndClient()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			DataManager.GetFactionMapDatas(1).rowColumn[0, 1] = 1007;   // a road from the relive city 1,1 up to the top edge
			Enter();
			// from Chibi the search meets Wulin first round 2,3-1,3 (4 steps), then straight up (2 steps)
			Map.ResetList();
			// Only the cells between the two ends are returned, so the two-step path up from 3,4
			// to 1,4 yields just 2,4; ResetList is called before the search.
			Map.GetRoute(3, 4, 1, 4, 0, true);
			Assert.Equal(new object[] { Cell(2, 4) }, Map.GetRouteArraylist().ToArray());
			// Here server IDs are one row and one column on from client IDs: client 204 is server
			// 305, and the reverse.
			Assert.Equal(204, FactionBattleMap.SiteIDServerToClient(305));
			Assert.Equal(305, FactionBattleMap.SiteIDClientToServer(204));
		}
	}

	[Fact]
	public void Move_AsLeaderAfterConfirming_SendsTheTroop_ArrowHorseAndPromptFollow_ElseNothingHappens()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			JsonObject mine = Seed(world, FactionBattlePhase.Operate);
			Enter();
			Summary();
			// Calls target a component as type@objectname, so this clicks Chibi's cell.
			EngineRunner.Call("FactionBattleMapCell@0304MapCell", "MapCellOnClick");
			Assert.Equal("Move your troop here?", TestWorld.Dialog);
			EngineRunner.Call("CommonDialog", "YesButtonOnClick");
			TestWorld.Until(() => Me.troopState == FactionTroopState.Moving, "the troop did not move");
			EngineRunner.Frames(3);
			// The server rewrote the seeded object itself, so the move from 205 to 405 shows up in
			// mine.
			Assert.Equal(205, (int)mine["siteIDFrom"]);
			Assert.Equal(405, (int)mine["siteID"]);
			Assert.Equal(2, (int)mine["hourArrive"]);   // one road cell on the way, 305
			Assert.True(Map.battleArrow.gameObject.activeSelf);
			Assert.Same(Me.transform, UI.myInfoItem.transform.parent);
			// While moving, the horse hangs off my info object and sits halfway between the world
			// positions of the start and target cells.
			Vector3 midway = (Cell(1, 4).transform.position + Cell(3, 4).transform.position) * 0.5f;
			Assert.True(Vector3.Distance(midway, UI.myInfoItem.transform.position) < 0.001f);
			Assert.Equal("2h to reach Chibi", UI.arrivePromptLabel.text);
			// Arrows on other targets are hidden once the troop is on the move.
			Assert.False(Cell(4, 1).tipArrow.gameObject.activeSelf);

			// A second move order while the troop is moving brings no confirm dialog.
			EngineRunner.Call("FactionBattleMapCell@0401MapCell", "MapCellOnClick");
			Assert.Null(TestWorld.Dialog);

			// Clearing siteIDFrom and changing tid, while member stays [10001], leaves me in the
			// team but not its leader after the next summary, and a click from a non-leader brings
			// no dialog.
			mine["siteIDFrom"] = 0;
			mine["tid"] = 10003;
			Summary();
			Assert.False(Me.iAmLeader);
			EngineRunner.Call("FactionBattleMapCell@0304MapCell", "MapCellOnClick");
			Assert.Null(TestWorld.Dialog);
		}
	}

	[Fact]
	public void CityClick_OpensTheSiteDetail_ButInTheFightPhaseADialogSaysNo()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Seed(world, FactionBattlePhase.Operate);
			Enter();
			Summary();
			EngineRunner.Call("FactionBattleMapCell@0304MapCell", "CityMapCellOnClick");
			Assert.True(UI.siteDetailPage.gameObject.activeSelf);
			Assert.Equal(304, FactionBattleSiteDetailPage.CurrentSiteId);

			// The server phase is changed too, so the summary fetched after the phase change
			// reflects the fight.
			world.Server.World.FactionState["phase"] = (int)FactionBattlePhase.Fight;
			UI.Sites.Clear();
			FactionBattleUI.CurrentPhase = FactionBattlePhase.Fight;   // a phase change fetches a fresh summary
			TestWorld.Until(() => UI.Sites.Count == 6, "no summary after the phase change");
			EngineRunner.Frames(3);
			// In the fight phase Chibi, marked isPK in the summary, shows the sword effect and
			// loses its arrow.
			Assert.True(Cell(3, 4).transform.Find("swordVFX").gameObject.activeSelf);
			Assert.False(Cell(3, 4).tipArrow.gameObject.activeSelf);
			EngineRunner.Call("FactionBattleMapCell@0304MapCell", "CityMapCellOnClick");
			Assert.Equal("Not available while the battle is being fought.", TestWorld.Dialog);
		}
	}

	[Fact]
	public void NamesToggleWithTroopCounts_AndZoomKeepsTheViewInsideThePanel()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Seed(world, FactionBattlePhase.Operate);
			Enter();
			Summary();
			Map.ExchangeButtonOnClick();
			// With counts on, each name becomes a blue own count, a black colon and a red enemy
			// count: Chibi holds the one enemy troop and Wulin holds my one.
			Assert.Equal("[00CCFF]0[-] [000000]:[-] [CD0000]1[-]", Cell(3, 4).cityNameLabel.text);
			Assert.Equal("[00CCFF]1[-] [000000]:[-] [CD0000]0[-]", Cell(1, 4).cityNameLabel.text);
			Map.ExchangeButtonOnClick();
			Assert.Equal("Chibi", Cell(3, 4).cityNameLabel.text);

			UIPanel panel = Map.mPanel;
			// The first click zooms in to 1.3 and shows the minus sprite, the second zooms out to
			// 0.86 and shows plus; after each, the scroll view's widget bounds need almost no
			// offset to sit inside the panel.
			foreach (float scale in new[] { 1.3f, 0.86f })
			{
				Map.MapZoomButtonOnClick();
				Assert.Equal(scale, Map.mapScaleHelper.localScale.x);
				Assert.Equal(scale > 1, Map.zoomSpriteMinus.activeSelf);
				Assert.Equal(scale < 1, Map.zoomSpritePlus.activeSelf);
				Bounds b = NGUIMath.CalculateRelativeWidgetBounds(Map.mapScrollView.transform, Map.mapScrollView.transform);
				Assert.True(panel.CalculateConstrainOffset(b.min, b.max).magnitude < 0.01f);
			}
		}
	}
}

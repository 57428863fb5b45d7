/*
 * Drives the world chat UI, the player info labels and the family parsers against the in-process
 * test server. Each chat fact boots its own TestWorld, opens the chat as the faction battle screen
 * would, then acts through button handlers, typed input and server-side pushes. Shown reads the
 * chat table back as plain text lines. WorldFrom and PrivateFrom inject other players' lines the
 * way the server stores or routes them. TestWorld.Until polls until a condition holds, so fetches,
 * pushes and slides that finish over later frames settle before anything is asserted.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class ChatTests
{
	/// <summary>
	/// Re-read on every access rather than cached, so it follows whatever instance UISystem holds
	/// in the current world.
	/// </summary>
	static WorldChatUI UI { get { return UISystem.Instance.worldChatUI; } }
	static GameObject CityRedDot { get { return UISystem.Instance.cityUI.worldChatRedDot; } }

	/// <summary>The chat table's lines in the table's (time) order: "name: words", "me: words" for the "my" item.</summary>
	static string[] Shown()
	{
		Transform table = UI.chatTable.transform;
		// Sorting by name with StringComparer.Ordinal makes the result independent of child order
		// and culture. The CommonChatItem sits on each row's first child, and an item whose name
		// starts with MyChatItem is shown as "me" instead of its name label.
		return Enumerable.Range(0, table.childCount).Select(i => table.GetChild(i)).OrderBy(t => t.name, StringComparer.Ordinal)
			.Select(t => t.GetChild(0).GetComponent<CommonChatItem>())
			.Select(c => (c.name.StartsWith("MyChatItem") ? "me" : c.nameLabel.text) + ": " + c.wordsLabel.text).ToArray();
	}

	static void Open()
	{
		EngineRunner.Call("FactionBattleUI", "ButtonWorldChatOnClick");
		// The chat counts as open only once the three starting history lines are in and the page
		// has slid to x = 0.
		TestWorld.Until(() => Shown().Length == 3 && UI.pageGameObject.transform.localPosition.x == 0, "the chat did not open");
	}

	static void Close()
	{
		// Close only starts the slide-out; IsVisible turns false later, which is why the wait
		// follows.
		UI.ButtonCloseOnClick();
		TestWorld.Until(() => !UI.IsVisible, "the chat did not close");
	}

	/// <summary>Another player sends the player a private message through the route.</summary>
	static void PrivateFrom(TestWorld world, int uid, string nick, string words)
	{
		int status;
		// Bumping TimeShift before each message moves the server clock forward, so each message
		// gets a later server time than the one before.
		world.Server.World.TimeShift++;
		// The JSON is built by concatenation, so nick and words must hold no quote or backslash.
		// The receiver is always uid 10001, the booted player, and the status is not checked.
		world.Server.World.Handle("SendPrivateChatData", "{\"send\":{\"uid\":" + uid + ",\"content\":\"" + words + "\",\"headIcon\":20004,\"nick\":\"" + nick
			+ "\",\"vip\":2},\"recv\":{\"uid\":10001,\"headIcon\":20001,\"nick\":\"Liu Bei\",\"vip\":3,\"serverid\":1}}", out status);
	}

	/// <summary>Another player's world line, stored and pushed as the server does for a sent one.</summary>
	static void WorldFrom(TestWorld world, int uid, string nick, string words)
	{
		GameWorld w = world.Server.World;
		// The append is made while holding the world's lock. Time Now + 1 puts the line after
		// anything already stored, and only the Push on the next line tells the client about it.
		lock (w)
			w.Data["chat"]["world"].AsArray().Add(new JsonObject { ["uid"] = uid, ["nick"] = nick, ["headIcon"] = 20004, ["vip"] = 2, ["words"] = words, ["time"] = w.Now + 1 });
		w.Push("worldChat");
	}

	[Fact]
	public void Open_FetchesBlacklistThenHistory_WorldTabInTimeOrder_MineInMyItem_BlacklistedAndRepeatsLeftOut_NoticeTabShowsNotices()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Open();
			// History arrives in time order with the player's own line in the "me" item. The
			// blacklisted sender's lines and repeated lines are not shown.
			Assert.Equal(new[] { "Zhang Fei: Who dares fight me?", "Zhao Yun: Changban is clear.", "me: Brothers, hold the line." }, Shown());
			Assert.True(UI.worldChatButton.Press && UI.chatContent.activeSelf && UI.worldChatInputContent.activeSelf);
			// The blacklist label lists one name per line, each name followed by a newline.
			Assert.Equal("Cao Ren\n", UI.blacklistLabel.text);

			// Switching to the notice tab hides the chat content. The notice label holds the
			// notices one per line and ends in two newlines.
			UI.ButtonNoticeOnClick();
			Assert.True(UI.noticeContent.activeSelf && !UI.chatContent.activeSelf);
			Assert.Equal("Welcome\nThe faction battle opens soon.\n\n", UI.noticeLabel.text);
		}
	}

	[Fact]
	public void SendWorld_EmptyOrOver100GiveDialogs_ElseSentClearedAndPolledIn_CityRedDotOnlyWhileHidden()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Open();
			// An empty input only raises a dialog, and 101 characters raise another. Each dialog
			// is dismissed with Yes before the next step.
			UI.ButtonSendOnClick();
			Assert.Equal("Write something first.", TestWorld.Dialog);
			UISystem.Instance.dialog.YesButtonOnClick();
			EngineRunner.Type("WorldChatUI", "wordsInput", new string('x', 101));
			UI.ButtonSendOnClick();
			Assert.Equal("A message can hold at most 100 characters.", TestWorld.Dialog);
			UISystem.Instance.dialog.YesButtonOnClick();

			// Exactly 100 characters is the longest message accepted, so this one is sent.
			string words = new string('y', 100);
			EngineRunner.Type("WorldChatUI", "wordsInput", words);
			UI.ButtonSendOnClick();
			// The sent line comes back through the poll, the input is cleared, and the city dot
			// stays off while the chat is visible.
			TestWorld.Until(() => Shown().Last() == "me: " + words, "the sent line did not come in");
			Assert.Equal("", UI.wordsInput.value);
			Assert.False(CityRedDot.activeSelf);

			Close();
			// A world line pushed while the chat is closed lights the city's red dot. It is not
			// added to the table until the chat opens again.
			WorldFrom(world, 10002, "Zhang Fei", "Hidden line");
			TestWorld.Until(() => CityRedDot.activeSelf, "the city's red dot did not show");
			Assert.DoesNotContain("Zhang Fei: Hidden line", Shown());

			// Opening from the city clears the dot at once, before the held-back line is loaded.
			EngineRunner.Call("CityUI", "ButtonWorldChatOnClick");
			Assert.False(CityRedDot.activeSelf);
			TestWorld.Until(() => Shown().Last() == "Zhang Fei: Hidden line", "the line pushed while hidden did not come in");
		}
	}

	[Fact]
	public void PrivateChat_NeedsATarget_SendsBothSides_PushesShowOrLightRedPointsByTabAndVisibility_OpeningTheTabMarksRead()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// The server-side player record is read live, so the read-time checks see the server's
			// own writes.
			JsonObject player = world.Server.World.Player;
			Open();
			UI.ButtonPrivateChatOnClick();
			Assert.Equal(new[] { "Zhang Fei: Brother, where do we meet?", "me: At the peach garden." }, Shown());
			Assert.False(UI.privateChatRedPointSprite.gameObject.activeSelf);
			// Opening the private tab raises lastPrivateChatReadTime on the server above the value
			// the history holds.
			TestWorld.Until(() => player["lastPrivateChatReadTime"].GetValue<long>() > 1700000050000, "the tab did not mark the chat read");
			// With no target chosen, sending only raises the dialog.
			UI.ButtonSendToTargetOnClick();
			Assert.Equal("No one to chat with", TestWorld.Dialog);
			UISystem.Instance.dialog.YesButtonOnClick();

			// as the troop detail page does with the player it fetched
			UI.SetToPageShowState();
			// The target's uid, nick, head icon, vip and server id set here are copied into the
			// message's recv part. The send part carries the player's own nick, icon and vip.
			UI.PrepareChatToPlayer(10003, "Zhao Yun", 20004, 2, 1);
			Assert.Equal("Zhao Yun", UI.chatTargetLabel.text);
			EngineRunner.Type("WorldChatUI", "privateChatInput", "Hold Changban");
			UI.ButtonSendToTargetOnClick();
			TestWorld.Until(() => Shown().Last() == "me: Hold Changban", "the private line did not show");
			Assert.Equal("", UI.privateChatInput.value);
			JsonNode sent = world.Server.World.Data["chat"]["private"].AsArray().Last();
			Assert.Equal("Liu Bei 20001 3 Hold Changban", string.Join(" ", sent["send"]["nick"], sent["send"]["headIcon"], sent["send"]["vip"], sent["send"]["content"]));
			Assert.Equal("10003 Zhao Yun 20004 2 1", string.Join(" ", sent["recv"]["uid"], sent["recv"]["nick"], sent["recv"]["headIcon"], sent["recv"]["vip"], sent["recv"]["serverid"]));

			// A push that arrives while the private tab is open is shown at once and leaves the
			// tab's red point off.
			PrivateFrom(world, 10003, "Zhao Yun", "On my way");
			TestWorld.Until(() => Shown().Last() == "Zhao Yun: On my way", "the pushed line did not show in the tab");
			Assert.False(UI.privateChatRedPointSprite.gameObject.activeSelf);

			// On the world tab a private push lights only the private red point. The city dot
			// stays off while the chat is visible.
			UI.ButtonWorldChatOnClick();
			PrivateFrom(world, 10003, "Zhao Yun", "Where are you");
			TestWorld.Until(() => UI.privateChatRedPointSprite.gameObject.activeSelf, "the private red point did not light");
			Assert.False(CityRedDot.activeSelf);

			// With the chat closed, a private push lights the city's dot.
			Close();
			PrivateFrom(world, 10003, "Zhao Yun", "Answer me");
			TestWorld.Until(() => CityRedDot.activeSelf, "the city's red dot did not light");

			long read = player["lastPrivateChatReadTime"].GetValue<long>();
			// Unlike the world case, opening from the city keeps the dot lit; only opening the
			// private tab clears both dots.
			EngineRunner.Call("CityUI", "ButtonWorldChatOnClick");
			Assert.True(CityRedDot.activeSelf);
			UI.ButtonPrivateChatOnClick();
			Assert.False(CityRedDot.activeSelf || UI.privateChatRedPointSprite.gameObject.activeSelf);
			// Skip(4) passes the two history lines and the two sent earlier in this test.
			Assert.Equal(new[] { "Zhao Yun: Where are you", "Zhao Yun: Answer me" }, Shown().Skip(4));
			TestWorld.Until(() => player["lastPrivateChatReadTime"].GetValue<long>() > read, "opening the tab did not mark it read");
		}
	}

	[Fact]
	public void PrivateChat_KeepsTheNewestLines_DroppingTheOldestPastTheCap()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Open();
			UI.ButtonPrivateChatOnClick();
			// 55 pushes exceed MAX_PRIVATE_CHAT_DATA_COUNT. The oldest lines are dropped, the two
			// history lines and m0 to m4 included, so the table runs from m5 to m54.
			for (int i = 0; i < 55; i++)
				PrivateFrom(world, 10002, "Zhang Fei", "m" + i);
			TestWorld.Until(() => Shown().Last() == "Zhang Fei: m54", "the pushed lines did not come in");
			Assert.Equal(Constant.MAX_PRIVATE_CHAT_DATA_COUNT, Shown().Length);
			Assert.Equal("Zhang Fei: m5", Shown()[0]);
		}
	}

	[Fact]
	public void Blacklist_AddSendsAndRefetches_TabListsTheNames_TheirNewLinesStayOut()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Open();
			// Blacklisting from a chat item sends the add and then refetches the list, so the
			// label gains Zhao Yun after Cao Ren.
			UnityEngine.Object.FindObjectsOfType<CommonChatItem>().First(c => c.nameLabel.text == "Zhao Yun").BlacklistButtonOnClick();
			TestWorld.Until(() => UI.blacklistLabel.text == "Cao Ren\nZhao Yun\n", "the blacklist was not refetched");
			// The server stores the new entry with the blocked player's uid as peerid.
			Assert.Equal(10003, world.Server.World.Data["chat"]["blacklist"].AsArray().Last()["peerid"].GetValue<int>());
			UI.ButtonBlacklistOnClick();
			Assert.True(UI.blacklistContent.activeSelf && !UI.chatContent.activeSelf);

			UI.ButtonWorldChatOnClick();
			WorldFrom(world, 10003, "Zhao Yun", "Let me in");
			WorldFrom(world, 10002, "Zhang Fei", "Later");
			// The blocked line is pushed first, so once the later line shows, the blocked one has
			// had its chance to arrive and its absence means something.
			TestWorld.Until(() => Shown().Last() == "Zhang Fei: Later", "the new lines did not come in");
			Assert.DoesNotContain("Zhao Yun: Let me in", Shown());
		}
	}

	[Fact]
	public void Close_SlidesThePageOutThenHidesIt_TheCityOpensItAgain()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Open();
			UI.ButtonCloseOnClick();
			EngineRunner.Frames(3);
			Assert.True(UI.IsVisible);
			// Three frames into the close the page is still visible and partway between 0 and
			// -750. It is hidden only after the slide ends, resting at -750.
			Assert.InRange(UI.pageGameObject.transform.localPosition.x, -749f, -1f);
			TestWorld.Until(() => !UI.IsVisible, "the chat did not hide");
			Assert.Equal(-750f, UI.pageGameObject.transform.localPosition.x);

			// The city's button slides the page back to 0 and shows it again.
			EngineRunner.Call("CityUI", "ButtonWorldChatOnClick");
			TestWorld.Until(() => UI.pageGameObject.transform.localPosition.x == 0, "the chat did not slide in");
			Assert.True(UI.IsVisible);
		}
	}

	[Fact]
	public void PlayerInfo_ShowsThePlayersState_EachLabelFollowsItsEvent()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			// The lambda rereads every label on each call, so each check sees the current text.
			PlayerInfoContent info = UnityEngine.Object.FindObjectsOfType<PlayerInfoUI>()[0].playerInfoContent;
			Func<string> labels = () => string.Join(" ", info.buildingInfoLabel.text, info.heroInfoLabel.text, info.vassalInfoLabel.text,
				info.populationLabel.text, info.apInfoLabel.text, info.fightInfoLabel.text, info.vipItem.vipLabel.text, info.myHeadIconItem.HeadIconId);
			// The expected string holds building level, owned heroes out of 4, sub-city count out
			// of its limit, population, AP out of 100, fighting power, VIP and head icon.
			int buildingLevel = 3, heroes = GameSystem.CurrentOwnedHeroCount, population = GameSystem.TotalPopulation;
			Assert.Equal(string.Format("{0} {1}/4 {2}/{3} {4} 80/100 {5} VIP3 20001", buildingLevel, heroes, City.SubCityCount, City.SubCityLimit, population, Player.TotalFightingPower), labels());

			Building building = GameSystem.Buildings.Values.First();
			Hero hero = GameSystem.Heros.Values.First(h => !h.Gained);
			SLGSanGuo.Data.Soldier soldier = GameSystem.Soldiers.Values.First().Data;
			int fightingPower = Player.TotalFightingPower;
			// Each change is made on the model alone, with no refresh call, and the labels follow
			// on their own. The same edits also change the total fighting power.
			building.Level += 3;
			hero.Gained = true;
			soldier.PopulationCount += 10;
			Player.AP = 50;
			Player.HeadIconId = 20002;
			Player.Vip = 5;
			Assert.NotEqual(fightingPower, Player.TotalFightingPower);
			Assert.Equal(string.Format("{0} {1}/4 0/{2} {3} 50/100 {4} VIP5 20002", buildingLevel + 3, heroes + 1, City.SubCityLimit, population + 10, Player.TotalFightingPower), labels());
		}
	}

	[Fact]
	public void FamilyParse_ReadsTheServersFields_NickIntoName_LastSyncIntoLastLoginTime_RoleUnchecked()
	{
		// The parse checks need no world: SimpleJson objects holding long values go straight to
		// the Parse methods.
		SimpleJson.JsonObject chatData = new SimpleJson.JsonObject { { "uid", 10002L }, { "nick", "Zhang Fei" }, { "words", "Hi" }, { "time", 1700000000000L } };
		FamilyChat chat = FamilyChat.Parse(chatData);
		Assert.Equal("10002 Zhang Fei Hi 1700000000000", string.Join(" ", chat.uid, chat.name, chat.words, chat.time));

		// The server's nick lands in name and lastSync in lastLoginTime.
		FamilyMember member = FamilyMember.Parse(new SimpleJson.JsonObject { { "uid", 10003L }, { "role", 9L }, { "nick", "Zhao Yun" },
			{ "cityLevel", 12L }, { "headIcon", 20004L }, { "lastSync", 1700000000000L } });
		Assert.Equal("10003 9 Zhao Yun 12 20004 1700000000000", string.Join(" ", member.uid, (int)member.role, member.name, member.cityLevel, member.headIcon, member.lastLoginTime));
		// Role 9 is copied in unchecked, so the member carries a value FamilyRole does not define.
		Assert.False(Enum.IsDefined(typeof(FamilyRole), member.role));
	}
}

/*
 * Covers start-up: the loading bar and its fade-out, a missing login atlas bundle, a refused login
 * retried once a server is up, and the dynamic atlas provider. For the atlas provider it checks
 * how one load serves several users and when the atlas is released. Tests that watch the boot
 * itself use the local StartGame with their own GameServer and clean up in finally; the rest use
 * TestWorld.Boot. The frame counts are part of what is checked, such as how many frames pass
 * before an unused atlas is dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	static void StartGame(string url)
	{
		TestWorld.StartGame(url);
		EngineRunner.Frame();    // Start: the start scene made, the login sent
	}

	static bool Entered()
	{
		return GameManager.GameState == GameManager.State.EnterGame;
	}

	[Fact]
	public void LoadingBarFollowsLoadedPlusMergedScenes_ThenTheLoadingFadesOut()
	{
		GameServer server = GameServer.Start();
		try
		{
			StartGame(server.Url);
			SceneManager scenes = SceneManager.Instance;
			List<int> widths = new List<int>();
			// Subscribed after the first frame but before boot ends, so it records the bar width
			// at every merge update.
			scenes.Event_ScenesMergeUpdated += () => widths.Add(scenes.yellowSprite.width);
			TestWorld.Until(Entered, "boot did not reach EnterGame");

			// 43 scenes loaded, then one step per merged root: 720 * (43 + merged) / 86.
			Assert.Equal(43, widths.Count);
			// 720 * 44 / 86 ≈ 368.4, which rounds to 368. At index 21, 720 * 65 / 86 ≈ 544.2,
			// which rounds to 544. The last of 43 updates gives 86 / 86, the full 720.
			Assert.Equal(Convert.ToInt32(720f * 44 / 86), widths[0]);
			Assert.Equal(Convert.ToInt32(720f * 65 / 86), widths[21]);
			Assert.Equal(720, widths[42]);

			// Once the game is entered the bar is hidden, but the loading overlay stays up to
			// fade.
			Assert.False(scenes.yellowSprite.gameObject.activeSelf);
			Assert.True(scenes.loading.gameObject.activeSelf);
			// After 0.3 s both layers are partly faded. By 0.7 s both are deactivated and the
			// loading alpha is 0.
			EngineRunner.Wait(0.3f);
			Assert.InRange(scenes.loading.alpha, 0.01f, 0.99f);
			Assert.InRange(scenes.whiteSprite.alpha, 0.01f, 0.99f);
			EngineRunner.Wait(0.4f);
			Assert.False(scenes.loading.gameObject.activeSelf);
			Assert.False(scenes.whiteSprite.gameObject.activeSelf);
			Assert.Equal(0f, scenes.loading.alpha);
		}
		finally
		{
			server.Stop();
			EngineRunner.Reset();
		}
	}

	[Fact]
	public void MissingLoadingBundleLogsAnError_AndTheGameStillStarts()
	{
		// Resources as shipped, less the Login atlas bundle.
		string root = Resources.Root;
		// A unique temp directory, so runs never share a copy.
		string copy = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(copy, "Atlas"));
		// Every top-level folder is linked except Atlas, and every Atlas subfolder except Login.
		// The result is the shipped tree without the Login bundle.
		foreach (string dir in Directory.GetDirectories(root))
			if (Path.GetFileName(dir) != "Atlas")
				Directory.CreateSymbolicLink(Path.Combine(copy, Path.GetFileName(dir)), dir);
		foreach (string dir in Directory.GetDirectories(Path.Combine(root, "Atlas")))
			if (Path.GetFileName(dir) != "Login")
				Directory.CreateSymbolicLink(Path.Combine(copy, "Atlas", Path.GetFileName(dir)), dir);
		// Only this test sees the copy; the finally block restores the root.
		Resources.Root = copy;
		try
		{
			using (TestWorld world = TestWorld.Boot())
			{
				Assert.Contains("Error: Load asset bundle error!", EngineRunner.Errors);
				Assert.Null(SceneManager.Instance.loading.atlas);

				string error = null, text = null;
				AssetBundle bundle = null;
				// A direct load still calls back, with an error, the requested path echoed back
				// and no bundle.
				ArtResManager.LoadAtlasRes(ArtResManager.Login_Res_Path, (e, t, b) => { error = e; text = t; bundle = b; });
				TestWorld.Until(() => text != null, "no callback");
				Assert.NotNull(error);
				Assert.Equal(ArtResManager.Login_Res_Path, text);
				Assert.Null(bundle);
			}
		}
		finally
		{
			Resources.Root = root;
			// Clears DataManager's statics again so the next test does not start with collections
			// filled during this boot.
			TestWorld.FreshStatics(typeof(DataManager));
			Directory.Delete(copy, true);
		}
	}

	[Fact]
	public void ServerDownAnswersWithAnErrorMsg_AndTheLoginDialogTriesAgainOnYes()
	{
		// Nothing listens on this free port yet, so the first login is refused.
		int port = GameServer.FreePort();
		string url = "http://127.0.0.1:" + port;
		StartGame(url);
		GameServer server = null;
		try
		{
			TestWorld.Until(() => TestWorld.Dialog != null, "no dialog for the failed login");
			Assert.Contains("refused", TestWorld.Dialog);
			Assert.Equal(GameManager.State.Login, GameManager.GameState);

			SimpleJson.JsonObject answer = null;
			// A direct login also answers with a non-OK code, and its msg is the text the dialog
			// shows.
			NetworkManager.Login(data => answer = data);
			TestWorld.Until(() => answer != null, "no answer");
			Assert.NotEqual(NetworkManager.CODE_OK, Convert.ToInt32(answer["code"]));
			Assert.Equal(TestWorld.Dialog, answer["msg"]);

			// The server starts on the same port before Yes is pressed, so the retried login
			// reaches it.
			server = GameServer.Start(port);
			EngineRunner.Call("CommonDialog", "YesButtonOnClick");
			TestWorld.Until(Entered, "the second login did not enter the game");
			Assert.Null(TestWorld.Dialog);
			Assert.Equal(10001, Player.UID);
		}
		finally
		{
			if (server != null)
				server.Stop();
			EngineRunner.Reset();
		}
	}

	/// <summary>
	/// The active flag lets a test create a sprite that starts hidden.
	/// </summary>
	static UISprite Sprite(string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<UISprite>();
	}

	[Fact]
	public void PagePrefabAndSpriteWaitForOneLoad_ThenShareTheAtlasUntilNoUserIsLeft()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			DynamicAtlasProvider provider = DynamicAtlasProvider.Instance;
			DynamicAtlasLoader loader = DynamicAtlasProvider.atlasLoaderDict[DynamicAtlasEnum.City];
			UISprite page = Sprite("Page"), prefab = Sprite("Prefab"), icon = Sprite("Icon", false);
			int pageCalls = 0, prefabCalls = 0;
			// While the atlas is not loaded, the page gets null and its callback waits for the
			// load.
			Assert.Null(provider.ProvideAtlasForPage(DynamicAtlasEnum.City, page.gameObject, new[] { page }, () => pageCalls++));
			provider.ProvideAtlasForPrefab(DynamicAtlasEnum.City, prefab.gameObject, new[] { prefab }, () => prefabCalls++);
			// The prefab is already registered, so this second callback never runs; prefabCalls
			// stays 1.
			provider.ProvideAtlasForPrefab(DynamicAtlasEnum.City, prefab.gameObject, new[] { prefab }, () => prefabCalls += 10);    // ignored
			provider.ProvideAtlasForSingleUISprite(DynamicAtlasEnum.City, icon);
			Assert.Null(loader.Atlas);
			// Nothing loads within the request calls themselves.
			Assert.Equal(0, pageCalls + prefabCalls);

			EngineRunner.Frame();    // the bundle arrives
			UIAtlas atlas = loader.Atlas;
			Assert.Equal("City", atlas.name);
			Assert.Same(atlas, page.atlas);
			Assert.Same(atlas, prefab.atlas);
			Assert.Equal(1, pageCalls);
			Assert.Equal(1, prefabCalls);
			Assert.Null(icon.atlas);    // inactive: it asks when shown
			icon.gameObject.SetActive(true);
			Assert.Same(atlas, icon.atlas);
			// Once loaded, a page request returns the atlas and runs its callback at once, making
			// pageCalls 2.
			Assert.Same(atlas, provider.ProvideAtlasForPage(DynamicAtlasEnum.City, page.gameObject, null, () => pageCalls++));
			Assert.Equal(2, pageCalls);

			// Users leave: the page by cancelling, the sprite hidden, the prefab destroyed.
			provider.CancelProvideAtlasForPage(DynamicAtlasEnum.City, page.gameObject);
			icon.gameObject.SetActive(false);
			// After three frames the atlas is still held, because the prefab is still a user.
			EngineRunner.Frames(3);
			Assert.Same(atlas, loader.Atlas);
			UnityEngine.Object.Destroy(prefab.gameObject);
			EngineRunner.Frame();
			// The destroyed prefab is dropped from the dictionary within one frame.
			Assert.False(DynamicAtlasProvider.prefabObjectDict.ContainsKey(prefab.gameObject));
			Assert.Same(atlas, loader.Atlas);
			icon.gameObject.SetActive(true);    // back within the two frames: kept
			EngineRunner.Frames(3);
			Assert.Same(atlas, loader.Atlas);
			icon.gameObject.SetActive(false);
			// The atlas survives one frame after the last user leaves and is gone after the
			// second.
			EngineRunner.Frame();
			Assert.NotNull(loader.Atlas);
			EngineRunner.Frame();
			Assert.Null(loader.Atlas);

			// Cancelled while loading and asked again: called back once.
			pageCalls = 0;
			// A cancel and a new request made before the load finishes still produce only one
			// callback.
			provider.ProvideAtlasForPage(DynamicAtlasEnum.City, page.gameObject, null, () => pageCalls++);
			provider.CancelProvideAtlasForPage(DynamicAtlasEnum.City, page.gameObject);
			provider.ProvideAtlasForPage(DynamicAtlasEnum.City, page.gameObject, null, () => pageCalls++);
			EngineRunner.Frames(3);
			Assert.Equal(1, pageCalls);

			// Building and Activity stay loaded with no user.
			foreach (DynamicAtlasEnum kept in new[] { DynamicAtlasEnum.Building, DynamicAtlasEnum.Activity })
			{
				provider.ProvideAtlasForPage(kept, page.gameObject, new[] { page }, null);
				EngineRunner.Frames(2);
				provider.CancelProvideAtlasForPage(kept, page.gameObject);
				EngineRunner.Frames(3);
				Assert.Equal(kept.ToString(), DynamicAtlasProvider.atlasLoaderDict[kept].Atlas.name);
			}
		}
	}

	[Fact]
	public void AtlasAskedBeforeTheGameIsEnteredWaits_UntilLoadingIsAllowedAndAskedAgain()
	{
		GameServer server = GameServer.Start();
		try
		{
			StartGame(server.Url);
			DynamicAtlasProvider provider = DynamicAtlasProvider.Instance;
			DynamicAtlasLoader loader = DynamicAtlasProvider.atlasLoaderDict[DynamicAtlasEnum.WorldMap];
			UISprite page = Sprite("Page"), prefab = Sprite("Prefab");
			int pageCalls = 0;
			provider.ProvideAtlasForPage(DynamicAtlasEnum.WorldMap, page.gameObject, new[] { page }, () => pageCalls++);
			// Forcing a load before the scenes are merged loads nothing.
			loader.ForceLoadAtlasAndRefreshSprites();
			TestWorld.Until(Entered, "boot did not reach EnterGame");
			Assert.True(SceneManager.SceneMerged);
			EngineRunner.Frames(3);
			Assert.Null(loader.Atlas);    // allowed now, but nothing asked since
			Assert.Equal(0, pageCalls);
			// Building is not preloaded on entering the game either.
			Assert.Null(DynamicAtlasProvider.atlasLoaderDict[DynamicAtlasEnum.Building].Atlas);

			// A new request after entering triggers the load, and the page request made before
			// boot is served by it too.
			provider.ProvideAtlasForPrefab(DynamicAtlasEnum.WorldMap, prefab.gameObject, new[] { prefab });
			EngineRunner.Frame();
			Assert.Equal("WorldMap", loader.Atlas.name);
			Assert.Same(loader.Atlas, page.atlas);
			Assert.Same(loader.Atlas, prefab.atlas);
			Assert.Equal(1, pageCalls);
		}
		finally
		{
			server.Stop();
			EngineRunner.Reset();
		}
	}
}

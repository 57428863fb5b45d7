using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The program as the host joins it: a fresh engine world, the server stand-in in-process on a free
/// port, GameManager added and run until the game is entered.
/// </summary>
public sealed class TestWorld : IDisposable
{
	public readonly GameServer Server;

	TestWorld(GameServer server)
	{
		Server = server;
	}

	/// <summary>Boots the game against a fresh server and runs frames until the main UI shows.</summary>
	public static TestWorld Boot()
	{
		GameServer server = GameServer.Start();
		StartGame(server.Url);
		Assert.True(EngineRunner.RunUntil(() => GameManager.GameState == GameManager.State.EnterGame
			&& UISystem.Instance.mainUI != null && UISystem.Instance.mainUI.IsVisible), "boot did not reach EnterGame");
		EngineRunner.Frames(2);
		return new TestWorld(server);
	}

	/// <summary>A fresh engine world with GameManager added, pointed at the server at url; no frame run yet.</summary>
	public static void StartGame(string url)
	{
		EngineRunner.Reset();
		FreshStatics(typeof(DataManager));
		FreshStatics(typeof(GameSystem), "instance");
		FreshStatics(typeof(FactionBattleUI));
		FreshStatics(typeof(DynamicAtlasProvider), "instance", "atlasNameToEnumDict");
		NetworkManager.Server = url;
		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>Sets a type's statics back as a fresh process has them (the game boots once per process):
	/// its static collections held the last world's objects and requests, so they are emptied; the
	/// fields named start null.</summary>
	public static void FreshStatics(Type type, params string[] nullFields)
	{
		foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
		{
			if (Array.IndexOf(nullFields, f.Name) >= 0)
				f.SetValue(null, null);
			else if (f.GetValue(null) is System.Collections.ICollection && !f.IsInitOnly)
				f.FieldType.GetMethod("Clear").Invoke(f.GetValue(null), null);
		}
	}

	/// <summary>Runs frames until the condition holds, failing the test if it never does.</summary>
	public static void Until(Func<bool> done, string what)
	{
		Assert.True(EngineRunner.RunUntil(done, 600), what);
	}

	/// <summary>The dialog page's content while it shows, else null.</summary>
	public static string Dialog
	{
		get
		{
			CommonDialog dialog = UISystem.Instance.dialog;
			return dialog.gameObject.activeSelf ? dialog.contentLabel.text : null;
		}
	}

	public void Dispose()
	{
		Server.Stop();
		EngineRunner.Reset();
	}
}

using System;
using UnityEngine;
using SimpleJson;

/// <summary>
/// The start: creates the start scene's objects, logs in, loads and merges the UI scenes, then enters
/// the game (every registered UI initialised, the main UI shown, the loading hidden).
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum State
	{
		Start,
		Login,
		LoadScenes,
		EnterGame,
	}

	public static GameManager Instance;
	public static GamePhase Phase;
	private static State gameState = State.Start;
	private NoticeUI noticeUI;

	public System.Action<State> Event_StateChanged;

	public static State GameState
	{
		get { return gameState; }
		set
		{
			gameState = value;
			if (Instance != null && Instance.Event_StateChanged != null)
			{
				Instance.Event_StateChanged(value);
			}
		}
	}

	void Awake()
	{
		Instance = this;
		gameState = State.Start;
	}

	void Start()
	{
		// The start scene: the UI root carrying the SceneManager (its sprites and camera object wired as
		// children), the UISystem and the notice UI, which has no scene of its own. The loaded scenes'
		// roots, named as the UI root, merge into it.
		GameObject uiRoot = new GameObject("UI Root");
		SceneManager sceneManager = uiRoot.AddComponent<SceneManager>();
		DestroyImmediate(sceneManager.uiSystem);
		sceneManager.uiSystem = uiRoot;
		sceneManager.uiCamera.name = "Camera";
		sceneManager.uiCamera.AddComponent<Camera>();
		AddChild<UISystem>(uiRoot, "UISystem");
		noticeUI = AddChild<NoticeUI>(uiRoot, "NoticeUI");

		GameState = State.Login;
		NetworkManager.Login(LoginFinish);
	}

	static T AddChild<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	void LoginFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data["code"]);
		Debug.Log(string.Format("LoginFinish --------------- with code:{0} data:{1}", code, data));
		if (code != NetworkManager.CODE_OK)
		{
			// The player answers the dialog to try again.
			Debug.LogError("Login failed: " + data["msg"]);
			UISystem.ShowDialog(data["msg"].ToString(), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, (result) => NetworkManager.Login(LoginFinish));
			return;
		}
		Player.UID = Convert.ToInt32(data["uid"]);
		Player.PlayerName = data["nick"].ToString();
		Player.HeadIconId = Convert.ToInt32(data["headIcon"]);
		Player.Vip = Convert.ToInt32(data["vip"]);
		Player.YuanBao = Convert.ToInt32(data["diamond"]);
		Player.FactionBattleMedal = Convert.ToInt32(data["medal"]);
		Player.AP = Convert.ToInt32(data["ap"]);
		Player.Officer = Convert.ToInt32(data["officer"]);
		Player.TraderBuyCount = Convert.ToInt32(data["traderBuyCount"]);
		Player.TraderResetCost = Convert.ToInt32(data["traderResetCost"]);
		Player.LastPrivateChatReadTime = Convert.ToInt64(data["lastPrivateChatReadTime"]);
		GameSystem.SetServerTime(Convert.ToInt64(data["serverTime"]));
		noticeUI.NoticeData = data["notice"] as JsonArray;
		Player.Family = Family.Parse(data["family"] as JsonObject);
		foreach (var soldier in (JsonObject)data["soldiers"])
		{
			GameSystem.Soldiers[(SoldierId)Convert.ToInt32(soldier.Key)].Data.PopulationCount = Convert.ToInt32(soldier.Value);
		}
		foreach (var hero in (JsonObject)data["heros"])
		{
			GameSystem.Heros[(HeroId)Convert.ToInt32(hero.Key)].Level = Convert.ToInt32(hero.Value);
			GameSystem.Heros[(HeroId)Convert.ToInt32(hero.Key)].Gained = true;
		}
		foreach (var building in (JsonObject)data["buildings"])
		{
			GameSystem.Buildings[(BuildingId)Convert.ToInt32(building.Key)].Level = Convert.ToInt32(building.Value);
		}
		ItemHelper.ReceiveItems(data["items"] as JsonObject, false, false);

		GameState = State.LoadScenes;
		SceneManager.Instance.Event_ScenesMergeFinish += ScenesMergeFinish;
		SceneManager.Instance.LoadLoadingAtlas();
		SceneManager.Instance.LoadScenes();
	}

	void ScenesMergeFinish()
	{
		GameState = State.EnterGame;
		UISystem.Instance.InitAllUI();
		UISystem.Instance.mainUI.SetPageVisible(true);
		SceneManager.HideLoading();
		NetworkManager.StartHeartbeat();
	}
}

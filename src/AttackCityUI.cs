/*
 * The attack city page. ShowCity stores the chosen city, opens the page and requests its summary,
 * and the answer comes back through CitySummary.GetCitySummeryFinish into ShowCitySummary.
 * ShowCitySummary rebuilds the army cards and siege log rows from that JSON each time. A card's
 * speed-up button asks for confirmation first, and on success it sets the owned order count and
 * fetches the summary again. ChosenCityNo is the state that every refetch reads.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class AttackCityUI : BaseUI
{
	public GameObject armysPage;
	public GameObject progressPage;
	public PreAttackCityDetailContent preAttackCityDetailContent;

	public List<AttackCityArmyItem> armyItemList = new List<AttackCityArmyItem>();

	private AttackCityState mAttackCityState;
	private int mChosenCityNo;
	private bool mShowPKLog;

	public AttackCityState AttackCityState
	{
		get { return mAttackCityState; }
		set { mAttackCityState = value; }
	}

	public int ChosenCityNo
	{
		get { return mChosenCityNo; }
		set { mChosenCityNo = value; }
	}

	/// <summary>
	/// BattleUI's close button checks this flag, clears it and shows this page again.
	/// </summary>
	public bool ShowPKLog
	{
		get { return mShowPKLog; }
		set { mShowPKLog = value; }
	}

	/// <summary>
	/// Init runs before the detail content is deactivated, and both the content and the page start
	/// hidden.
	/// </summary>
	void Start()
	{
		UISystem.Instance.attackCityUI = this;
		preAttackCityDetailContent.Init();
		preAttackCityDetailContent.gameObject.SetActive(false);
		pageGameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the city's page and fetches its summary.
	/// </summary>
	public void ShowCity(int cityNo)
	{
		ChosenCityNo = cityNo;
		SetPageVisible(true);
		FetchCitySummary();
	}

	void FetchCitySummary()
	{
		// The flag is true only when the player has a family whose owned city list holds this
		// city, so it is false with no family.
		NetworkManager.GetCitySummery(ChosenCityNo, Player.Family != null && Player.Family.OwnCityList.Contains(ChosenCityNo), CitySummary.GetCitySummeryFinish);
	}

	/// <summary>
	/// The summary's state and duel count, its armies as cards and its siege logs.
	/// </summary>
	public void ShowCitySummary(JsonObject data)
	{
		// The number maps to AttackCityState by value: 0 is None and 1 is DeclareAndSendArmy.
		AttackCityState = (AttackCityState)Convert.ToInt32(data["state"]);
		Player.PreAttackCityFightCount = Convert.ToInt32(data["nSiegePK"]);
		// Old cards are destroyed and the list is cleared first, so each summary replaces the
		// cards rather than adding to them.
		foreach (AttackCityArmyItem item in armyItemList)
		{
			Destroy(item.gameObject);
		}
		armyItemList.Clear();
		GameObject armyPrefab = Resources.Load("Prefab/AttackCityArmyItem") as GameObject;
		foreach (JsonObject army in (JsonArray)data["armies"])
		{
			// Each card is named army plus its troopId, and its speed-up button is wired back to
			// ACArmyItemSpeedUpOnClick.
			AttackCityArmyItem item = NGUITools.AddChild(armysPage, armyPrefab).GetComponent<AttackCityArmyItem>();
			item.name = "army" + army["troopId"];
			item.SetSendInfoContent(Convert.ToInt32(army["order"]), Convert.ToInt32(army["serverid"]), Convert.ToInt32(army["uid"]),
				Convert.ToInt32(army["troopId"]), army["nick"].ToString(), Convert.ToInt32(army["headIcon"]), Convert.ToInt32(army["force"]),
				Convert.ToInt64(army["arrive"]), army["family"].ToString(), Convert.ToBoolean(army["attack"]), Convert.ToInt64(army["protect"]));
			item.Event_SpeedUpButtonOnClick = ACArmyItemSpeedUpOnClick;
			armyItemList.Add(item);
		}
		// Destroy takes effect only at the end of the frame, so childCount stays the same through
		// this loop and every old log row is removed.
		for (int i = 0; i < progressPage.transform.childCount; i++)
		{
			Destroy(progressPage.transform.GetChild(i).gameObject);
		}
		GameObject progressPrefab = Resources.Load("Prefab/AttackCityProgressItem") as GameObject;
		foreach (JsonObject log in (JsonArray)data["logs"])
		{
			AttackCityProgressData progress = new AttackCityProgressData();
			progress.roundId = Convert.ToInt32(log["roundId"]);
			progress.pkLogId = Convert.ToInt32(log["pkLogId"]);
			progress.attackerName = log["atk"].ToString();
			progress.defenderName = log["def"].ToString();
			progress.atkDeadCount = Convert.ToInt32(log["atkDead"]);
			progress.defDeadCount = Convert.ToInt32(log["defDead"]);
			progress.atkPower = Convert.ToInt32(log["atkPower"]);
			progress.defPower = Convert.ToInt32(log["defPower"]);
			progress.atkIsWin = Convert.ToBoolean(log["atkWin"]);
			progress.needShowResult = true;
			AttackCityProgressItem item = NGUITools.AddChild(progressPage, progressPrefab).GetComponent<AttackCityProgressItem>();
			// Rows are named log plus the pkLogId: pkLogId 12 gives log12.
			item.name = "log" + progress.pkLogId;
			item.RoundId = progress.roundId;
			item.SetAttackCityData(progress);
		}
	}

	public void ShowArmysPage()
	{
		armysPage.SetActive(true);
	}

	public void ShowPreAttackCityDetail(AttackCityArmyItem attackedItem)
	{
		// Only the cards whose PeerUid is the player's own UID are passed, together with the card
		// that was attacked.
		preAttackCityDetailContent.ShowMyAttackCityArmy(armyItemList.FindAll(item => item.PeerUid == Player.UID), attackedItem);
	}

	/// <summary>
	/// The duel list holds only my armies: their head icons show my player info page.
	/// </summary>
	public void ACArmyItemHeadIconOnClick(AttackCityArmyItem item)
	{
		UISystem.Instance.playerInfoUI.SetPageVisible(true);
	}

	/// <summary>
	/// Asks to use one speed-up order (prop 1006) on my army on its way, showing when it would arrive.
	/// </summary>
	public void ACArmyItemSpeedUpOnClick(AttackCityArmyItem item)
	{
		int owned = GameSystem.GetResourceCount((ResourceId)1006);
		// With zero or fewer orders owned, only a notice shows and no request is sent.
		if (owned <= 0)
		{
			UISystem.ShowDialog(TextManager.GetText("speed_up_no_order"));
			return;
		}
		bool arrived;
		string arriveText = item.ExpectArriveTime(1, out arrived);
		// The request goes out only on a yes answer; the text shows the arrival with one order
		// used and the owned count.
		UISystem.ShowDialog(string.Format(TextManager.GetText("speed_up_confirm"), arriveText, owned), string.Empty, ConfirmStyle.YesNo, XiaoChanStyle.normal,
			(yes) => { if (yes) NetworkManager.ACSpeedUp(item.TroopId, ACSpeedUpFinish); });
	}

	void ACSpeedUpFinish(JsonObject data)
	{
		Debug.Log(string.Format("ACSpeedUpFinish --------------- data:{0}", data));
		// Any code other than CODE_OK shows the server's msg and leaves the count and the cards as
		// they were.
		if (System.Convert.ToInt32(data["code"]) != NetworkManager.CODE_OK)
		{
			UISystem.ShowDialog(data["msg"].ToString());
			return;
		}
		// The local count is set to the server's propNum rather than lowered by one, and the
		// summary for ChosenCityNo is then fetched again.
		GameSystem.Resources[(ResourceId)1006].SetCount(Convert.ToInt32(data["propNum"]));
		FetchCitySummary();
	}

	public void SetAtkCityArmysFinish(JsonObject data)
	{
		Debug.Log(string.Format("SetAtkCityArmysFinish --------------- data:{0}", data));
		// A failure shows the server's msg; on success nothing more happens here.
		if (System.Convert.ToInt32(data["code"]) != NetworkManager.CODE_OK)
		{
			UISystem.ShowDialog(data["msg"].ToString());
		}
	}
}

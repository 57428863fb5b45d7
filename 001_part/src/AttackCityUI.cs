using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class AttackCityUI : BaseUI
{
	public GameObject armysPage;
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

	public bool ShowPKLog
	{
		get { return mShowPKLog; }
		set { mShowPKLog = value; }
	}

	void Start()
	{
		UISystem.Instance.attackCityUI = this;
		preAttackCityDetailContent.Init();
		preAttackCityDetailContent.gameObject.SetActive(false);
		pageGameObject.SetActive(false);
	}

	public void ShowArmysPage()
	{
		armysPage.SetActive(true);
	}

	public void ShowPreAttackCityDetail(AttackCityArmyItem attackedItem)
	{
		preAttackCityDetailContent.ShowMyAttackCityArmy(armyItemList.FindAll(item => item.PeerUid == Player.UID), attackedItem);
	}

	public void ACArmyItemHeadIconOnClick(AttackCityArmyItem item)
	{
	}

	public void SetAtkCityArmysFinish(JsonObject data)
	{
		Debug.Log(string.Format("SetAtkCityArmysFinish --------------- data:{0}", data));
	}
}

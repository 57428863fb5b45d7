/*
 * At Start it builds one ExclusiveShopItem row for each TraderDatas entry, and it sends buy and
 * reset requests through NetworkManager. On an accepted answer it copies the server's diamond and
 * buy-count totals into Player, and a buy also takes in its reward.
 */
using System;
using UnityEngine;
using SimpleJson;
using SLGSanGuo.DataClass;

/// <summary>
/// The exclusive shop: a row (ExclusiveShopItem) for each trader goods of the table, bought with
/// diamonds a limited count a day; the count can be reset for Player.TraderResetCost diamonds.
/// </summary>
public class ExclusiveShopUI : BaseUI
{
	public UIGrid grid;

	void Start()
	{
		UISystem.Instance.exclusiveShopUI = this;
		GameObject itemPrefab = Resources.Load("Prefab/ExclusiveShopItem") as GameObject;
		// Rows are added under the grid in the order of the table's list.
		foreach (TraderData traderData in DataManager.GetTraderDatas().list)
		{
			NGUITools.AddChild(grid.gameObject, itemPrefab).GetComponent<ExclusiveShopItem>().Reset(traderData);
		}
		pageGameObject.SetActive(false);
	}

	public void BuyShopItem(int traderId)
	{
		NetworkManager.ExclusiveShopBuy(traderId, BuyShopItemFinish);
	}

	void BuyShopItemFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data["code"]);
		Debug.Log(string.Format("BuyShopItemFinish --------------- with code:{0} data:{1}", code, data));
		// A refused or failed answer is only logged, and Player is left unchanged.
		if (NetworkManager.CODE_OK == code)
		{
			Player.YuanBao = Convert.ToInt32(data["diamond"]);
			Player.TraderBuyCount = Convert.ToInt32(data["traderBuyCount"]);
			// The reward is applied, shown in the reward dialog, and played with the confirm
			// sound.
			ItemHelper.ReceiveItems(data["reward"] as JsonObject, true, true);
		}
	}

	public void ResetBuyCountOnClick()
	{
		NetworkManager.ExclusiveShopResetBuyCount(ResetBuyCountFinish);
	}

	void ResetBuyCountFinish(JsonObject data)
	{
		int code = Convert.ToInt32(data["code"]);
		Debug.Log(string.Format("ResetBuyCountFinish --------------- with code:{0} data:{1}", code, data));
		if (NetworkManager.CODE_OK == code)
		{
			Player.YuanBao = Convert.ToInt32(data["diamond"]);
			Player.TraderBuyCount = Convert.ToInt32(data["traderBuyCount"]);
		}
	}
}

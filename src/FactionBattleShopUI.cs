/*
 * Builds the faction-battle shop screen with two tabs: a goods grid filled from the server and a
 * rank grid of officer rows. Start caches both row prefabs and registers the page, and Init's
 * officer rows and network callback instantiate from those prefabs. Goods arrive asynchronously in
 * FactionBattleShopDataCallBack, one row per JSON entry. Each showing repositions the grids,
 * refreshes the medal count and moves the upgrade marker, and the first showing also selects the
 * goods tab.
 */
using UnityEngine;
using System.Collections;
using SimpleJson;
using System;

public class FactionBattleShopUI : BaseUI
{
	public UILabel leftMedalCountLebel;
	public UISprite leftMedalCountSprite;
	public UIScrollView gridScrollView;
	public UIScrollView rankScrollView;
	public UIGrid grid;
	public UIGrid rankGrid;
	public UIButtonStateEx commonItemButton;
	public UIButtonStateEx rankItemButton;

	private GameObject mFactionBattleShopGoodItemPrefab;
	private GameObject mFactionBattleShopOfficerItemPrefab;
	public ArrayList officerItemList = new ArrayList();
	/// <summary>
	/// Cleared after the first visible SetPageVisible, so the goods tab is forced on only once and
	/// later openings keep the last chosen tab.
	/// </summary>
	bool isFirstOpen = true;

	void Start ()
	{
		UISystem.Instance.factionBattleShopUI = this;

		if( mFactionBattleShopGoodItemPrefab ==  null)
		{
			mFactionBattleShopGoodItemPrefab = Resources.Load( "Prefab/FactionBattleShopGoodItem" ) as GameObject;
		}


		if( mFactionBattleShopOfficerItemPrefab ==  null)
		{
			mFactionBattleShopOfficerItemPrefab = Resources.Load( "Prefab/FactionBattleShopOfficerItem" ) as GameObject;
		}

		pageGameObject.SetActive(false);

		leftMedalCountSprite.spriteName = GameSystem.Resources[ResourceId.FactionBattleMedal].SpriteNameText;
	}

	public void Init ()
	{
		AddNewItem();
	}

	public void UpdatePos()
	{
		// Puts the goods list back at its start and flags the rank grid to lay itself out again on
		// its next update; called after every tab switch.
		gridScrollView.ResetPosition();
		gridScrollView.MoveRelative( new Vector3(0,0,0) );
		rankGrid.repositionNow = true;
	}

	void AddNewItem()
	{
		var count = DataManager.GetFactionBattleOfficeDatas().dict.Count;

		// Adds a row for each rank above the player's current one. With Player.Officer 1002 and
		// five ranks, only i = 2, 3 and 4 pass, building rows 1003 to 1005; with Officer 0 every
		// rank from 1001 gets a row.
		for( int i = 0; i < count; i++ )
		{
			if( Player.Officer <= 1000 + i )
			{
				GameObject gameObj = NGUITools.AddChild( rankGrid.gameObject,mFactionBattleShopOfficerItemPrefab );
				
				FactionBattleShopOfficerItem officerItem = gameObj.GetComponent<FactionBattleShopOfficerItem>();
				
				officerItem.Init( 1001 + i );

				if( false == officerItemList.Contains( officerItem ) )
				{
					officerItemList.Add( officerItem );
				}
			}
		}

		// Goods are requested after the officer rows exist, and the callback adds them to the
		// goods grid later.
		NetworkManager.GetFactionBattleShopGoodsData (FactionBattleShopDataCallBack);
	}
	
	public override void SetPageVisible (bool visible, int popStackCount=0, int changeVisibleCount = 0)
	{
		base.SetPageVisible (visible, popStackCount, changeVisibleCount);

		if (visible) {
			grid.Reposition ();
			rankGrid.Reposition ();
			if( isFirstOpen )
			{
				CommonItemButtonOnClick();
				isFirstOpen = false;
			}
			
			RefreshInfo ();
			ShowOfficerButton ();
		}
	}

	public void RefreshInfo()
	{
		leftMedalCountLebel.text = GameSystem.GetResourceCount( ResourceId.FactionBattleMedal ).ToString();
	}

	public void FactionBattleShopDataCallBack( JsonObject data)
	{
		int code = Convert.ToInt32 (data ["code"]);
		Debug.Log (string.Format ("FactionBattleShopDataFinish --------------- with code:{0} data:{1}", code, data));

		// A reply with a non-OK code leaves the goods grid unchanged.
		if (NetworkManager.CODE_OK == code) {
			var jsonArray = data["data"] as JsonArray;
			foreach(JsonObject item in jsonArray)
			{
				GameObject goodItem = NGUITools.AddChild( grid.gameObject, mFactionBattleShopGoodItemPrefab );

				FactionBattleShopItem fbShopItem = goodItem.GetComponent<FactionBattleShopItem>();

				var id = Convert.ToInt32(item["ID"]);
				var itemId = Convert.ToInt32(item["ItemID"]);
				var price = Convert.ToInt32(item["Price"]);
				var num = Convert.ToInt32(item["Num"]);
				ItemType type = (ItemType)Convert.ToInt32(item["Type"]);

				fbShopItem.Init( num, itemId, price, id, type );
			}
		}
	}

	public void ShowOfficerButton()
	{
		for( int i = 0; i < officerItemList.Count; i++ )
		{
			FactionBattleShopOfficerItem item = officerItemList[i] as FactionBattleShopOfficerItem;
			// With a rank, only the Officer + 1 row shows the upgrade marker. With rank 0, the
			// 1001 row is switched on and other rows are left as they are.
			if( 0 != Player.Officer )
			{
				if( item.itemID == Player.Officer + 1 )
				{
					item.upGrade.gameObject.SetActive( true );
				}
				else
				{
					item.upGrade.gameObject.SetActive( false );
				}
			}
			else
			{
				if( item.itemID == 1001 )
				{
					item.upGrade.gameObject.SetActive( true );
				}
			}
		}
	}

	public void CommonItemButtonOnClick()
	{
		commonItemButton.Press = true;
		rankItemButton.Press = false;
		grid.gameObject.SetActive( true );
		rankGrid.gameObject.SetActive( false );

		UpdatePos();
	}

	public void RankItemButtonOnClick()
	{
		commonItemButton.Press = false;
		rankItemButton.Press = true;
		grid.gameObject.SetActive( false );
		rankGrid.gameObject.SetActive( true );
		UpdatePos();
	}

	public void BlackButtonOnClick()
	{
		SetPageVisible(false);
	}
}

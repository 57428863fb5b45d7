/*
 * One entry in the faction battle medal shop. Init keeps the exchange ID and price, builds the
 * displayed item and icon from ID and type, and always hides the cut icon and info sprite. A click
 * checks the medal balance, refuses an already-owned hero, and confirms with any owned-amount
 * text. It then sends FactionBattleShopExchangeGoods with the stored itemId. On success the
 * callback takes the medal count from the reply, grants the rewards and refreshes the shop UI.
 */
using UnityEngine;
using SimpleJson;

public class FactionBattleShopItem : MonoBehaviour {
	
	public UILabel labelTitle;
	public GameObject cutIcon;
	public UISprite spriteMedal;
	public UISprite infoSprite;
    public UILabel labelCost;
	public Transform iconRoot;
    public BaseIconItem heroSoulIconItem;
	
	BaseAdaptedItemData mItemData;
	int itemID;
	int itemPrice;
	/// <summary>
	/// Two IDs are involved: itemId is what gets sent to the server on purchase, while ID with type
	/// builds the item that is displayed.
	/// </summary>
	public void Init(int num, int itemId, int price, int ID, ItemType type)
	{
		itemID = itemId;
		itemPrice = price;
		
		mItemData = ItemHelper.CreateAdaptedItemData(ID, type);
		ItemHelper.GetIconItem(mItemData, iconRoot, false);
		
		spriteMedal.spriteName = GameSystem.Resources[ResourceId.FactionBattleMedal].SpriteNameText;
		
		// A count of 1 or less shows the bare name; num 5 shows "Name x 5".
		if (num > 1)
		{
			labelTitle.text = string.Format("{0} x {1}",mItemData.Name, num);
		}
		else
		{
			labelTitle.text = mItemData.Name;
		}
		
		labelCost.text = price.ToString();
		cutIcon.gameObject.SetActive(false);
		infoSprite.gameObject.SetActive(false);
	}
	
	public void ShopItemBottonOnClick()
	{
		// Affordability is judged against the local Player.FactionBattleMedal before anything is
		// sent.
		if (Player.FactionBattleMedal >= itemPrice)
		{
    	    if (mItemData.ItemType == ItemType.Hero)
    	    {
    	        if (GameSystem.Heros[(HeroId)mItemData.ItemId].Gained)
    	        {
                    UISystem.ShowDialog(LocalizationTool.GetText("has_gain_this_hero"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal);
    	            return;
    	        }
    	    }
		
    	    string currentOwnText = mItemData.GetCurrentOwnText();
    	    if (string.IsNullOrEmpty(currentOwnText))
    	    {
                UISystem.ShowDialog(LocalizationTool.GetText("buy_confirm_content"), LocalizationTool.GetText("buy_confirm_title"),
                                    ConfirmStyle.Yes, XiaoChanStyle.normal,
                                    (result) =>
                                    {
                                        if (result)
                                        {
                        					NetworkManager.FactionBattleShopExchangeGoods(itemID, FactionShopExchangeGoodsCallBack);
                                        }
                                    });
    	    }
    	    else
    	    {
                UISystem.ShowDialog(LocalizationTool.GetText("buy_confirm_content") + "\n" + currentOwnText, LocalizationTool.GetText("buy_confirm_title"),
                ConfirmStyle.Yes, XiaoChanStyle.normal,
                (result) =>
                {
                    if (result)
                    {
    					NetworkManager.FactionBattleShopExchangeGoods(itemID, FactionShopExchangeGoodsCallBack);
                    }
                });
            }
		}
		else
		{
            // Too few medals: the dialog's button leads to the recharge screen, just as the
            // diamond shop does.
            UISystem.ShowDialog(LocalizationTool.GetText("factionBatlleMedal_not_enough"), null,
                                ConfirmStyle.Yes, XiaoChanStyle.naughty,
                                RechargeUI.JumpToRechargeUI, null,
                                LocalizationTool.GetText("jump_to"));
		}
	}
	
	public void FactionShopExchangeGoodsCallBack(JsonObject data)
	{
		int code = System.Convert.ToInt32(data["code"]);
		string msg  = System.Convert.ToString(data["msg"]);
		Debug.Log(string.Format("FactionShopExchangeGoodsCallBack  --------------- with code:{0} data:{1} msg{2}", code, data, msg));
		if (NetworkManager.CODE_OK == code)
		{
			// The medal count is overwritten with the server's "medalNum" rather than reduced
			// locally by the price.
			Player.FactionBattleMedal = System.Convert.ToInt32(data["medalNum"]);
            // Rewards come from the reply's "reward" object; the shop view is refreshed only after
            // they are applied.
            ItemHelper.ReceiveItems(data["reward"] as JsonObject, true, true);
            UISystem.Instance.factionBattleShopUI.RefreshInfo();
		}
	}
}

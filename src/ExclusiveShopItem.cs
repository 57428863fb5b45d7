/*
 * Displays one exclusive-shop offer built from a TraderData and turns a click into a purchase
 * request. Reset moves the diamond-count subscription to the new trader and fills the icon, title,
 * cost and info button. From then on, the cost label is recoloured whenever the diamond count
 * changes. ItemOnClick checks in order the shop-wide buy count, the player's YuanBao against the
 * price, and whether a hero is already owned. Only then does it show a confirm dialog that passes
 * the trader ID to exclusiveShopUI.BuyShopItem.
 */
using UnityEngine;
using SLGSanGuo.DataClass;

public class ExclusiveShopItem : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel costLabel;
    public UISprite infoSprite;
    public Transform iconRoot;
    public GameObject discount;

    private BaseAdaptedItemData mItemData;
    private int mCost;
    private int mItemCount;

    private TraderData mTraderData;
    public TraderData TraderData
    {
        get { return mTraderData; }
    }

    public void Reset(TraderData traderData)
    {
        // Detach from the old trader first so repeated Reset calls never leave
        // UpdateCostLabelColor subscribed more than once.
        if (mTraderData != null)
        {
            GameSystem.Resources[ResourceId.Diamond].Event_CountChanged -= UpdateCostLabelColor;
        }

        mTraderData = traderData;

        if (mTraderData != null)
        {
            GameSystem.Resources[ResourceId.Diamond].Event_CountChanged += UpdateCostLabelColor;
        }
        else
        {
            // Passing null only unsubscribes; the icon, labels and cached item data keep whatever
            // the previous trader set.
            return;
        }
        mItemData = ItemHelper.CreateAdaptedItemData(traderData.Goods, (ItemType)traderData.Type);
        mCost = traderData.price;
        mItemCount = traderData.num;
        ItemHelper.GetIconItem(mItemData, this.iconRoot, false);
        costLabel.text = mCost.ToString();
        // Name and count are joined with a bare "x", e.g. name "Sword" and num 3 give "Swordx3".
        titleLabel.text = mItemData.Name + "x" + mItemCount.ToString();
        // The info button is shown only for these four item types; InfoOnClick opens the item's
        // info dialog through it.
        if (this.mItemData.ItemType == ItemType.Hero || this.mItemData.ItemType == ItemType.Prop || this.mItemData.ItemType == ItemType.Soldier || this.mItemData.ItemType == ItemType.HeroSoul)
        {
            this.infoSprite.gameObject.SetActive(true);
        }
        else
        {
            this.infoSprite.gameObject.SetActive(false);
        }
        // Colour the label now, because the subscribed event fires only on later changes to the
        // diamond count.
        UpdateCostLabelColor();
    }

    public void ItemOnClick()
    {
        // Once Player.TraderBuyCount reaches TRADER_BUY_MAX, no purchase is offered; the dialog
        // instead offers a reset costing Player.TraderResetCost.
        if (Constant.TRADER_BUY_MAX > Player.TraderBuyCount)
        {
            if (Player.YuanBao >= mTraderData.price)
            {
                // A hero the player already has is refused before any confirm dialog appears.
                if (mItemData.ItemType == ItemType.Hero)
                {
                    if (GameSystem.Heros[(HeroId)mItemData.ItemId].Gained)
                    {
                        UISystem.ShowDialog(LocalizationTool.GetText("has_gain_this_hero"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal);
                        return;
                    }
                }

                // When the item reports an owned amount, that text is shown on a second line of
                // the confirm message.
                string currentOwnText = mItemData.GetCurrentOwnText();
                if (string.IsNullOrEmpty(currentOwnText))
                {
                    UISystem.ShowDialog(LocalizationTool.GetText("buy_confirm_content"), LocalizationTool.GetText("buy_confirm_title"),
                                        ConfirmStyle.Yes, XiaoChanStyle.normal,
                                        (result) =>
                                        {
                                            if (result)
                                            {
                                                // mTraderData is read when the player confirms, not
                                                // when the dialog opened, so the ID sent is that of
                                                // the trader assigned at that moment.
                                                UISystem.Instance.exclusiveShopUI.BuyShopItem(mTraderData.ID);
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
                            UISystem.Instance.exclusiveShopUI.BuyShopItem(mTraderData.ID);
                        }
                    });
                }
            }
            else
            {
                // Not enough YuanBao: the dialog's button leads to the recharge screen via
                // RechargeUI.JumpToRechargeUI.
                UISystem.ShowDialog(LocalizationTool.GetText("diamond_not_enough"), null,
                                    ConfirmStyle.Yes, XiaoChanStyle.naughty,
                                    RechargeUI.JumpToRechargeUI, null,
                                    LocalizationTool.GetText("jump_to"));
            }
        }
        else
        {
            UISystem.ShowDialog(string.Format(LocalizationTool.GetText("not_enough_buy_count"), Player.TraderResetCost), null,
                ConfirmStyle.YesNo, XiaoChanStyle.naughty,
                (result) =>
                {
                    if (result)
                    {
                        UISystem.Instance.exclusiveShopUI.ResetBuyCountOnClick();
                    }
                });
        }
    }

    public void InfoOnClick()
    {
        mItemData.ShowInfoDialog();
    }

    /// <summary>
    /// Matches the resource event's signature; which resource changed is ignored and the label is
    /// simply recomputed.
    /// </summary>
    private void UpdateCostLabelColor(Resource whichResource)
    {
        UpdateCostLabelColor();
    }

    private void UpdateCostLabelColor()
    {
        if (mTraderData != null)
        {
            // Colour compares the GameSystem diamond count with the price: yellow (255, 237, 0)
            // when affordable, red otherwise.
            if (GameSystem.GetResourceCount(ResourceId.Diamond) >= mTraderData.price)
            {
                costLabel.color = Constant.ColorByteToFloat(255, 237, 0, 255);
            }
            else
            {
                costLabel.color = Color.red;
            }
        }
    }

    /// <summary>
    /// The discount badge is only switched on here; Reset never hides it again.
    /// </summary>
    public void ShowDiscount()
    {
        discount.SetActive(true);
    }
}

using UnityEngine;

public class ExclusiveShopUI : BaseUI
{
	void Start()
	{
		UISystem.Instance.exclusiveShopUI = this;
		pageGameObject.SetActive(false);
	}

	public void BuyShopItem(int traderId)
	{
	}

	public void ResetBuyCountOnCLick()
	{
	}
}

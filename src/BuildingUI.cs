/*
 * Keeps one chosen quick building item; when another item is chosen, it clears the previous item's
 * IsChoosed flag.
 */
using UnityEngine;

public class BuildingUI : BaseUI
{
	private QuickBuildingItem mChoosedItem;

	void Start()
	{
		UISystem.Instance.buildingUI = this;
		pageGameObject.SetActive(false);
	}

	public void QuickBuildingItemOnClick(QuickBuildingItem item)
	{
		if (mChoosedItem != null && mChoosedItem != item)
		{
			mChoosedItem.IsChoosed = false;
		}
		mChoosedItem = item;
	}
}

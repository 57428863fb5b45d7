using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

/// <summary>
/// Items of rewards and shops: their data, their icons, and taking them into the player's state.
/// </summary>
public class ItemHelper
{
	public static BaseAdaptedItemData CreateAdaptedItemData(int itemId, ItemType itemType)
	{
		return new BaseAdaptedItemData(itemId, itemType);
	}

	/// <summary>
	/// Shows the item on the item icon under root, adding one (Prefab/BaseIconItem) if there is none.
	/// </summary>
	public static BaseIconItem GetIconItem(BaseAdaptedItemData itemData, Transform root, bool showCount = false)
	{
		BaseIconItem[] icons = root.GetComponentsInChildren<BaseIconItem>(true);
		BaseIconItem iconItem = icons.Length > 0 ? icons[0]
			: NGUITools.AddChild(root.gameObject, Resources.Load("Prefab/BaseIconItem") as GameObject).GetComponent<BaseIconItem>();
		iconItem.SetItemData(itemData, showCount);
		return iconItem;
	}

	/// <summary>
	/// Takes a reward the server gave ({"type":[..],"id":[..],"num":[..]}, ItemType numbers) into the
	/// player's state and returns its items; shows them in the reward dialog when asked, and plays
	/// the confirm sound when asked.
	/// </summary>
	public static List<BaseAdaptedItemData> ReceiveItems(JsonObject reward, bool showDialog, bool playSound)
	{
		List<BaseAdaptedItemData> items = new List<BaseAdaptedItemData>();
		JsonArray types = reward["type"] as JsonArray;
		JsonArray ids = reward["id"] as JsonArray;
		JsonArray nums = reward["num"] as JsonArray;
		for (int i = 0; i < types.Count; i++)
		{
			BaseAdaptedItemData item = CreateAdaptedItemData(Convert.ToInt32(ids[i]), (ItemType)Convert.ToInt32(types[i]));
			item.Count = Convert.ToInt32(nums[i]);
			if (item.ItemType == ItemType.Hero)
			{
				GameSystem.Heros[(HeroId)item.ItemId].Gained = true;
			}
			else if (item.ItemType == ItemType.AP)
			{
				Player.AP += item.Count;
			}
			else
			{
				item.Resource.SetCount(item.Resource.ResourceCount + item.Count);
			}
			items.Add(item);
		}
		if (playSound)
		{
			SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_soldier_confirm);
		}
		if (showDialog)
		{
			UISystem.ShowRewardDialog(LocalizationTool.GetText("receive"), LocalizationTool.GetText("confirm"), items, false, string.Empty, null, null);
		}
		return items;
	}
}

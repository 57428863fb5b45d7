/// <summary>
/// An item of a reward or a shop seen one way whatever its kind: its name, icon, quality and how
/// many the player holds. Everything but a hero is counted by a resource of GameSystem.Resources.
/// </summary>
public class BaseAdaptedItemData
{
	public ItemType ItemType;
	public int ItemId;
	/// <summary>How many this item gives.</summary>
	public int Count;

	public BaseAdaptedItemData(int itemId, ItemType itemType)
	{
		ItemId = itemId;
		ItemType = itemType;
	}

	/// <summary>
	/// The resource counting this item; null for a hero.
	/// </summary>
	public Resource Resource
	{
		get
		{
			switch (ItemType)
			{
			case ItemType.Hero:
				return null;
			case ItemType.Soldier:
				return GameSystem.Resources[(ResourceId)(ItemId + 70000)];
			case ItemType.HeroSoul:
				return GameSystem.Resources[(ResourceId)(ItemId + ResourceAgentForHeroSoul.ID_OFFSET)];
			case ItemType.YuanBao:
				return GameSystem.Resources[ResourceId.Diamond];
			case ItemType.AP:
				return GameSystem.Resources[ResourceId.ActionPoint];
			default:
				return GameSystem.Resources[(ResourceId)ItemId];
			}
		}
	}

	public string Name
	{
		get { return ItemType == ItemType.Hero ? GameSystem.Heros[(HeroId)ItemId].NameText : Resource.NameText; }
	}

	public string Description
	{
		get { return ItemType == ItemType.Hero ? TextManager.GetText("hero_desc_" + ItemId) : Resource.DescriptionText; }
	}

	public string SpriteName
	{
		get { return ItemType == ItemType.Hero ? GameSystem.Heros[(HeroId)ItemId].HeroData.Image : Resource.SpriteNameText; }
	}

	public int Quality
	{
		get { return ItemType == ItemType.Hero ? GameSystem.Heros[(HeroId)ItemId].HeroData.Quality : Resource.ResourceData.Quality; }
	}

	/// <summary>
	/// "Owned: N" for a counted item, empty for a hero.
	/// </summary>
	public string GetCurrentOwnText()
	{
		if (ItemType == ItemType.Hero)
		{
			return string.Empty;
		}
		int owned = ItemType == ItemType.AP ? Player.AP : Resource.ResourceCount;
		return string.Format(TextManager.GetText("current_own_"), owned);
	}

	public void ShowInfoDialog()
	{
		UISystem.ShowDialog(Description, Name, ConfirmStyle.Yes, XiaoChanStyle.normal);
	}
}

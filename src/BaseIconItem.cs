using UnityEngine;

/// <summary>
/// An item's icon, with its count when asked.
/// </summary>
public class BaseIconItem : MonoBehaviour
{
	public UISprite iconSprite;
	public UILabel countLabel;

	public void SetItemData(BaseAdaptedItemData itemData, bool showCount)
	{
		iconSprite.spriteName = itemData.SpriteName;
		countLabel.text = itemData.Count.ToString();
		countLabel.gameObject.SetActive(showCount);
	}
}

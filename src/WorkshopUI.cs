/*
 * Lists the player's held props and hero souls as items in a grid, pooling item objects under a
 * recycle transform. A refresh runs when the page is shown, or on a later frame after
 * MarkAsPropItemsChanged while the page is visible; each refresh first recycles every grid item,
 * then fills items back from the pool before loading new ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkshopUI : BaseUI
{
	public ResolveHeroSoulDialog resolveHeroSoulDialog;
	public Transform recycle;
	public UIGrid propGrid;

	private List<PropResourceItem> mRecycledPropItemList = new List<PropResourceItem>();
	private bool mPropItemsChanged;

	void Start()
	{
		UISystem.Instance.workshopUI = this;
		resolveHeroSoulDialog.gameObject.SetActive(false);
		pageGameObject.SetActive(false);
	}

	public void RecyclePropResourceItem(PropResourceItem item)
	{
		item.transform.parent = recycle;
		mRecycledPropItemList.Add(item);
	}

	public void MarkAsPropItemsChanged()
	{
		mPropItemsChanged = true;
	}

	public override void SetPageVisible(bool visible, int popStackCount = 0, int changeVisibleCount = 0)
	{
		base.SetPageVisible(visible, popStackCount, changeVisibleCount);
		if (visible)
		{
			RefreshPropItems();
		}
	}

	void Update()
	{
		if (mPropItemsChanged && IsVisible)
		{
			RefreshPropItems();
		}
	}

	/// <summary>
	/// One PropResourceItem (named prop_ and the resource id) per prop and hero soul held, reusing
	/// the recycled ones.
	/// </summary>
	void RefreshPropItems()
	{
		// Cleared first, so Update doesn't refresh again next frame unless marked anew.
		mPropItemsChanged = false;
		foreach (PropResourceItem item in propGrid.GetComponentsInChildren<PropResourceItem>(true))
		{
			item.Resource = null;
			RecyclePropResourceItem(item);
		}
		foreach (Resource resource in GameSystem.Resources.Values)
		{
			int type = resource.ResourceData == null ? 0 : resource.ResourceData.ResourceType;
			// Only held resources count: a zero count gets no item.
			if ((type == (int)ResourceType.Prop || type == (int)ResourceType.HeroSoul) && resource.ResourceCount > 0)
			{
				PropResourceItem item;
				if (mRecycledPropItemList.Count > 0)
				{
					// Takes from the pool's front; new prefab copies only once the pool is empty.
					item = mRecycledPropItemList[0];
					mRecycledPropItemList.RemoveAt(0);
					item.transform.parent = propGrid.transform;
				}
				else
				{
					item = NGUITools.AddChild(propGrid.gameObject, Resources.Load("Prefab/PropResourceItem") as GameObject).GetComponent<PropResourceItem>();
				}
				item.name = "prop_" + (int)resource.Id;
				item.Resource = resource;
			}
		}
		propGrid.Reposition();
	}
}

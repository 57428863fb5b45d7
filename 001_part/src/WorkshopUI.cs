using System.Collections.Generic;
using UnityEngine;

public class WorkshopUI : BaseUI
{
	public ResolveHeroSoulDialog resolveHeroSoulDialog;
	public Transform recycle;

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
}

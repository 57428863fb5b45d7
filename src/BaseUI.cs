using System;
using UnityEngine;

/// <summary>
/// A UI page: showing it puts it on UISystem's page stack (Event_EnterQueue), hiding it or
/// popping it takes it off (Event_QuitQueue).
/// </summary>
public class BaseUI : MonoBehaviour
{
	public GameObject pageGameObject;

	public Action<BaseUI> Event_EnterQueue;
	public Action<BaseUI> Event_QuitQueue;

	public bool IsVisible
	{
		get { return pageGameObject.activeSelf; }
	}

	public virtual void SetPageVisible(bool visible, int popStackCount = 0, int changeVisibleCount = 0)
	{
		pageGameObject.SetActive(visible);
		if (visible)
		{
			UISystem.Instance.EnterQueue(this);
		}
		else
		{
			UISystem.Instance.QuitQueue(this);
		}
	}
}

/*
 * Registers itself as UISystem.mainUI at Start and hides its page; GameManager shows the page
 * later.
 */
using UnityEngine;

public class MainUI : BaseUI
{
	public GameObject sceneObject;

	void Start()
	{
		UISystem.Instance.mainUI = this;
		pageGameObject.SetActive(false);
	}
}

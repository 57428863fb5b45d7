/*
 * Registers with the UI system on start, then hides its page.
 */
using UnityEngine;

public class WorldMapUI : BaseUI
{
	void Start()
	{
		UISystem.Instance.worldMapUI = this;
		pageGameObject.SetActive(false);
	}
}

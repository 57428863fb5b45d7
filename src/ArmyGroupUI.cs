/*
 * Registers itself as UISystem's army group page at Start, then starts hidden.
 */
using UnityEngine;

public class ArmyGroupUI : BaseUI
{
	void Start()
	{
		UISystem.Instance.armyGroupUI = this;
		pageGameObject.SetActive(false);
	}
}

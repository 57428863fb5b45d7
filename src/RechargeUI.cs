/*
 * Opens the recharge page through the static instance that Start sets; passing false leaves the
 * page as it is.
 */
using UnityEngine;

public class RechargeUI : BaseUI
{
	public static RechargeUI instance;

	void Start()
	{
		RechargeUI.instance = this;
		pageGameObject.SetActive(false);
	}

	public static void JumpToRechargeUI(bool jump)
	{
		if (jump)
		{
			instance.SetPageVisible(true);
		}
	}
}

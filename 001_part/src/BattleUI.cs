using UnityEngine;

public class BattleUI : BaseUI
{
	void Start()
	{
		UISystem.Instance.battleUI = this;
		pageGameObject.SetActive(false);
	}
}

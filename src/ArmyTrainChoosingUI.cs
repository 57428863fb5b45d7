/*
 * Registers with UISystem at Start and starts hidden; given a soldier, it stores it and closes
 * itself.
 */
using UnityEngine;

public class ArmyTrainChoosingUI : BaseUI
{
	private Soldier mChoosedSoldier;

	void Start()
	{
		UISystem.Instance.armyTrainChoosingUI = this;
		pageGameObject.SetActive(false);
	}

	public void SetSoldierToArmyTrainingUI(Soldier soldier)
	{
		mChoosedSoldier = soldier;
		SetPageVisible(false);
	}
}

using UnityEngine;

/// <summary>
/// One row of a troop's detail: a soldier type with its number, or a hero; a soldier's heroes
/// sit in its sub table.
/// </summary>
public class ArmySimpleInfoItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UITable subItemTable;

	private object mDataObject;

	public object DataObject
	{
		get { return mDataObject; }
		set
		{
			mDataObject = value;
			if (mDataObject is Soldier)
			{
				Soldier soldier = (Soldier)mDataObject;
				nameLabel.text = string.Format("{0} x{1}", soldier.NameText, soldier.AttackCityPreparedSoldierStorage.PopulationCount);
			}
			else if (mDataObject is Hero)
			{
				nameLabel.text = ((Hero)mDataObject).NameText;
			}
		}
	}

	public void RepositionChild()
	{
		subItemTable.Reposition();
	}
}

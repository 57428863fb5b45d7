/*
 * Shows a soldier's sprite when Soldier is set; SoldierId reads the stored soldier, so Soldier
 * must be set first.
 */
using UnityEngine;

public class BattleArmyItem : MonoBehaviour
{
	public UISprite soldierSprite;

	private Soldier mSoldier;

	public Soldier Soldier
	{
		get { return mSoldier; }
		set
		{
			mSoldier = value;
			soldierSprite.spriteName = mSoldier.SpriteNameText;
		}
	}

	public SoldierId SoldierId
	{
		get { return mSoldier.Id; }
	}
}

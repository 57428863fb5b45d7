/*
 * Shows one soldier as a selectable list entry. Assigning a soldier fills the sprite, name, level
 * and stat labels, then keeps them current through the soldier's events. Enabling the item replays
 * a scale tween, and a click passes the soldier to the army training UI.
 */
using UnityEngine;

public class ArmyTrainChoosingItem : MonoBehaviour
{
	public UISprite imageSprite;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel attackLabel;
	public UILabel defenceLabel;
	public UILabel hpLabel;
	public UILabel stateLabel;
	public TweenScale scaleTween;

	private Soldier soldier;

	public Soldier Soldier {
		get { return this.soldier; }

		// Detaches from the previous soldier before attaching to the new one, so a reused item
		// never reacts to a soldier it no longer shows. A null value only detaches and leaves the
		// labels as they were.
		set
		{
			// checks if unsubscribe
			if( soldier != null )
			{
				this.soldier.Event_Level_Changed -= UpdateLevelLabel;
				this.soldier.Event_Level_Changed -= UpdateProperty;
				this.soldier.Event_Training_Started -= UpdateState;
				this.soldier.Event_Training_Finished -= UpdateState;
				// Any change to ELevel redraws everything, while a plain level change only touches
				// the level and stat labels.
				this.soldier.Event_ELevel_Changed -= UpdateAll;
			}

			this.soldier = value;

			// checks if subscribe
			if( soldier != null )
			{
				this.soldier.Event_Level_Changed += UpdateLevelLabel;
				this.soldier.Event_Level_Changed += UpdateProperty;
				this.soldier.Event_Training_Started += UpdateState;
				this.soldier.Event_Training_Finished += UpdateState;
				this.soldier.Event_ELevel_Changed += UpdateAll;

				// Refreshes immediately because the events only fire on later changes.
				UpdateAll();
			}
		}
	}

	void OnEnable()
	{
		ResetAnimation();
	}

	public void UpdateAll()
	{
		UpdateSoldierImage();
		UpdateNameLabel();
		UpdateLevelLabel();
		UpdateProperty();
		UpdateState();
	}

	public void UpdateSoldierImage()
	{
		this.imageSprite.spriteName = this.soldier.SpriteNameText;
		this.imageSprite.MakePixelPerfect();
	}

	public void UpdateNameLabel()
	{
		this.nameLabel.text = this.soldier.NameText;
	}

	public void UpdateLevelLabel()
	{
		// The localized level_ text is a format string whose first placeholder receives the
		// display level.
		this.levelLabel.text = string.Format( LocalizationTool.GetText("level_"), this.soldier.DisplayLevel.ToString() );
	}

	public void UpdateProperty()
	{
		this.attackLabel.text = soldier.FinalAttack.ToString();
		this.defenceLabel.text = soldier.FinalDefence.ToString();
		this.hpLabel.text = soldier.FinalHP.ToString();
	}

	public void UpdateState()
	{
	}

	public void ResetAnimation()
	{
		// Rewinding before enabling makes every enable start the pop-in from its first frame.
		this.scaleTween.ResetToBeginning();
		this.scaleTween.enabled = true;
	}


	public void ItemOnClick()
	{
		UISystem.Instance.armyTrainChoosingUI.SetSoldierToArmyTrainingUI( this.Soldier );
	}

}

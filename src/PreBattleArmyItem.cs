/*
 * Shows one soldier type's icon and count on the pre-battle screen, and can disable the entry with
 * a mask and a message.
 */
using UnityEngine;

public class PreBattleArmyItem : MonoBehaviour
{
    public UISprite armyIcon;
    public UILabel numLabel;
    public UISprite armyMask;

    private SoldierId soldierId;
    public SoldierId SoldierId
    {
        get { return soldierId; }
        set
        {
            // The sprite is set only when the id changes and is above 0; setting 0 keeps the
            // previous icon.
            if (soldierId != value)
            {
                soldierId = value;
                if(soldierId > (SoldierId)0)
                {
                    armyIcon.spriteName = GameSystem.Soldiers[soldierId].SpriteNameText;
                }
            }
        }
    }

    public string NumberText
    {
        get { return numLabel.text; }
        set
        {
            numLabel.text = value;
        }
    }

    /// <summary>
    /// Disabling shows the mask, stops clicks and writes the localized message. Enabling clears the
    /// label, so set NumberText after this.
    /// </summary>
    public bool EnableArmy
    {
        set
        {
            armyMask.gameObject.SetActive(!value);
            GetComponent<BoxCollider2D>().enabled = value;
            if(!value)
            {
                numLabel.text = LocalizationTool.GetText("no_soldier_no_hero");
            }
            else
            {
                numLabel.text = string.Empty;
            }
        }
    }
    
}

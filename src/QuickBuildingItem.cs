/*
 * A selectable entry in the quick building list that shows the building's name and enlarges itself
 * when chosen.
 */
using UnityEngine;

public class QuickBuildingItem : MonoBehaviour
{
    public UILabel nameLabel;

    private Building building;
    public Building Building
    {
        get { return building; }
        set
        {
            building = value;
            nameLabel.text = building.NameText;
        }
    }

    private bool isChoosed = false;
    public bool IsChoosed
    {
        get { return isChoosed; }
        set
        {
            isChoosed = value;
            // A chosen item grows to 1.25 and its label to 1.2 within it, so the text appears at
            // 1.5 times its size; an unchosen item resets both to 1.
            transform.localScale = (isChoosed == true) ? new Vector3(1.25f, 1.25f, 1.0f) : Vector3.one;
            nameLabel.transform.localScale = (isChoosed == true) ? new Vector3(1.2f, 1.2f, 1.0f) : Vector3.one;
        }
    }

    public void QuickBuildingItemOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        // The item marks itself chosen before notifying the building UI.
        IsChoosed = true;
        UISystem.Instance.buildingUI.QuickBuildingItemOnClick(this);
    }
}

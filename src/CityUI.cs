/*
 * The city page registers with UISystem at Start and starts hidden, with its world chat red dot
 * off; it opens world chat and toggles the dot.
 */
using UnityEngine;

public class CityUI : BaseUI
{
	public GameObject worldChatRedDot;

	void Start()
	{
		UISystem.Instance.cityUI = this;
		pageGameObject.SetActive(false);
		worldChatRedDot.SetActive(false);
	}

	public void ButtonWorldChatOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		UISystem.Instance.worldChatUI.SetPageVisible(true, 0, 0);
	}

	public void ShowWorldChatRedDot(bool show)
	{
		worldChatRedDot.SetActive(show);
	}
}

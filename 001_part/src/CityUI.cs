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

	public void ShowWorldChatRedDot(bool show)
	{
		worldChatRedDot.SetActive(show);
	}
}

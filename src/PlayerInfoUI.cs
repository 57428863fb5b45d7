using UnityEngine;

/// <summary>
/// The player info page: its content follows the player's state from the start.
/// </summary>
public class PlayerInfoUI : BaseUI
{
	public PlayerInfoContent playerInfoContent;

	void Start()
	{
		UISystem.Instance.playerInfoUI = this;
		pageGameObject.SetActive(false);
		playerInfoContent.Init();
	}
}

using System;
using SimpleJson;
using UnityEngine;

public class FamilyUI : BaseUI
{
	[HideInInspector]
	public UIAtlas familyAtlas;

	void Start()
	{
		UISystem.Instance.familyUI = this;
		pageGameObject.SetActive(false);
	}

	/// <summary>
	/// Joins the family team with the hero (or none); the callback gets the answer and whether the
	/// request could be sent: not without a family, and with no hero there is nothing to send.
	/// </summary>
	public void JoinTeam(Hero hero, Action<JsonObject, bool> callback)
	{
		if (Player.Family == null)
			callback(null, false);
		else if (hero == null)
			callback(null, true);
		else
			NetworkManager.FamilyJoinTeam(Convert.ToInt32(hero.Id), data => callback(data, true));
	}
}

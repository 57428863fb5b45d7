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
	/// request could be sent.
	/// </summary>
	public void JoinTeam(Hero hero, Action<JsonObject, bool> callback)
	{
		callback(null, false);
	}
}

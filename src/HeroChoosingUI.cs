/*
 * Handles the answers to the two hero dispatch requests. A refusal is shown as a dialog, and an
 * accepted soldier dispatch puts the listed heroes into that soldier's invade storage.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class HeroChoosingUI : BaseUI
{
	void Start()
	{
		UISystem.Instance.heroChoosingUI = this;
		pageGameObject.SetActive(false);
	}

	/// <summary>
	/// A building dispatch changes no local state here; it only surfaces a refusal.
	/// </summary>
	public void DispatchHeroToBuildingCallback(JsonObject data)
	{
		Debug.Log(string.Format("DispatchHeroToBuildingCallback --------------- data:{0}", data));
		ShowRefusal(data);
	}

	public void DispatchHeroToSoldierCallback(JsonObject data)
	{
		Debug.Log(string.Format("DispatchHeroToSoldierCallback --------------- data:{0}", data));
		ShowRefusal(data);
		if (System.Convert.ToInt32(data["code"]) == NetworkManager.CODE_OK)
		{
			// The soldier's invade storage takes the heroes the server now holds there.
			List<Hero> heros = new List<Hero>();
			// The answer's heros are ids, and each is looked up in GameSystem.Heros, so the
			// storage gets the game's shared Hero objects.
			foreach (object id in (JsonArray)data["heros"])
			{
				heros.Add(GameSystem.Heros[(HeroId)System.Convert.ToInt32(id)]);
			}
			GameSystem.Soldiers[(SoldierId)System.Convert.ToInt32(data["sid"])].InvadeSoldierStorage.SetHerosToList(heros);
		}
	}

	/// <summary>
	/// Shows the server's reason when it refused a dispatch.
	/// </summary>
	static void ShowRefusal(JsonObject data)
	{
		if (System.Convert.ToInt32(data["code"]) != NetworkManager.CODE_OK)
		{
			UISystem.ShowDialog(data["msg"].ToString());
		}
	}
}

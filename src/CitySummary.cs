using System;
using SimpleJson;
using UnityEngine;

/// <summary>
/// The summary of a city in the attack on cities.
/// </summary>
public class CitySummary
{
	/// <summary>
	/// Answer of NetworkManager.GetCitySummery: the attack-city page shows it.
	/// </summary>
	public static void GetCitySummeryFinish(JsonObject data)
	{
		Debug.Log(string.Format("GetCitySummeryFinish --------------- data:{0}", data));
		if (NetworkManager.CODE_OK == Convert.ToInt32(data["code"]))
		{
			UISystem.Instance.attackCityUI.ShowCitySummary(data);
		}
	}
}

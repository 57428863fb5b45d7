using SimpleJson;
using UnityEngine;

/// <summary>
/// The summary of a city in the attack on cities.
/// </summary>
public class CitySummary
{
	/// <summary>
	/// Answer of NetworkManager.GetCitySummery. Showing it is the attack-city page's part, which
	/// comes with that job.
	/// </summary>
	public static void GetCitySummeryFinish(JsonObject data)
	{
		Debug.Log(string.Format("GetCitySummeryFinish --------------- data:{0}", data));
	}
}

using System;
using System.Collections.Generic;
using SimpleJson;

/// <summary>
/// The player's family: its members and the cities it holds.
/// </summary>
public class Family
{
	public List<FamilyMember> Members = new List<FamilyMember>();
	public List<int> OwnCityList = new List<int>();

	/// <summary>
	/// The login answer's family: {"members":[FamilyMember...], "cities":[cityNo...]}.
	/// </summary>
	public static Family Parse(JsonObject data)
	{
		Family family = new Family();
		foreach (JsonObject member in (JsonArray)data["members"])
		{
			family.Members.Add(FamilyMember.Parse(member));
		}
		foreach (object cityNo in (JsonArray)data["cities"])
		{
			family.OwnCityList.Add(Convert.ToInt32(cityNo));
		}
		return family;
	}
}

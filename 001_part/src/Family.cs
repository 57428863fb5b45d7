using System.Collections.Generic;

/// <summary>
/// The player's family: its members and the cities it holds.
/// </summary>
public class Family
{
	public List<FamilyMember> Members = new List<FamilyMember>();
	public List<int> OwnCityList = new List<int>();
}

using System.Collections.Generic;

/// <summary>
/// One soldier type of the troop prepared for an attack on a city: soldier id, count, place in the
/// line and its heroes.
/// </summary>
public class SetPreTroopData
{
	public int sid;
	public int num;
	public int pos;
	public List<Hero> heros = new List<Hero>();
}

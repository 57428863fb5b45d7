/// <summary>
/// The four leader figures an attack city army can show.
/// </summary>
public enum ACArmyLeader
{
	Leader1 = 0,
	Leader2 = 1,
	Leader3 = 2,
	Leader4 = 3,
}

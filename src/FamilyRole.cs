/// <summary>
/// A member's role in the family, as the server numbers it.
/// </summary>
public enum FamilyRole
{
	Leader = 1,
	ViceLeader = 2,
	Member = 3,
}

/// <summary>
/// How another player stands to the player: the player himself, one of his family, or an enemy.
/// </summary>
public enum RelationshipType
{
	self,
	family,
	enemy,
}

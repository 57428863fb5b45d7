/// <summary>
/// Chat kinds; ChatAgentItem turns world, family and privateChat into their my forms for the
/// player's own lines.
/// </summary>
public enum ChatType
{
	world,
	family,
	privateChat,
	myWorld,
	myFamily,
	myPrivateChat,
	chatTime,
}

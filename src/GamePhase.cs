/// <summary>
/// How far the game has started: logging in, loading the scenes, in the game.
/// </summary>
public enum GamePhase
{
	Login,
	InitGameScene,
	InGame,
}

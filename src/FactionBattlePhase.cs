/// <summary>
/// Phases of the faction battle as the server numbers them (text keys fb_phase_N).
/// </summary>
public enum FactionBattlePhase
{
	Join = 1,
	Operate = 2,
	Fight = 3,
	Rest = 4,
	Reward = 5,
}

/// <summary>
/// The battle field state of the faction battle map: night in the Rest phase, armies shown in the
/// Fight phase.
/// </summary>
public static class FactionBattleBattleFieldPage
{
	public static bool IsNight;
	public static bool ArmysShown;

	public static void Init()
	{
		IsNight = false;
		ArmysShown = false;
	}

	public static void SetNight(bool night)
	{
		IsNight = night;
	}

	public static void ShowArmys(bool show)
	{
		ArmysShown = show;
	}
}

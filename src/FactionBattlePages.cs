/// <summary>
/// Three page values, chapterPage, joinPage and fightPage, numbered 0 to 2.
/// </summary>
public enum FactionBattlePages
{
	chapterPage,
	joinPage,
	fightPage,
}

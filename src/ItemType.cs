/// <summary>
/// Kinds of items in rewards and shops, as the tables and the server number them (the reward
/// types of FamilySigningData first).
/// </summary>
public enum ItemType
{
	Resource = 1,
	Hero = 2,
	Soldier = 3,
	YuanBao = 4,
	AP = 5,
	Prop = 6,
	HeroSoul = 7,
}

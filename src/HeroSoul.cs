/// <summary>
/// The soul pieces the player holds of one hero.
/// </summary>
public class HeroSoul
{
	public Hero Hero;
	public int Count;

	public HeroSoul(Hero hero)
	{
		Hero = hero;
	}
}

/// <summary>
/// Something heroes are placed in, such as a soldier storage; a hero knows the one it is in.
/// </summary>
public interface IHeroStorage
{
	void RemoveHero(Hero whichHero);
}

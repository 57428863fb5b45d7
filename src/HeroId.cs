/// <summary>
/// Ids of HeroDatas rows.
/// </summary>
public enum HeroId
{
}

/// <summary>
/// Two storage kinds, invadeSoldier and attackCityPreparedSoldier, numbered 0 and 1 by default.
/// </summary>
public enum HeroStorageType
{
	invadeSoldier,
	attackCityPreparedSoldier,
}

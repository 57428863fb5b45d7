/// <summary>
/// An object whose sprites take a dynamically loaded atlas.
/// </summary>
public interface IDynamicSpritesProvider
{
	UISprite[] DynamicSprites { get; set; }
}

using UnityEngine;

/// <summary>
/// A sprite tinted from its top colour to its bottom colour.
/// </summary>
public class UIGradientSprite : UISprite
{
	public Color TopColor = Color.white;
	public Color BottomColor = Color.white;
}

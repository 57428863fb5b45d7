using UnityEngine;

/// <summary>
/// Fixed numbers and looks of the game.
/// </summary>
public class Constant
{
	/// <summary>Diamonds for one step (0.1%) of faction buff.</summary>
	public const int factionBuffPrice = 10;
	/// <summary>The most buff steps a faction can hold (20%).</summary>
	public const int factionBuffTotal = 200;
	/// <summary>Diamonds to create a faction battle troop.</summary>
	public const int factionTroopCreatePrice = 50;
	/// <summary>Buys a day in the exclusive shop.</summary>
	public const int TRADER_BUY_MAX = 10;
	public const int MAX_WORLD_CHAT_DATA_COUNT = 50;
	public const int MAX_PRIVATE_CHAT_DATA_COUNT = 50;

	/// <summary>Item outline sprites by quality 1 to 5.</summary>
	public static readonly string[] qualityOutlineSpriteNameArray = { "quality_outline_1", "quality_outline_2", "quality_outline_3", "quality_outline_4", "quality_outline_5" };
	/// <summary>Item background gradient by quality 1 to 5: white, green, blue, purple, orange.</summary>
	public static readonly Color[] propItemTopColorArray = { ColorByteToFloat(255, 255, 255, 255), ColorByteToFloat(120, 220, 90, 255), ColorByteToFloat(80, 160, 255, 255), ColorByteToFloat(190, 100, 255, 255), ColorByteToFloat(255, 170, 40, 255) };
	public static readonly Color[] propItemBottomColorArray = { ColorByteToFloat(160, 160, 160, 255), ColorByteToFloat(40, 120, 30, 255), ColorByteToFloat(20, 70, 160, 255), ColorByteToFloat(100, 30, 160, 255), ColorByteToFloat(170, 90, 0, 255) };

	/// <summary>
	/// A colour from 0-255 channels.
	/// </summary>
	public static Color ColorByteToFloat(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}
}

using UnityEngine;

/// <summary>
/// A head icon: the sprite named by the head icon id.
/// </summary>
public class HeadIconForScaleItem : MonoBehaviour
{
	public UISprite headIconSprite;

	private int mHeadIconId;

	public int HeadIconId
	{
		get { return mHeadIconId; }
		set
		{
			mHeadIconId = value;
			headIconSprite.spriteName = mHeadIconId.ToString();
		}
	}
}

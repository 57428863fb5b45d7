using UnityEngine;

/// <summary>
/// A button that stays pressed or not: its sprite shows the state.
/// </summary>
public class UIButtonState : MonoBehaviour
{
	public UISprite background;
	public string normalSpriteName;
	public string pressedSpriteName;

	private bool mPress;

	public bool Press
	{
		get { return mPress; }
		set
		{
			mPress = value;
			background.spriteName = mPress ? pressedSpriteName : normalSpriteName;
		}
	}
}

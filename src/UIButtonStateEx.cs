using UnityEngine;

/// <summary>
/// A button that stays pressed or not: one of its two looks is shown by the state.
/// </summary>
public class UIButtonStateEx : MonoBehaviour
{
	public GameObject normalObject;
	public GameObject pressedObject;

	private bool mPress;

	public bool Press
	{
		get { return mPress; }
		set
		{
			mPress = value;
			normalObject.SetActive(!mPress);
			pressedObject.SetActive(mPress);
		}
	}
}

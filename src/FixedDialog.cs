using System;
using UnityEngine;

/// <summary>
/// A dialog laid out in its page: its yes and no buttons hide it and call the confirm callback
/// with the answer.
/// </summary>
public class FixedDialog : MonoBehaviour
{
	public UILabel contentLabel;

	protected Action<bool> mConfirmCallback;

	public void SetConfirmCallback(Action<bool> callback)
	{
		mConfirmCallback = callback;
	}

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public virtual void YesButtonOnClick()
	{
		Answer(true);
	}

	public virtual void NoButtonOnClick()
	{
		Answer(false);
	}

	protected virtual void Answer(bool result)
	{
		Action<bool> callback = mConfirmCallback;
		mConfirmCallback = null;
		gameObject.SetActive(false);
		if (callback != null)
		{
			callback(result);
		}
	}
}

/*
 * Show fills the labels and sets the button states, then opens the dialog through FixedDialog's
 * Show. The answer goes to the callback set by SetConfirmCallback, and the close callback runs
 * after it, at most once for each Show.
 */
using System;
using UnityEngine;

/// <summary>
/// UISystem's dialog page: text, title, the yes/no buttons by ConfirmStyle and the mascot by
/// XiaoChanStyle. YesButtonOnClick answers true; NoButtonOnClick (the no or close button) false.
/// </summary>
public class CommonDialog : FixedDialog
{
	public UILabel titleLabel;
	public UISprite xiaoChanSprite;
	public GameObject yesButton;
	public GameObject noButton;
	public UILabel yesLabel;
	public UILabel noLabel;

	private Action mCloseCallback;

	public void Show(string content, string title, ConfirmStyle confirmStyle, XiaoChanStyle xiaoChanStyle,
	                 Action<bool> callback, Action closeCallback, string yesText, string noText)
	{
		contentLabel.text = content;
		titleLabel.text = title;
		xiaoChanSprite.spriteName = "xiaochan_" + xiaoChanStyle;
		// NoButton hides both buttons, Yes shows only yes, and YesNo shows both.
		yesButton.SetActive(confirmStyle != ConfirmStyle.NoButton);
		yesLabel.gameObject.SetActive(confirmStyle != ConfirmStyle.NoButton);
		noButton.SetActive(confirmStyle == ConfirmStyle.YesNo);
		noLabel.gameObject.SetActive(confirmStyle == ConfirmStyle.YesNo);
		// A null or empty text falls back to the localized confirm and cancel words.
		yesLabel.text = string.IsNullOrEmpty(yesText) ? LocalizationTool.GetText("confirm") : yesText;
		noLabel.text = string.IsNullOrEmpty(noText) ? LocalizationTool.GetText("cancel") : noText;
		SetConfirmCallback(callback);
		mCloseCallback = closeCallback;
		Show(true);
	}

	protected override void Answer(bool result)
	{
		// The close callback is taken and cleared before base.Answer runs. If the confirm callback
		// calls Show again, its new close callback stays set and is not run for this answer.
		Action closeCallback = mCloseCallback;
		mCloseCallback = null;
		base.Answer(result);
		if (closeCallback != null)
		{
			closeCallback();
		}
	}
}

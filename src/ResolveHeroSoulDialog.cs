/*
 * Stores the hero, puts its name in the dialog's content label and shows the dialog.
 */
using UnityEngine;

public class ResolveHeroSoulDialog : FixedDialog
{
	private HeroId mHeroId;

	public void ShowResolveHeroSoulDialog(HeroId heroId)
	{
		mHeroId = heroId;
		contentLabel.text = GameSystem.Heros[heroId].NameText;
		Show(true);
	}
}

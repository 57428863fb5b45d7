/// <summary>
/// Sound clips, each named as its clip.
/// </summary>
public enum sfxClipName
{
	sfx_button_press,
	sfx_soldier_confirm,
}

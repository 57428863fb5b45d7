/// <summary>
/// Buttons of a dialog: none, a single yes, or yes and no.
/// </summary>
public enum ConfirmStyle
{
	NoButton,
	Yes,
	YesNo,
}

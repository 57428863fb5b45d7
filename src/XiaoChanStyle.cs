/// <summary>
/// The mood of the mascot shown beside a dialog.
/// </summary>
public enum XiaoChanStyle
{
	normal,
	naughty,
}

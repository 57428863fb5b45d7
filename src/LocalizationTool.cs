/// <summary>
/// The localized text of an id: the text table that TextManager reads.
/// </summary>
public class LocalizationTool
{
	public static string GetText(string id)
	{
		return TextManager.GetText(id);
	}
}

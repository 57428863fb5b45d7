using SLGSanGuo.DataClass;

/// <summary>
/// Texts of the text table (DataManager.GetTextDatas) by their string id.
/// </summary>
public class TextManager
{
	/// <summary>
	/// The text of an id; an id the table does not hold comes back as it is.
	/// </summary>
	public static string GetText(string id)
	{
		TextData data;
		if (DataManager.GetTextDatas().dict.TryGetValue(id, out data))
		{
			return data.text;
		}
		return id;
	}
}

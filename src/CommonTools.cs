/// <summary>
/// Small helpers shared by the pages.
/// </summary>
public class CommonTools
{
	/// <summary>
	/// How many pages of perPage items the total fills: 0 for none, 3 for 21 items of 10.
	/// </summary>
	public static int ComputePageCount(int total, int perPage)
	{
		return (total + perPage - 1) / perPage;
	}

	/// <summary>
	/// A duration in milliseconds as "hh:mm:ss" ("hh:mm" without seconds); with showDays, whole
	/// days are written before it as "Nd ", otherwise the hours count on past 24.
	/// </summary>
	public static string TimeToFormat2(long milliseconds, bool showDays, bool showSeconds)
	{
		System.TimeSpan ts = System.TimeSpan.FromMilliseconds(milliseconds);
		string days = string.Empty;
		int hours = (int)ts.TotalHours;
		if (showDays && ts.Days > 0)
		{
			days = ts.Days + "d ";
			hours = ts.Hours;
		}
		if (showSeconds)
		{
			return string.Format("{0}{1:00}:{2:00}:{3:00}", days, hours, ts.Minutes, ts.Seconds);
		}
		return string.Format("{0}{1:00}:{2:00}", days, hours, ts.Minutes);
	}
}

/*
 * Keeps faction battle combat logs in static storage: one list per site id, plus a separate list
 * for the player's own troops.
 */
using System.Collections.Generic;

public class FactionBattlePKLog
{
    public static Dictionary<int, List<FactionPKLogData>> sitePKLogDatas = new Dictionary<int, List<FactionPKLogData>>();
    public static List<FactionPKLogData> myTroopPKLogDatas = new List<FactionPKLogData>();

    public static void AddNewSite(int siteID)
    {
        if (!sitePKLogDatas.ContainsKey(siteID))
        {
            sitePKLogDatas.Add(siteID, new List<FactionPKLogData>());
        }
    }

    public static List<FactionPKLogData> MyTroopPKLogDatas { get { return myTroopPKLogDatas; } }

    /// <summary>
    /// Returns null for a site never added through AddNewSite.
    /// </summary>
    public static List<FactionPKLogData> PKLogDatas(int siteID)
    {
        if (sitePKLogDatas.ContainsKey(siteID))
        {
            return sitePKLogDatas[siteID];
        }
        return null;
    }

    /// <summary>
    /// Site keys remain after clearing, so PKLogDatas still returns their now-empty lists.
    /// </summary>
    public static void ClearAllPKLogs()
    {
        myTroopPKLogDatas.Clear();
        foreach(List<FactionPKLogData> pkLogDatas in sitePKLogDatas.Values)
        {
            pkLogDatas.Clear();
        }
    }
}

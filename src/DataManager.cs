/*
 * Caches ScriptableObject tables loaded from Resources in one static dictionary keyed by resource
 * path. Each getter below is a thin call to Load with its table's path, and each per-id getter
 * indexes the dict of the table it got. Tables stay cached for the whole run, and only
 * GetTextDatas can ask for a fresh load.
 */
using System.Collections.Generic;
using UnityEngine;
using SLGSanGuo.DataClass;

/// <summary>
/// Hands out the data tables. Each table is loaded once, through Resources.Load from
/// "Datas/&lt;TableName&gt;" (a table kept per chapter from "Datas/&lt;TableName&gt;&lt;chapter&gt;", e.g.
/// "Datas/FactionMapDatas1"), and kept.
/// </summary>
public class DataManager
{
	/// <summary>
	/// Every getter shares this dictionary, and the key is the full path, so each chapter's map is
	/// a separate entry; for example, chapter 2 is stored under "Datas/FactionMapDatas2".
	/// </summary>
	private static Dictionary<string, ScriptableObject> tables = new Dictionary<string, ScriptableObject>();

	private static T Load<T>(string path, bool reload = false) where T : ScriptableObject
	{
		ScriptableObject table;
		// With reload true the cache is skipped even when the path is present. Otherwise a path
		// already in the dictionary is returned without touching Resources, even when the stored
		// value is null.
		if (reload || !tables.TryGetValue(path, out table))
		{
			table = Resources.Load<T>(path);
			// Assigning by index rather than with Add lets a reload replace the old entry without
			// a duplicate-key exception, so later calls without reload get the newest table.
			tables[path] = table;
		}
		// The cast holds because each path is always loaded here as the same table type.
		return (T)table;
	}

	public static TextDatas GetTextDatas(bool reload = false)
	{
		return Load<TextDatas>("Datas/TextDatas", reload);
	}

	public static FactionBattleDatas GetFactionBattleDatas()
	{
		return Load<FactionBattleDatas>("Datas/FactionBattleDatas");
	}

	public static FactionBattleData GetFactionBattleData(int id)
	{
		return GetFactionBattleDatas().dict[id];
	}

	public static FactionBattleOfficeDatas GetFactionBattleOfficeDatas()
	{
		return Load<FactionBattleOfficeDatas>("Datas/FactionBattleOfficeDatas");
	}

	public static FactionBattleOfficeData GetFactionBattleOfficeData(int id)
	{
		return GetFactionBattleOfficeDatas().dict[id];
	}

	public static TraderDatas GetTraderDatas()
	{
		return Load<TraderDatas>("Datas/TraderDatas");
	}

	public static FactionTerrainDatas GetFactionTerrainDatas()
	{
		return Load<FactionTerrainDatas>("Datas/FactionTerrainDatas");
	}

	/// <summary>
	/// The 32 by 32 terrain grid of one chapter's map.
	/// </summary>
	public static FactionMapDatas GetFactionMapDatas(int chapter)
	{
		// The chapter number is appended as text with no separator, so chapter 12 reads
		// "Datas/FactionMapDatas12".
		return Load<FactionMapDatas>("Datas/FactionMapDatas" + chapter);
	}

	public static FactionMapCellDatas GetFactionMapCellDatas()
	{
		return Load<FactionMapCellDatas>("Datas/FactionMapCellDatas");
	}

	/// <summary>
	/// The named cell at a zero-based row and column (the client's site id is row * 100 + column).
	/// </summary>
	public static FactionMapCellData GetFactionMapCellData(int row, int column)
	{
		return GetFactionMapCellDatas().cellData[row][column];
	}

	public static PropDatas GetPropDatas()
	{
		return Load<PropDatas>("Datas/PropDatas");
	}

	public static PropData GetPropData(int id)
	{
		return GetPropDatas().dict[id];
	}

	public static AttackCityRewardDatas GetAttackCityRewardDatas()
	{
		return Load<AttackCityRewardDatas>("Datas/AttackCityRewardDatas");
	}

	public static ResourceDatas GetResourceDatas()
	{
		return Load<ResourceDatas>("Datas/ResourceDatas");
	}

	public static HeroDatas GetHeroDatas()
	{
		return Load<HeroDatas>("Datas/HeroDatas");
	}

	public static HeroData GetHeroData(int id)
	{
		return GetHeroDatas().dict[id];
	}

	public static SoldierDatas GetSoldierDatas()
	{
		return Load<SoldierDatas>("Datas/SoldierDatas");
	}

	public static SoldierData GetSoldierData(int id)
	{
		return GetSoldierDatas().dict[id];
	}

	public static ArmyLevelDatas GetArmyLevelDatas()
	{
		return Load<ArmyLevelDatas>("Datas/ArmyLevelDatas");
	}

	public static ArmyLevelData GetArmyLevelData(int level)
	{
		return GetArmyLevelDatas().dict[level];
	}

	public static CityLevelDatas GetCityLevelDatas()
	{
		return Load<CityLevelDatas>("Datas/CityLevelDatas");
	}

	public static CityLevelData GetCityLevelData(int level)
	{
		return GetCityLevelDatas().dict[level];
	}

	public static BuildingDatas GetBuildingDatas()
	{
		return Load<BuildingDatas>("Datas/BuildingDatas");
	}

	public static WorkerDatas GetWorkerDatas()
	{
		return Load<WorkerDatas>("Datas/WorkerDatas");
	}
}

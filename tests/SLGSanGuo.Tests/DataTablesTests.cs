/*
 * Checks how each data table indexes and reshapes its rows after loading. A test writes a table
 * file, then loads the table through a DataManager getter or through Resources.Load with the table
 * class looked up by name next to TextDatas. Row and Field reach the public dict and fields by
 * reflection, so tables with no typed getter are checked the same way. The constructor and Dispose
 * reset the engine and DataManager's statics, so a table loaded by one test does not carry over to
 * the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GOLib.ExtendType;
using SLGSanGuo.DataClass;
using UnityEngine;
using Xunit;

/// <summary>
/// Each table, loaded through the engine's Resources loader (and DataManager's getters where the
/// game has one) from input written to a temporary Resources root, indexes its rows as its
/// OnAfterDeserialize says. One test per rule family.
/// </summary>
public class DataTablesTests : IDisposable
{
	/// <summary>
	/// The root in use before the test, restored in Dispose.
	/// </summary>
	readonly string savedRoot = Resources.Root;
	/// <summary>
	/// Each test instance gets its own directory from a new GUID, so runs never share files.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "datatables-" + Guid.NewGuid().ToString("N"));

	public DataTablesTests()
	{
		// Datas must exist before any Write. The resets drop anything loaded or cached, so the
		// getters read from this root.
		Directory.CreateDirectory(Path.Combine(root, "Datas"));
		Resources.Root = root;
		EngineRunner.Reset();
		TestWorld.FreshStatics(typeof(DataManager));
	}

	public void Dispose()
	{
		Resources.Root = savedRoot;
		EngineRunner.Reset();
		TestWorld.FreshStatics(typeof(DataManager));
		Directory.Delete(root, true);
	}

	static void Write(string table, string rows)
	{
		// Rows are spliced into a "list" array, so callers pass comma-separated JSON objects. The
		// file is the table name plus .json under Datas.
		File.WriteAllText(Path.Combine(Resources.Root, "Datas", table + ".json"), "{\"list\": [" + rows + "]}");
	}

	/// <summary>Writes the rows and loads the table through Resources.Load by its type name.</summary>
	static object Load(string table, string rows)
	{
		Write(table, rows);
		// The type is looked up as SLGSanGuo.DataClass plus the table name in the assembly that
		// holds TextDatas.
		return Resources.Load("Datas/" + table, typeof(TextDatas).Assembly.GetType("SLGSanGuo.DataClass." + table));
	}

	/// <summary>The row a table's dict holds under a key.</summary>
	static object Row(object table, object key)
	{
		// Indexing the non-generic IDictionary finds a row only when the key has the dict's own
		// key type, for example an int rather than a long.
		return ((IDictionary)table.GetType().GetField("dict").GetValue(table))[key];
	}

	static T Field<T>(object row, string name)
	{
		// Reads a public field by name and casts it to T, so T must match the field's type.
		return (T)row.GetType().GetField(name).GetValue(row);
	}

	[Fact]
	public void TablesIndexRowsByTheirKey()
	{
		Write("FactionBattleDatas", """{"ID": 1, "Commander1": 11}, {"ID": 2, "Commander1": 21, "MapWidth": 8}""");
		// Each getter loads the file written just before it and finds the row by ID.
		Assert.Equal(21, DataManager.GetFactionBattleData(2).Commander1);
		Assert.Equal(2, DataManager.GetFactionBattleDatas().list.Count);
		Write("FactionBattleOfficeDatas", """{"ID": 1001, "MedalNum": 100}, {"ID": 1002, "MedalNum": 200, "Salary": "20"}""");
		Assert.Equal("20", DataManager.GetFactionBattleOfficeData(1002).Salary);
		Write("FactionTerrainDatas", """{"ID": 1006, "PassTime": -1, "Image": "farm"}, {"ID": 1007, "PassTime": 1}""");
		Assert.Equal("farm", DataManager.GetFactionTerrainDatas().dict[1006].Image);
		Write("ArmyLevelDatas", """{"Level": 1, "SoldierLimit": 1000}, {"Level": 2, "SoldierLimit": 2000}""");
		Assert.Equal(2000, DataManager.GetArmyLevelData(2).SoldierLimit);

		// Tables keyed by a column of their own rather than ID.
		Assert.Equal(2, Field<int>(Row(Load("VipDatas", """{"ID": 1, "VIP": 0}, {"ID": 2, "VIP": 1}"""), 1), "ID"));
		Assert.Equal(7, Field<int>(Row(Load("SoulResolveDatas", """{"ID": 1, "Quality": 4, "ResolveNum": 7}"""), 4), "ResolveNum"));
		Assert.Equal("Xiangyang", Field<string>(Row(Load("NPCCityArmyDatas", """{"CityID": 12, "Name": "Xiangyang"}"""), 12), "Name"));
		Assert.Equal(3, Field<int>(Row(Load("NPCCitySoldierSetDatas", """{"ArmySetID": 5, "SoldierID": 1001, "Num": 3}"""), 5), "Num"));
		Assert.Equal(9, Field<int>(Row(Load("NPCCityHeroSetDatas", """{"HeroSetID": 8, "HeroID1": 9}"""), 8), "HeroID1"));
		Assert.Equal(40, Field<int>(Row(Load("HeroUpgradeDatas", """{"Level": 3, "ConsumeResourceCount": 40}"""), 3), "ConsumeResourceCount"));
		Assert.Equal(30, Field<int>(Row(Load("FamilyLevelDatas", """{"FamilyLevel": 2, "MemberLimit": 30}"""), 2), "MemberLimit"));
		Assert.Equal(1, Field<int>(Row(Load("ArmyDatas", """{"ID": 4, "ArmyType": 1}"""), 4), "ArmyType"));
		// Event tasks keep no index.
		Assert.Empty(((EventTaskDatas)Load("EventTaskDatas", """{"level": 1, "Task": 2, "Weight": 5}""")).dict);

		// A repeated key stops the load.
		Write("WorkerDatas", """{"ID": 1}, {"ID": 1}""");
		// The repeated ID surfaces from the getter as an ArgumentException.
		Assert.Throws<ArgumentException>(() => DataManager.GetWorkerDatas());
	}

	[Fact]
	public void RewardSlotsAreCompactedIntoParallelLists()
	{
		// Slots 2 and 4 set: they move up to indexes 0 and 1; a type or count beside an ID of 0 is dropped.
		string slots = "\"Reward1Type\": 3, \"Reward2Type\": 1, \"Reward2\": 5, \"Reward2Count\": 30, \"Reward4Type\": 2, \"Reward4\": 7, \"Reward4Count\": 1";
		// Each reward table is paired with the column it is keyed by. Every row uses key 6 and
		// carries a Hero column as well.
		var tables = new Dictionary<string, string>
		{
			{ "GrowFundDatas", "Level" }, { "MonthCardGroupPurchaseDatas", "ID" }, { "OnlineRewardDatas", "ID" }, { "YBRewardDatas", "ID" },
			{ "DailyJobDatas", "JobId" }, { "CityLevelUpRewardDatas", "Level" }, { "LoginRewardDatas", "Day" }, { "PvpScoreRewardDatas", "PvpScore" },
			{ "HeroLevelRewardDatas", "ID" },
		};
		foreach (var table in tables)
		{
			// Slot 1 has a type but no ID, so it is dropped. Slots 2 and 4 give ids 5 and 7, types
			// 1 and 2, and counts 30 and 1.
			object row = Row(Load(table.Key, "{\"" + table.Value + "\": 6, \"Hero\": \"1\", " + slots + "}"), 6);
			Assert.Equal(new List<int> { 5, 7 }, Field<List<int>>(row, "RewardIdList"));
			Assert.Equal(new List<int> { 1, 2 }, Field<List<int>>(row, "RewardTypeList"));
			Assert.Equal(new List<int> { 30, 1 }, Field<List<int>>(row, "RewardCountList"));
		}

		// Gifts go by type instead: (type, (id, count)), type 0 marking an empty slot.
		var gift = (GiftData)Row(Load("GiftDatas", """{"ID": 1, "Reward1ID": 9, "Reward2Type": 4, "Reward2ID": 0, "Reward2Num": 50, "Reward5Type": 1, "Reward5ID": 2, "Reward5Num": 3}"""), 1);
		// Here the type decides. Slot 1 has an ID but no type and is dropped. Slot 2 keeps ID 0
		// and becomes (4, (0, 50)), and slot 5 becomes (1, (2, 3)).
		Assert.Equal(2, gift.RewardList.Count);
		Assert.Equal(4, gift.RewardList[0].d1);
		Assert.Equal(50, gift.RewardList[0].d2.d2);
		Assert.Equal(1, gift.RewardList[1].d1);
		Assert.Equal(2, gift.RewardList[1].d2.d1);
	}

	[Fact]
	public void CostSlotsBecomeIdCountPairs()
	{
		// Slot 2 has a count but no resource, so it is dropped. Slots 1 and 3 become (3, 500) and
		// (7, 20) in every table listed.
		string slots = "\"ConsumeResource1\": 3, \"ConsumeResourceCount1\": 500, \"ConsumeResourceCount2\": 9, \"ConsumeResource3\": 7, \"ConsumeResourceCount3\": 20";
		foreach (var table in new[] { new[] { "ArmyTrainDatas", "Level" }, new[] { "BuildingLevelDatas", "Level" }, new[] { "HeroTrainDatas", "Level" }, new[] { "AcademyDatas", "AcademyLevel" } })
		{
			var costs = Field<List<Pair<int, int>>>(Row(Load(table[0], "{\"" + table[1] + "\": 2, " + slots + "}"), 2), "ConsumeResourceList");
			Assert.Equal(new[] { 3, 7 }, costs.ConvertAll(p => p.d1));
			Assert.Equal(new[] { 500, 20 }, costs.ConvertAll(p => p.d2));
		}

		// A lone slot 2 still lands at index 0.
		Write("ResourceDatas", """{"ID": 1006, "ConsumeResource2": 1, "ConsumeResourceCount2": 40, "PickupNum": "0"}""");
		Pair<int, int> cost = DataManager.GetResourceDatas().dict[1006].ConsumeResourceList[0];
		Assert.Equal(new[] { 1, 40 }, new[] { cost.d1, cost.d2 });

		// NeedBuilding slots 1 and 3 pair a building with its level in the same way: (2, 3) and
		// (4, 5).
		Write("CityLevelDatas", """{"Level": 1, "NeedBuilding1": 2, "NeedBuildingLevel1": 3, "NeedBuilding3": 4, "NeedBuildingLevel3": 5, "UnlockResource": "1", "UnlockSoldier": "1", "UnlockBuilding": "1"}""");
		var needs = DataManager.GetCityLevelData(1).NeedBuildingList;
		Assert.Equal(new[] { 2, 4 }, needs.ConvertAll(p => p.d1));
		Assert.Equal(new[] { 3, 5 }, needs.ConvertAll(p => p.d2));

		// Vassal resources keep only the set slots and are also indexed by resource id, so id 5
		// maps to 30.
		var vassal = (VassalData)Row(Load("VassalDatas", """{"Level": 1, "Resource1": 2, "Resource1Count": 10, "Resource3": 5, "Resource3Count": 30}"""), 1);
		Assert.Equal(2, vassal.ResourceList.Count);
		Assert.Equal(30, vassal.ResourceIdToCount[5]);
	}

	[Fact]
	public void TextColumnsAreParsed()
	{
		// Ranges "min,max", a single number standing for both ends.
		Write("PropDatas", """{"ID": 1006, "Value": 600, "PickupNum": "1,3"}""");
		// "1,3" gives min 1 and max 3. The lone "5" in the next table gives 5 at both ends.
		IntRange pickup = DataManager.GetPropData(1006).PickupNumRange;
		Assert.Equal(new[] { 1, 3 }, new[] { pickup.min, pickup.max });
		Write("ResourceDatas", """{"ID": 1, "PickupNum": "5"}""");
		Assert.Equal(5, DataManager.GetResourceDatas().dict[1].PickupNumRange.max);
		// Each tax column parses to its own range: wheat min 10, gold max 40 and diamond max 1.
		var tax = (TaxLevelData)Row(Load("TaxLevelDatas", """{"Level": 2, "WheatCount": "10,20", "GoldCount": "30,40", "DiamondCount": "0,1"}"""), 2);
		Assert.Equal(new[] { 10, 40, 1 }, new[] { tax.WheatCountRange.min, tax.GoldCountRange.max, tax.DiamondCountRange.max });

		// Comma-separated id lists; an empty one unlocks or restricts nothing.
		Write("CityLevelDatas", """{"Level": 1, "UnlockResource": "1,2", "UnlockSoldier": "", "UnlockBuilding": "3,5,8"}""");
		// An empty string yields an empty array, not an array holding 0.
		CityLevelData city = DataManager.GetCityLevelData(1);
		Assert.Equal(new[] { 1, 2 }, city.UnlockResourceArray);
		Assert.Empty(city.UnlockSoldierArray);
		Assert.Equal(new[] { 3, 5, 8 }, city.UnlockBuildingArray);
		var skill = (SkillData)Row(Load("SkillDatas", """{"ID": 1, "SoldierRestriction": "1,4", "BuildingRestriction": ""}"""), 1);
		Assert.Equal(new[] { 1, 4 }, skill.SoldierRestrictionArray);
		Assert.Empty(skill.BuildingRestrictionArray);
		var soldierSkill = (SoldierSkillData)Row(Load("SoldierSkillDatas", """{"ID": 2, "SoldierRestriction": "", "BuildingRestriction": "2,3"}"""), 2);
		Assert.Equal(new[] { 2, 3 }, soldierSkill.BuildingRestrictionArray);
		Assert.Empty(soldierSkill.SoldierRestrictionArray);
		var heroReward = (HeroLevelRewardData)Row(Load("HeroLevelRewardDatas", """{"ID": 1, "Hero": "101,102"}"""), 1);
		Assert.Equal(new List<int> { 101, 102 }, heroReward.HeroIdList);

		// Score bands "min,max", keyed by Min and sorted by the Min that Arrange parses from Score.
		var team = (TeamRewardDatas)Load("TeamRewardDatas", """{"Score": "200,299", "Loot": 2}, {"Score": "100,199", "Loot": 1}""");
		// Rows given in descending score come out ascending by Min, and Max is the second number
		// of Score.
		Assert.Equal(new[] { 100, 200 }, team.list.ConvertAll(t => t.Min));
		Assert.Equal(199, team.dict[100].Max);
		// Attack city rewards sorted by RankFrom, still found by ID.
		Write("AttackCityRewardDatas", """{"ID": 1, "RankFrom": 11}, {"ID": 2, "RankFrom": 1}, {"ID": 3, "RankFrom": 2}""");
		// Ascending by RankFrom gives ID 2 (rank 1), then ID 3 (rank 2), then ID 1 (rank 11). The
		// dict still maps each ID to its row.
		AttackCityRewardDatas ranks = DataManager.GetAttackCityRewardDatas();
		Assert.Equal(new[] { 2, 3, 1 }, ranks.list.ConvertAll(r => r.ID));
		Assert.Equal(11, ranks.dict[1].RankFrom);
	}

	[Fact]
	public void HeroAndSoldierColumnsAreGrouped()
	{
		// Each tier keeps each skill's column slot; tiers 1 and 2 always exist.
		Write("HeroDatas", """{"ID": 1, "Skill_0_2": 7, "Skill_0_4": 9, "Skill_1_3": 5}, {"ID": 2, "Skill_2_4": 8}""");
		// Skill_T_S puts the skill in tier T and records S - 1 beside it in LogicSkillList. So
		// Skill_0_2 = 7 gives 7 with 1, and Skill_2_4 = 8 on hero 2 gives logic 3 in tier 2.
		HeroData hero = DataManager.GetHeroData(1);
		Assert.Equal(new List<int> { 7, 9 }, hero.SkillList[0]);
		Assert.Equal(new List<int> { 1, 3 }, hero.LogicSkillList[0]);
		Assert.Equal(new List<int> { 5 }, hero.SkillList[1]);
		Assert.Equal(new List<int> { 2 }, hero.LogicSkillList[1]);
		Assert.Empty(hero.SkillList[2]);
		Assert.Equal(new List<int> { 3 }, DataManager.GetHeroData(2).LogicSkillList[2]);

		// Resources drop zeros; the per-star lists keep three entries, skills a leading 0.
		Write("SoldierDatas", """{"ID": 1001, "Resource2": 5, "Attack": 10, "Attack_1": 20, "Attack_2": 30, "SoldierSkill_2": 4, "Image": "a", "Image_2": "c"}""");
		// Attack, Attack_1 and Attack_2 give 10, 20 and 30. SoldierSkill_2 alone gives 0, 0, 4. A
		// missing Image_1 leaves null in the middle of ImageList.
		SoldierData soldier = DataManager.GetSoldierData(1001);
		Assert.Equal(new List<int> { 5 }, soldier.ResourceList);
		Assert.Equal(new List<int> { 10, 20, 30 }, soldier.AttackList);
		Assert.Equal(new List<int> { 0, 0, 4 }, soldier.SkillList);
		Assert.Equal(new List<string> { "a", null, "c" }, soldier.ImageList);
	}

	[Fact]
	public void FactionMapCellsAreFoundByRowAndColumn()
	{
		// The hundreds give the row and the last two digits the column, each minus one and at least 0.
		Write("FactionMapCellDatas", """{"ID": 305, "NameLocKey": "fb_city_305"}, {"ID": 301, "NameLocKey": "fb_city_301"}, {"ID": 1, "NameLocKey": "corner"}""");
		// ID 305 gives row 3 - 1 = 2 and column 5 - 1 = 4. ID 301 gives (2, 0). ID 1 gives row
		// max(0 - 1, 0) = 0 and column 0.
		Assert.Equal("fb_city_305", DataManager.GetFactionMapCellData(2, 4).NameLocKey);
		Assert.Equal("fb_city_301", DataManager.GetFactionMapCellData(2, 0).NameLocKey);
		Assert.Equal("corner", DataManager.GetFactionMapCellData(0, 0).NameLocKey);
		// Row 2 holds both cells whose IDs start with 3.
		Assert.Equal(2, DataManager.GetFactionMapCellDatas().cellData[2].Count);
		// Deserializing the same asset again, as the editor does, rebuilds the lookup.
		DataManager.GetFactionMapCellDatas().OnAfterDeserialize();
		Assert.Equal("fb_city_305", DataManager.GetFactionMapCellData(2, 4).NameLocKey);
	}

	[Fact]
	public void FactionMapIsA32By32GridOfRows()
	{
		// The n-th row of the list is map row n; C1 to C32 are columns 0 to 31; missing rows stay 0.
		Write("FactionMapDatas1", """{"C1": 1006}, {}, {"C5": 1001, "C32": 1007}""");
		// The empty object keeps its place, so the third object is map row 2, and C32 is column
		// 31. Each numbered file is a separate table, chosen by the getter's argument.
		Write("FactionMapDatas2", """{"C2": 1003}""");
		int[,] grid = DataManager.GetFactionMapDatas(1).rowColumn;
		Assert.Equal(new[] { 32, 32 }, new[] { grid.GetLength(0), grid.GetLength(1) });
		Assert.Equal(1006, grid[0, 0]);
		Assert.Equal(1001, grid[2, 4]);
		Assert.Equal(1007, grid[2, 31]);
		Assert.Equal(0, grid[31, 31]);
		Assert.Equal(1003, DataManager.GetFactionMapDatas(2).rowColumn[0, 1]);
	}

	[Fact]
	public void MonthCheckInIsFoundByMonthAndDay()
	{
		// The dict has a slot for each of the 12 months, empty when no row names that month. Month
		// 3 holds days 15 and 16.
		var checkIn = (MonthCheckInDatas)Load("MonthCheckInDatas", """{"Month": 3, "Day": 15, "Reward1": 2, "Reward1Count": 100}, {"Month": 3, "Day": 16, "Reward1": 2}""");
		Assert.Equal(12, checkIn.dict.Count);
		Assert.Equal(100, checkIn.dict[3][15].Reward1Count);
		Assert.Equal(2, checkIn.dict[3].Count);
		Assert.Empty(checkIn.dict[12]);
		// Reset drops the table loaded above, so the next Load parses the new file. Month 13 has
		// no slot and throws KeyNotFoundException during the load.
		EngineRunner.Reset();
		Assert.Throws<KeyNotFoundException>(() => Load("MonthCheckInDatas", """{"Month": 13, "Day": 1}"""));
	}

	[Fact]
	public void FamilySigningRowsAreGroupedPerLevelInListOrder()
	{
		// Rows keep list order within a level: IDs 1 and 3 for level 1, even though their Date
		// values run 2 then 1.
		var signing = (FamilySigningDatas)Load("FamilySigningDatas", """{"ID": 1, "FamilyLevel": 1, "Date": 2}, {"ID": 2, "FamilyLevel": 2}, {"ID": 3, "FamilyLevel": 1, "Date": 1}""");
		Assert.Equal(new[] { 1, 3 }, signing.dict[1].ConvertAll(s => s.ID));
		Assert.Single(signing.dict[2]);
	}

	[Fact]
	public void TextsAreFoundByStringId()
	{
		// TextManager and LocalizationTool both read TextDatas. For an unknown id,
		// LocalizationTool returns the id itself.
		Write("TextDatas", """{"ID": "fb_team", "text": "'s troop"}, {"ID": "level_", "text": "Lv.{0}"}""");
		Assert.Equal("'s troop", DataManager.GetTextDatas().dict["fb_team"].text);
		Assert.Equal("Lv.{0}", TextManager.GetText("level_"));
		Assert.Equal(TextManager.GetText("fb_team"), LocalizationTool.GetText("fb_team"));
		Assert.Equal("no_such_text", LocalizationTool.GetText("no_such_text"));
	}
}

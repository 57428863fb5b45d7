/*
 * Configuration tables for a Unity game, each stored as a ScriptableObject that holds a serialized
 * list of row objects and rebuilds lookup structures from that list when Unity finishes loading
 * it. The common path is OnAfterDeserialize walking the list, calling a row's Arrange where one
 * exists to derive convenience fields from its flat columns, then indexing the row under a key
 * column with Dictionary.Add. Some containers group rows instead: by grid row and column, by month
 * and day, or by family level, or they copy values into a fixed grid. Lookups are only filled
 * after deserialization has run, and the list must not be null at that point. A duplicate key
 * makes Add throw, which stops the rebuild part way through.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GOLib.ExtendType;
namespace SLGSanGuo.DataClass
{
	/// <summary>
	/// Indexes map cells by grid position rather than by ID. cellData maps a zero-based row to a
	/// dictionary from zero-based column to the cell, and both coordinates come from the cell's ID
	/// through Arrange.
	/// </summary>
	public class FactionMapCellDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<FactionMapCellData>
	{
		/// <summary>
		/// Serialized rows exactly as saved in the asset; every lookup in this container is rebuilt
		/// from this list.
		/// </summary>
		public List<FactionMapCellData> list;
		public Dictionary<int,FactionMapCellData> dict;

		public List<FactionMapCellData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		/// <summary>
		/// Nothing needs writing back because the list is already the serialized form. Unity does
		/// not serialize Dictionary fields, so the lookups are rebuilt from the list on every load
		/// instead.
		/// </summary>
		public void OnBeforeSerialize()
		{
		}
		
		/// <summary>
		/// Unity calls this after loading the asset's data. Arrange must run before each cell is
		/// placed, because row and column are only set there.
		/// </summary>
		public void OnAfterDeserialize()
		{
			cellData.Clear();
			foreach (var model in list)
			{
				model.Arrange();
				// The first cell seen for a row creates that row's inner dictionary, and later
				// cells join it. Two cells with the same row and column make the inner Add throw
				// ArgumentException, which ends the rebuild.
				if (!cellData.ContainsKey(model.row)) {
					var newData = new Dictionary<int, FactionMapCellData>();
					newData.Add(model.column,model);
					cellData.Add(model.row, newData);
				}else{
					cellData [model.row].Add (model.column,model);
				}
			}
		}
		/// <summary>
		/// Created with the object; OnAfterDeserialize clears it before adding the cells.
		/// </summary>
		public Dictionary<int,Dictionary<int,FactionMapCellData>> cellData = new Dictionary<int,Dictionary<int,FactionMapCellData>>(20);
	}
	
	[Serializable]
	public class FactionMapCellData
	{
		//Type=Int32
		public int ID;
		//Type=String
		public string NameLocKey;
		//Type=String
		public string Name;
		//Type=Int32
		public int Side;

		/// <summary>
		/// Splits the ID into its hundreds and units and makes both zero-based. For example, ID 305
		/// gives row 305/100-1 = 2 and column 305%100-1 = 4.
		/// </summary>
		public void Arrange()
		{
			row=ID / 100-1;
			// An ID below 100 would give row -1, so clamping puts it in row 0. For example, ID 5
			// lands at row 0, column 4.
			if (row < 0) {
				row = 0;
			}
			column=ID % 100-1;
			// A units part of 0 gives -1 and is clamped to 0. This means ID 100 and ID 101 both
			// map to row 0, column 0 and meet in the same cellData slot.
			if (column < 0) {
				column=0;
			}
		}

		/// <summary>
		/// Zero-based grid position set by Arrange; it holds no table value and means nothing
		/// before Arrange runs.
		/// </summary>
		public int row;
		public int column;
	}
	
	
	public class FactionBattleDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<FactionBattleData>
	{

		public List<FactionBattleData> list;
		public Dictionary<int,FactionBattleData> dict;

		public List<FactionBattleData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		/// <summary>
		/// Keys rows by ID. Dictionary.Add throws ArgumentException on a repeated ID, so IDs must
		/// be unique in the table. Passing list.Count only presizes the dictionary.
		/// </summary>
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, FactionBattleData>(list.Count);
			foreach (var model in list)
			{
				model.Arrange();
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class FactionBattleData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int Commander1;
		//Type=Int32
		public int Commander2;
		//Type=Int32
		public int MapWidth;
		//Type=Int32
		public int MapHeight;

		/// <summary>
		/// Empty because this row type has no derived fields, so the call from FactionBattleDatas
		/// changes nothing.
		/// </summary>
		public void Arrange()
		{
		}
	}

	public class FactionBattleOfficeDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<FactionBattleOfficeData>
	{

		public List<FactionBattleOfficeData> list;
		public Dictionary<int,FactionBattleOfficeData> dict;

		public List<FactionBattleOfficeData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		/// <summary>
		/// Same ID-keyed rebuild, without an Arrange step. A null list throws at list.Count before
		/// any row is read.
		/// </summary>
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, FactionBattleOfficeData>(list.Count);
			foreach (var model in list)
			{
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class FactionBattleOfficeData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int Name;
		//Type=Int32
		public int MedalNum;
		//Type=String
		public string Salary;
	}


	public class FactionTerrainDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<FactionTerrainData>
	{

		public List<FactionTerrainData> list;
		public Dictionary<int,FactionTerrainData> dict;

		public List<FactionTerrainData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			// Keyed by ID; a repeated ID throws ArgumentException and leaves later rows out.
			dict=new Dictionary<int, FactionTerrainData>(list.Count);
			foreach (var model in list)
			{
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class FactionTerrainData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int TerrainType;
		//Type=Int32
		public int PassTime;
		//Type=String
		public string Image;
	}


	/// <summary>
	/// Turns the map table into a grid: list entry i becomes row i of rowColumn, and its columns C1
	/// to C32 become grid columns 0 to 31.
	/// </summary>
	public class FactionMapDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<FactionMapData>
	{
		/// <summary>
		/// Bounds both dimensions of rowColumn and presizes each row's column dictionary. A 33rd
		/// list entry would index past the array and throw IndexOutOfRangeException.
		/// </summary>
		public const int ROW_COLUMN_MAX_COUNT = 32;

		public List<FactionMapData> list;
		public Dictionary<int,FactionMapData> dict;

		/// <summary>
		/// Grid values at [row, column]. The array is allocated once with the object and written in
		/// place during deserialization; only rows 0 to list.Count-1 are written.
		/// </summary>
		public int[,] rowColumn = new int[ROW_COLUMN_MAX_COUNT,ROW_COLUMN_MAX_COUNT];

		public List<FactionMapData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, FactionMapData>(list.Count);
			// The position in the list is the only source of the row number, so table rows must be
			// stored in map order.
			int index = 0;
			foreach (var model in list)
			{
				model.Arrange();
				foreach (var item in model.row)
				{
					// For example, the third entry (index 2) with C5 = 7 stores 7 at rowColumn[2,
					// 4], because Arrange keyed C5 as column 4.
					rowColumn[index, item.Key] = item.Value;
				}
				index++;
			}
		}
	}
	
	[Serializable]
	public class FactionMapData
	{
		//Type=Int32
		public int C1;
		//Type=Int32
		public int C2;
		//Type=Int32
		public int C3;
		//Type=Int32
		public int C4;
		//Type=Int32
		public int C5;
		//Type=Int32
		public int C6;
		//Type=Int32
		public int C7;
		//Type=Int32
		public int C8;
		//Type=Int32
		public int C9;
		//Type=Int32
		public int C10;
		//Type=Int32
		public int C11;
		//Type=Int32
		public int C12;
		//Type=Int32
		public int C13;
		//Type=Int32
		public int C14;
		//Type=Int32
		public int C15;
		//Type=Int32
		public int C16;
		//Type=Int32
		public int C17;
		//Type=Int32
		public int C18;
		//Type=Int32
		public int C19;
		//Type=Int32
		public int C20;
		//Type=Int32
		public int C21;
		//Type=Int32
		public int C22;
		//Type=Int32
		public int C23;
		//Type=Int32
		public int C24;
		//Type=Int32
		public int C25;
		//Type=Int32
		public int C26;
		//Type=Int32
		public int C27;
		//Type=Int32
		public int C28;
		//Type=Int32
		public int C29;
		//Type=Int32
		public int C30;
		//Type=Int32
		public int C31;
		//Type=Int32
		public int C32;

		/// <summary>
		/// Maps column index to value for this row, with keys 0 to 31, and is filled by Arrange.
		/// </summary>
		public Dictionary<int, int> row = new Dictionary<int, int>(FactionMapDatas.ROW_COLUMN_MAX_COUNT);
		
		public void Arrange()
		{
			// Fills only while empty, so a repeated call does not hit Add's duplicate-key
			// exception.
			if (row.Count == 0) {
				// col++ hands out 0, 1, 2 and so on in call order. The order of the lines below
				// therefore decides which column each C field lands in.
				int col = 0;
				row.Add (col++,C1);
				row.Add (col++,C2);
				row.Add (col++,C3);
				row.Add (col++,C4);
				row.Add (col++,C5);
				row.Add (col++,C6);
				row.Add (col++,C7);
				row.Add (col++,C8);
				row.Add (col++,C9);
				row.Add (col++,C10);
				row.Add (col++,C11);
				row.Add (col++,C12);
				row.Add (col++,C13);
				row.Add (col++,C14);
				row.Add (col++,C15);
				row.Add (col++,C16);
				row.Add (col++,C17);
				row.Add (col++,C18);
				row.Add (col++,C19);
				row.Add (col++,C20);
				row.Add (col++,C21);
				row.Add (col++,C22);
				row.Add (col++,C23);
				row.Add (col++,C24);
				row.Add (col++,C25);
				row.Add (col++,C26);
				row.Add (col++,C27);
				row.Add (col++,C28);
				row.Add (col++,C29);
				row.Add (col++,C30);
				row.Add (col++,C31);
				row.Add (col++,C32);
			}
		}
	}

	/// <summary>
	/// Groups check-in rows first by calendar month, then by day within the month.
	/// </summary>
	public class MonthCheckInDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<MonthCheckInData>
	{
		public List<MonthCheckInData> list;
		public Dictionary<int,Dictionary<int,MonthCheckInData>> dict;

		public List<MonthCheckInData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			// All twelve month buckets are created up front, so looking up any month from 1 to 12
			// finds a dictionary, even when the table has no rows for it.
			dict=new Dictionary<int, Dictionary<int,MonthCheckInData>>(12);
			for (int i = 1; i <= 12; ++i) {
				dict.Add(i, new Dictionary<int, MonthCheckInData>());
			}
			foreach (var model in list)
			{
				// A Month outside 1 to 12 throws KeyNotFoundException, and a repeated Day within
				// one month throws ArgumentException. Either one stops the rebuild.
				dict [model.Month].Add(model.Day,model);
			}
		}
	}
	
	[Serializable]
	public class MonthCheckInData
	{
		//Type=Int32
		public int Month;
		//Type=Int32
		public int Day;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1;
		//Type=Int32
		public int Reward1Count;
		//Type=Int32
		public int VIPDouble;
	}

	public class GrowFundDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<GrowFundData>
	{
		public List<GrowFundData> list;
		public Dictionary<int,GrowFundData> dict;

		public List<GrowFundData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			// Each row is packed by Arrange before it is indexed, so rewards are ready in the
			// lookup.
			dict=new Dictionary<int, GrowFundData>(list.Count);
			foreach (var model in list)
			{
				model.Arrange();
				// Keyed by Level, with no separate ID, so each level may appear only once.
				dict.Add(model.Level,model);
			}
		}
	}
	
	[Serializable]
	public class GrowFundData
	{
		//Type=Int32
		public int Level;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1;
		//Type=Int32
		public int Reward1Count;
		//Type=Int32
		public int Reward2Type;
		//Type=Int32
		public int Reward2;
		//Type=Int32
		public int Reward2Count;
		//Type=Int32
		public int Reward3Type;
		//Type=Int32
		public int Reward3;
		//Type=Int32
		public int Reward3Count;
		//Type=Int32
		public int Reward4Type;
		//Type=Int32
		public int Reward4;
		//Type=Int32
		public int Reward4Count;

		/// <summary>
		/// Parallel lists built by Arrange; the same index in all three lists describes one reward.
		/// </summary>
		public List<int> RewardIdList = new List<int> ();
		public List<int> RewardTypeList = new List<int> ();
		public List<int> RewardCountList = new List<int> ();

		public void Arrange()
		{
			// Builds the lists only while they are empty. Unity also serializes these public
			// lists, so if the asset was saved after Arrange had filled them, they arrive filled
			// and this check stops the rewards from being added twice.
			if (RewardIdList.Count == 0) {
				// Slots whose reward id is 0 are skipped, so list indices are packed and need not
				// match slot numbers. For example, with Reward1 = 0 and Reward2 = 501, index 0
				// holds 501 together with Reward2Type and Reward2Count.
				if (Reward1 != 0) {
					RewardIdList.Add (Reward1);
					RewardTypeList.Add (Reward1Type);
					RewardCountList.Add (Reward1Count);
				}
				if (Reward2 != 0) {
					RewardIdList.Add (Reward2);
					RewardTypeList.Add (Reward2Type);
					RewardCountList.Add (Reward2Count);
				}
				if (Reward3 != 0) {
					RewardIdList.Add (Reward3);
					RewardTypeList.Add (Reward3Type);
					RewardCountList.Add (Reward3Count);
				}
				if (Reward4 != 0) {
					RewardIdList.Add (Reward4);
					RewardTypeList.Add (Reward4Type);
					RewardCountList.Add (Reward4Count);
				}
			}
		}
	}

	public class MonthCardGroupPurchaseDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<MonthCardGroupPurchaseData>
	{
		public List<MonthCardGroupPurchaseData> list;
		public Dictionary<int,MonthCardGroupPurchaseData> dict;
		
		public List<MonthCardGroupPurchaseData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, MonthCardGroupPurchaseData>(list.Count);
			foreach (var model in list)
			{
				model.Arrange();
				// Keyed by ID after the rewards are packed; a repeated ID throws
				// ArgumentException.
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class MonthCardGroupPurchaseData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int Number;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1;
		//Type=Int32
		public int Reward1Count;
		//Type=Int32
		public int Reward2Type;
		//Type=Int32
		public int Reward2;
		//Type=Int32
		public int Reward2Count;
		//Type=Int32
		public int Reward3Type;
		//Type=Int32
		public int Reward3;
		//Type=Int32
		public int Reward3Count;
		//Type=Int32
		public int Reward4Type;
		//Type=Int32
		public int Reward4;
		//Type=Int32
		public int Reward4Count;
		
		public List<int> RewardIdList = new List<int> ();
		public List<int> RewardTypeList = new List<int> ();
		public List<int> RewardCountList = new List<int> ();
		/// <summary>
		/// Same packing as GrowFundData.Arrange: each non-zero reward slot, in slot order, adds one
		/// entry to all three lists.
		/// </summary>
		public void Arrange()
		{
			if (RewardIdList.Count == 0) {
				if (Reward1 != 0) {
					RewardIdList.Add (Reward1);
					RewardTypeList.Add (Reward1Type);
					RewardCountList.Add (Reward1Count);
				}
				if (Reward2 != 0) {
					RewardIdList.Add (Reward2);
					RewardTypeList.Add (Reward2Type);
					RewardCountList.Add (Reward2Count);
				}
				if (Reward3 != 0) {
					RewardIdList.Add (Reward3);
					RewardTypeList.Add (Reward3Type);
					RewardCountList.Add (Reward3Count);
				}
				if (Reward4 != 0) {
					RewardIdList.Add (Reward4);
					RewardTypeList.Add (Reward4Type);
					RewardCountList.Add (Reward4Count);
				}
			}
		}
	}

	public class OnlineRewardDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<OnlineRewardData>
	{
		public List<OnlineRewardData> list;
		public Dictionary<int,OnlineRewardData> dict;

		public List<OnlineRewardData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, OnlineRewardData>(list.Count);
			foreach (var model in list)
			{
				model.Arrange();
				// Keyed by ID after Arrange has packed the row's rewards.
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class OnlineRewardData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int OnlineSecond;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1;
		//Type=Int32
		public int Reward1Count;
		//Type=Int32
		public int Reward2Type;
		//Type=Int32
		public int Reward2;
		//Type=Int32
		public int Reward2Count;
		//Type=Int32
		public int Reward3Type;
		//Type=Int32
		public int Reward3;
		//Type=Int32
		public int Reward3Count;
		//Type=Int32
		public int Reward4Type;
		//Type=Int32
		public int Reward4;
		//Type=Int32
		public int Reward4Count;

		public List<int> RewardIdList = new List<int>();
		public List<int> RewardTypeList = new List<int>();
		public List<int> RewardCountList = new List<int> ();
		/// <summary>
		/// Packs non-zero reward slots into the three parallel lists, keeping slot order and
		/// skipping id 0.
		/// </summary>
		public void Arrange()
		{
			if (RewardIdList.Count == 0) {
				if (Reward1 != 0) {
					RewardIdList.Add (Reward1);
					RewardTypeList.Add (Reward1Type);
					RewardCountList.Add (Reward1Count);
				}
				if (Reward2 != 0) {
					RewardIdList.Add (Reward2);
					RewardTypeList.Add (Reward2Type);
					RewardCountList.Add (Reward2Count);
				}
				if (Reward3 != 0) {
					RewardIdList.Add (Reward3);
					RewardTypeList.Add (Reward3Type);
					RewardCountList.Add (Reward3Count);
				}
				if (Reward4 != 0) {
					RewardIdList.Add (Reward4);
					RewardTypeList.Add (Reward4Type);
					RewardCountList.Add (Reward4Count);
				}
			}
		}
	}

	public class YBRewardDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<YBRewardData>
	{

		public List<YBRewardData> list;
		public Dictionary<int,YBRewardData> dict;
	
		public List<YBRewardData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, YBRewardData>(list.Count);
			foreach (var model in list)
			{
				model.Arrange();
				// Keyed by ID after the row's rewards are packed by Arrange.
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class YBRewardData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int YB;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1;
		//Type=Int32
		public int Reward1Count;
		//Type=Int32
		public int Reward2Type;
		//Type=Int32
		public int Reward2;
		//Type=Int32
		public int Reward2Count;
		//Type=Int32
		public int Reward3Type;
		//Type=Int32
		public int Reward3;
		//Type=Int32
		public int Reward3Count;
		//Type=Int32
		public int Reward4Type;
		//Type=Int32
		public int Reward4;
		//Type=Int32
		public int Reward4Count;

		public List<int> RewardIdList = new List<int>();
		public List<int> RewardTypeList = new List<int>();
		public List<int> RewardCountList = new List<int> ();
		/// <summary>
		/// Same once-only packing of non-zero reward slots into aligned id, type and count lists.
		/// </summary>
		public void Arrange()
		{
			if (RewardIdList.Count == 0) {
				if (Reward1 != 0) {
					RewardIdList.Add (Reward1);
					RewardTypeList.Add (Reward1Type);
					RewardCountList.Add (Reward1Count);
				}
				if (Reward2 != 0) {
					RewardIdList.Add (Reward2);
					RewardTypeList.Add (Reward2Type);
					RewardCountList.Add (Reward2Count);
				}
				if (Reward3 != 0) {
					RewardIdList.Add (Reward3);
					RewardTypeList.Add (Reward3Type);
					RewardCountList.Add (Reward3Count);
				}
				if (Reward4 != 0) {
					RewardIdList.Add (Reward4);
					RewardTypeList.Add (Reward4Type);
					RewardCountList.Add (Reward4Count);
				}
			}
		}
	}

	public class AcademyDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<AcademyData>
	{
		public List<AcademyData> list;
		public Dictionary<int,AcademyData> dict;

		public List<AcademyData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, AcademyData>(list.Count);
			foreach (var model in list)
			{
				model.Arrange();
				// Keyed by AcademyLevel, so each level may appear only once; Arrange runs first so
				// the cost list is ready.
				dict.Add(model.AcademyLevel,model);
			}
		}
	}
	
	[Serializable]
	public class AcademyData
	{
		//Type=Int32
		public int AcademyLevel;
		//Type=Int32
		public int ResearchType;
		//Type=Int32
		public int Soldier;
		//Type=Int32
		public int SoldierTransfer;
		//Type=Int32
		public int MaxLevel;
		//Type=Int32
		public int ResearchValue;
		//Type=Int32
		public int ConsumeResource1;
		//Type=Int32
		public int ConsumeResourceCount1;
		//Type=Int32
		public int ConsumeResource2;
		//Type=Int32
		public int ConsumeResourceCount2;
		//Type=Int32
		public int ConsumeResource3;
		//Type=Int32
		public int ConsumeResourceCount3;
		//Type=Int32
		public int ResearchTime;
		//Type=Int32
		public int Warbook;

		/// <summary>
		/// One pair per non-zero ConsumeResource slot, holding the resource id first and its count
		/// second; there are at most three pairs.
		/// </summary>
		public List<Pair<int,int>> ConsumeResourceList = new List<Pair<int, int>>(3);
		public void Arrange()
		{
			// Built only while empty. A slot whose resource is 0 is dropped together with its
			// count. For example, ConsumeResource1 = 0, ConsumeResource2 = 3 and
			// ConsumeResourceCount2 = 50 yield the single pair (3, 50).
			if (ConsumeResourceList.Count == 0) {
				if (ConsumeResource1 != 0) {
					ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource1,ConsumeResourceCount1));
				}
				if (ConsumeResource2 != 0) {
					ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource2,ConsumeResourceCount2));
				}
				if (ConsumeResource3 != 0) {
					ConsumeResourceList.Add(new Pair<int, int>(ConsumeResource3,ConsumeResourceCount3));
				}
			}
		}
	}

	public class FamilyLevelDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<FamilyLevelData>
	{
		public List<FamilyLevelData> list;
		public Dictionary<int,FamilyLevelData> dict;
		
		public List<FamilyLevelData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, FamilyLevelData>(list.Count);
			foreach (var model in list)
			{
				// Keyed by FamilyLevel; a repeated level throws ArgumentException.
				dict.Add(model.FamilyLevel,model);
			}
		}
	}
	
	[Serializable]
	public class FamilyLevelData
	{
		//Type=Int32
		public int FamilyLevel;
		//Type=Int32
		public int ActiveValue;
		//Type=Int32
		public int MemberLimit;
	}


	/// <summary>
	/// Groups signing rows by family level, so a level maps to all of its rows in list order.
	/// </summary>
	public class FamilySigningDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<FamilySigningData>
	{
		public List<FamilySigningData> list;
		public Dictionary<int,List<FamilySigningData>> dict;
		
		public List<FamilySigningData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			// list.Count is an upper bound on the number of distinct levels, so the dictionary
			// never needs to grow.
			dict=new Dictionary<int, List<FamilySigningData>>(list.Count);
			foreach (var model in list)
			{
				// The first row of a level creates its list. The 7 is only a starting capacity, so
				// more rows per level still fit. Repeated levels are expected here and never
				// throw.
				if (!dict.ContainsKey(model.FamilyLevel)) {
					dict.Add(model.FamilyLevel,new List<FamilySigningData>(7));
				}
				dict[model.FamilyLevel].Add(model);
			}
		}
	}
	
	[Serializable]
	public class FamilySigningData
	{
		public const int REWARD_TYPE_RESOURCE = 1;
		public const int REWARD_TYPE_HERO = 2;
		public const int REWARD_TYPE_SOLDIER = 3;
		public const int REWARD_TYPE_YUANBAO = 4;
		public const int REWARD_TYPE_AP = 5;
		//Type=Int32
		public int ID;
		//Type=Int32
		public int FamilyLevel;
		//Type=Int32
		public int Date;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1ID;
		//Type=Int32
		public int Reward1Num;
	}


	public class ArmyDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<ArmyData>
	{
		public List<ArmyData> list;
		public Dictionary<int,ArmyData> dict;
		
		public List<ArmyData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, ArmyData>(list.Count);
			foreach (var model in list)
			{
				// Keyed by ID; no derived fields are built for army rows.
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class ArmyData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int UnlockType;
		//Type=Int32
		public int ArmyType;
		//Type=Int32
		public int NeedCityLevel;
		//Type=Int32
		public int NeedBuilding;
		//Type=Int32
		public int NeedBuildingLevel;
		//Type=Int32
		public int Soldier;
	}
	
	public class ArmyLevelDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<ArmyLevelData>
	{
		public List<ArmyLevelData> list;
		public Dictionary<int,ArmyLevelData> dict;

		public List<ArmyLevelData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, ArmyLevelData>(list.Count);
			foreach (var model in list)
			{
				// Keyed by Level, so each level may appear only once.
				dict.Add(model.Level,model);
			}
		}
	}
	
	[Serializable]
	public class ArmyLevelData
	{
		//Type=Int32
		public int Level;
		//Type=Int32
		public int ConsumeResource1;
		//Type=Int32
		public int ConsumeResourceCount1;
		//Type=Int32
		public int ConsumeResource2;
		//Type=Int32
		public int ConsumeResourceCount2;
		//Type=Int32
		public int ConsumeResource3;
		//Type=Int32
		public int ConsumeResourceCount3;
		//Type=Int32
		public int CD;
		//Type=Int32
		public int SoldierLimit;
		//Type=Int32
		public int SoldierAttack;
		//Type=Int32
		public int SoldierDefense;
		//Type=Int32
		public int SoldierHP;
	}


	public class DailyJobDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<DailyJobData>
	{
		public List<DailyJobData> list;
		public Dictionary<int,DailyJobData> dict;

		public List<DailyJobData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, DailyJobData>(list.Count);
			foreach (var model in list)
			{
				// Arrange packs the rewards before the row becomes reachable through dict.
				model.Arrange();
				// Keyed by JobId; a repeated JobId throws ArgumentException.
				dict.Add(model.JobId,model);
			}
		}
	}
	
	[Serializable]
	public class DailyJobData
	{
		//Type=Int32
		public int JobId;
		//Type=Int32
		public int JobType;
		//Type=String
		public string JobContent;
		//Type=Int32
		public int JobNum;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1;
		//Type=Int32
		public int Reward1Count;
		//Type=Int32
		public int Reward2Type;
		//Type=Int32
		public int Reward2;
		//Type=Int32
		public int Reward2Count;
		//Type=Int32
		public int Reward3Type;
		//Type=Int32
		public int Reward3;
		//Type=Int32
		public int Reward3Count;
		//Type=Int32
		public int Reward4Type;
		//Type=Int32
		public int Reward4;
		//Type=Int32
		public int Reward4Count;

		public List<int> RewardIdList = new List<int> ();
		public List<int> RewardTypeList = new List<int> ();
		public List<int> RewardCountList = new List<int> ();
		/// <summary>
		/// Packs non-zero reward slots into the aligned lists once, skipping any slot whose reward
		/// id is 0.
		/// </summary>
		public void Arrange()
		{
			if (RewardIdList.Count == 0) {
				if (Reward1 != 0) {
					RewardIdList.Add (Reward1);
					RewardTypeList.Add (Reward1Type);
					RewardCountList.Add (Reward1Count);
				}
				if (Reward2 != 0) {
					RewardIdList.Add (Reward2);
					RewardTypeList.Add (Reward2Type);
					RewardCountList.Add (Reward2Count);
				}
				if (Reward3 != 0) {
					RewardIdList.Add (Reward3);
					RewardTypeList.Add (Reward3Type);
					RewardCountList.Add (Reward3Count);
				}
				if (Reward4 != 0) {
					RewardIdList.Add (Reward4);
					RewardTypeList.Add (Reward4Type);
					RewardCountList.Add (Reward4Count);
				}
			}
		}
	}

	public class HeroLevelRewardDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<HeroLevelRewardData>
	{
		public List<HeroLevelRewardData> list;
		public Dictionary<int,HeroLevelRewardData> dict;
		
		public List<HeroLevelRewardData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, HeroLevelRewardData>(list.Count);
			foreach (var model in list)
			{
				model.Arrange();
				// Arrange runs first, so both the reward lists and HeroIdList are filled before
				// lookup.
				dict.Add(model.ID,model);
			}
		}
	}
	
	[Serializable]
	public class HeroLevelRewardData
	{
		//Type=Int32
		public int ID;
		//Type=String
		public string Hero;
		//Type=Int32
		public int Level;
		//Type=Int32
		public int Reward1Type;
		//Type=Int32
		public int Reward1;
		//Type=Int32
		public int Reward1Count;
		//Type=Int32
		public int Reward2Type;
		//Type=Int32
		public int Reward2;
		//Type=Int32
		public int Reward2Count;
		//Type=Int32
		public int Reward3Type;
		//Type=Int32
		public int Reward3;
		//Type=Int32
		public int Reward3Count;
		//Type=Int32
		public int Reward4Type;
		//Type=Int32
		public int Reward4;
		//Type=Int32
		public int Reward4Count;
		
		public List<int> RewardIdList = new List<int> ();
		public List<int> RewardTypeList = new List<int> ();
		public List<int> RewardCountList = new List<int> ();

		/// <summary>
		/// Hero ids parsed by Arrange from the comma-separated Hero column, in the order they are
		/// written.
		/// </summary>
		public List<int> HeroIdList = new List<int> ();

		public void Arrange()
		{
			if (RewardIdList.Count == 0) {
				if (Reward1 != 0) {
					RewardIdList.Add (Reward1);
					RewardTypeList.Add (Reward1Type);
					RewardCountList.Add (Reward1Count);
				}
				if (Reward2 != 0) {
					RewardIdList.Add (Reward2);
					RewardTypeList.Add (Reward2Type);
					RewardCountList.Add (Reward2Count);
				}
				if (Reward3 != 0) {
					RewardIdList.Add (Reward3);
					RewardTypeList.Add (Reward3Type);
					RewardCountList.Add (Reward3Count);
				}
				if (Reward4 != 0) {
					RewardIdList.Add (Reward4);
					RewardTypeList.Add (Reward4Type);
					RewardCountList.Add (Reward4Count);
				}
				// Parsing sits inside the empty-rewards check, so it runs together with reward
				// packing. For example, "101,205" gives [101, 205]. Convert.ToInt32 accepts
				// surrounding spaces, but an empty piece, as in "101,,205" or an empty Hero,
				// throws FormatException, and a null Hero throws on Split.
				foreach (var id in Hero.Split(',')) {
					HeroIdList.Add (Convert.ToInt32(id));
				}
			}
		}
	}

	public class SoulResolveDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<SoulResolveData>
	{
		public List<SoulResolveData> list;
		public Dictionary<int,SoulResolveData> dict;
		
		public List<SoulResolveData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, SoulResolveData>(list.Count);
			foreach (var model in list)
			{
				// Keyed by Quality rather than ID, so the table may hold one row per quality; a
				// second row with the same quality throws.
				dict.Add(model.Quality,model);
			}
		}
	}
	
	[Serializable]
	public class SoulResolveData
	{
		//Type=Int32
		public int ID;
		//Type=Int32
		public int Quality;
		//Type=Int32
		public int ResolveNum;
	}
	
	public class NPCCityHeroSetDatas : ScriptableObject,ISerializationCallbackReceiver,IDatas<NPCCityHeroSetData>
	{
		public List<NPCCityHeroSetData> list;
		public Dictionary<int,NPCCityHeroSetData> dict;
		
		public List<NPCCityHeroSetData> List
		{
			get { return list; }
			set { list = value; }
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		public void OnAfterDeserialize()
		{
			dict=new Dictionary<int, NPCCityHeroSetData>(list.Count);
			foreach (var model in list)
			{
				// Keyed by HeroSetID; each set's five hero and level pairs stay as flat fields and
				// are not packed into lists.
				dict.Add(model.HeroSetID,model);
			}
		}
	}
	
	[Serializable]
	public class NPCCityHeroSetData
	{
		//Type=Int32
		public int HeroSetID;
		//Type=Int32
		public int HeroID1;
		//Type=Int32
		public int Level1;
		//Type=Int32
		public int HeroID2;
		//Type=Int32
		public int Level2;
		//Type=Int32
		public int HeroID3;
		//Type=Int32
		public int Level3;
		//Type=Int32
		public int HeroID4;
		//Type=Int32
		public int Level4;
		//Type=Int32
		public int HeroID5;
		//Type=Int32
		public int Level5;
	}
}

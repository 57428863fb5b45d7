using SLGSanGuo.DataClass;

namespace SLGSanGuo.Data
{
	/// <summary>
	/// A count of soldiers of one type at an army level (ArmyLevelDatas) and star (0 to 2, the
	/// columns of SoldierDatas). The final values are the star's base value plus the army level's
	/// bonus; the army level also sets how many soldiers a storage takes, the city level how many
	/// heroes.
	/// </summary>
	public class Soldier : Population
	{
		private SoldierId mId;
		private SoldierData mSoldierData;

		public int Level = 1;
		public int Star;

		public Soldier(SoldierId id)
		{
			Id = id;
		}

		public SoldierId Id
		{
			get { return mId; }
			set
			{
				mId = value;
				mSoldierData = DataManager.GetSoldierData((int)value);
			}
		}

		public SoldierData SoldierData
		{
			get { return mSoldierData; }
		}

		public bool Unlocked { get; set; }

		public int MaxSoldierCount
		{
			get { return DataManager.GetArmyLevelData(Level).SoldierLimit; }
		}

		public int HeroMaxCount
		{
			get { return DataManager.GetCityLevelData(City.Level).DeployLimit; }
		}

		public int FinalAttack
		{
			get { return mSoldierData.AttackList[Star] + DataManager.GetArmyLevelData(Level).SoldierAttack; }
		}

		public int FinalDefence
		{
			get { return mSoldierData.DefenceList[Star] + DataManager.GetArmyLevelData(Level).SoldierDefense; }
		}

		public int FinalHP
		{
			get { return mSoldierData.HPList[Star] + DataManager.GetArmyLevelData(Level).SoldierHP; }
		}

		public string NameText
		{
			get { return TextManager.GetText("soldier_name_" + (int)mId); }
		}

		public string DescriptionText
		{
			get { return TextManager.GetText("soldier_desc_" + (int)mId); }
		}

		public string SpriteNameText
		{
			get { return mSoldierData.ImageList[Star]; }
		}
	}
}

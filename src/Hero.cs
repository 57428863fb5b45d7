using SLGSanGuo.DataClass;

/// <summary>
/// A hero of HeroDatas. Attack, defence and hp grow with the level from the table's force, wisdom
/// and leadership.
/// </summary>
public class Hero
{
	public System.Action Event_LevelChanged;
	public System.Action Event_FinalPropertyChanged;
	public System.Action Event_GainedChanged;

	private HeroId mId;
	private HeroData mHeroData;
	private int mLevel = 1;
	private bool mGained;

	public Hero(HeroId id)
	{
		mId = id;
		mHeroData = DataManager.GetHeroData((int)id);
	}

	public HeroId Id
	{
		get { return mId; }
	}

	public HeroData HeroData
	{
		get { return mHeroData; }
	}

	/// <summary>
	/// Whether the player owns this hero.
	/// </summary>
	public bool Gained
	{
		get { return mGained; }
		set
		{
			mGained = value;
			if (Event_GainedChanged != null)
			{
				Event_GainedChanged();
			}
		}
	}

	/// <summary>
	/// The storage the hero is placed in, or null when free.
	/// </summary>
	public IHeroStorage IHeroStorage { get; set; }

	public HeroState State { get; set; }

	public int Level
	{
		get { return mLevel; }
		set
		{
			mLevel = value;
			if (Event_LevelChanged != null)
			{
				Event_LevelChanged();
			}
			if (Event_FinalPropertyChanged != null)
			{
				Event_FinalPropertyChanged();
			}
		}
	}

	public string NameText
	{
		get { return TextManager.GetText("hero_name_" + (int)mId); }
	}

	public int FinalLeadership
	{
		get { return mHeroData.Leadership; }
	}

	public int Attack
	{
		get { return mHeroData.Force * mLevel; }
	}

	public int Defence
	{
		get { return mHeroData.Wisdom * mLevel; }
	}

	public int HP
	{
		get { return mHeroData.Leadership * mLevel; }
	}
}

/// <summary>
/// One soldier type and where its soldiers are: the stock at home, whose army (up to the army
/// level's limit) is the invading storage, and the troop prepared for an attack on a city. A temp
/// soldier stands for another player's troop and counts as unlocked.
/// </summary>
public class Soldier
{
	public System.Action Event_Level_Changed;
	public System.Action Event_ELevel_Changed;
	public System.Action Event_Training_Started;
	public System.Action Event_Training_Finished;

	private SoldierId mId;
	private SLGSanGuo.Data.Soldier mData;
	private SLGSanGuo.Data.Soldier mPreparedData;
	private InvadeSoldierStorage mInvadeSoldierStorage;
	private AttackCityPreparedSoldierStorage mAttackCityPreparedSoldierStorage;

	public Soldier(SoldierId id, bool isTemp)
	{
		mId = id;
		mData = new SLGSanGuo.Data.Soldier((SLGSanGuo.Data.SoldierId)id);
		mData.Unlocked = isTemp;
		mPreparedData = new SLGSanGuo.Data.Soldier((SLGSanGuo.Data.SoldierId)id);
		mInvadeSoldierStorage = new InvadeSoldierStorage(mData);
		mAttackCityPreparedSoldierStorage = new AttackCityPreparedSoldierStorage(mPreparedData);
	}

	public SoldierId Id
	{
		get { return mId; }
	}

	/// <summary>
	/// The soldiers at home.
	/// </summary>
	public SLGSanGuo.Data.Soldier Data
	{
		get { return mData; }
	}

	public InvadeSoldierStorage InvadeSoldierStorage
	{
		get { return mInvadeSoldierStorage; }
	}

	public AttackCityPreparedSoldierStorage AttackCityPreparedSoldierStorage
	{
		get { return mAttackCityPreparedSoldierStorage; }
	}

	/// <summary>
	/// The storage of a SoldierState: Invade the army, AttackCity the prepared troop.
	/// </summary>
	public BaseSoldierStorage GetStorage(SoldierState state)
	{
		if (state == SoldierState.AttackCity)
		{
			return mAttackCityPreparedSoldierStorage;
		}
		return mInvadeSoldierStorage;
	}

	/// <summary>
	/// Sets the number of soldiers counted in a SoldierState (Free and Invade share the stock).
	/// </summary>
	public void SetCount(SoldierState state, int count)
	{
		if (state == SoldierState.AttackCity)
		{
			mPreparedData.PopulationCount = count;
		}
		else
		{
			mData.PopulationCount = count;
		}
	}

	/// <summary>
	/// The army level.
	/// </summary>
	public int Level
	{
		get { return mData.Level; }
	}

	public int DisplayLevel
	{
		get { return mData.Level; }
	}

	public int FinalAttack
	{
		get { return mData.FinalAttack; }
	}

	public int FinalDefence
	{
		get { return mData.FinalDefence; }
	}

	public int FinalHP
	{
		get { return mData.FinalHP; }
	}

	public string NameText
	{
		get { return mData.NameText; }
	}

	public string SpriteNameText
	{
		get { return mData.SpriteNameText; }
	}

	/// <summary>
	/// Orders heroes by id.
	/// </summary>
	public static int SortById(Hero a, Hero b)
	{
		return ((int)a.Id).CompareTo((int)b.Id);
	}
}

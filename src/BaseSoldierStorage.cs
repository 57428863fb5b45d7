/*
 * Wraps a soldier record together with a sorted list of the heroes assigned to it, and keeps two
 * derived numbers current. Hero impact is the sum of the heroes' FinalLeadership, and fighting
 * power combines population, soldier stats, impact and hero stats. The constructor hooks
 * Event_Heros_Changed to recompute impact and to re-subscribe to the current heroes' level and
 * property events. It also forwards the soldier's population change into a fighting power refresh.
 * AddHero, RemoveHero, RemoveAllHeroes and SetHerosToList keep each affected hero's IHeroStorage
 * back-reference and State in step with list membership. Subclasses override only the hero state
 * and the storage type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SLGSanGuo.Data;

public class BaseSoldierStorage : IHeroStorage
{
	/// <summary>
	/// Raised after hero membership changes. The constructor attaches two handlers, and RemoveHero,
	/// RemoveAllHeroes and SetHerosToList invoke it without a null check.
	/// </summary>
	public Action<Hero> Event_Heros_Changed;
	public Action Event_HeroImpact_Changed;
	public Action Event_FightingPower_Changed;
    public Action Event_PopulationCountChanged;
	public Action Event_IsSelected_Changed;

    public BaseSoldierStorage(SLGSanGuo.Data.Soldier pSoldier)
    {
        mSoldier = pSoldier;
        // Handler order matters: impact is recomputed first, and its setter refreshes fighting
        // power. The second handler then moves the level and property subscriptions to the current
        // hero list.
        Event_Heros_Changed += RenewHeroImpact;
        Event_Heros_Changed += HeroChangeHandlerForFightingPower;
        Event_PopulationCountChanged += this.RenewFightingPower;
        // Re-raises the soldier's parameterless population event as this storage's
        // Event_PopulationCountChanged. The constructor already linked that event to
        // RenewFightingPower, so population changes refresh fighting power.
        mSoldier.Event_PopulationCountChanged_NoParameter += () =>
        {
            if (this.Event_PopulationCountChanged != null)
            {
                Event_PopulationCountChanged();
            }
        };
    }
    public virtual HeroState HeroStateInThisStorage
    {
        get
        {
            return HeroState.InArmy;
        }
    }
	protected SLGSanGuo.Data.Soldier mSoldier;
	private System.Collections.Generic.List<Hero> mHeroList = new System.Collections.Generic.List<Hero>();
    private ArmyGroupItem armyGroupItem;

    public ArmyGroupItem ArmyGroupItem
    {
        get { return armyGroupItem; }
        set { armyGroupItem = value; }
    }
    private ArmyInfoItem armyInfoItem;

    public ArmyInfoItem ArmyInfoItem
    {
        get { return armyInfoItem; }
        set { armyInfoItem = value; }
    }
    
	public virtual int PopulationCount
	{
		get 
		{
			// Caps the soldier's population at MaxSoldierCount, so a population of 120 with a
			// maximum of 100 reads as 100. The setter below discards writes; TempSoldierStorage
			// overrides it to write through.
			return mSoldier.PopulationCount<mSoldier.MaxSoldierCount?mSoldier.PopulationCount:mSoldier.MaxSoldierCount;
		}
		set
		{
		}
	}
	
	private int mHeroImpact;
	public int HeroImpact
	{
		get { return mHeroImpact; }
		// Stores the value before refreshing fighting power because the power formula reads
		// HeroImpact.
		set
		{
			mHeroImpact = value;
			RenewFightingPower();
			
			if(Event_HeroImpact_Changed!=null)
			{
				Event_HeroImpact_Changed();
			}
		}
	}
	
	private int mFightingPower;
	public int FightingPower
	{
		get { return mFightingPower; }
		set
		{
			mFightingPower = value;
			
			if(Event_FightingPower_Changed!=null)
			{
				Event_FightingPower_Changed();
			}
		}
	}
	
	public bool IsEmpty
	{
		get
		{
			// Empty only when the capped population is zero or below and no hero is assigned.
			return this.PopulationCount<=0 && mHeroList.Count == 0;
		}
	}
	
	private bool mIsSelected;
	public bool IsSelected
	{
		get{ return mIsSelected; }
		set
		{
			mIsSelected = value;
			if (Event_IsSelected_Changed != null)
			{
				Event_IsSelected_Changed();
			}
		}
	}

    public int MaxHeroCount
    {
        get
        {
            return mSoldier.HeroMaxCount;
        }
    }

    public int MaxSoldierCount
    {
        get { return mSoldier.MaxSoldierCount; }
    }
	
	/// <summary>
	/// Hands out the internal list itself. Changes made through it skip the back-reference, state,
	/// sorting and event work done by AddHero and RemoveHero.
	/// </summary>
	public IList<Hero> Heros
	{
		get
		{
			return this.mHeroList;
		}
	}
	public virtual HeroStorageType HeroStorageType
	{
		get { return HeroStorageType.invadeSoldier; }
	}

    public int Id
    {
        get { return System.Convert.ToInt32(mSoldier.Id); }
    }

    #region IHeroStorage implementation

    public void AddHero(Hero whichHero)
    {
        // Null heroes are ignored, and so is any add once the list holds MaxHeroCount heroes. If
        // the hero already belongs to this storage, Add creates a second entry and the RemoveHero
        // call below drops one, so the hero ends up listed once.
        if (this.mHeroList.Count < this.MaxHeroCount && whichHero != null)
        {
			// 添加新英雄
			mHeroList.Add(whichHero);
			// 如果英雄原本在另外一个士兵，移除它
			if (whichHero.IHeroStorage != null)
            {
				// Detaching from the previous storage raises that storage's Event_Heros_Changed,
				// so its impact and fighting power are recomputed too.
				whichHero.IHeroStorage.RemoveHero(whichHero);
			}
			// 设置英雄的士兵为自己
			whichHero.IHeroStorage = this;
			// 排序
			this.mHeroList.Sort(Sort);
			// 设置新英雄状态
			whichHero.State = HeroStateInThisStorage;
            if (Event_Heros_Changed != null)
            {
                Event_Heros_Changed(whichHero);
            }
        }
    }

    public void RemoveHero(Hero whichHero)
    {
        // Does nothing when the hero is not in this list, because Remove returns false.
        if (this.mHeroList.Remove(whichHero))
        {
			whichHero.IHeroStorage = null;
            this.mHeroList.Sort(this.Sort);
            whichHero.State = HeroState.Free;
            this.Event_Heros_Changed(whichHero);
        }
    }

    public void RemoveAllHeroes()
    {
        // Copies the heroes and clears the list before raising events, so every handler call sees
        // the final empty list. The event fires once per removed hero.
        var temp = new System.Collections.Generic.List<Hero>();
        temp.AddRange(this.mHeroList);

        this.mHeroList.Clear();

        for (int i = 0; i < temp.Count; ++i)
        {
            temp[i].IHeroStorage = null;
            temp[i].State = HeroState.Free;
            this.Event_Heros_Changed(temp[i]);
        }
        temp.Clear();
        temp = null;
    }

    public void SetHerosToList(List<Hero> whichList)
    {
        // Rejects a list longer than MaxHeroCount with only a log message, leaving the current
        // heroes unchanged.
        if (whichList.Count > this.MaxHeroCount)
        {
            Debug.Log("SetHerosToList : The current count of ‘whichList’ Exceeded (＞﹏＜)");
            return;
        }

        // 存放设置前的英雄
        var oldHeros = new System.Collections.Generic.List<Hero>();
        oldHeros.AddRange(mHeroList);
        // 存放设置后的英雄
        var newHeros = new List<Hero>();
        if (whichList != null && whichList.Count > 0)
        {
            newHeros.AddRange(whichList);
        }

        // 将旧英雄的士兵变成一般士兵
        foreach (var hero in mHeroList)
        {
            // Clearing the old heroes' back-references first means any of them that also appear in
            // whichList are not sent back through this storage's RemoveHero in the next loop.
            if (hero.IHeroStorage != null)
            {
                hero.IHeroStorage = null;
            }
        }

        // 将新英雄除名(原所在队除名,有士兵队除名)
        this.mHeroList.Clear();

        // Each new hero is detached from any other storage, which raises that storage's event, and
        // then joins this list with its back-reference pointing here.
        foreach (var hero in whichList)
        {
            // 除名
            if (hero.IHeroStorage != null) { hero.IHeroStorage.RemoveHero(hero); hero.IHeroStorage = null; }
            // 添加入队
            mHeroList.Add(hero);
			// 设置英雄的士兵为自己
			hero.IHeroStorage = this;
        }



        // 排序
        this.mHeroList.Sort(this.Sort);
        // 设置旧队为“空闲”状态
        for (int i = 0; i < oldHeros.Count; ++i)
        {
            // Old heroes are freed before new heroes are marked, so a hero in both lists ends with
            // HeroStateInThisStorage and one dropped from the list ends Free.
            oldHeros[i].State = HeroState.Free;
        }
        // 设置新队状态
        for (int i = 0; i < newHeros.Count; ++i)
        {
            newHeros[i].State = HeroStateInThisStorage;
        }

        oldHeros.Clear();
        newHeros.Clear();
        oldHeros = null;
        newHeros = null;

        if (this.mHeroList.Count > 0)
        {
            // Raises a single event for the whole replacement. The constructor's handlers ignore
            // the hero argument and recompute from the full list.
            this.Event_Heros_Changed(this.mHeroList[this.mHeroList.Count - 1]);
        }
        else
        {
            this.Event_Heros_Changed(null);
        }
    }

    public int Sort(Hero a, Hero b)
    {
        // Comparison used by every List.Sort call here; ordering comes entirely from
        // Soldier.SortById.
        return Soldier.SortById(a, b);
    }
    
	public void RenewHeroImpact()
	{
		// Sums FinalLeadership over the current heroes, so leaderships of 300 and 450 give 750.
		// Assigning HeroImpact then refreshes fighting power.
		int sum = 0;
		for (int i = 0; i < this.Heros.Count; ++i)
		{
			sum += this.Heros[i].FinalLeadership;
		}
		this.HeroImpact = sum;
	}

    public void RenewHeroImpact(Hero whichHero)
    {
        RenewHeroImpact();
    }

	
    /// <summary>
    /// Records which heroes currently carry this storage's handlers, so the next change removes
    /// exactly those subscriptions before adding new ones. Without this, a hero could be subscribed
    /// twice.
    /// </summary>
    List<Hero> heroListForLevelUpEvent = new List<Hero>();
    void HeroChangeHandlerForFightingPower(Hero whichHero)
    {
        foreach (var hero in this.heroListForLevelUpEvent)
        {
            hero.Event_LevelChanged -= this.RenewFightingPower;
            hero.Event_FinalPropertyChanged -= this.RenewFightingPower;
            hero.Event_FinalPropertyChanged -= this.RenewHeroImpact;
        }
        this.heroListForLevelUpEvent.Clear();

        for (int i = 0; i < mHeroList.Count; ++i)
        {
            mHeroList[i].Event_LevelChanged += this.RenewFightingPower;
            mHeroList[i].Event_FinalPropertyChanged += this.RenewFightingPower;
            mHeroList[i].Event_FinalPropertyChanged += this.RenewHeroImpact;

            this.heroListForLevelUpEvent.Add(mHeroList[i]);
        }
    }

	public void RenewFightingPower()
    {
        // Worked example: population 100 with attack 20 and defence 10 gives 3000. A HeroImpact of
        // 750 scales that by 1.75 to 5250. Adding 100 × an HP of 50 gives 10250. A living hero
        // with 30 attack, 20 defence and 100 HP adds 150, giving 10400, which becomes 1040 after
        // the division by 10.
        long whichFp = this.PopulationCount * (this.mSoldier.FinalAttack + this.mSoldier.FinalDefence);
		whichFp = System.Convert.ToInt64((this.HeroImpact / 1000F + 1) * whichFp);
		whichFp += this.PopulationCount * this.mSoldier.FinalHP;
		foreach (Hero hero in this.Heros)
        {
			if(hero.HP>0){
            	whichFp += hero.Defence + hero.Attack + hero.HP;
			}
		}        

        // Clamps to int.MaxValue before the narrowing Convert.ToInt32 below.
        if (whichFp > int.MaxValue)
        {
            Debug.LogWarning("RenewFightingPower : amount Exceed the Max int32 Value");
            whichFp = int.MaxValue;
        }
		// A storage with any population is given at least 1 before and after the division. For
		// example, a raw total of 5 would truncate to 0 and is raised to 1.
		if(whichFp<=0 && this.PopulationCount>0){
			whichFp = 1;
		}
		int fightingPower = Convert.ToInt32(whichFp)/10;
		if(fightingPower <= 0  && this.PopulationCount>0){
			fightingPower = 1;
		}
        this.FightingPower = fightingPower;
    }
    /// <summary>
    /// Overload with the Action&lt;Hero&gt; signature so it can subscribe to hero events; the
    /// argument is ignored.
    /// </summary>
    public void RenewFightingPower(Hero whichHero)
    {
        RenewFightingPower();
    }
	#endregion
}

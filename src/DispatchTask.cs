/*
 * Sends heroes to a destination through a network or UI request, one task at a time, and moves on
 * when each reply arrives. Run starts a task's request. Its callback checks the reply code:
 * success calls NextTask, and failure calls OnError, which reports DispatchedHeroList to the
 * owning chain and then still calls NextTask. The base class holds the nextTask link and the
 * owning chain, and DispatchTaskChain.AddDispatchTask sets both. The last task's NextTask tells
 * the chain that every task has finished.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class SingleBuildingDispatchTask : SingleBaseDispatchTask
{
	private BuildingId mBuildingId;
	private List<Hero> mHeroList;
	public override List<Hero> DispatchedHeroList { get { return mHeroList; } }

	public SingleBuildingDispatchTask(BuildingId buildingId, List<Hero> heroList)
	{
		mBuildingId = buildingId;
		mHeroList = heroList;
	}

	public override void Run()
	{
		// The reply is handled later in DispatchHeroToBuildingCallback, and only that callback
		// advances the chain.
		NetworkManager.DispatchHeroToBuilding(mHeroList, mBuildingId, DispatchHeroToBuildingCallback);
	}
	private void DispatchHeroToBuildingCallback(JsonObject jsonData)
	{
		// The hero-choosing UI sees every reply, successful or not, before the chain moves on.
		UISystem.Instance.heroChoosingUI.DispatchHeroToBuildingCallback(jsonData);
		if (Convert.ToInt32(jsonData["code"]) == NetworkManager.CODE_OK)
		{
			NextTask();
		}
		else
		{
			OnError();
		}
	}

	public override void NextTask()
	{
		base.NextTask();
	}

	public override void OnError()
	{
		base.OnError();
		Debug.LogWarning("An error happened when SingleBuildingDispatchTask running, bid : " + Convert.ToInt32(mBuildingId));
	}
}

public class SingleInvadeSoldierDispatchTask : SingleBaseDispatchTask
{
	private SoldierId mSoldierId;
	private List<Hero> mHeroList;
	public override List<Hero> DispatchedHeroList { get { return mHeroList; } }

	public SingleInvadeSoldierDispatchTask(SoldierId soldierId, List<Hero> heroList)
	{
		mSoldierId = soldierId;
		mHeroList = heroList;
	}

	public override void Run()
	{
		NetworkManager.DispatchHeroToSoldier(mHeroList, mSoldierId, DispatchHeroToSoldierCallback);
	}
	private void DispatchHeroToSoldierCallback(JsonObject jsonData)
	{
		UISystem.Instance.heroChoosingUI.DispatchHeroToSoldierCallback(jsonData);
		if (Convert.ToInt32(jsonData["code"]) == NetworkManager.CODE_OK)
		{
			NextTask();
		}
		else
		{
			OnError();
		}
	}

	public override void NextTask()
	{
		base.NextTask();
	}

	public override void OnError()
	{
		base.OnError();
		Debug.LogWarning("An error happened when SingleInvadeSoldierDispatchTask running, sid : " + Convert.ToInt32(mSoldierId));
	}
}

public class SingleFamilyTeamDispatchTask : SingleBaseDispatchTask
{
	private List<Hero> mHeroList;
	public override List<Hero> DispatchedHeroList { get { return mHeroList; } }

	public SingleFamilyTeamDispatchTask(List<Hero> heroList)
	{
		mHeroList = heroList;
	}

	public override void Run()
	{
		// Accepts a list of zero or one hero. A null list, or one with two or more heroes, fails
		// at once through OnError, which still advances the chain.
		if (mHeroList != null && mHeroList.Count <= 1)
		{
			Hero hero = null;
			// An empty list passes a null hero to JoinTeam.
			if (mHeroList.Count > 0)
				hero = mHeroList[0];
			UISystem.Instance.familyUI.JoinTeam(hero, TryJoinTeamCallback);
		}
		else
		{
			OnError();
		}
	}
	void TryJoinTeamCallback(JsonObject jsonData, bool canRequest)
	{
		// canRequest false means no request was allowed and counts as a failure. A null reply with
		// canRequest true counts as success.
		if (canRequest)
		{
			if (jsonData != null)
			{
				if (Convert.ToInt32(jsonData["code"]) == NetworkManager.CODE_OK)
				{
					NextTask();
				}
				else
				{
					OnError();
				}
			}
			else
			{
				NextTask();
			}
 		}
		else
		{
			OnError();
		}

	}

	public override void NextTask()
	{
		base.NextTask();
	}

	public override void OnError()
	{
		base.OnError();
		Debug.LogWarning("An error happened when SingleFamilyTeamDispatchTask running");
	}
}

public class SingleAttackCitySoldierDispatchTask : SingleBaseDispatchTask
{
	private Dictionary<SoldierId, List<Hero>> mAttackCityPrepareSoldierToHeros;
	private List<Hero> mHeroList = new List<Hero>();
	public override List<Hero> DispatchedHeroList { get { return mHeroList; } }

	public SingleAttackCitySoldierDispatchTask(Dictionary<SoldierId, List<Hero>> soldierToHeroDict)
	{
		mAttackCityPrepareSoldierToHeros = soldierToHeroDict;
	}

	public override void Run()
	{
		// Builds one troop entry for every soldier type in GameSystem.Soldiers, not only the types
		// in the constructor's dictionary, and sends them all in a single request.
		List<SetPreTroopData> troops = new List<SetPreTroopData>();
		foreach (var soldierIdToSoldier in GameSystem.Soldiers)
		{
			SetPreTroopData troopData = new SetPreTroopData();
			troopData.sid = Convert.ToInt32(soldierIdToSoldier.Key);
			troopData.num = GameSystem.Soldiers[soldierIdToSoldier.Key].AttackCityPreparedSoldierStorage.PopulationCount;
			// A soldier type without an entry in newAttackCityPkSoldiers gets position 0.
			if (GameSystem.newAttackCityPkSoldiers.ContainsKey(soldierIdToSoldier.Key))
			{
				troopData.pos = GameSystem.newAttackCityPkSoldiers[soldierIdToSoldier.Key];
			}
			else
			{
				troopData.pos = 0;
			}
			// Heroes given to the constructor for a soldier type replace the heroes already stored
			// with that type's prepared troop.
			if (mAttackCityPrepareSoldierToHeros.ContainsKey(soldierIdToSoldier.Key))
			{
				troopData.heros.AddRange(mAttackCityPrepareSoldierToHeros[soldierIdToSoldier.Key]);
			}
			else
			{
				troopData.heros.AddRange(soldierIdToSoldier.Value.AttackCityPreparedSoldierStorage.Heros);
			}
			if(troopData.heros != null)
			{
				// DispatchedHeroList gathers the heroes of every troop, so a failure reports all
				// of them to the chain.
				mHeroList.AddRange(troopData.heros);
			}

			troops.Add(troopData);
		}
		NetworkManager.SetAtkCityArmys(troops, SetAtkCityArmysFinish);
	}

	private void SetAtkCityArmysFinish(JsonObject jsonData)
	{
		UISystem.Instance.attackCityUI.SetAtkCityArmysFinish(jsonData);
		if (Convert.ToInt32(jsonData["code"]) != NetworkManager.CODE_OK)
		{
			OnError();
		}
		else
		{
			NextTask();
		}
	}
}

public abstract class SingleBaseDispatchTask
{
	/// <summary>
	/// A null nextTask marks the last task in the chain.
	/// </summary>
	public SingleBaseDispatchTask nextTask;
	public DispatchTaskChain myTaskChain;
	public abstract List<Hero> DispatchedHeroList { get; }
	public abstract void Run();

	protected SingleBaseDispatchTask()
	{
	}

	/// <summary>
	/// Runs the next task or, at the end, notifies the chain. If neither is set, the run simply
	/// stops here.
	/// </summary>
	public virtual void NextTask()
	{
		if (nextTask != null)
		{
			nextTask.Run();
		}
		else if (myTaskChain != null)
		{
			myTaskChain.OnAllTaskFinished();
		}
	}

	/// <summary>
	/// Records this task's heroes as failed and then continues, so one failure does not halt the
	/// rest of the chain.
	/// </summary>
	public virtual void OnError()
	{
		if (myTaskChain != null)
		{
			myTaskChain.OnTaskFailed(DispatchedHeroList);
		}
		NextTask();
	}
}

using System;
using System.Collections.Generic;
using SimpleJson;
using SLGSanGuo.DataClass;

/// <summary>
/// The player's world: soldiers, heroes, resources, workers and buildings, made from the tables
/// when Instance is first touched, and the server's clock. Resources hold, beside the rows of
/// ResourceDatas, the agents for action points, civilians, each soldier (70000 + its id) and each
/// hero's souls (80000 + its id).
/// </summary>
public class GameSystem
{
	public System.Action Event_TotalOwnedBuildingLevelChanged;
	public System.Action Event_OwnedHeroCountChanged;
	public System.Action Event_TotalPopulationChanged;

	/// <summary>
	/// Place in the line of each soldier type of the troop prepared for an attack on a city.
	/// </summary>
	public static Dictionary<SoldierId, int> newAttackCityPkSoldiers = new Dictionary<SoldierId, int>();

	private static GameSystem instance;
	private static long serverTimeAtSync;
	private static float realTimeAtSync;

	private Dictionary<SoldierId, Soldier> mSoldiers = new Dictionary<SoldierId, Soldier>();
	private Dictionary<HeroId, Hero> mHeros = new Dictionary<HeroId, Hero>();
	private Dictionary<ResourceId, Resource> mResources = new Dictionary<ResourceId, Resource>();
	private Dictionary<WorkerId, Worker> mWorkers = new Dictionary<WorkerId, Worker>();
	private Dictionary<BuildingId, Building> mBuildings = new Dictionary<BuildingId, Building>();
	private bool mInited;

	public static GameSystem Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameSystem();
			}
			return instance;
		}
	}

	private GameSystem()
	{
		foreach (ResourceData data in DataManager.GetResourceDatas().list)
		{
			Resource resource = new Resource(data);
			resource.Unlocked = true;
			mResources.Add(resource.Id, resource);
		}
		AddResource(new ResourceAgentForAP());
		AddResource(new ResourceAgentForCivilian());
		foreach (SoldierData data in DataManager.GetSoldierDatas().list)
		{
			Soldier soldier = new Soldier((SoldierId)data.ID, false);
			mSoldiers.Add(soldier.Id, soldier);
			AddResource(new ResourceAgentForSoldier(soldier.Data));
		}
		foreach (HeroData data in DataManager.GetHeroDatas().list)
		{
			Hero hero = new Hero((HeroId)data.ID);
			mHeros.Add(hero.Id, hero);
			AddResource(new ResourceAgentForHeroSoul(new HeroSoul(hero)));
		}
		foreach (WorkerData data in DataManager.GetWorkerDatas().list)
		{
			mWorkers.Add((WorkerId)data.ID, new Worker(data));
		}
		foreach (BuildingData data in DataManager.GetBuildingDatas().list)
		{
			mBuildings.Add((BuildingId)data.ID, new Building(data));
		}
	}

	private void AddResource(Resource resource)
	{
		mResources.Add(resource.Id, resource);
	}

	/// <summary>
	/// Ties the totals' events to the things they sum, once.
	/// </summary>
	public void Init()
	{
		if (mInited)
		{
			return;
		}
		mInited = true;
		foreach (Hero hero in mHeros.Values)
		{
			hero.Event_GainedChanged += () =>
			{
				if (Event_OwnedHeroCountChanged != null)
				{
					Event_OwnedHeroCountChanged();
				}
			};
		}
		foreach (Soldier soldier in mSoldiers.Values)
		{
			soldier.Data.Event_PopulationCountChanged_NoParameter += () =>
			{
				if (Event_TotalPopulationChanged != null)
				{
					Event_TotalPopulationChanged();
				}
			};
			soldier.InvadeSoldierStorage.Event_FightingPower_Changed += () =>
			{
				if (Player.Instance.Event_TotalFightingPowerChanged != null)
				{
					Player.Instance.Event_TotalFightingPowerChanged();
				}
			};
		}
	}

	public static Dictionary<SoldierId, Soldier> Soldiers
	{
		get { return Instance.mSoldiers; }
	}

	public static Dictionary<HeroId, Hero> Heros
	{
		get { return Instance.mHeros; }
	}

	public static Dictionary<ResourceId, Resource> Resources
	{
		get { return Instance.mResources; }
	}

	public static Dictionary<WorkerId, Worker> Workers
	{
		get { return Instance.mWorkers; }
	}

	public static Dictionary<BuildingId, Building> Buildings
	{
		get { return Instance.mBuildings; }
	}

	public static int GetResourceCount(ResourceId id)
	{
		return Resources[id].ResourceCount;
	}

	public static int TotalOwnedBuildingLevel
	{
		get
		{
			int sum = 0;
			foreach (Building building in Buildings.Values)
			{
				sum += building.Level;
			}
			return sum;
		}
	}

	public static int CurrentOwnedHeroCount
	{
		get
		{
			int count = 0;
			foreach (Hero hero in Heros.Values)
			{
				if (hero.Gained)
				{
					count++;
				}
			}
			return count;
		}
	}

	public static int TotalAvailableHeroCount
	{
		get { return Heros.Count; }
	}

	/// <summary>
	/// All soldiers at home.
	/// </summary>
	public static int TotalPopulation
	{
		get
		{
			int sum = 0;
			foreach (Soldier soldier in Soldiers.Values)
			{
				sum += soldier.Data.PopulationCount;
			}
			return sum;
		}
	}

	/// <summary>
	/// Takes the server's time (ms) as now; the clock runs on from it with the game's real time.
	/// </summary>
	public static void SetServerTime(long serverTimeMs)
	{
		serverTimeAtSync = serverTimeMs;
		realTimeAtSync = UnityEngine.Time.realtimeSinceStartup;
	}

	/// <summary>
	/// The server's time in milliseconds.
	/// </summary>
	public static long GetCurrentServerTimeLong()
	{
		return serverTimeAtSync + (long)((UnityEngine.Time.realtimeSinceStartup - realTimeAtSync) * 1000);
	}

	/// <summary>
	/// The server's time in seconds.
	/// </summary>
	public static double GetCurrentServerTime()
	{
		return GetCurrentServerTimeLong() / 1000.0;
	}

	/// <summary>
	/// Soldiers of a troop the server sent ([{"sid","num","pos","heros":[{"id","level"}]}]), each a
	/// temp soldier holding its count and heroes in the storage of the SoldierState given.
	/// </summary>
	public static List<Soldier> ConstructSoldierList(JsonArray troopDatas, int state)
	{
		List<Soldier> soldiers = new List<Soldier>();
		foreach (JsonObject troopData in troopDatas)
		{
			Soldier soldier = new Soldier((SoldierId)Convert.ToInt32(troopData["sid"]), true);
			soldier.SetCount((SoldierState)state, Convert.ToInt32(troopData["num"]));
			BaseSoldierStorage storage = soldier.GetStorage((SoldierState)state);
			foreach (JsonObject heroData in (JsonArray)troopData["heros"])
			{
				Hero hero = new Hero((HeroId)Convert.ToInt32(heroData["id"]));
				hero.Level = Convert.ToInt32(heroData["level"]);
				storage.AddHero(hero);
			}
			soldiers.Add(soldier);
		}
		return soldiers;
	}

	/// <summary>
	/// The places in the line of a troop's soldiers, in the troop's order.
	/// </summary>
	public static List<int> ConstructSoldierPosList(JsonArray troopDatas)
	{
		List<int> positions = new List<int>();
		foreach (JsonObject troopData in troopDatas)
		{
			positions.Add(Convert.ToInt32(troopData["pos"]));
		}
		return positions;
	}

	/// <summary>
	/// The summed fighting power of the soldiers' storages of a SoldierState.
	/// </summary>
	public static int CalculateArmyFightingForce(List<Soldier> soldiers, int state)
	{
		int force = 0;
		foreach (Soldier soldier in soldiers)
		{
			force += soldier.GetStorage((SoldierState)state).FightingPower;
		}
		return force;
	}
}

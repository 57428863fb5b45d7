/// <summary>
/// The player's own state. Diamonds (YuanBao) and faction battle medals are kept by their
/// resources in GameSystem.Resources; the fighting power is that of the soldiers' armies.
/// </summary>
public class Player
{
	public System.Action Event_VipLevelChanged;
	public System.Action Event_APChanged;
	public System.Action Event_APLimitChanged;
	public System.Action Event_TotalFightingPowerChanged;
	public System.Action Event_MyHeadIconChanged;

	private static Player instance;
	private static int headIconId;
	private static int vip;
	private static int ap;
	// No answer carries the limit yet, so it starts at the base one.
	private static int apLimit = 100;

	public static Player Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Player();
			}
			return instance;
		}
	}

	public static int UID { get; set; }
	public static string PlayerName { get; set; }
	/// <summary>The player's rank in the faction battle shop: 0, or an office id from 1001 up.</summary>
	public static int Officer { get; set; }
	public static int TraderBuyCount { get; set; }
	/// <summary>Diamonds to reset the exclusive shop's buy count.</summary>
	public static int TraderResetCost { get; set; }
	public static int PreAttackCityFightCount { get; set; }
	/// <summary>Server time (ms) up to which the player has read his private chat.</summary>
	public static long LastPrivateChatReadTime { get; set; }
	/// <summary>The player's family, or null.</summary>
	public static Family Family { get; set; }

	public static bool HasPreAttackCityFightCount
	{
		get { return PreAttackCityFightCount > 0; }
	}

	public static int HeadIconId
	{
		get { return headIconId; }
		set
		{
			headIconId = value;
			if (Instance.Event_MyHeadIconChanged != null)
			{
				Instance.Event_MyHeadIconChanged();
			}
		}
	}

	public static int Vip
	{
		get { return vip; }
		set
		{
			vip = value;
			if (Instance.Event_VipLevelChanged != null)
			{
				Instance.Event_VipLevelChanged();
			}
		}
	}

	public static int AP
	{
		get { return ap; }
		set
		{
			ap = value;
			if (Instance.Event_APChanged != null)
			{
				Instance.Event_APChanged();
			}
		}
	}

	public static int AP_Limit
	{
		get { return apLimit; }
	}

	public static int YuanBao
	{
		get { return GameSystem.GetResourceCount(ResourceId.Diamond); }
		set { GameSystem.Resources[ResourceId.Diamond].SetCount(value); }
	}

	public static int FactionBattleMedal
	{
		get { return GameSystem.GetResourceCount(ResourceId.FactionBattleMedal); }
		set { GameSystem.Resources[ResourceId.FactionBattleMedal].SetCount(value); }
	}

	public static int TotalFightingPower
	{
		get
		{
			int power = 0;
			foreach (Soldier soldier in GameSystem.Soldiers.Values)
			{
				power += soldier.InvadeSoldierStorage.FightingPower;
			}
			return power;
		}
	}

	/// <summary>
	/// self for the player, family for a member of his family, enemy for anyone else.
	/// </summary>
	public static RelationshipType CheckRelationship(int uid)
	{
		if (uid == UID)
		{
			return RelationshipType.self;
		}
		if (Family != null && Family.Members.Exists((FamilyMember m) => m.uid == uid))
		{
			return RelationshipType.family;
		}
		return RelationshipType.enemy;
	}
}

/*
 * Holds the local player's faction battle team state: positions, troop state, arrival timing and
 * team members. Refresh makes iAmLeader true when teamId equals the player's UID. It makes
 * teamAlive true when any member is alive, and always true during the Join phase or while there is
 * no troop. Reset clears team data but leaves positions, troopState, tIndex, freeJoin and
 * factionId untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class FactionBattleMyInfo : MonoBehaviour {

	public ManyActorAnimItem myActor;
	[HideInInspector]
	public FactionID factionId;
	
	public int lastSitePosX;
	public int lastSitePosY;
	
	public int sitePosX;
	public int sitePosY;
	
	// team
	public bool teamAlive = true;
	public bool iAmLeader = false;
	public FactionTroopState troopState = FactionTroopState.None;
	public int cycleArrive = 0;
	public int hourArrive = 0;
	public int siteID = 0;
	public int fromSiteID = 0;
	public int teamId = 0;
	public long tIndex = 0;
	public bool freeJoin = false;
	public List<FactionBattleTeamMember> members = new List<FactionBattleTeamMember>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	
	public void Refresh()
	{
		if (teamId == Player.UID)
		{
			iAmLeader = true;
		}
		else
		{
			iAmLeader = false;
		}
		
		// An empty member list leaves teamAlive false, unless the phase or troop check below sets
		// it back to true.
		teamAlive = false;
		foreach (FactionBattleTeamMember member in members)
		{
			if (member.alive)
			{
				teamAlive = true;
				break;
			}
		}
		
		// These cases count as alive regardless of members, so MapCellOnClick's alive check passes
		// outside combat.
		if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join || troopState == FactionTroopState.None || troopState == FactionTroopState.NoJoinTroop)
		{
			teamAlive = true;
		}
	}
	
	public void Reset()
	{
		members.Clear();
		teamAlive = true;
		iAmLeader = false;
		teamId = 0;
		cycleArrive = 0;
		hourArrive = 0;
		siteID = 0;
		fromSiteID = 0;
	}
}

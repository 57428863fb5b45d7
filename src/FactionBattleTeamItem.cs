/*
 * Displays one faction battle team card. Assigning a non-null TeamData fills in the team name,
 * total power, arrival time and every member slot through SetContent. The card exposes its dynamic
 * sprites through IDynamicSpritesProvider, and on Start it asks DynamicAtlasProvider to supply the
 * Family atlas for them.
 */
using UnityEngine;
using System.Collections.Generic;

public class FactionBattleTeamItem : MonoBehaviour, IDynamicSpritesProvider {
	
	public UILabel teamNameLabel;
	public UILabel teamPowerLabel;
	public UILabel arriveTimeLabel;
	
	public UISprite backgroundSprite;
	
	public UISprite s_backgroundSprite;
	
	public UISprite[] dynamicSprites;
	
	private FactionBattleTeam teamData;
	
	public List<FactionBattleTeamMemberItem> teamMemberItemList = new List<FactionBattleTeamMemberItem>();
	
	UISprite[] IDynamicSpritesProvider.DynamicSprites {
		get {
			return dynamicSprites;
		}
		set {
			dynamicSprites = value;
		}
	}
	
	/// <summary>
	/// Assigning null stores null but leaves the labels showing the previous team, because only a
	/// non-null value calls SetContent.
	/// </summary>
	public FactionBattleTeam TeamData{
		set{
			teamData = value;
			if(teamData != null){
				SetContent();	
			}
			
		}
		get{
			
			return teamData;
		}
		
	}
	
    void Start() {
    	DynamicAtlasProvider.Instance.ProvideAtlasForPrefab(DynamicAtlasEnum.Family, gameObject, dynamicSprites);
    }	
	
	public void SetContent() {
		// Power is summed over all members. If any member has serverid 0 or less, the team counts
		// as an enemy and its power shows "???". For example, members with power 100 and 250 and
		// positive server ids show 350.
		int teamPower = 0;
		bool isEnemy = false;
		foreach (FactionBattleTeamMember member in teamData.members) {
			teamPower += member.power;
			
			if (member.serverid <= 0) {
				isEnemy = true;
			}
		}
		teamNameLabel.text = string.Format("{0}{1}", teamData.teamName, TextManager.GetText("fb_team"));
		
		if (!isEnemy) {
			teamPowerLabel.text = string.Format("{0}: {1}", TextManager.GetText("army_force"), teamPower.ToString());
		}
		else {
			teamPowerLabel.text = string.Format("{0}: {1}", TextManager.GetText("army_force"), "???");
		}
		
		// A negative hourArrive means the team has already arrived. Otherwise, for example, 3
		// shows as 3 followed by the hour and arrive texts.
		if (teamData.hourArrive < 0) {
			arriveTimeLabel.text = TextManager.GetText("arrived");
		}
		else{
			arriveTimeLabel.text = string.Format("{0}{1}{2}", teamData.hourArrive, TextManager.GetText("hour"), TextManager.GetText("arrive"));
		}
		
		// Every slot is refreshed. An index at or past the member count marks the slot as empty,
		// so 2 members in 5 slots leave slots 2 to 4 empty.
		for (int i = 0; i < teamMemberItemList.Count; ++i) {
			FactionBattleTeamMemberItem item = teamMemberItemList[i];
			
			item.Refresh(this, i, i >= teamData.members.Count);
		}
	}
	
	void OnDestroy() {
		if (null != UISystem.Instance && null != UISystem.Instance.familyUI) {
		}
	}
	
	void LoadAtlas() {
		UIAtlas atlas = UISystem.Instance.familyUI.familyAtlas;
		for (int i = 0; i < dynamicSprites.Length; ++i) {
			dynamicSprites[i].atlas = atlas;
		}
	}	
}

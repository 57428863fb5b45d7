/*
 * Shows one slot in a team card. Refresh binds the slot to its team item and index, then shows
 * either the member's name, head icon and defeated mask, or an empty slot with a free-join or
 * apply plus icon. Clicking a filled slot fetches that member's troop detail and opens the detail
 * page. Clicking an empty slot checks the phase, the player's troop state and their faction, and
 * may ask to join. On confirmation JoinTeamConfirm sends the application, and its callback either
 * places the player in the team and reloads battle data or reports that the application was sent.
 */
using UnityEngine;
using SimpleJson;

public class FactionBattleTeamMemberItem : MonoBehaviour {
	
	public UILabel playerNameLabel;
	public HeadIconForScaleItem playerHeadIconItem;
	
	public UISprite noPlayerSprite;
	
	public GameObject freePlus;
	public GameObject applyPlus;
	
	public GameObject mask;
	
	/// <summary>
	/// Set by Refresh and cleared by Reset. ItemOnClick and both callbacks read the team through
	/// it, so Refresh must run before the slot can be clicked.
	/// </summary>
	private FactionBattleTeamItem factionBattleTeamItem;
	private int memberIndex;
	
	/// <summary>
	/// Starts true, so a slot that has never been refreshed is treated as empty.
	/// </summary>
	private bool emptyPos = true;
	
	void Start () {
		
	}
	
	/// <summary>
	/// Only hides the icon, shows the placeholder and clears the binding. emptyPos, the mask and
	/// the plus icons keep their last state.
	/// </summary>
	public void Reset(){
		playerHeadIconItem.gameObject.SetActive(false);
		noPlayerSprite.gameObject.SetActive(true);
		playerNameLabel.text = string.Empty;
		
		factionBattleTeamItem = null;
		memberIndex = 0;
	}
	
	public void Refresh(FactionBattleTeamItem teamItem, int index ,bool _emptyPos){
		factionBattleTeamItem = teamItem;
		memberIndex = index;
		emptyPos = _emptyPos;
		
		// A filled slot reads members[memberIndex], so the index must be below the member count.
		// SetContent guarantees this by passing empty for any higher index.
		if(!emptyPos){
			playerNameLabel.text = factionBattleTeamItem.TeamData.members[memberIndex].nick;
			playerHeadIconItem.HeadIconId = factionBattleTeamItem.TeamData.members[memberIndex].icon;			
			mask.gameObject.SetActive(!factionBattleTeamItem.TeamData.members[memberIndex].alive);
		}else{
			playerNameLabel.text = string.Empty;
			mask.gameObject.SetActive(false);
		}
		
		noPlayerSprite.gameObject.SetActive(emptyPos);
		// At most one plus icon shows, and only on an empty slot: the free icon when the team
		// allows free joining, the apply icon otherwise.
		freePlus.SetActive(emptyPos && teamItem.TeamData.freeJoin);
		applyPlus.SetActive(emptyPos && !teamItem.TeamData.freeJoin);
		playerHeadIconItem.gameObject.SetActive(!emptyPos);
	}
	
	public void ItemOnClick() {
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		
		
		// The checks run in order: first the Join phase, then the troop state. None means the
		// player has not joined the battle. NoJoinTroop allows joining only a team of the player's
		// own faction. Any other state means the player is already in a troop.
		if(emptyPos){			
			if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join) {
				if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.None) {
					UISystem.ShowDialog(TextManager.GetText("fb_need_join_battle"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
				}
				else if(FactionBattleUI.FBMyInfo.troopState == FactionTroopState.NoJoinTroop){
					if (FactionBattleUI.FBMyInfo.factionId == FactionBattleSiteDetailPage.currentTeamFaction) {
						UISystem.ShowDialog(string.Format(TextManager.GetText("fb_join_team_prompt"), factionBattleTeamItem.TeamData.teamName), string.Empty, ConfirmStyle.YesNo, XiaoChanStyle.normal, JoinTeamConfirm, null, string.Empty, string.Empty, true);
                    }
                    else {
						UISystem.ShowDialog(TextManager.GetText("fb_just_join_your_faction"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
					}
				}
				else {
					UISystem.ShowDialog(TextManager.GetText("fb_has_join_troop"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
				}
			}
			else {
				UISystem.ShowDialog(TextManager.GetText("fb_no_join_phase_no_troop"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
			}
		}
		else{
			NetworkManager.FactionTroopDetail(factionBattleTeamItem.TeamData.members[memberIndex].uid, FactionTroopDetailFinish);
		}
	}
	
	public void JoinTeamConfirm(bool result) {
		if (result) {
			NetworkManager.FactionTeamApply(factionBattleTeamItem.TeamData.id, FactionTeamApplyFinish);
		}
	}
	
	private void FactionTroopDetailFinish(JsonObject data) {
		int code = System.Convert.ToInt32(data["code"]);	
		Debug.Log(string.Format("FactionTroopDetailFinish --------------- with code:{0} data:{1}", code, data));
		if (NetworkManager.CODE_OK == code) {
			bool showChat = false;
			// Chat is offered only when the slot belongs to the player's own team and is not the
			// player.
			if (factionBattleTeamItem.TeamData.id == FactionBattleUI.FBMyInfo.teamId
				&& factionBattleTeamItem.TeamData.members[memberIndex].uid != Player.UID) {
				showChat = true;
			}
			JsonArray troop = data["troop"] as JsonArray;
			UISystem.Instance.factionBattleUI.troopDetailPage.Show(factionBattleTeamItem.TeamData.members[memberIndex].uid, factionBattleTeamItem.TeamData.members[memberIndex].serverid, troop, playerNameLabel.text, playerHeadIconItem.HeadIconId, factionBattleTeamItem.TeamData.members[memberIndex].power, showChat);
		}
	}
	
	private void FactionTeamApplyFinish(JsonObject data) {
		int code = System.Convert.ToInt32(data["code"]);	
		Debug.Log(string.Format("FactionTeamApplyFinish --------------- with code:{0} data:{1}", code, data));
		
		if (NetworkManager.CODE_OK == code) {
			// An InTeam result means the player joined at once. Any other joinResult is treated as
			// an application that is still pending.
			if (System.Convert.ToInt32(data["joinResult"]) == (int)FactionTeamJoinResult.InTeam) {
				FactionBattleUI.RefreshMyInfo(data["teamInfo"] as JsonObject, false);
				// Assigned after RefreshMyInfo, so AtSite is the value left in troopState whatever
				// that call set.
				FactionBattleUI.FBMyInfo.troopState = FactionTroopState.AtSite;
				
				UISystem.ShowDialog(TextManager.GetText("fb_join_team_joined"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
				// After joining, the battle summary and the site's team list are requested again
				// so other views reflect the new membership.
				NetworkManager.FactionBattleSummary(FactionBattleUI.instance.FactionBattleSummaryFinish);
				UISystem.Instance.factionBattleUI.siteDetailPage.DownloadAndRefreshSiteTeams();
				// 加入军队需重新设置最后一个有军队的行列
				UISystem.Instance.factionBattleUI.siteDetailPage.SetLastSiteRowColumn();
			}
			else {
				UISystem.ShowDialog(TextManager.GetText("fb_join_team_applyed"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
			}
		}
	}
}

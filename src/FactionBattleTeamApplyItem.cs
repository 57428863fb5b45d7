/*
 * Shows one player row in a faction battle team list, keyed by that player's uid. ShowAgree
 * switches the row between applicant mode, where the button reads "agree", and member mode, where
 * it reads "detail". That mode decides what the button does and whether chat is offered on the
 * detail page. Agreeing sends an approval only during the Join phase and shows a dialog in any
 * other phase. On success it refreshes the player's team info and raises Event_AgreeApply. Detail
 * requests open the troop detail page with the returned troop array.
 */
using UnityEngine;
using SimpleJson;

public class FactionBattleTeamApplyItem : MonoBehaviour {
	/// <summary>
	/// Receives the applicant uid taken from the sent request's "applyuid", not from this row's uid
	/// field.
	/// </summary>
	public System.Action<int> Event_AgreeApply;
	
	public UISprite background;
	public UILabel playerNameLabel;
	public UILabel powerLabel;
	public HeadIconForScaleItem headIconItem;
	public GameObject buttonAgree;
	public UILabel buttonAgreeLabel;
    
	public GameObject headMask;
	
	/// <summary>
	/// These four fields are not assigned in this class. uid keys the network requests, and all
	/// four are passed on to the troop detail page.
	/// </summary>
	[HideInInspector]
	public int uid;
	[HideInInspector]
	public int serverId;
	[HideInInspector]
	public string playerName;
	[HideInInspector]
	public int power;
	
	/// <summary>
	/// Stays false until ShowAgree(true) is called, so by default the row acts as a detail row.
	/// </summary>
	private bool isApplyItem = false;
	
	void Start() {
		headMask.SetActive(false);
	}
	
	public void ShowAgree(bool show) {
		isApplyItem = show;
		if (show) {
			buttonAgreeLabel.text = TextManager.GetText("agree");
		}
		else {
			buttonAgreeLabel.text = TextManager.GetText("detail");
		}
	}
	
	public void ItemOnClick() {
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		
		NetworkManager.FactionTroopDetail(uid, FactionTroopDetailFinish);
	}
	
	public void ButtonAgreeOnClick() {
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		
		if (isApplyItem) {
			if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join) {
				NetworkManager.FactionTeamApplyAgree(uid, FactionTeamApplyAgreeFinish);
			}else
			{
				UISystem.ShowDialog(TextManager.GetText ("fb_no_join_phase_no_troop"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal, null, null, string.Empty, string.Empty, true);
			}
		}
		else {
			NetworkManager.FactionTroopDetail(uid, FactionTroopDetailFinish);
		}
	}
	
	private void FactionTroopDetailFinish(JsonObject data) {
		int code = System.Convert.ToInt32(data["code"]);	
		Debug.Log(string.Format("FactionTroopDetailFinish --------------- with code:{0} data:{1}", code, data));
		if (NetworkManager.CODE_OK == code) {
			bool showChat = false;
			// Chat is offered only on member rows, never on applicant rows.
			if (!isApplyItem) {
				showChat = true;
			}
			JsonArray troop = data["troop"] as JsonArray;
			UISystem.Instance.factionBattleUI.troopDetailPage.Show(uid, serverId, troop, playerName, headIconItem.HeadIconId, power, showChat);
		}
	}
	
	public void FactionTeamApplyAgreeFinish(JsonObject data, JsonObject sendMsg) {
		int code = System.Convert.ToInt32(data["code"]);	
		Debug.Log(string.Format("FactionTeamApplyAgreeFinish --------------- with code:{0} data:{1}", code, data));
		
		if (NetworkManager.CODE_OK == code) {
			FactionBattleUI.RefreshMyInfo(data["team"] as JsonObject, true);
			
			if (Event_AgreeApply != null) {
				// sendMsg is the payload that was sent with the request, so the uid reported is
				// the one that was approved.
				Event_AgreeApply(System.Convert.ToInt32(sendMsg["applyuid"]));
			}
		}
	}
}

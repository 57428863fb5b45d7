/*
 * Shows one battle round as attacker and defender names with win, tie or fail marks. It is filled
 * from either an attack-city round or a faction battle record, and whichever setter ran last
 * decides which of the two data fields is non-null. A click requests the matching replay from the
 * server. The reply callback hides the map pages, sets which side the local player watches from,
 * and passes the data to the pre-battle UI before opening the battle page.
 */
using UnityEngine;
using GOLib.Tool;

/// <summary>
/// Plain data for one attack-city round; needShowResult decides whether the outcome marks appear.
/// </summary>
public class AttackCityProgressData{
	public int roundId;
	public int pkLogId;
	public string	attackerName;
	public string	defenderName;
	public int atkDeadCount;
	public int defDeadCount;
	public int atkPower;
	public int defPower;
	public bool atkIsWin;
	public bool needShowResult;
}


public class AttackCityProgressItem : MonoBehaviour {

	private int roundId = 0;
	/// <summary>
	/// 1 means the attacker won, -1 means the attacker lost, and any other value is drawn as a tie.
	/// </summary>
	private int atkResult = 0;

	private AttackCityProgressData attackCityProgressData;
	private FactionPKLogData factionPKLogData;

	public System.Action<AttackCityProgressItem> Event_OnClick;

	public UISprite[] dynamicSprites;
	public UILabel attackerNameLabel;
	public UILabel defencerNameLabel;
	public GameObject attackWin;
	public GameObject attackTie;
	public GameObject attackFail;
	public GameObject defenceWin;
	public GameObject defenceTie;
	public GameObject defenceFail;

	public int RoundId{
		set{ roundId = value; }
		get{ return roundId; }
	}

	/// <summary>
	/// All outcome marks start hidden until a setter calls ShowResult.
	/// </summary>
	public void Awake(){
		attackWin.SetActive(false);
		attackTie.SetActive(false);
		attackFail.SetActive(false);
		defenceWin.SetActive(false);
		defenceTie.SetActive(false);
		defenceFail.SetActive(false);
	}

	public void Start(){

	}
	
	public void SetAttackCityData(AttackCityProgressData pProgressData){
		attackCityProgressData = pProgressData;
		factionPKLogData = null;
		attackerNameLabel.text = pProgressData.attackerName;
		defencerNameLabel.text = pProgressData.defenderName;
		// Attack-city rounds have no tie, so a loss is stored as -1.
		atkResult = (pProgressData.atkIsWin == true) ? 1 : -1;
		ShowResult();
	}

	public void SetFactionBattleData(FactionPKLogData pPKLogData){
		attackCityProgressData = null;
		factionPKLogData = pPKLogData;
		// When side 2 attacked, the nicknames are swapped so the attacker label always holds the
		// attacking side.
		if( pPKLogData.atkSide == (int)FactionID.Faction1 ){
			attackerNameLabel.text = pPKLogData.nick1;
			defencerNameLabel.text = pPKLogData.nick2;
		} else {
			attackerNameLabel.text = pPKLogData.nick2;
			defencerNameLabel.text = pPKLogData.nick1;
		}
		// The faction record's winner is used as it is, so it has to follow the same 1 / -1 /
		// other convention.
		atkResult = pPKLogData.winner;
		ShowResult();
	}
	
	public void ShowResult(){
		// Faction records always show their result; attack-city rounds show it only when
		// needShowResult is set.
		if( (factionPKLogData != null) || (attackCityProgressData.needShowResult == true) ){
			if( atkResult == 1 ){
				attackWin.SetActive(true);
				attackTie.SetActive(false);
				attackFail.SetActive(false);
				defenceWin.SetActive(false);
				defenceTie.SetActive(false);
				defenceFail.SetActive(true);
			} else if( atkResult == -1 ){
				attackWin.SetActive(false);
				attackTie.SetActive(false);
				attackFail.SetActive(true);
				defenceWin.SetActive(true);
				defenceTie.SetActive(false);
				defenceFail.SetActive(false);
			} else {
				attackWin.SetActive(false);
				attackTie.SetActive(true);
				attackFail.SetActive(false);
				defenceWin.SetActive(false);
				defenceTie.SetActive(true);
				defenceFail.SetActive(false);
			}
		}else{
			attackWin.SetActive(false);
			attackTie.SetActive(false);
			attackFail.SetActive(false);
			defenceWin.SetActive(false);
			defenceTie.SetActive(false);
			defenceFail.SetActive(false);
		}
	}

	public void OnClick(){
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if(Event_OnClick != null){
			Event_OnClick(this);
		}
		// Only the source that was last set is non-null, so exactly one replay request goes out.
		if( attackCityProgressData != null ){
			NetworkManager.ACViewPklog(this.attackCityProgressData.pkLogId, PvpReplayFinish);
		} else if( factionPKLogData != null ){
			NetworkManager.FactionPKLogReview(this.factionPKLogData.logID, FactionPKLogReviewFinish);
		}
	}

	
	public void PvpReplayFinish(SimpleJson.JsonObject data){
		int code = System.Convert.ToInt32(data["code"]);
		Debug.Log(string.Format("PvpReplayFinish --------------- with code:{0} data:{1}",
		                        code,data));
		if( NetworkManager.CODE_OK == code ){
			UISystem.Instance.attackCityUI.SetPageVisible(false);
			UISystem.Instance.worldMapUI.SetPageVisible(false);
			UISystem.Instance.cityUI.SetPageVisible(false);
			UISystem.Instance.attackCityUI.ShowPKLog = true;
			int peerUID = System.Convert.ToInt32(data["peerUid"]);
			// The player watches as defender when their family owns the chosen city and the log
			// has a non-zero peer, or when the peer is the player themselves; otherwise they watch
			// as attacker.
			if((Player.Family != null 
			   && Player.Family.OwnCityList.Contains(UISystem.Instance.attackCityUI.ChosenCityNo)
			   && peerUID != 0)
			   || peerUID == Player.UID){
				BattleManager.iAmAttacker = false;
			}else{
				BattleManager.iAmAttacker = true;
			}
			UISystem.Instance.preBattleUI.BattleType = BattleType.Invade;
			UISystem.Instance.preBattleUI.FightCallback(data);
			UISystem.Instance.battleUI.SetPageVisible(true);
		}
	}


	public void FactionPKLogReviewFinish(SimpleJson.JsonObject data){
		int code = System.Convert.ToInt32(data["code"]);
		Debug.Log(string.Format("FactionPKLogReviewFinish --------------- with code:{0} data:{1}",
		                        code,data));
		if( NetworkManager.CODE_OK == code ){
			UISystem.Instance.factionBattleUI.pageMap.SetActive(false);
			UISystem.Instance.mainUI.SetPageVisible(true);
			UISystem.Instance.mainUI.sceneObject.SetActive(true);
			UISystem.Instance.cityUI.SetPageVisible(false);
			FactionBattleUI.ShowPKLog = true;
			// The side is first taken from the player's faction, then overridden by atkSide when
			// the reply carries it.
			if( FactionBattleUI.FBMyInfo.factionId == FactionID.Faction2 ){
				BattleManager.iAmAttacker = false;
			} else {
				BattleManager.iAmAttacker = true;
			}
			if( data.ContainsKey("atkSide") ){
				int atkSide = System.Convert.ToInt32(data["atkSide"]);
				if( atkSide == (int)FactionBattleUI.FBMyInfo.factionId ){
					BattleManager.iAmAttacker = true;
				}else{
					BattleManager.iAmAttacker = false;
				}
			}
			UISystem.Instance.preBattleUI.BattleType = BattleType.Invade;
			UISystem.Instance.preBattleUI.FightCallback(data);
			UISystem.Instance.battleUI.SetPageVisible(true);
		}
	}
}

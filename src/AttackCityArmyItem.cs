/*
 * Displays one troop in the attack-city screen in one of two layouts. The recall layout names the
 * troop's leading hero and its fight force. The send layouts show a player, their fight force, a
 * red background for attackers or blue for defenders, and an arrival countdown. The setters store
 * the troop's identity for the screen to read back through the properties. Update re-runs
 * CheckArrived until the troop has arrived, after which the label shows its battle order. The
 * buttons raise the item's events or call straight into the attack city UI.
 */
using UnityEngine;
using System;
using GOLib.Tool;
using SLGSanGuo.DataClass;



public class AttackCityArmyItem : MonoBehaviour {
	
	public System.Action<AttackCityArmyItem> Event_AdjustPosOnClick;
	public System.Action<AttackCityArmyItem> Event_HeadIconOnClick;
	public System.Action<AttackCityArmyItem> Event_SpeedUpButtonOnClick;

	public HeadIconForScaleItem playerIconItem;
	public UILabel playerNameLabel;
	public UILabel fightForceLabel;
	public UILabel arriveTimeLabel;
	public GameObject buttonSpeedUp;
	public GameObject buttonAdjustPos;
	public GameObject buttonAttackHim;
	public UILabel protectedLabel;
	public UIButtonState selectButton;
	public GameObject blueBG;
	public GameObject redBG;
	public GameObject outlineSprite;
	public GameObject sendInfo;
	public GameObject recallInfo;
	public UILabel leaderNameLabel;
	public UILabel recallFightForceLabel;
	public UIButtonStateEx buttonState;
	public Transform playerNameTransform;
	public Transform fightForceTransform;
	public UISprite fightForceBackgroundSprite;
	
	private bool isSendArmy = false;
	
	private int order = 0;
	private int serverId = 0;
	private int peerUid = 0;
	private int troopId = 0;
	private int fightForce = 0;
	private String familyName = null;
	private string mPlayerName;
	private int mIconId;
	private long arriveTimeStamp = 0;

	/// <summary>
	/// Latched to true by CheckArrived; only the send setters reset it to false before checking
	/// again.
	/// </summary>
	private bool arrived = false;
	private bool mIsAttackArmy = false;



	public int Order{
		get{return order;}
	}

	public int ServerId{
		get{return serverId;}
	}
	
	public int PeerUid{
		get{return peerUid;}
	}
	
	public int TroopId{
		get{return troopId;}
	}

	public string PlayerName{
		get { return mPlayerName; }
	}

	public int IconId{
		get { return mIconId; }
	}
	
	public long ArriveTimeStamp{
		get{return arriveTimeStamp;}
	}

	public string FamilyName{
		get { return familyName; }
	}
	
	public int FightForce{
		get{return fightForce;}
	}
	
	public bool IsSendArmy{
		get{return isSendArmy;}
		set{isSendArmy = value;}
	}

	public bool IsAttackArmy{
		get{return mIsAttackArmy;}
	}
	
	public void SetRecallInfoContent(int _troopId, int firstHeroId, int _fightForce){

		IsSendArmy = false;
		sendInfo.SetActive(false);
		recallInfo.SetActive(true);
		
		outlineSprite.SetActive(true);
		
		redBG.SetActive(false);
		blueBG.SetActive(true);

		troopId = _troopId;
		fightForce = _fightForce;

		// Falls back to the generic soldier text when no hero leads the troop (id 0).
		string leaderName = TextManager.GetText("population_soldier");
		if( firstHeroId != 0 )
		{
			leaderName = GameSystem.Heros[ (HeroId)firstHeroId ].NameText;
		}

		leaderNameLabel.text = string.Format( "{0}:{1}", TextManager.GetText("leader"), leaderName );
		recallFightForceLabel.text = string.Format( "{0}: {1}", TextManager.GetText("army_force"), fightForce);
		
		// Hero head icons are offset by 20000, so hero 5 uses icon 20005 and a troop with no hero
		// uses 20000.
		playerIconItem.HeadIconId = 20000 + firstHeroId;
	}
	
	public void SetSendInfoContent(int _order, int _serverId, int _peerUid, int _troopId, 
	                               string playerName, int iconId, int _fightForce, 
	                               long timeStamp, String _familyName, bool isAttackArmy, long pProtect ){
		
		IsSendArmy = true;
		sendInfo.SetActive(true);
		recallInfo.SetActive(false);

		// The send layout hides the select button, shows the player name and moves the fight force
		// label to its own slot; SetMyArmyInfoContent does the reverse.
		selectButton.gameObject.SetActive(false);
		playerNameLabel.gameObject.SetActive(true);
		fightForceBackgroundSprite.gameObject.SetActive(true);
		fightForceLabel.transform.localPosition = this.fightForceTransform.localPosition;

		this.order = _order;
		serverId = _serverId;
		peerUid = _peerUid;
		troopId = _troopId;
		fightForce = _fightForce;
		arriveTimeStamp = timeStamp;
		familyName = _familyName;		
		playerNameLabel.text = playerName;
		mPlayerName = playerName;
		playerIconItem.HeadIconId = iconId;
		mIconId = iconId;
		// The raw timestamp is only a placeholder; CheckArrived below replaces it with a countdown
		// or the battle order.
		arriveTimeLabel.text = timeStamp.ToString();
		
		fightForceLabel.text = string.Format( "{0}: {1}", TextManager.GetText("army_force"), fightForce );
		
		mIsAttackArmy = isAttackArmy;
		if(isAttackArmy){
			redBG.SetActive(true);
			blueBG.SetActive(false);
		}else{
			redBG.SetActive(false);
			blueBG.SetActive(true);
		}
		
		buttonState.Press = false;
		// The outline marks the local player's own troop.
		outlineSprite.SetActive(peerUid == Player.UID);
		
		arrived = false;
		CheckArrived();
		
		// Every action button starts hidden and can be switched back on only during the
		// declare-and-send phase.
		buttonAdjustPos.SetActive(false);
		buttonSpeedUp.SetActive(false);
		buttonAttackHim.SetActive(false);
		protectedLabel.gameObject.SetActive(false);
		switch(UISystem.Instance.attackCityUI.AttackCityState){
		case AttackCityState.DeclareAndSendArmy:
			// The player's own troop can be sped up while it is still travelling. Once it has
			// arrived, its position can be adjusted, but only if the player's family already owns
			// the chosen city.
			if(peerUid == Player.UID){
				if(arrived){
					if( Player.Family != null && 
					   Player.Family.OwnCityList.Contains( UISystem.Instance.attackCityUI.ChosenCityNo )  ){
						buttonAdjustPos.SetActive(true);
					}
				}else{
					buttonSpeedUp.SetActive(true);
				}
			}
			
			if(Player.CheckRelationship(peerUid) == RelationshipType.enemy){
				// pProtect is the server time in milliseconds when protection ends. Until then the
				// remaining time is shown rounded up to whole minutes, so 90 seconds left shows as
				// 2.
				if( pProtect < GameSystem.GetCurrentServerTimeLong() ){
					buttonAttackHim.SetActive(true);
				}else{
					TimeSpan ts = TimeSpan.FromMilliseconds( pProtect - GameSystem.GetCurrentServerTimeLong() );
					protectedLabel.gameObject.SetActive( true );
					protectedLabel.text = string.Format( LocalizationTool.GetText("in_pre_attack_city_protect_"), Mathf.CeilToInt(Convert.ToSingle(ts.TotalMinutes)) + LocalizationTool.GetText("minute")  );
				}
			}
			
			break;
		}
	}

	public void SetMyArmyInfoContent(int _order, int _serverId, int _peerUid, int _troopId, 
	                               string playerName, int iconId, int _fightForce, 
	                               long timeStamp, String _familyName, bool isAttackArmy ){
		

		
		IsSendArmy = true;
		sendInfo.SetActive(true);
		recallInfo.SetActive(false);

		
		// My-army layout: the select button replaces the player name, and the fight force label
		// moves into the name's slot.
		selectButton.gameObject.SetActive(true);
		playerNameLabel.gameObject.SetActive(false);
		fightForceBackgroundSprite.gameObject.SetActive(false);
		fightForceLabel.transform.localPosition = this.playerNameTransform.localPosition;
		
		this.order = _order;
		serverId = _serverId;
		peerUid = _peerUid;
		troopId = _troopId;
		fightForce = _fightForce;
		arriveTimeStamp = timeStamp;
		familyName = _familyName;		
		playerNameLabel.text = playerName;
		mPlayerName = playerName;
		playerIconItem.HeadIconId = iconId;
		mIconId = iconId;
		arriveTimeLabel.text = timeStamp.ToString();
		
		fightForceLabel.text = string.Format( "{0}: {1}", TextManager.GetText("army_force"), fightForce );
		
		mIsAttackArmy = isAttackArmy;
		if(isAttackArmy){
			redBG.SetActive(true);
			blueBG.SetActive(false);
		}else{
			redBG.SetActive(false);
			blueBG.SetActive(true);
		}
		
		buttonState.Press = false;
		outlineSprite.SetActive(peerUid == Player.UID);
		
		arrived = false;
		CheckArrived();
		
		// Unlike the send layout, all action buttons stay hidden here whatever the phase.
		buttonAdjustPos.SetActive(false);
		buttonSpeedUp.SetActive(false);
		buttonAttackHim.SetActive(false);
		protectedLabel.gameObject.SetActive(false);
	}
	
	public bool CheckArrived(){
		if(arrived == false){
			
			// Outside the declare-and-send phase the troop counts as arrived at once.
			if(UISystem.Instance.attackCityUI.AttackCityState != AttackCityState.DeclareAndSendArmy){
				arrived = true;
				arriveTimeLabel.text = string.Format(TextManager.GetText("battle_order"), order);
			}else{
				// Server time is in seconds and is scaled to milliseconds to match
				// arriveTimeStamp; a stamp 65000 ms ahead leaves 65000 ms remaining.
				long remainTimeInMs = arriveTimeStamp - (long)(GameSystem.GetCurrentServerTime() * 1000);
				
				
				if(remainTimeInMs > 0 ){
					
					arriveTimeLabel.text = 
						string.Format(TextManager.GetText("arrive_time"), CommonTools.TimeToFormat2(remainTimeInMs, false, true));
					
				}else{
					arrived = true;
					arriveTimeLabel.text = string.Format(TextManager.GetText("battle_order"), 
					                                     order);
				}
			}
			
		}
		
		return arrived;
	}
	
	/// <summary>
	/// Changes no state, unlike CheckArrived; the out flag tells whether the given number of
	/// speed-up items would bring the troop in at once.
	/// </summary>
	public string ExpectArriveTime(int useSpeedUpItemCount, out bool arrived){
		PropData propData = DataManager.GetPropData(1006);
		long remainTimeInMs = arriveTimeStamp - (long)(GameSystem.GetCurrentServerTime() * 1000);
		// The Value of prop data 1006 is counted in seconds saved per item, so a Value of 60 with
		// two items takes 120000 ms off the remaining time.
		remainTimeInMs -= propData.Value * useSpeedUpItemCount * 1000;
		if(remainTimeInMs > 0 ){
			arrived = false;
			return CommonTools.TimeToFormat2(remainTimeInMs, false, true);
		}else{
			arrived = true;
			return TextManager.GetText("immediately_arrive");
		}
	}
	
	public void Update(){
		if(gameObject.activeSelf){
			// Keeps the countdown label ticking; once arrived is latched, the call just returns
			// true.
			CheckArrived();
		}
	}
	
	public void SetAdjustPosButtonState(bool press){
		buttonState.Press = press;
	}
	
	public void AdjustPosOnClick(){
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		// Toggles the pressed look before notifying listeners, who can set it back through
		// SetAdjustPosButtonState.
		buttonState.Press = !buttonState.Press;
		if(Event_AdjustPosOnClick != null){
			Event_AdjustPosOnClick(this);
		}
	}
	
	public void HeadIconOnClick(){
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if(Event_HeadIconOnClick != null){
			Event_HeadIconOnClick(this);
		}
	}
	
	public void SpeedUpButtonOnClick(){
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if(Event_SpeedUpButtonOnClick != null){
			Event_SpeedUpButtonOnClick(this);
		}
	}
	
	public void ButtonAttackHimOnClick(){
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		UISystem.Instance.attackCityUI.ShowPreAttackCityDetail(this);
	}

	public void ButtonSelectOnClick(){
		SelectAnimation();
		UISystem.Instance.attackCityUI.preAttackCityDetailContent.SetCurrentSelectedItem( this );
	}
	
	private void SelectAnimation(){
		// Snaps slightly smaller, then tweens back to 0.8 over 0.18 seconds as a short press
		// pulse.
		transform.localScale = new Vector3( 0.77f, 0.77f, 0.77f );
		TweenScale.Begin( this.gameObject, 0.18f, new Vector3( 0.8f, 0.8f, 0.8f ) );
	}
}

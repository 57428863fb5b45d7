/*
 * Shows one officer rank in the faction battle shop. Init looks up the rank's data by id and fills
 * in the cost, daily salary, medal sprite and rank name, then Refresh decides whether the upgrade
 * marker is visible. Clicking upgrade sends an exchange request. On success the callback stores
 * the new medal count and officer rank on Player, takes this entry out of the shop UI's list and
 * destroys it, then has the shop UI refresh its info, reposition entries and show its officer
 * button.
 */
using System;
using UnityEngine;
using SimpleJson;
using SLGSanGuo.DataClass;

public class FactionBattleShopOfficerItem : MonoBehaviour {
	
	const int PREID = 100;
	public int itemID;
	public UISprite officerLevelIconSprite;
	public UILabel officerLevelLabel;
	public UILabel officerDailySalaryTipLabel;
	public UILabel officerDailySalaryLabel;
	public GameObject cutIcon;
	public UISprite medalIcon;
	public UILabel costLabel;
	public UISprite upGrade;
	
	public FactionBattleOfficeData factionBattleOfficeData;
	
	/// <summary>
	/// Call Init before Refresh or any click, because it sets itemID and factionBattleOfficeData,
	/// which the rest of the class reads. The id is both the data key and part of the text key, so
	/// id 1001 reads "officer_rank_1001".
	/// </summary>
	public void Init(int id){
		itemID = id;
		cutIcon.SetActive(false);
		factionBattleOfficeData = DataManager.GetFactionBattleOfficeData(id);
		costLabel.text = factionBattleOfficeData.MedalNum.ToString();
		officerDailySalaryLabel.text = factionBattleOfficeData.Salary.ToString();
		medalIcon.spriteName = GameSystem.Resources[ResourceId.FactionBattleMedal].SpriteNameText;
		officerLevelLabel.text = TextManager.GetText("officer_rank_" + id);
		
		Refresh( id );
	}
	
	/// <summary>
	/// A player with no rank (Officer 0) sees the marker only on the entry refreshed with ID 1001.
	/// Otherwise the marker shows only where itemID equals the player's current rank.
	/// </summary>
	public void Refresh( int ID ){
		if(Player.Officer == 0){
			if(ID == 1001){
				upGrade.gameObject.SetActive(true);
			}
			else{
				upGrade.gameObject.SetActive(false);
			}
		}
		else if(Player.Officer == itemID){
			upGrade.gameObject.SetActive(true);	
		}
		else{
			upGrade.gameObject.SetActive(false);
		}
	}
	
	public void UpGradeButtonOnClick(){
		NetworkManager.FactionBattleShopExchangeOfficer(FactionShopExchangeOfficerCallBack);
	}
	
	public void FactionShopExchangeOfficerCallBack(JsonObject data){
		int code = Convert.ToInt32(data["code"]);
		string msg = Convert.ToString(data["msg"]);
		Debug.Log(string.Format("FactionShopExchangeOfficerCallBack  --------------- with code:{0} data:{1} msg{2}", code, data, msg));		
		// A non-OK code is only logged, and both Player and this entry stay as they were.
		if (NetworkManager.CODE_OK == code)
		{
			Player.FactionBattleMedal = Convert.ToInt32(data["medalNum"]);
			Player.Officer = Convert.ToInt32(data["officer"]);
			
			// The entry is removed first so the shop UI's list no longer holds it when the refresh
			// and reposition calls run right after.
			if(UISystem.Instance.factionBattleShopUI.officerItemList.Contains(this)){
				UISystem.Instance.factionBattleShopUI.officerItemList.Remove(this);
			}
			Destroy( gameObject);
			
			UISystem.Instance.factionBattleShopUI.RefreshInfo();
			UISystem.Instance.factionBattleShopUI.UpdatePos();
			UISystem.Instance.factionBattleShopUI.ShowOfficerButton();
		}
	}
}

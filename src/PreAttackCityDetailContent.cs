/*
 * Shows the player's own armies for a pre-attack fight against a chosen army, lets one be selected
 * and sends the pre-fight request. ShowMyAttackCityArmy stores the target and copies the given
 * item data into a pooled set of grid items through RefreshItems. RefreshItems grows the pool with
 * AddNewItem and shrinks it with RecycleUnusedItem. ButtonConfirmOnClick sends the selected troop
 * and the target troop to the server. The fight callback builds the battle data for the battle UI
 * and reports the winner's fighting force; that second callback closes the panel and refreshes the
 * city summary. Init must run before items are first created, since it loads the prefab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJson;

public class PreAttackCityDetailContent : MonoBehaviour
{
    public UIGrid grid;
    public UIScrollView scrollView;
    public Transform recycle;

    /// <summary>
    /// Items shown in the grid; their order matches the list passed to RefreshItems.
    /// </summary>
    private List<AttackCityArmyItem> mUsedItemList = new List<AttackCityArmyItem>();
    /// <summary>
    /// Items parented under the recycle transform, which are reused before any new instance is
    /// made.
    /// </summary>
    private List<AttackCityArmyItem> mRecycledItemList = new List<AttackCityArmyItem>();
    /// <summary>
    /// The caller's list is read only for its data; its own items are never placed in the grid.
    /// </summary>
    private List<AttackCityArmyItem> mCachedOriginItemList;
    private GameObject attackCityArmyItemPrefab;
    private AttackCityArmyItem mMySelectedArmyItem = null;
    private AttackCityArmyItem mAttackedArmyItem = null;

    public void ShowMyAttackCityArmy(List<AttackCityArmyItem> myArmyItemList, AttackCityArmyItem attackedArmyItem)
    {
        gameObject.SetActive(true);
        // Each show clears the selection, so confirm does nothing until a new item is picked.
        mMySelectedArmyItem = null;
        mAttackedArmyItem = attackedArmyItem;

        mCachedOriginItemList = myArmyItemList;
        RefreshItems(mCachedOriginItemList);
    }

    public void Init()
    {
        attackCityArmyItemPrefab = Resources.Load("Prefab/AttackCityArmyItem") as GameObject;
    }

    /// <summary>
    /// Toggles the item. Pressing an unpressed item selects it only if CanSelect passes, and then
    /// unpresses all others, so at most one item stays pressed. Pressing the pressed item clears
    /// the selection. A null item is ignored.
    /// </summary>
    public void SetCurrentSelectedItem(AttackCityArmyItem whichItem)
    {
        if(whichItem != null)
        {
            if(!whichItem.selectButton.Press)
            {
                if(CanSelect(whichItem))
                {
                    whichItem.selectButton.Press = true;
                    mMySelectedArmyItem = whichItem;

                    for(int i=0; i<mUsedItemList.Count; i++)
                    {
                        if(mUsedItemList[i] != whichItem)
                        {
                            mUsedItemList[i].selectButton.Press = false;
                        }
                    }
                }
            }
            else
            {
                whichItem.selectButton.Press = false;
                mMySelectedArmyItem = null;
            }
        }
    }

    /// <summary>
    /// An army can be selected only when it has arrived and belongs to the current player.
    /// </summary>
    bool CanSelect(AttackCityArmyItem whichItem)
    {
        if(whichItem != null && whichItem.CheckArrived() && whichItem.PeerUid == Player.UID)
        {
            return true;
        }
        return false;
    }

    public void ButtonConfirmOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        // With no remaining count a dialog is shown; with a count but no selection nothing
        // happens.
        if (Player.HasPreAttackCityFightCount)
        {
            if (mMySelectedArmyItem != null)
            {
                NetworkManager.AttackCityPreFight(mMySelectedArmyItem.TroopId,mAttackedArmyItem.TroopId,mAttackedArmyItem.PeerUid,mAttackedArmyItem.PlayerName,AttackCityPreFightCallback);
            }
        }
        else
        {
            UISystem.ShowDialog(LocalizationTool.GetText("no_pre_fight_count"),
                                                 null,
                                                 ConfirmStyle.NoButton,
                                                 XiaoChanStyle.naughty);
        }
    }

    void AttackCityPreFightCallback(JsonObject data, JsonObject msg)
    {
        int code  = Convert.ToInt32(data["code"]);
        Debug.Log("AttackCityPreFightCallback --------------- with code:" + code + " data:" + data);
        if (NetworkManager.CODE_OK == code)
        {
            JsonObject jsonBattleInfo = data["battleInfo"] as JsonObject;
            JsonObject jsonReward = data["reward"] as JsonObject;

            jsonBattleInfo["code"] = code;
            // The server returns the remaining pre-fight count, which replaces the local value.
            Player.PreAttackCityFightCount = Convert.ToInt32(data["nSiegePK"]);

            JsonArray jsonArray= new JsonArray();


            // The reward arrives as three parallel arrays, and entry i of each forms one object:
            // type[0], id[0] and num[0] become {type, rid, num}. The loop uses the length of the
            // type array for all three.
            JsonArray typeList=jsonReward["type"] as JsonArray;
            JsonArray idList = jsonReward["id"] as JsonArray;
            JsonArray numList = jsonReward["num"] as JsonArray;
            for(int i=0;i<typeList.Count;i++)
            {

                JsonObject resObj=new JsonObject();
                resObj["type"] = typeList[i];
                resObj["rid"] = idList[i];
                resObj["num"] = numList[i];
                jsonArray.Add(resObj);
            }
            jsonBattleInfo["ress"] = jsonArray;

            BattleManager.iAmAttacker = false;
            UISystem.Instance.attackCityUI.ShowPKLog = true;
            BattleManager.iAmAttacker = true;
            UISystem.Instance.preBattleUI.BattleType = BattleType.PreAttackCity;
            UISystem.Instance.preBattleUI.PreAttackCityTarget = Convert.ToString(msg["defName"]);
            UISystem.Instance.preBattleUI.FightCallback(jsonBattleInfo);
            UISystem.Instance.battleUI.SetPageVisible(true);

            // The winner's force is computed locally from the returned troop and sent to the
            // server after the battle UI is shown.
            int winnerTroopId = Convert.ToInt32(data["wintroopid"]);
            List<Soldier> winnerSoldierList = GameSystem.ConstructSoldierList(data["wintroop"] as JsonArray, (int)SoldierState.AttackCity);
            int winnerTroopForce = GameSystem.CalculateArmyFightingForce(winnerSoldierList, (int)SoldierState.AttackCity);

            NetworkManager.UpdatePreFightWinnerForce(winnerTroopId, winnerTroopForce, UpdatePreFightWinnerForceCallback);

        }
        else
        {
            // On any failure code the panel closes and the armies page is shown again.
            gameObject.SetActive(false);
            UISystem.Instance.attackCityUI.ShowArmysPage();
        }
    }

    void UpdatePreFightWinnerForceCallback(JsonObject data)
    {
        int code = Convert.ToInt32(data["code"]);
        Debug.Log("UpdatePreFightWinnerForceCallback --------------- with code:" + code + " data:" + data);
        if(NetworkManager.CODE_OK == code)
        {
            gameObject.SetActive(false);
            UISystem.Instance.attackCityUI.ShowArmysPage();
            // update city summery info
            if(Player.Family != null)
            {
                // The second argument tells whether the chosen city is one of the family's own
                // cities.
                NetworkManager.GetCitySummery(UISystem.Instance.attackCityUI.ChosenCityNo, Player.Family.OwnCityList.Contains(UISystem.Instance.attackCityUI.ChosenCityNo), CitySummary.GetCitySummeryFinish);
            }

           
        }
    }

    public void ButtonCancelOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        ButtonCloseOnClick();
    }

    public void ButtonCloseOnClick()
    {
        gameObject.SetActive(false);
    }

	#region 显示内容更替
	
	private void AddNewItem()
	{
        // The last recycled item is taken first, so reuse costs a reparent instead of an
        // instantiation.
        if(mRecycledItemList.Count > 0)
        {
            AttackCityArmyItem attackCityArmyItem = mRecycledItemList[mRecycledItemList.Count-1];
            attackCityArmyItem.transform.parent = grid.transform;
            mRecycledItemList.RemoveAt(mRecycledItemList.Count-1);
            mUsedItemList.Add(attackCityArmyItem);
        }
        else
        {
            AttackCityArmyItem attackCityArmyItem = NGUITools.AddChild(grid.gameObject, attackCityArmyItemPrefab).GetComponent<AttackCityArmyItem>();
            mUsedItemList.Add(attackCityArmyItem);
            // Only new instances get the click handler; recycled ones keep the handler set when
            // they were created.
            attackCityArmyItem.Event_HeadIconOnClick = UISystem.Instance.attackCityUI.ACArmyItemHeadIconOnClick;
        }
	}
	
	private void RecycleUnusedItem()
	{
        if(mUsedItemList.Count > 0)
        {
            // Items are removed from the end, so those at the front keep their positions.
            AttackCityArmyItem attackCityArmyItem = mUsedItemList[mUsedItemList.Count-1];
            attackCityArmyItem.transform.parent = recycle;
            mRecycledItemList.Add(attackCityArmyItem);
            mUsedItemList.RemoveAt(mUsedItemList.Count-1);
        }
	}
	
	/// <summary>
	/// 刷新列表内容
	/// </summary>
	private void RefreshItems(List<AttackCityArmyItem> originItemList)
	{
		if(originItemList == null)
		{
			return;
		}
		
		// Example: with 5 items shown and 3 armies given, deltaNum is -2, so two items are
		// recycled; with 3 shown and 5 given, two are reused or created. A null list leaves the
		// grid as it is.
		int deltaNum = originItemList.Count - mUsedItemList.Count ;
		
		if(deltaNum > 0)
		{
			for(int i=0;i<deltaNum;i++)
			{
				AddNewItem();
			}
		}
		else
		{
			for(int i=0;i<-deltaNum;i++)
			{
				RecycleUnusedItem();
			}
		}
		
		for(int i=0;i<originItemList.Count;i++)
		{
            mUsedItemList[i].transform.localScale = new Vector3(0.8f,0.8f,0.8f);
            mUsedItemList[i].SetMyArmyInfoContent(
                    originItemList[i].Order,
                    originItemList[i].ServerId,
                    originItemList[i].PeerUid,
                    originItemList[i].TroopId,
                    originItemList[i].PlayerName,
                    originItemList[i].IconId,
                    originItemList[i].FightForce,
                    originItemList[i].ArriveTimeStamp,
                    originItemList[i].FamilyName,
                    originItemList[i].IsAttackArmy);
            // Reused items may still be pressed from an earlier show, so every item is reset.
            mUsedItemList[i].selectButton.Press = false;
		}
		

		// Repositioning only after all content is set lays out the resized list; the scroll view
		// then returns to its start.
		grid.Reposition();
		scrollView.ResetPosition();

	}
	
	#endregion
}

/*
 * A panel that shows one of three lists and uses applyPageState to remember which one:
 * applications to join the player's troop, the troop's members, or the troop's PK logs.
 * Applications and PK logs are fetched from the server one page at a time. Their callbacks rebuild
 * the rows and the "page/total" counter, and the previous/next buttons change the page index and
 * request again. Team rows are pooled: removed rows are parked under the recycle transform in a
 * queue, and AddFactionBattleItem reuses them before it creates new instances of the prefab that
 * Init loads. PK log rows are created and removed through FactionBattleUI instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;

/// <summary>
/// Shows in the panel are reused, so every Show method clears the rows left by the previous mode
/// before it fills its own list.
/// </summary>
public class FactionBattleTeamApplyPage : MonoBehaviour
{
    /// <summary>
    /// Row prefab loaded once by Init and instantiated only when the recycle queue is empty.
    /// </summary>
    private GameObject factionBattleTeamApplyPrefab;

    public UIScrollView teamListScrollView;
    public UIGrid teamList;
    public Transform recycle;
    public UILabel titleLabel;

    public UIGrid myTroopPKLogList;
    public UIScrollView myPKLogListScrollView;
    /// <summary>
    /// Zero-based PK log page; countLabel shows it plus one.
    /// </summary>
    private int currentPKLogIndex;
    /// <summary>
    /// Total number of PK logs reported by the last successful reply, used to work out the page
    /// count for the next button.
    /// </summary>
    private int myPKLogSize;
    /// <summary>
    /// Default page size; the server's pageSize replaces it on each successful reply.
    /// </summary>
    private int pkLogCntPerPage = 10;

    /// <summary>
    /// Each team row is in either this list or recycledTroopItemQueue; the Add and Remove methods
    /// move rows between the two.
    /// </summary>
    private List<FactionBattleTeamApplyItem> teamItemList = new List<FactionBattleTeamApplyItem>(10);
    private Queue<FactionBattleTeamApplyItem> recycledTroopItemQueue = new Queue<FactionBattleTeamApplyItem>(10);

    /// <summary>
    /// Zero-based application page, changed before each request so the callback's counter shows the
    /// requested page.
    /// </summary>
    private int currentApplyIndex;
    private int applySize;
    private int applyItemCntPerPage = 10;
    /// <summary>
    /// Chooses which list the previous/next buttons page through; MyTeam has no paging.
    /// </summary>
    private ApplyPageState applyPageState;

    public GameObject pattern2;
    public GameObject pageSwitcher;

    /// <summary>
    /// Shows "page/total"; it reads "0/0" while a request is pending, on failure, or when the list
    /// is empty.
    /// </summary>
    public UILabel countLabel;


    // Use this for initialization
    void Start ()
    {
	
	}

    public void Init()
    {
        // The guard keeps repeated Init calls from loading the prefab again.
        if (factionBattleTeamApplyPrefab == null)
        {
            factionBattleTeamApplyPrefab = Resources.Load("Prefab/FactionBattleTeamApplyItem") as GameObject;
        }

        // Starts hidden until one of the Show methods is called.
        gameObject.SetActive(false);
    }

    public void ShowTeamApply()
    {
        // Always restarts at the first page.
        currentApplyIndex = 0;
        applyPageState = ApplyPageState.Applys;
        titleLabel.text = TextManager.GetText("fb_my_troop_applys");
        pageSwitcher.SetActive(true);
        pattern2.SetActive(false);

        gameObject.SetActive(true);

        // Both kinds of rows are cleared so rows from the previous mode don't stay on screen while
        // the request is pending.
        RemoveAllFactionBattleTeamApplyItems();
        FactionBattleUI.RemoveAllPKLogItems();

        // The rows are filled in FactionTeamApplyListFinish once the reply arrives.
        NetworkManager.FactionTeamApplyList(currentApplyIndex, FactionTeamApplyListFinish);
    }

    /// <summary>
    /// Builds rows from the locally held member list with no server request, and leaves countLabel
    /// unchanged.
    /// </summary>
    public void ShowMyTeam()
    {
        currentApplyIndex = 0;
        applyPageState = ApplyPageState.MyTeam;
        titleLabel.text = TextManager.GetText("fb_my_troop");
        pageSwitcher.SetActive(false);
        pattern2.SetActive(true);

        gameObject.SetActive(true);
        RemoveAllFactionBattleTeamApplyItems();
        FactionBattleUI.RemoveAllPKLogItems();

        foreach(FactionBattleTeamMember teamMember in FactionBattleUI.FBMyInfo.members)
        {
            FactionBattleTeamApplyItem teamApplyItem = AddFactionBattleItem();
            // Members are already in the troop, so the agree button is hidden.
            teamApplyItem.ShowAgree(false);
            // Greys out the head of each member who is not alive.
            teamApplyItem.headMask.SetActive(!teamMember.alive);
            // A recycled row keeps its old handlers, so clearing the event here stops an agree
            // handler from an earlier application list from firing.
            teamApplyItem.Event_AgreeApply = null;
            teamApplyItem.uid = teamMember.uid;
            teamApplyItem.serverId = teamMember.serverid;
            teamApplyItem.playerName = teamMember.nick;
            teamApplyItem.playerNameLabel.text = ""+teamApplyItem.serverId + TextManager.GetText("server_short") + " " + teamMember.nick;

            // A positive serverid shows the real power only in the Join phase and "???" otherwise;
            // any other serverid always shows the force caption followed by "???".
            if (teamMember.serverid > 0)
            {
                teamApplyItem.power = teamMember.power;

                if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join)
                {
                    teamApplyItem.powerLabel.text = TextManager.GetText("army_force") + ": " + teamMember.power;
                }
                else
                {
                    teamApplyItem.powerLabel.text = "???";
                }
            }
            else
            {
                teamApplyItem.powerLabel.text = TextManager.GetText("army_force") + ": " + "???";
            }
            

            teamApplyItem.headIconItem.HeadIconId = teamMember.icon;
        }

        // Layout is done once, after all rows are added.
        teamList.Reposition();
        teamListScrollView.ResetPosition();
    }

    public void ShowMyPKLogs()
    {
        applyPageState = ApplyPageState.MyPKLogs;
        titleLabel.text = TextManager.GetText("fb_my_pk_logs");
        pageSwitcher.SetActive(true);
        pattern2.SetActive(false);

        gameObject.SetActive(true);
        RemoveAllFactionBattleTeamApplyItems();
        FactionBattleUI.RemoveAllPKLogItems();


        // The counter and page index are reset before the request; the callback fills in the real
        // values.
        countLabel.text = "" + 0 + "/" + 0;
        currentPKLogIndex = 0;
        NetworkManager.FactionMyTroopPkLogList(currentPKLogIndex, FactionMyTroopPKLogListFinish);
    }

    public FactionBattleTeamApplyItem AddFactionBattleItem()
    {
        FactionBattleTeamApplyItem item;
        // Reused rows keep their previous field values, so callers must set every field, the agree
        // button and the mask.
        if (recycledTroopItemQueue.Count > 0)
        {
            item = recycledTroopItemQueue.Dequeue();
            item.transform.parent = teamList.transform;
        }
        else
        {
            // NGUITools.AddChild places new rows under the grid directly.
            GameObject obj = NGUITools.AddChild(teamList.gameObject, factionBattleTeamApplyPrefab);
            item = obj.GetComponent<FactionBattleTeamApplyItem>();
        }

        teamItemList.Add(item);

        return item;
    }

    public void RemoveFactionBattleTeamApplyItem(int uid)
    {
        // Removes only the first row with a matching uid; if none matches, nothing happens.
        foreach (FactionBattleTeamApplyItem item in teamItemList)
        {
            if (item.uid == uid)
            {
                recycledTroopItemQueue.Enqueue(item);
                item.transform.parent = recycle;
                teamItemList.Remove(item);
                // The break is needed because the list was just changed, and continuing the
                // foreach would throw.
                break;
            }
        }
    }

    public void RemoveAllFactionBattleTeamApplyItems()
    {
        foreach (FactionBattleTeamApplyItem item in teamItemList)
        {
            recycledTroopItemQueue.Enqueue(item);
            item.transform.parent = recycle;
        }

        // The list is cleared after the loop because removing items inside the foreach would break
        // the enumeration.
        teamItemList.Clear();
    }


    public void FactionTeamApplyListFinish(JsonObject data)
    {
        int code = System.Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("FactionTeamApplyListFinish --------------- with code:{0} data:{1}", code, data));

        // The counter and rows are reset before the code is checked, so a failed reply leaves an
        // empty list showing "0/0".
        countLabel.text = "" + 0 + "/" + 0;

        RemoveAllFactionBattleTeamApplyItems();

        if (NetworkManager.CODE_OK == code)
        {
            // The server's page size replaces the local one and is used by ButtonNextOnClick to
            // find the last page.
            applyItemCntPerPage = System.Convert.ToInt32(data["pageSize"]);
            applySize = System.Convert.ToInt32(data["applySize"]);
            if (applySize > 0)
            {
                int pageCount = CommonTools.ComputePageCount(applySize, applyItemCntPerPage);
                // For example, page index 0 with a computed page count of 3 shows "1/3".
                countLabel.text = "" + (currentApplyIndex + 1) + "/" + pageCount;
            }
            else
            {
                countLabel.text = "" + 0 + "/" + 0;
            }

            JsonArray applyList = data["data"] as JsonArray;

            foreach (JsonObject applyData in applyList)
            {
                FactionBattleTeamApplyItem teamApplyItem = AddFactionBattleItem();

                teamApplyItem.ShowAgree(true);
                // The event is cleared before EventAgreeApply is added below, so a recycled row
                // carries exactly one subscription.
                teamApplyItem.Event_AgreeApply = null;

                teamApplyItem.uid = System.Convert.ToInt32(applyData["uid"]);
                teamApplyItem.headIconItem.HeadIconId = System.Convert.ToInt32(applyData["icon"]);
                teamApplyItem.serverId = System.Convert.ToInt32(applyData["serverid"]);//int32
                teamApplyItem.playerName = applyData["nick"].ToString();
                teamApplyItem.playerNameLabel.text = ""+teamApplyItem.serverId + TextManager.GetText("server_short") + " " + teamApplyItem.playerName;
                teamApplyItem.power = System.Convert.ToInt32(applyData["power"]);
                teamApplyItem.headMask.SetActive(false);

                if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join)
                {
                    teamApplyItem.powerLabel.text = TextManager.GetText("army_force") + ": " + teamApplyItem.power;
                }
                else
                {
                    teamApplyItem.powerLabel.text = "???";
                }

                // Accepting an application fires this with the applicant's uid, which removes the
                // row.
                teamApplyItem.Event_AgreeApply += EventAgreeApply;
            }
            teamList.Reposition();
            teamListScrollView.ResetPosition();
        }
    }

    public void FactionMyTroopPKLogListFinish(JsonObject data)
    {
        int code = System.Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("FactionMyTroopPKLogListFinish --------------- with code:{0} data:{1}", code, data));

        countLabel.text = "" + 0 + "/" + 0;

        // Old log rows are removed even if the request failed.
        FactionBattleUI.RemoveAllPKLogItems();

        if (NetworkManager.CODE_OK == code)
        {
            // The shared log list is cleared only on success, so a failed reply keeps the previous
            // page's data.
            FactionBattlePKLog.MyTroopPKLogDatas.Clear();

            pkLogCntPerPage = System.Convert.ToInt32(data["pageSize"]);
            myPKLogSize = System.Convert.ToInt32(data["logSize"]);
            if (myPKLogSize > 0)
            {
                int pageCount = CommonTools.ComputePageCount(myPKLogSize, pkLogCntPerPage);
                countLabel.text = "" + (currentPKLogIndex + 1) + "/" + pageCount;
            }
            else
            {
                countLabel.text = "" + 0 + "/" + 0;
            }

            JsonArray logDatas = data["logList"] as JsonArray;
            foreach (JsonObject logData in logDatas)
            {
                FactionPKLogData pkLogData = new FactionPKLogData();
                pkLogData.logID = System.Convert.ToInt32(logData["logID"]);
                pkLogData.serverid1 = System.Convert.ToInt32(logData["serverid1"]);
                pkLogData.serverid2 = System.Convert.ToInt32(logData["serverid2"]);
                pkLogData.nick1 = logData["nick1"].ToString();
                pkLogData.nick2 = logData["nick2"].ToString();
                pkLogData.winner = System.Convert.ToInt32(logData["winner"]);

                // atkSide is optional; when it is missing, the field keeps FactionPKLogData's
                // default.
                if (logData.ContainsKey("atkSide"))
                {
                    pkLogData.atkSide = System.Convert.ToInt32(logData["atkSide"]);
                }

                FactionBattlePKLog.MyTroopPKLogDatas.Add(pkLogData);
            }

            RefreshMyTroopPKLogList();
        }
    }
    /// <summary>
    /// Adds one row per entry in the shared log list; the callback has already removed the old
    /// rows.
    /// </summary>
    private void RefreshMyTroopPKLogList()
    {
        foreach (FactionPKLogData myTroopPKLogData in FactionBattlePKLog.MyTroopPKLogDatas)
        {
            AttackCityProgressItem pkLogItem = FactionBattleUI.AddPKLogItem(myTroopPKLogList);
            pkLogItem.SetFactionBattleData(myTroopPKLogData);
        }

        // Layout and scroll reset happen once, after all rows are added.
        myTroopPKLogList.Reposition();
        myPKLogListScrollView.ResetPosition();
    }

    /// <summary>
    /// Goes back one page when not on the first page; in MyTeam mode it only plays the click sound.
    /// </summary>
    public void ButtonPreviousOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        switch(applyPageState)
        {
            case ApplyPageState.MyTeam:
                break;

            case ApplyPageState.Applys:
                // Page 0 is the first page, so nothing is requested from there.
                if (currentApplyIndex > 0)
                {
                    currentApplyIndex--;
                    NetworkManager.FactionTeamApplyList(currentApplyIndex, FactionTeamApplyListFinish);
                }
                break;

            case ApplyPageState.MyPKLogs:
                if (currentPKLogIndex > 0)
                {
                    currentPKLogIndex--;
                    NetworkManager.FactionMyTroopPkLogList(currentPKLogIndex, FactionMyTroopPKLogListFinish);
                }
                break;
        }
    }

    public void ButtonNextOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        switch(applyPageState)
        {
            case ApplyPageState.MyTeam:
                break;

            case ApplyPageState.Applys:
            {
                // The page count is worked out from the last reply's size and page size; for
                // example, with 3 pages a request is made only from index 0 or 1.
                int pageCount = CommonTools.ComputePageCount(applySize, applyItemCntPerPage);
                if (currentApplyIndex < pageCount - 1)
                {
                    currentApplyIndex++;
                    NetworkManager.FactionTeamApplyList(currentApplyIndex, FactionTeamApplyListFinish);
                }
            }
            break;

            case ApplyPageState.MyPKLogs:
            {
                int pageCount = CommonTools.ComputePageCount(myPKLogSize, pkLogCntPerPage);
                if (currentPKLogIndex < pageCount - 1)
                {
                    currentPKLogIndex++;
                    NetworkManager.FactionMyTroopPkLogList(currentPKLogIndex, FactionMyTroopPKLogListFinish);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Only team rows are returned to the pool here; PK log rows stay until the next Show clears
    /// them.
    /// </summary>
    public void ButtonCloseOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        RemoveAllFactionBattleTeamApplyItems();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Handler for a row's agree event; the counter and applySize are not updated.
    /// </summary>
    public void EventAgreeApply(int applyUid)
    {
        RemoveFactionBattleTeamApplyItem(applyUid);
        teamList.Reposition();
        teamListScrollView.ResetPosition();
    }

}

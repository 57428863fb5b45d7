/*
 * A popup that shows one player's troop: a header with icon, name, server and fighting force, and
 * a table with one row per soldier, each holding a nested table of hero rows. Show fills the
 * header and calls RefreshTroop. RefreshTroop returns all current rows to two recycle queues,
 * builds Soldier objects from the JSON through GameSystem, and adds a row for each soldier that
 * has population or heroes. Layout is finished over later frames by a chain of three coroutines,
 * which ends by repositioning the outer table and resetting its scroll view. The stored uid and
 * serverId let the chat button fetch the player's info and open a chat with them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;

public class FactionBattleTroopDetailPage : MonoBehaviour
{
    public UITable detailArmysTable;

    /// <summary>
    /// uid and serverId are saved by Show for ButtonChatOnClick.
    /// </summary>
    private int uid;
    private int serverId;
    private GameObject enemyArmyItemPrefab;
    private GameObject enemyArmySubItemPrefab;

    public HeadIconForScaleItem ownerIconItem;
    public UILabel ownerNameLabel;
    public UILabel familyLabel;
    public UILabel fightingForceLabel;

    public GameObject chatButton;

    public Transform recycle;

    private List<ArmySimpleInfoItem> soldierDetailItemList = new List<ArmySimpleInfoItem>(5);
    private List<ArmySimpleInfoItem> heroDetailItemList = new List<ArmySimpleInfoItem>(5);
    /// <summary>
    /// Soldier and hero rows use different prefabs, so each kind has its own pool.
    /// </summary>
    private Queue<ArmySimpleInfoItem> recycledSoldierItemQueue = new Queue<ArmySimpleInfoItem>(5);
    private Queue<ArmySimpleInfoItem> recycledHeroItemQueue = new Queue<ArmySimpleInfoItem>(10);

    private List<ArmySimpleInfoItem> needRepositionItemPrior1 = new List<ArmySimpleInfoItem>(5);
    private List<ArmySimpleInfoItem> needRepositionItemPrior2 = new List<ArmySimpleInfoItem>(5);

    // Use this for initialization
    void Start ()
    {
	}

    public void Init()
    {
        // Each prefab is loaded only on the first Init.
        if (enemyArmyItemPrefab == null)
        {
            enemyArmyItemPrefab = Resources.Load("Prefab/EnemyArmyItem") as GameObject;
        }

        if (enemyArmySubItemPrefab == null)
        {
            enemyArmySubItemPrefab = Resources.Load("Prefab/EnemyArmySubItem") as GameObject;
        }

        gameObject.SetActive(false);
    }

    public void Show(int uid, int serverId, JsonArray troopDatas, string playerName, int headIcon, int power, bool showChat)
    {
        this.uid = uid;
        this.serverId = serverId;

        gameObject.SetActive(true);
        chatButton.SetActive(showChat);

        ownerIconItem.HeadIconId = headIcon;
        ownerNameLabel.text = playerName;
        familyLabel.text = ""+serverId + TextManager.GetText("server_short");
        // Power is shown as given only in the Join phase; in other phases RefreshTroop computes it
        // from the troop.
        if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join)
        {
            fightingForceLabel.text = power.ToString();
        }

        RefreshTroop(troopDatas);
    }

    public void RefreshTroop(JsonArray troopDatas)
    {
        // All rows from the previous troop are returned to their pools before the new troop is
        // built.
        foreach (ArmySimpleInfoItem heroDetailItem in heroDetailItemList)
        {
            recycledHeroItemQueue.Enqueue(heroDetailItem);
            heroDetailItem.transform.parent = recycle;
        }

        foreach (ArmySimpleInfoItem soldierDetailItem in soldierDetailItemList)
        {
            recycledSoldierItemQueue.Enqueue(soldierDetailItem);
            // Hero rows were already moved out in the loop above, so this lays out the emptied
            // sub-table before the row is parked.
            soldierDetailItem.subItemTable.Reposition();
            soldierDetailItem.transform.parent = recycle;
        }
        soldierDetailItemList.Clear();
        heroDetailItemList.Clear();

        // Both lists are built from the same array and read by the same index i below, so entry i
        // of the positions belongs to soldier i.
        List<Soldier> originalOrderSoldierList = GameSystem.ConstructSoldierList(troopDatas, (int)SoldierState.AttackCity);
        List<int> originalOrderSoldierPosList = GameSystem.ConstructSoldierPosList(troopDatas);

        if (FactionBattleUI.CurrentPhase != FactionBattlePhase.Join)
        {
            fightingForceLabel.text = GameSystem.CalculateArmyFightingForce(originalOrderSoldierList, (int)SoldierState.AttackCity).ToString();
        }

        for (int i = 0; i < originalOrderSoldierList.Count; ++i )
        {
            Soldier orderSoldier = originalOrderSoldierList[i];
            // Soldiers with no population and no heroes get no row.
            if (orderSoldier.AttackCityPreparedSoldierStorage.PopulationCount > 0 || orderSoldier.AttackCityPreparedSoldierStorage.Heros.Count > 0)
            {
                AddSoldierItem(orderSoldier, originalOrderSoldierPosList[i]);
            }
        }

        StartCoroutine(RepositionItemPrior1());
    }

    public void AddSoldierItem(Soldier soldier, int pos)
    {
        ArmySimpleInfoItem soldierDetailItem = null;
        if (recycledSoldierItemQueue.Count > 0)
        {
            soldierDetailItem = recycledSoldierItemQueue.Dequeue();
            soldierDetailItem.transform.parent = detailArmysTable.transform;
        }
        else
        {
            GameObject obj = NGUITools.AddChild(detailArmysTable.gameObject, enemyArmyItemPrefab);

            soldierDetailItem = obj.GetComponent<ArmySimpleInfoItem>();
        }

        // The name is the zero-padded position, so pos 7 gives "007", which keeps names in
        // position order when sorted as strings.
        soldierDetailItem.gameObject.name = string.Format("{0:000}", pos);
        soldierDetailItemList.Add(soldierDetailItem);

        soldierDetailItem.DataObject = soldier;

        // Each hero row goes into this soldier row's own sub-table.
        foreach (Hero hero in soldier.AttackCityPreparedSoldierStorage.Heros)
        {
            AddHeroItem(hero, soldierDetailItem.subItemTable);
        }

        // Lays out the sub-table after all of its heroes are added.
        soldierDetailItem.RepositionChild();
    }

    public void AddHeroItem(Hero hero, UITable parentTable)
    {
        ArmySimpleInfoItem heroDetailItem = null;
        if (recycledHeroItemQueue.Count > 0)
        {
            heroDetailItem = recycledHeroItemQueue.Dequeue();
            heroDetailItem.transform.parent = parentTable.transform;
            // Reused rows get their scale and position reset because they may keep the values they
            // had under another parent.
            heroDetailItem.transform.localScale = Vector3.one;
            heroDetailItem.transform.localPosition = Vector3.zero;
        }
        else
        {
            GameObject obj = NGUITools.AddChild(parentTable.gameObject, enemyArmySubItemPrefab);
            heroDetailItem = obj.GetComponent<ArmySimpleInfoItem>();
        }

        heroDetailItem.name = string.Format("{0}.HeroDetailItemList", (int)hero.Id);
        heroDetailItemList.Add(heroDetailItem);

        heroDetailItem.DataObject = hero;
        heroDetailItem.RepositionChild();
    }

    IEnumerator RepositionItemPrior1()
    {
        // A zero-second wait still pauses the coroutine for at least one frame, so each stage runs
        // after the previous one's layout.
        yield return new WaitForSeconds(0.0f);
        foreach (ArmySimpleInfoItem childItem in needRepositionItemPrior1)
        {
            childItem.RepositionChild();
        }
        needRepositionItemPrior1.Clear();

        // Each stage starts the next, so the table reposition in stage three happens last.
        StartCoroutine(RepositionItemPrior2());
    }

    IEnumerator RepositionItemPrior2()
    {
        yield return new WaitForSeconds(0.0f);
        foreach (ArmySimpleInfoItem childItem in needRepositionItemPrior2)
        {
            // Scale and position are reset before the child layout, like reused hero rows in
            // AddHeroItem.
            childItem.transform.localScale = Vector3.one;
            childItem.transform.localPosition = Vector3.zero;
            childItem.RepositionChild();
        }
        needRepositionItemPrior2.Clear();

        StartCoroutine(RepositionItemPrior3());
    }

    IEnumerator RepositionItemPrior3()
    {
        yield return new WaitForSeconds(0.0f);
        
        detailArmysTable.Reposition();
        // This expects the table's parent to hold the UIScrollView.
        detailArmysTable.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    public void ButtonChatOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        // Uses the uid and serverId saved by Show; the chat opens in the callback.
        NetworkManager.GetPlayerInfo(uid, serverId, GetPlayerInfoCallback);
    }

    public void ButtonCloseOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        gameObject.SetActive(false);
    }

    public void GetPlayerInfoCallback(JsonObject data)
    {
        int code = System.Convert.ToInt32(data["code"]);
        Debug.Log(string.Format("GetPlayerInfoCallback --------------- with code:{0} data:{1}", code, data));

        if (code == NetworkManager.CODE_OK)
        {
            PlayerInfo info = new PlayerInfo();
            // Reset clears the fields before Parse fills them from the reply.
            info.Reset();
            info.Parse(data);

            // The chat UI is switched to its page state before the chat target is set.
            UISystem.Instance.worldChatUI.SetToPageShowState();
            UISystem.Instance.worldChatUI.PrepareChatToPlayer(info.playerId, info.playerName, info.playerIconId, info.vip, info.serverId);
        }
    }
}

/*
 * Shows the player's summary figures in labels and keeps them current. Init subscribes one update
 * method per figure to change events on the game, city and player singletons. It then calls every
 * update method once, so the labels are filled before any event fires. Each update method reads
 * the current static value and writes it into its label or item.
 */
using UnityEngine;

public class PlayerInfoContent : MonoBehaviour
{
    public HeadIconForScaleItem myHeadIconItem;
    public VipItem vipItem;

    public UILabel heroInfoLabel;
    public UILabel vassalInfoLabel;
    public UILabel populationLabel;
    public UILabel apInfoLabel;
    public UILabel buildingInfoLabel;
    public UILabel fightInfoLabel;

    /// <summary>
    /// Call this once: each call adds another set of handlers, and nothing here removes them.
    /// </summary>
    public void Init()
    {
        GameSystem.Instance.Event_TotalOwnedBuildingLevelChanged += UpdateBuildingInfo;
        GameSystem.Instance.Event_OwnedHeroCountChanged += UpdateHeroInfo;
        City.Instance.Event_SubCityCountChanged += UpdateVassalInfo;
        // The vassal label shows a count and a limit, so it is refreshed when the city level or
        // VIP level changes as well as when the sub-city count changes.
        City.Instance.Event_LevelChanged += UpdateVassalInfo;
        Player.Instance.Event_VipLevelChanged += UpdateVassalInfo;
        GameSystem.Instance.Event_TotalPopulationChanged += UpdatePopulationInfo;
        Player.Instance.Event_APChanged += UpdateApInfo;
        Player.Instance.Event_APLimitChanged += UpdateApInfo;
        Player.Instance.Event_TotalFightingPowerChanged += UpdateFightInfo;
        Player.Instance.Event_MyHeadIconChanged += UpdateHeadIcon;
        Player.Instance.Event_VipLevelChanged += UpdateVipInfo;

        UpdateBuildingInfo();
        UpdateHeroInfo();
        UpdateVassalInfo();
        UpdatePopulationInfo();
        UpdateApInfo();
        UpdateFightInfo();
        UpdateHeadIcon();
        UpdateVipInfo();
    }

    public void UpdateBuildingInfo()
    {
        buildingInfoLabel.text = GameSystem.TotalOwnedBuildingLevel.ToString();
    }

    public void UpdateHeroInfo()
    {
        // Shows owned over available, for example "3/20".
        heroInfoLabel.text = string.Format("{0}/{1}",GameSystem.CurrentOwnedHeroCount.ToString(),GameSystem.TotalAvailableHeroCount.ToString());
    }

    public void UpdateVassalInfo()
    {
        vassalInfoLabel.text = string.Format("{0}/{1}",City.SubCityCount.ToString(),City.SubCityLimit.ToString());
    }

    public void UpdatePopulationInfo()
    {
        populationLabel.text = GameSystem.TotalPopulation.ToString();
    }

    public void UpdateApInfo()
    {
        apInfoLabel.text = string.Format("{0}/{1}", Player.AP.ToString(), Player.AP_Limit.ToString());
    }

    public void UpdateFightInfo()
    {
        fightInfoLabel.text = Player.TotalFightingPower.ToString();
    }

    public void UpdateHeadIcon()
    {
        myHeadIconItem.HeadIconId = Player.HeadIconId;
    }

    public void UpdateVipInfo()
    {
        vipItem.VipLevel = Player.Vip;
    }
}

// Stand-in for the battle scene (a renderer, not rebuilt): shows on labels the battle PreBattleUI
// hands over (both sides, which side I am, who won, its rewards) and goes back when closed.
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class BattleUI : BaseUI
{
	public UILabel attackerNameLabel;
	public UILabel defencerNameLabel;
	public UILabel mySideLabel;
	public UILabel winnerLabel;
	public UILabel rewardLabel;

	void Start()
	{
		UISystem.Instance.battleUI = this;
		pageGameObject.SetActive(false);
	}

	/// <summary>
	/// Shows a battle (atkName, defName, winner: 1 attacker, -1 defender, 0 draw) and takes its rewards
	/// (ress: [{type, rid, num}]) into the player's state.
	/// </summary>
	public void ShowBattle(JsonObject battle)
	{
		attackerNameLabel.text = battle["atkName"].ToString();
		defencerNameLabel.text = battle["defName"].ToString();
		mySideLabel.text = TextManager.GetText(BattleManager.iAmAttacker ? "battle_i_attack" : "battle_i_defend");
		int winner = Convert.ToInt32(battle["winner"]);
		winnerLabel.text = winner == 0 ? TextManager.GetText("battle_draw")
			: string.Format(TextManager.GetText("battle_winner"), winner == 1 ? attackerNameLabel.text : defencerNameLabel.text);
		List<string> rewards = new List<string>();
		if (battle.ContainsKey("ress"))
		{
			// ress in the reward form ReceiveItems takes: {"type":[..],"id":[..],"num":[..]}.
			JsonArray types = new JsonArray(), ids = new JsonArray(), nums = new JsonArray();
			foreach (JsonObject res in battle["ress"] as JsonArray)
			{
				types.Add(res["type"]);
				ids.Add(res["rid"]);
				nums.Add(res["num"]);
			}
			JsonObject reward = new JsonObject();
			reward["type"] = types;
			reward["id"] = ids;
			reward["num"] = nums;
			foreach (BaseAdaptedItemData item in ItemHelper.ReceiveItems(reward, false, false))
				rewards.Add(item.Name + " x " + item.Count);
		}
		rewardLabel.text = string.Join(", ", rewards.ToArray());
	}

	public void OnCloseButtonClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		SetPageVisible(false);
		if (UISystem.Instance.attackCityUI.ShowPKLog)
		{
			UISystem.Instance.attackCityUI.ShowPKLog = false;
			UISystem.Instance.attackCityUI.SetPageVisible(true);
		}
		if (FactionBattleUI.ShowPKLog)
		{
			FactionBattleUI.ShowPKLog = false;
			UISystem.Instance.factionBattleUI.pageMap.SetActive(true);
		}
	}
}

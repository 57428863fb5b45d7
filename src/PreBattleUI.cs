// Stand-in for the battle scene's setup (a renderer, not rebuilt): hands the battle to BattleUI.
using SimpleJson;
using UnityEngine;

public class PreBattleUI : BaseUI
{
	private BattleType mBattleType;
	private string mPreAttackCityTarget;
	private JsonObject mBattleData;

	public BattleType BattleType
	{
		get { return mBattleType; }
		set { mBattleType = value; }
	}

	public string PreAttackCityTarget
	{
		get { return mPreAttackCityTarget; }
		set { mPreAttackCityTarget = value; }
	}

	void Start()
	{
		UISystem.Instance.preBattleUI = this;
		pageGameObject.SetActive(false);
	}

	public void FightCallback(JsonObject data)
	{
		mBattleData = data;
		UISystem.Instance.battleUI.ShowBattle(data);
	}
}

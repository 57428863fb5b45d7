using SimpleJson;
using UnityEngine;

public class HeroChoosingUI : BaseUI
{
	void Start()
	{
		UISystem.Instance.heroChoosingUI = this;
		pageGameObject.SetActive(false);
	}

	public void DispatchHeroToBuildingCallback(JsonObject data)
	{
		Debug.Log(string.Format("DispatchHeroToBuildingCallback --------------- data:{0}", data));
	}

	public void DispatchHeroToSoldierCallback(JsonObject data)
	{
		Debug.Log(string.Format("DispatchHeroToSoldierCallback --------------- data:{0}", data));
	}
}

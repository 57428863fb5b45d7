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
		ShowRefusal(data);
	}

	public void DispatchHeroToSoldierCallback(JsonObject data)
	{
		Debug.Log(string.Format("DispatchHeroToSoldierCallback --------------- data:{0}", data));
		ShowRefusal(data);
	}

	/// <summary>
	/// Shows the server's reason when it refused a dispatch.
	/// </summary>
	static void ShowRefusal(JsonObject data)
	{
		if (System.Convert.ToInt32(data["code"]) != NetworkManager.CODE_OK)
		{
			UISystem.ShowDialog(data["msg"].ToString());
		}
	}
}

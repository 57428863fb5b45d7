/*
 * Boots one full test world and checks the result in a single fact: all scenes merge under one
 * scene manager, the UIs hang under the UI root with Init already run, the player's UID is set and
 * the main UI shows.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootMergesEveryScene_RegistersTheUIs_AndEntersTheGame()
	{
		using (TestWorld world = TestWorld.Boot())
		{
			Assert.True(SceneManager.SceneMerged);
			Assert.Equal(43, SceneManager.CurrentLoadedSceneCount);
			Assert.Single(GameObject.FindObjectsOfType<SceneManager>());
			Assert.Equal("UI Root", UISystem.Instance.transform.parent.name);
			// The faction battle UI must share the UISystem's parent, so both sit under the same
			// UI Root.
			Assert.Equal(UISystem.Instance.transform.parent, UISystem.Instance.factionBattleUI.transform.parent);
			Assert.NotNull(UISystem.Instance.factionBattleShopUI);
			Assert.NotNull(UISystem.Instance.worldChatUI);
			Assert.Equal(2, UISystem.Instance.factionBattleUI.chapterList.transform.childCount);    // Init ran
			Assert.Equal(10001, Player.UID);
			Assert.NotNull(SceneManager.Instance.loading.atlas);
			Assert.Contains("MainUI", EngineRunner.Show());
		}
	}
}

/*
 * Pages and dialogs reach this object through the static Instance, set in Awake, so the static
 * helpers fail if called before that Awake runs. Each page stores itself in one of the fields
 * during its own Start. EnterQueue and QuitQueue keep an ordered list whose last item is the top
 * page, firing the page's enter and quit events only when the list really changes, and PopPage
 * trims that list from the top. Every dialog helper ends in the one shared dialog field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Hands out the UIs (each registers itself in its Start), keeps the stack of shown pages and
/// shows the dialogs through its dialog page.
/// </summary>
public class UISystem : MonoBehaviour
{
	public static UISystem Instance;

	public CommonDialog dialog;

	[HideInInspector] public FactionBattleUI factionBattleUI;
	[HideInInspector] public AttackCityUI attackCityUI;
	[HideInInspector] public FactionBattleShopUI factionBattleShopUI;
	[HideInInspector] public CityUI cityUI;
	[HideInInspector] public PreBattleUI preBattleUI;
	[HideInInspector] public RankingUI rankingUI;
	[HideInInspector] public FamilyUI familyUI;
	[HideInInspector] public WorldChatUI worldChatUI;
	[HideInInspector] public WorkshopUI workshopUI;
	[HideInInspector] public MainUI mainUI;
	[HideInInspector] public ExclusiveShopUI exclusiveShopUI;
	[HideInInspector] public BattleUI battleUI;
	[HideInInspector] public HeroChoosingUI heroChoosingUI;
	[HideInInspector] public WorldMapUI worldMapUI;
	[HideInInspector] public NoticeUI noticeUI;
	[HideInInspector] public BuildingUI buildingUI;
	[HideInInspector] public ArmyTrainChoosingUI armyTrainChoosingUI;
	[HideInInspector] public ArmyGroupUI armyGroupUI;
	[HideInInspector] public PlayerInfoUI playerInfoUI;

	private List<BaseUI> mPageStack = new List<BaseUI>();

	void Awake()
	{
		Instance = this;
		// Awake runs before the pages' Start methods, so Instance is set before they register; the
		// shared dialog starts hidden.
		dialog.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs Init of the registered UIs that have one, once the scenes are merged.
	/// </summary>
	public void InitAllUI()
	{
		// The three pages must have registered first (their Start has run), or the field is still
		// null and the call throws.
		factionBattleUI.Init();
		factionBattleShopUI.Init();
		worldChatUI.Init();
	}

	public void EnterQueue(BaseUI page)
	{
		// A page already in the stack is neither moved to the top nor reported again, so queuing
		// an open page twice keeps its old place.
		if (mPageStack.Contains(page))
		{
			return;
		}
		mPageStack.Add(page);
		if (page.Event_EnterQueue != null)
		{
			page.Event_EnterQueue(page);
		}
	}

	public void QuitQueue(BaseUI page)
	{
		// Remove returns false for a page not in the stack, so the quit event fires only for a
		// page that was really queued.
		if (mPageStack.Remove(page) && page.Event_QuitQueue != null)
		{
			page.Event_QuitQueue(page);
		}
	}

	/// <summary>
	/// Hides the pages on top of the stack until leftCount pages are left.
	/// </summary>
	public static void PopPage(int leftCount)
	{
		List<BaseUI> stack = Instance.mPageStack;
		// Example: with four pages and leftCount 1, the loop hides and removes the top three,
		// last-added first; leftCount 0 empties the stack, and a leftCount at or above the count
		// does nothing.
		while (stack.Count > leftCount)
		{
			BaseUI top = stack[stack.Count - 1];
			top.pageGameObject.SetActive(false);
			// EnterQueue keeps duplicates out, so Remove takes exactly this top page and the count
			// drops by one each pass, which is what ends the loop.
			Instance.QuitQueue(top);
		}
	}

	public static void ShowDialog(string content, string title = "", ConfirmStyle confirmStyle = ConfirmStyle.Yes, XiaoChanStyle xiaoChanStyle = XiaoChanStyle.normal,
	                              Action<bool> callback = null, Action closeCallback = null, string yesText = "", string noText = "", bool onTop = false)
	{
		Instance.dialog.Show(content, title, confirmStyle, xiaoChanStyle, callback, closeCallback, yesText, noText);
	}

	public static void ShowHelpTipDialog(string content, string title)
	{
		// A help tip is a one-button dialog with no callback.
		ShowDialog(content, title, ConfirmStyle.Yes, XiaoChanStyle.normal);
	}

	public static void ShowRewardDialog(string title, string buttonText, List<BaseAdaptedItemData> items, bool showCancel, string cancelText,
	                                    Action<bool> callback, Action closeCallback)
	{
		// Builds one line per item as name x count, for example "Gold x5" then "Wood x2"; TrimEnd
		// drops the last line break, and an empty list gives empty content.
		StringBuilder sb = new StringBuilder();
		foreach (BaseAdaptedItemData item in items)
		{
			sb.AppendLine(string.Format("{0} x{1}", item.Name, item.Count));
		}
		// showCancel picks YesNo over Yes; buttonText and cancelText become the yes and no texts.
		Instance.dialog.Show(sb.ToString().TrimEnd(), title, showCancel ? ConfirmStyle.YesNo : ConfirmStyle.Yes, XiaoChanStyle.normal,
		                     callback, closeCallback, buttonText, cancelText);
	}

	public static void ShowPropDialog(Resource resource, Action<bool> callback)
	{
		// The resource supplies title and text, so an agent's overrides of NameText and
		// DescriptionText show here; the yes or no answer goes to callback.
		ShowDialog(resource.DescriptionText, resource.NameText, ConfirmStyle.YesNo, XiaoChanStyle.normal, callback);
	}

	public static void ShowResourceDescDialog(Resource resource)
	{
		ShowDialog(resource.DescriptionText, resource.NameText, ConfirmStyle.Yes, XiaoChanStyle.normal);
	}
}

/*
 * Draws one chapter entry in the faction battle chapter list. Assigning ChapterData fills an
 * "open" and a "closed" set of labels from localization keys built from the chapter ID. Only the
 * set matching whether this is FactionBattleUI.CurrentChapterID is shown. Clicking raises
 * Event_ItemOnClick only for the current chapter and shows a not-open dialog otherwise. Start
 * hands the sprites to DynamicAtlasProvider for the Family atlas.
 */
using UnityEngine;
using SLGSanGuo.DataClass;

public class FactionBattleChapterItem : MonoBehaviour, IDynamicSpritesProvider
{
	public System.Action<int> Event_ItemOnClick;
	
	public GameObject bgOpen, bgClose;
	public UILabel chapterIndexLabelOpen;
	public UILabel chapterNameLabelOpen;
	public UILabel chapterIndexLabelClose;
	public UILabel chapterNameLabelClose;
	public HeadIconForScaleItem factionIcon1;
	public HeadIconForScaleItem factionIcon2;
	public GameObject mask;
	
	public UISprite[] dynamicSprites;
	UISprite[] IDynamicSpritesProvider.DynamicSprites
	{
		get{return dynamicSprites;}
		set{dynamicSprites = value;}
	}
	private FactionBattleData chapterData;
	public FactionBattleData ChapterData
	{
		get {
		        return chapterData; 
		    }
	    set 
	    {
            chapterData = value;
            // Assigning null stores null but leaves the labels from the previous chapter on
            // screen.
            if (chapterData != null)
            {
                SetContent();
            }
	    }
	}
	
	// Use this for initialization
	void Start () 
	{
		// load atlas
		DynamicAtlasProvider.Instance.ProvideAtlasForPrefab(DynamicAtlasEnum.Family, this.gameObject, this.dynamicSprites);
	}
	
	public void SetContent()
	{
        // Keys are built from the chapter ID, e.g. ID 3 gives "fb_map_title_index_3" and
        // "fb_map_title_3".
        chapterIndexLabelOpen.text = TextManager.GetText(string.Format("fb_map_title_index_{0}", chapterData.ID));
        chapterNameLabelOpen.text = TextManager.GetText(string.Format("fb_map_title_{0}", chapterData.ID));
		
		chapterIndexLabelClose.text = TextManager.GetText(string.Format("fb_map_title_index_{0}", chapterData.ID));
		chapterNameLabelClose.text = TextManager.GetText(string.Format("fb_map_title_{0}", chapterData.ID));
		
		bgOpen.SetActive(chapterData.ID == FactionBattleUI.CurrentChapterID);
		bgClose.SetActive(chapterData.ID != FactionBattleUI.CurrentChapterID);
		chapterIndexLabelOpen.gameObject.SetActive(chapterData.ID == FactionBattleUI.CurrentChapterID);
		chapterNameLabelOpen.gameObject.SetActive(chapterData.ID == FactionBattleUI.CurrentChapterID);
		chapterIndexLabelClose.gameObject.SetActive(chapterData.ID != FactionBattleUI.CurrentChapterID);
		chapterNameLabelClose.gameObject.SetActive(chapterData.ID != FactionBattleUI.CurrentChapterID);
		// Head icon IDs are 20000 plus the commander value, e.g. Commander1 = 5 gives 20005.
		factionIcon1.HeadIconId = 20000 + chapterData.Commander1;
		factionIcon2.HeadIconId = 20000 + chapterData.Commander2;
	}
	
	public void ItemOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		// Requires ChapterData to have been assigned; the current-chapter test is repeated at
		// click time, so it follows later changes to CurrentChapterID.
		if (chapterData.ID == FactionBattleUI.CurrentChapterID)
		{
			if (Event_ItemOnClick != null)
			{
				Event_ItemOnClick(chapterData.ID);
			}
		}
		else
		{
            UISystem.ShowDialog(TextManager.GetText("fb_chapter_not_open"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal);
		}
	}
	
	void OnDestroy()
	{
		if (UISystem.Instance != null && UISystem.Instance.familyUI != null)
		{
		}
	}
		
	/// <summary>
	/// Assigns the family UI's atlas directly to every dynamic sprite, reading
	/// UISystem.Instance.familyUI at call time.
	/// </summary>
	void LoadAtlas()
	{
		UIAtlas atlas = UISystem.Instance.familyUI.familyAtlas;
		for (int i = 0; i < dynamicSprites.Length; i++)
		{
			dynamicSprites[i].atlas = atlas;
		}
	}
	
}

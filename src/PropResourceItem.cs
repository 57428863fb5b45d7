/*
 * Shows one resource or hero soul in the workshop with its icon, quality frame and count, and
 * keeps the count current. Assigning Resource moves the count-change subscription to the new
 * resource and redraws everything through UpdateAll. Hero souls use an icon built by ItemHelper
 * under iconRoot and the person atlas; other resources use the plain sprite and the main atlas.
 * When the count drops to 0 or below, the item hands itself back to the workshop UI for recycling.
 * Awake loads both atlases, so they are ready before any resource is assigned.
 */
using UnityEngine;

public class PropResourceItem : MonoBehaviour
{
    public UIGradientSprite backgroundSprite;
    public UISprite outlineSprite;
    public UISprite iconSprite;
    public UITexture iconTexture;
    public UISprite highlightSprite;
    public Transform iconRoot;
    public GameObject commonContent;
    public UILabel countLabel;

    private Resource mResource;
    public Resource Resource
    {
        get
        {
            return mResource;
        }
        set
        {
            // Unsubscribing from the old resource stops its count changes from reaching this item
            // after reuse. Assigning null leaves the display as it was.
            if(mResource != null)
            {
                mResource.Event_CountChanged -= OnResourceCountChanged;
            }
            mResource = value;
            if(mResource != null)
            {
                mResource.Event_CountChanged += OnResourceCountChanged;
                UpdateAll();
            }
        }
    }

    private UIAtlas mainAtlas;
    private UIAtlas personAtlas;
    
    void Awake()
    {
        mainAtlas = Resources.Load("Atlas/Main", typeof(UIAtlas)) as UIAtlas;
        personAtlas = Resources.Load("Atlas/Person", typeof(UIAtlas)) as UIAtlas;
    }

    private void Clear()
    {
        if(mResource != null)
        {
            mResource.Event_CountChanged -= OnResourceCountChanged;
        }
    }

    //更新所有UI显示
    private void UpdateAll()
    {
        UpdateIcon();
        UpdateQuality();
        UpdateCountLabel();
        // This also runs the count check, so a resource assigned with a count of 0 is recycled
        // right away.
        OnResourceCountChanged(mResource);
    }

    void UpdateIcon()
    {
        if(mResource == null)
        {
            return;
        }

        if(mResource is ResourceAgentForHeroSoul)
        {
            commonContent.SetActive(false);
            iconRoot.gameObject.SetActive(true);
            // A hero soul icon is a separate item built under iconRoot and scaled up, so the plain
            // sprite, texture and highlight are turned off.
            iconRoot.localScale = new Vector3(1.6f,1.6f,1.6f);
            iconSprite.enabled = false;
            iconTexture.enabled = false;
            highlightSprite.enabled = false;

            BaseAdaptedItemData adaptedData = ItemHelper.CreateAdaptedItemData((int)(mResource as ResourceAgentForHeroSoul).HeroSoul.Hero.Id, ItemType.HeroSoul);
            ItemHelper.GetIconItem(adaptedData, iconRoot);
        }
        else
        {
            commonContent.SetActive(true);
            iconRoot.gameObject.SetActive(false);

            iconSprite.spriteName = mResource.SpriteNameText;
            iconSprite.enabled = true;
            iconTexture.enabled = false;
            highlightSprite.enabled = true;

            iconSprite.MakePixelPerfect();
        }
    }

    void UpdateQuality()
    {
        if(mResource == null)
        {
            return;
        }

        if(mResource is ResourceAgentForHeroSoul)
        {
            outlineSprite.atlas = personAtlas;
            backgroundSprite.atlas = personAtlas;
            
            // The sprite names include the quality number: quality 3 gives hero_soul_fg_3 and
            // hero_soul_bg_3, on a plain white gradient.
            outlineSprite.spriteName = string.Format("hero_soul_fg_{0}",mResource.ResourceData.Quality);
            backgroundSprite.TopColor = Color.white;
            backgroundSprite.BottomColor = Color.white;
            backgroundSprite.spriteName = string.Format("hero_soul_bg_{0}",mResource.ResourceData.Quality);
        }
        else
        {
            outlineSprite.atlas = mainAtlas;
            backgroundSprite.atlas = mainAtlas;
            
            // Quality starts at 1, so quality 1 reads index 0 of each constant array.
            outlineSprite.spriteName = Constant.qualityOutlineSpriteNameArray[mResource.ResourceData.Quality - 1];
            backgroundSprite.TopColor = Constant.propItemTopColorArray[mResource.ResourceData.Quality - 1];
            backgroundSprite.BottomColor = Constant.propItemBottomColorArray[mResource.ResourceData.Quality - 1];
        }
    }

    void UpdateCountLabel()
    {
        if(mResource == null)
        {
            countLabel.text = "0";
            return;
        }
        countLabel.text = mResource.ResourceCount.ToString();
    }

    void OnResourceCountChanged(Resource resource)
    {
        // This reads the stored resource, not the argument.
        if(mResource.ResourceCount <= 0)
        {
            UISystem.Instance.workshopUI.RecyclePropResourceItem(this);
            UISystem.Instance.workshopUI.MarkAsPropItemsChanged();
        }
        else
        {
            UpdateCountLabel();
        }
    }

    /// <summary>
    /// A prop opens a confirm dialog that can apply its effect, a hero soul opens the resolve
    /// dialog, and anything else shows a description.
    /// </summary>
    public void ItemOnClick()
    {
        if (Resource.ResourceData.ResourceType == (int)ResourceType.Prop)
        {
            UISystem.ShowPropDialog(Resource, ConfirmCallback);
        }
        else if(Resource.ResourceData.ResourceType == (int)ResourceType.HeroSoul)
        {
            UISystem.Instance.workshopUI.resolveHeroSoulDialog.ShowResolveHeroSoulDialog((Resource as ResourceAgentForHeroSoul).HeroSoul.Hero.Id);
        }
        else
        {
            UISystem.ShowResourceDescDialog(Resource);
        }
    }
    
    void ConfirmCallback(bool result)
    {
        // The effect is applied only when the dialog is confirmed and a resource is still
        // assigned.
        if (result && Resource != null)
        {
            Resource.DoEffect();
        }
    }
}

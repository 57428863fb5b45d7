/*
 * Adapts a soldier record into a Resource. Count reads and SetCount go to the soldier's
 * PopulationCount, and the soldier's population event is re-raised as Event_CountChanged carrying
 * this agent. The constructor builds one ResourceData whose ID is the soldier id plus 70000, with
 * quality derived from the id and the soldier's sprite as its image. The Id property applies the
 * same 70000 offset in both directions, and setting it refreshes the data's ID and quality.
 */
using SLGSanGuo.DataClass;

/// <summary>
/// 士兵的代理器
/// </summary>
public class ResourceAgentForSoldier : Resource
{
    private SLGSanGuo.Data.Soldier mSoldier;
    private ResourceData mResourceData;
    public ResourceAgentForSoldier(SLGSanGuo.Data.Soldier soldier)
    {
        mSoldier = soldier;
        // This subscription is on the soldier passed to the constructor. Replacing the soldier
        // through the Soldier setter neither moves the subscription nor refreshes ResourceData.
        mSoldier.Event_PopulationCountChanged += (SLGSanGuo.Data.Population a) =>
        {
            if (Event_CountChanged != null)
            {
                Event_CountChanged(this);
            }
        };
        mResourceData = new ResourceData();
        mResourceData.CityLevel = 0;
        RefreshIdAndQuality();
        // The image is read once here; RefreshIdAndQuality does not update it when the id changes.
        mResourceData.Image = mSoldier.SpriteNameText;
        mResourceData.ResourceRank = 0;
        mResourceData.ResourceType = (int)ResourceType.Soldier;
        mResourceData.StoreHouseIndex = 0;
    }

    /// <summary>
    /// The resource data's id and quality follow the soldier's id.
    /// </summary>
    void RefreshIdAndQuality()
    {
        // Worked example: soldier id 2005 gives ID 72005 and quality 2005 / 1000 = 2. Integer
        // division with clamping to 1..3 turns id 500 into 1 and id 5000 into 3.
        mResourceData.ID = System.Convert.ToInt32(mSoldier.Id) + 70000; 

        int quality = System.Convert.ToInt32(mSoldier.Id) / 1000;
        if (quality > 3)
        {
            quality = 3;
        }
        if (quality < 1)
        {
            quality = 1;
        }
        
        mResourceData.Quality = quality;
    }

    public SLGSanGuo.Data.Soldier Soldier
    {
        get
        {
            return mSoldier;
        }
        set
        {
            mSoldier = value;
        }
    }

    #region implement Resource
    public override ResourceId Id
    {
        get
        {
            return (ResourceId)(System.Convert.ToInt32(mSoldier.Id)+70000);
        }
        set
        {
            // Reverses the offset, so 72005 sets soldier id 2005, then recomputes the ResourceData
            // ID and quality.
            mSoldier.Id = (SLGSanGuo.Data.SoldierId)(System.Convert.ToInt32(value) - 70000);
            RefreshIdAndQuality();
        }
    }

    public override bool Unlocked
    {
        get
        {
            return mSoldier.Unlocked;
        }
        set
        {

        }
    }

    public override int ResourceCount
    {
        get
        {
            return mSoldier.PopulationCount;
        }
    }

    public override int ProduceRate
    {
        get
        {
            return 0;
        }
        set
        {

        }
    }

    public override ResourceData ResourceData
    {
        get
        {
            return mResourceData;
        }
    }

    public override Building Building
    {
        get
        {
            return base.Building;
        }
        set
        {
            base.Building = value;
        }
    }

    public override Worker Worker
    {
        get
        {
            return base.Worker;
        }
        set
        {
            base.Worker = value;
        }
    }


    public override string NameText
    {
        get
        {
            return mSoldier.NameText;
        }
    }

    public override string DescriptionText
    {
        get
        {
            return mSoldier.DescriptionText;
        }
    }

    public override string SpriteNameText
    {
        get
        {
            // A fixed sprite name, separate from ResourceData.Image, which holds the soldier's own
            // sprite.
            return "resource_soldier";
        }
    }

    public override void SetCount(int newCount)
    {
        mSoldier.PopulationCount = newCount;
    }

    public override void DoEffect()
    {
        
    }
    #endregion
}

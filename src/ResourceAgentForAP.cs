/*
 * Presents action points through the Resource interface using fixed values. The id is ActionPoint,
 * the resource always reads as unlocked, count and produce rate are zero, and ResourceData is
 * null. The name is the localized text for the key "ap" and the sprite is "game_ap". The setters
 * for Id, Unlocked and ProduceRate, along with SetCount and DoEffect, have empty bodies, so writes
 * are discarded. Building and Worker pass straight through to the base class.
 */
using SLGSanGuo.DataClass;

/// <summary>
/// 代理Actpoint
/// </summary>
public class ResourceAgentForAP : Resource
{
    public ResourceAgentForAP()
    {
        
    }
    
    #region implement Resource
    public override ResourceId Id
    {
        get
        {
            return ResourceId.ActionPoint;
        }
        set
        {
            
        }
    }
    
    public override bool Unlocked
    {
        get
        {
            return true;
        }
        set
        {
            
        }
    }
    
    public override int ResourceCount
    {
        get
        {
            return 0;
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
            // Returns null, so any code reading ResourceData from this agent gets no data object.
            return null;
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
            return LocalizationTool.GetText("ap");
        }
    }
    
    public override string DescriptionText
    {
        get
        {
            return string.Empty;
        }
    }
    
    public override string SpriteNameText
    {
        get
        {
            return "game_ap";
        }
    }
    
    /// <summary>
    /// Count writes have no effect; ResourceCount keeps reading 0.
    /// </summary>
    public override void SetCount(int newCount)
    {
        
    }
    
    public override void DoEffect()
    {
        
    }
    #endregion
}

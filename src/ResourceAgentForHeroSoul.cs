/*
 * Presents a hero's soul pieces as a Resource, building its ResourceData from the hero and keeping
 * the count in the HeroSoul, so the agent and the soul read the same number.
 */
using SLGSanGuo.DataClass;

/// <summary>
/// Stands for one hero's soul pieces as resource 80000 + the hero id.
/// </summary>
public class ResourceAgentForHeroSoul : Resource
{
	public const int ID_OFFSET = 80000;

	private HeroSoul mHeroSoul;

	public ResourceAgentForHeroSoul(HeroSoul heroSoul)
	{
		mHeroSoul = heroSoul;
		mResourceData = new ResourceData();
		// Example: a hero whose id is 12 becomes resource id 80012.
		mResourceData.ID = (int)heroSoul.Hero.Id + ID_OFFSET;
		mResourceData.ResourceType = (int)ResourceType.HeroSoul;
		mResourceData.Quality = heroSoul.Hero.HeroData.Quality;
		mResourceData.Image = heroSoul.Hero.HeroData.Image;
		Id = (ResourceId)mResourceData.ID;
		Unlocked = true;
	}

	public HeroSoul HeroSoul
	{
		get { return mHeroSoul; }
	}

	public override int ResourceCount
	{
		get { return mHeroSoul.Count; }
	}

	public override string NameText
	{
		get { return string.Format(TextManager.GetText("hero_soul_name_"), mHeroSoul.Hero.NameText); }
	}

	public override string DescriptionText
	{
		get { return string.Format(TextManager.GetText("hero_soul_desc_"), mHeroSoul.Hero.NameText); }
	}

	public override void SetCount(int newCount)
	{
		// The HeroSoul is written first, then base.SetCount also stores the count and fires
		// Event_CountChanged, so listeners that read ResourceCount already see the new value.
		mHeroSoul.Count = newCount;
		base.SetCount(newCount);
	}
}

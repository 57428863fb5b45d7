using SLGSanGuo.DataClass;

/// <summary>
/// A resource of ResourceDatas and the amount the player holds. Agents for things counted
/// elsewhere (soldiers, hero souls, action points, civilians) derive from it and override what they
/// keep themselves.
/// </summary>
public class Resource
{
	/// <summary>
	/// Called with the resource each time its amount changes.
	/// </summary>
	public System.Action<Resource> Event_CountChanged;

	protected ResourceData mResourceData;
	private ResourceId mId;
	private int mCount;
	private bool mUnlocked;
	private int mProduceRate;
	private Building mBuilding;
	private Worker mWorker;

	public Resource()
	{
	}

	public Resource(ResourceData data)
	{
		mResourceData = data;
		mId = (ResourceId)data.ID;
	}

	public virtual ResourceId Id
	{
		get { return mId; }
		set { mId = value; }
	}

	public virtual bool Unlocked
	{
		get { return mUnlocked; }
		set { mUnlocked = value; }
	}

	public virtual int ResourceCount
	{
		get { return mCount; }
	}

	/// <summary>
	/// Amount produced per hour.
	/// </summary>
	public virtual int ProduceRate
	{
		get { return mProduceRate; }
		set { mProduceRate = value; }
	}

	public virtual ResourceData ResourceData
	{
		get { return mResourceData; }
	}

	/// <summary>
	/// The building that produces this resource, if any.
	/// </summary>
	public virtual Building Building
	{
		get { return mBuilding; }
		set { mBuilding = value; }
	}

	/// <summary>
	/// The worker that produces this resource, if any.
	/// </summary>
	public virtual Worker Worker
	{
		get { return mWorker; }
		set { mWorker = value; }
	}

	public virtual string NameText
	{
		get { return TextManager.GetText("resource_name_" + (int)Id); }
	}

	public virtual string DescriptionText
	{
		get { return TextManager.GetText("resource_desc_" + (int)Id); }
	}

	public virtual string SpriteNameText
	{
		get { return mResourceData.Image; }
	}

	public virtual void SetCount(int newCount)
	{
		mCount = newCount;
		if (Event_CountChanged != null)
		{
			Event_CountChanged(this);
		}
	}

	/// <summary>
	/// Uses the resource (a prop's effect); a plain resource does nothing.
	/// </summary>
	public virtual void DoEffect()
	{
	}
}

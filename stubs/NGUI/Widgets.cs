// Stand-in for NGUI (widgets: UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIAtlas, UIPanel,
// UIDrawCall). Plain components: each property keeps what is set and gives it back; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// The atlas holds no sprite sizes here, so the widget keeps the size it has.
	public virtual void MakePixelPerfect() { }

	// The widget's corners in its own space: bottom left, top left, top right, bottom right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public Flip flip { get { return mFlip; } set { mFlip = value; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

// A sprite atlas. The placeholders under Resources carry no sprites; sprites only name theirs.
public class UIAtlas : MonoBehaviour
{
}

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, AlphaClip, SoftClip, ConstrainButDontClip }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] protected Vector4 mClipRange = Vector4.zero;
	[SerializeField] protected Vector2 mClipOffset = Vector2.zero;
	[SerializeField] protected Vector2 mClipSoftness = Vector2.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	// Clip region as (center x, center y, width, height) in the panel's space.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	// The clip region's corners in world space: bottom left, top left, top right, bottom right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z, y1 = y0 + cr.w;
			return new Vector3[] {
				transform.TransformPoint(new Vector3(x0, y0, 0f)),
				transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	// Nothing is drawn, so there is nothing to rebuild.
	public void Refresh() { }

	// How far content spanning min..max (panel space) must move to sit inside the clip region, or,
	// when larger than the region, to cover it.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float ax = cr.x - cr.z * 0.5f, ay = cr.y - cr.w * 0.5f;
		return new Vector3(Constrain(min.x, max.x, ax, ax + cr.z), Constrain(min.y, max.y, ay, ay + cr.w), 0f);
	}

	static float Constrain(float contentMin, float contentMax, float areaMin, float areaMax)
	{
		bool fits = contentMax - contentMin <= areaMax - areaMin;
		if (fits ? contentMin < areaMin : contentMin > areaMin) return areaMin - contentMin;
		if (fits ? contentMax > areaMax : contentMax < areaMax) return areaMax - contentMax;
		return 0f;
	}
}

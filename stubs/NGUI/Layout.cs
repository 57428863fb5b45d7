// Stand-in for NGUI (layout: UIGrid, UITable, UIScrollView, UIDragScrollView, UISlider, UIInput).
// Grids and tables place their active children on Reposition; the scroll view moves its content
// and the clip offset of its panel the opposite way, as dragging would.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Fills lines of maxPerLine cells (one endless line when 0), left to right and downwards.
	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (hideInactive && !t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (maxPerLine > 0 && ++x >= maxPerLine)
			{
				x = 0;
				++y;
			}
			else if (maxPerLine <= 0)
			{
				++x;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Places the children by the size of their widgets, top left first, columns per row (one row
	// when 0), each row below the tallest child of the row above.
	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int column = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (hideInactive && !t.gameObject.activeSelf) continue;
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 s = t.localScale;
			t.localPosition = new Vector3(x + padding.x - b.min.x * s.x, y - padding.y - b.max.y * s.y, t.localPosition.z);
			x += b.size.x * s.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, b.size.y * s.y + padding.y * 2f);
			if (columns > 0 && ++column >= columns)
			{
				column = 0;
				x = 0f;
				y -= rowHeight;
				rowHeight = 0f;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	UIPanel mPanel;

	// The panel beside it, added when missing, as NGUI requires one.
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
				if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	// Nobody drags in the stand-in.
	public bool isDragging { get { return false; } }

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// The content's widgets, in the scroll view's space.
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public bool shouldMoveHorizontally { get { return canMoveHorizontally && bounds.size.x > panel.finalClipRegion.z; } }
	public bool shouldMoveVertically { get { return canMoveVertically && bounds.size.y > panel.finalClipRegion.w; } }

	// Bounds are measured anew on every read.
	public void InvalidateBounds() { }

	// Lines the content's contentPivot point up with the same point of the clip region.
	public void ResetPosition()
	{
		Bounds b = bounds;
		Vector4 cr = panel.finalClipRegion;
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		float areaX = cr.x - cr.z * 0.5f + cr.z * po.x;
		float areaY = cr.y - cr.w * 0.5f + cr.w * po.y;
		float contentX = b.min.x + b.size.x * po.x;
		float contentY = b.min.y + b.size.y * po.y;
		MoveRelative(new Vector3(canMoveHorizontally ? areaX - contentX : 0f, canMoveVertically ? areaY - contentY : 0f, 0f));
	}

	// Moves the content; the clip region stays where it was on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	[SerializeField] protected UIScrollView mScrollView;

	public UIScrollView scrollView { get { return mScrollView; } set { mScrollView = value; } }
}

public class UISlider : MonoBehaviour
{
	[SerializeField] protected float mValue = 0f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	[SerializeField] protected string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

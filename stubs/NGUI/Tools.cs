// Stand-in for NGUI (tools: NGUITools, NGUIMath, RealTime). AddChild instantiates the prefab under
// the parent with the parent's layer and a reset local transform; widget bounds come from the
// widgets' width, height and pivot.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Attach(parent, go);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// The topmost object above go (go itself when it has no parent).
	public static GameObject GetRoot(GameObject go)
	{
		return go.transform.root.gameObject;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}

public static class NGUIMath
{
	// The pivot as a fraction of a widget's size: (0,0) bottom left, (1,1) top right.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pivot)
	{
		int column = (int)pivot % 3;
		int row = (int)pivot / 3;
		return new Vector2(column * 0.5f, 1f - row * 0.5f);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	// The box around the enabled widgets under content (active ones), in relativeTo's space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.localCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!any)
				{
					b = new Bounds(p, Vector3.zero);
					any = true;
				}
				else
				{
					b.Encapsulate(p);
				}
			}
		}
		return b;
	}
}

// Time not scaled by the game: the engine's frame clock.
public class RealTime : MonoBehaviour
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.deltaTime; } }
}

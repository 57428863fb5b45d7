// Stand-in for the Unity engine's Instantiate (UnityEngine): clones a hierarchy into the scene,
// copying the components' serialized fields (public or [SerializeField]) and pointing references
// that lead inside the original at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null) return go.transform;
			Component c = o as Component;
			return c != null ? c.transform : null;
		}

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Transform src = TransformOf(original);
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool saved = Loop.s_MakingAsset;
			Loop.s_MakingAsset = false;
			GameObject root;
			try
			{
				root = CloneTree(src.gameObject, map);
			}
			finally
			{
				Loop.s_MakingAsset = saved;
			}
			root.name = src.gameObject.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			}
			Loop.RefreshActive(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_Live = false;
			go.m_Active = src.m_Active;
			go.layer = src.layer;
			map[src] = go;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src.transform] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				Loop.Attach(go, copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.m_Parent = t;
				t.m_Children.Add(cc.transform);
			}
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			Type t = f.FieldType;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
			if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return false;
			return true;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
				}
			}
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > 7) return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(Copy(item, map, depth + 1));
				return list;
			}
			// A class without [Serializable] is shared with the original by reference, while Unity
			// does not copy such a field, so its clone keeps what its own construction set.
			if (t.IsValueType || !t.IsSerializable) return value;
			object obj = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, obj, map, depth + 1);
			return obj;
		}
	}
}

// Stand-in for the Unity engine's GameObject (UnityEngine): components, activation and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Live;      // active in hierarchy, as last told to its behaviours
		internal bool m_IsAsset;   // loaded by Resources: runs no messages
		readonly Transform m_Transform;

		/// <summary>
		/// This is a plain field that keeps any int, whereas Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = Loop.s_MakingAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Loop.Register(this);
			m_Live = !m_IsAsset;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get
			{
				// A destroyed object reads as inactive here, where Unity throws a
				// MissingReferenceException on access.
				if (m_Destroyed) return false;
				Transform p = m_Transform.parent;
				return m_Active && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Loop.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return Loop.AddComponent(this, type, null); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(includeInactive, list);
			return list.ToArray();
		}

		void Collect<T>(bool includeInactive, List<T> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.Collect(includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}
	}
}

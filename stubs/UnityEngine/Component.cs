// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): the parts
// of a GameObject, enabling, and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		internal override string GetName() { return m_GameObject == null ? "" : m_GameObject.name; }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Loop.RefreshEnabled(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_EnableSent, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Loop.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Loop.StartCoroutine(this, (IEnumerator)Loop.CallByName(this, methodName, value));
		}
	}
}

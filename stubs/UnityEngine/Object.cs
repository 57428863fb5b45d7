// Stand-in for the Unity engine's Object (UnityEngine): the null rule for destroyed objects,
// names, Destroy, DestroyImmediate, Instantiate and FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// This is plain reference equality, so a destroyed object does not Equals(null) here. In
		/// Unity, Equals follows the same null rule as ==.
		/// </summary>
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Loop.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { Loop.DestroyNow(obj); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in Loop.FindObjectsOfType(typeof(T))) found.Add((T)o);
			return found.ToArray();
		}
	}
}

// Stand-in for the Unity engine's player loop (UnityEngine): the scene's objects, messages called
// by name (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), activation,
// destroying, and the scene's Inspector wiring of public fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Loop
	{
		/// <summary>
		/// Game time advances by exactly this step every frame, unlike Unity, where Time.deltaTime
		/// follows the real length of each frame.
		/// </summary>
		internal const float DeltaTime = 1f / 30f;
		internal static int s_Frame;
		internal static bool s_MakingAsset;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<Type> s_Wiring = new List<Type>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		internal static float Now { get { return (float)(s_Frame / 30.0); } }

		internal static void Register(GameObject go)
		{
			if (!go.m_IsAsset) s_Objects.Add(go);
		}

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed) list.Add(go);
			return list;
		}

		internal static List<Object> FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						if (found == null || m.GetParameters().Length == 0) found = m;
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}

		internal static object CallByName(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null || m.GetParameters().Length != 0) return;
			IEnumerator routine = CallByName(mb, message, null) as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine);
		}

		// ---- components and activation ----

		internal static Component AddComponent(GameObject go, Type type, Action<Component> init)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (init != null) init(c);
			Wire(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.m_Live && !go.m_Destroyed) Activate(mb);
			return c;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.m_IsAsset) s_Behaviours.Add(mb);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.gameObject.m_Live)
			{
				mb.m_EnableSent = true;
				Send(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			if (!mb.m_EnableSent) return;
			mb.m_EnableSent = false;
			Send(mb, "OnDisable");
		}

		internal static void RefreshActive(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed) return;
			Transform p = go.transform.parent;
			bool live = go.m_Active && (p == null || p.gameObject.m_Live);
			if (live == go.m_Live) return;
			go.m_Live = live;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (live) Activate(mb); else Deactivate(mb);
				if (go.m_Live != live) return;   // a message switched it back; that call went on
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				RefreshActive(child.gameObject);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || mb.gameObject.m_IsAsset || !mb.gameObject.m_Live) return;
			if (mb.m_Enabled) Activate(mb);
			else if (mb.m_EnableSent)
			{
				mb.m_EnableSent = false;
				Send(mb, "OnDisable");
			}
		}

		// ---- the scene's Inspector wiring ----

		static void Wire(Component c)
		{
			// Each unassigned public GameObject field, or field of a concrete Component type, gets
			// a child object named after the field, with that component added. Unity never does
			// this: there an unassigned reference stays null.
			Type type = c.GetType();
			s_Wiring.Add(type);
			try
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), true)) continue;
					Type ft = f.FieldType;
					if (ft.IsArray && ft.GetArrayRank() == 1 && f.GetValue(c) == null)
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));   // serialized arrays are never null
					bool isGameObject = ft == typeof(GameObject);
					bool makeable = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters
						&& ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour);
					if (!isGameObject && (!makeable || s_Wiring.Contains(ft))) continue;
					if ((Object)f.GetValue(c) != null) continue;
					Transform existing = c.transform.Find(f.Name);
					GameObject child = existing != null ? existing.gameObject : NewChild(c.gameObject, f.Name);
					object value = child;
					if (!isGameObject) value = child.GetComponent(ft) ?? AddComponent(child, ft, null);
					f.SetValue(c, value);
				}
			}
			finally
			{
				s_Wiring.RemoveAt(s_Wiring.Count - 1);
			}
		}

		internal static GameObject NewChild(GameObject parent, string name)
		{
			bool saved = s_MakingAsset;
			s_MakingAsset = parent.m_IsAsset;
			GameObject child = new GameObject(name);
			s_MakingAsset = saved;
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object obj)
		{
			if (obj != null) s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
				{
					g.m_Live = false;
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null) Deactivate(mb);
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components) Forget(c);
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
				Transform p = go.transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform is silently ignored here; Unity also refuses it, but logs
				// an error.
				if (comp is Transform) return;
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					Deactivate(mb);
					if (mb.m_Awoken) Send(mb, "OnDestroy");
				}
				Forget(comp);
				comp.gameObject.m_Components.Remove(comp);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			if (go.m_Destroyed) return;
			tree.Add(go);
			foreach (Transform child in go.transform.m_Children.ToArray()) Collect(child.gameObject, tree);
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				s_Behaviours.Remove(mb);
				StopCoroutines(mb);
			}
		}

		// ---- coroutines ----

		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy || mb.gameObject.m_IsAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = mb;
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == (object)mb) c.m_Done = true;
		}

		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0) { Finish(c); return; }
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.m_Done = true;
					return;
				}
				if (c.m_Done) return;
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { c.m_Stack.Push(nested); continue; }
				c.m_Wait = y;
				c.m_WaitFrame = s_Frame;
				WaitForSeconds w = y as WaitForSeconds;
				c.m_WaitUntil = w != null ? Now + w.m_Seconds : 0f;
				return;
			}
		}

		// A coroutine waiting for this one goes on in the same frame, as in Unity.
		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			foreach (Coroutine w in s_Coroutines.ToArray())
			{
				if (!w.m_Done && w.m_Wait == c && w.m_Owner.gameObject.m_Live) Step(w);
			}
		}

		static bool Ready(Coroutine c)
		{
			if (s_Frame <= c.m_WaitFrame) return false;
			if (c.m_Wait is WaitForSeconds) return Now >= c.m_WaitUntil - 1e-4f;
			Coroutine other = c.m_Wait as Coroutine;
			if (other != null) return other.m_Done;
			AsyncOperation op = c.m_Wait as AsyncOperation;
			if (op != null) return op.isDone;
			WWW www = c.m_Wait as WWW;
			if (www != null) return www.isDone;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || !c.m_Owner.gameObject.m_Live) continue;
				if (Ready(c)) Step(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- the frame ----

		static readonly List<IPending> s_Pending = new List<IPending>();

		internal static void AddPending(IPending p) { s_Pending.Add(p); }

		internal static void Frame()
		{
			s_Frame++;
			// Each frame waits up to 10 seconds for pending web answers, unlike Unity, which never
			// holds a frame for a download.
			DateTime deadline = DateTime.UtcNow.AddSeconds(10);
			foreach (IPending p in s_Pending.ToArray())
			{
				s_Pending.Remove(p);
				p.Settle(deadline);
			}

			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_Awoken || !mb.gameObject.m_Live) continue;
					mb.m_Started = true;
					any = true;
					Send(mb, "Start");
				}
				if (!any) break;
			}
			CallAll("Update");
			RunCoroutines();
			CallAll("LateUpdate");

			Object[] destroyed = s_DestroyQueue.ToArray();
			s_DestroyQueue.Clear();
			foreach (Object o in destroyed) DestroyNow(o);
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.gameObject.m_Live) continue;
				Send(mb, message);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in SceneObjects())
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_Pending.Clear();
			s_Frame = 0;
		}
	}

	internal interface IPending
	{
		void Settle(DateTime deadline);
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}

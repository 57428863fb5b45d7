// Stand-in for the Unity engine's player (UnityEngine): the host runs frames through
// EngineRunner and drives the screen with commands, as a player would click and type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class EngineRunner
	{
		// Texts of Debug.LogError and of exceptions thrown inside messages and coroutines.
		public static readonly List<string> Errors = new List<string>();
		// What was asked of the audio and particle stand-ins.
		public static readonly List<string> Recorded = new List<string>();

		internal static void Record(string what) { Recorded.Add(what); }

		public static void Reset()
		{
			Loop.Reset();
			Resources.Reset();
			Random.Reseed();
			Errors.Clear();
			Recorded.Clear();
		}

		public static void Frame() { Loop.Frame(); }

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Loop.Frame();
		}

		/// <summary>
		/// Seconds become a frame count at 30 a second and the frames run at once, instead of being
		/// waited out in real time as a player would: 0.5 runs ceil(15 - 0.001) = 15 frames and
		/// 0.51 runs ceil(15.3 - 0.001) = 16, and the 0.001 keeps a product a hair above a whole
		/// number from adding a frame.
		/// </summary>
		public static void Wait(float seconds) { Frames((int)Math.Ceiling(seconds * 30f - 1e-3f)); }

		public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Loop.Frame();
			}
			return done();
		}

		// target: "Type" or "Type@objectName", then "#N" for only the Nth (from 1); the live components of that type (on that object).
		static List<Component> Find(string target)
		{
			int n = 0, hash = target.LastIndexOf('#');
			if (hash >= 0)
			{
				n = int.Parse(target.Substring(hash + 1), CultureInfo.InvariantCulture);
				target = target.Substring(0, hash);
			}
			string typeName = target, objectName = null;
			int at = target.IndexOf('@');
			if (at >= 0)
			{
				typeName = target.Substring(0, at);
				objectName = target.Substring(at + 1);
			}
			List<Component> found = new List<Component>();
			foreach (Object o in Loop.FindObjectsOfType(typeof(Component)))
			{
				Component c = (Component)o;
				if (objectName != null && c.name != objectName) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == typeName) { found.Add(c); break; }
				}
			}
			if (n > 0) return found.Count < n ? new List<Component>() : found.GetRange(n - 1, 1);
			return found;
		}

		static Component FindOne(string target)
		{
			List<Component> found = Find(target);
			if (found.Count == 0) throw new ArgumentException("No live " + target);
			return found[0];
		}

		public static void Call(string target, string method, params string[] args)
		{
			Component c = FindOne(target);
			MethodInfo m = null;
			for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == method && mi.GetParameters().Length == args.Length) { m = mi; break; }
			}
			if (m == null) throw new ArgumentException(target + " has no method " + method + " taking " + args.Length + " arguments");
			ParameterInfo[] ps = m.GetParameters();
			object[] values = new object[args.Length];
			for (int i = 0; i < args.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
			try
			{
				m.Invoke(c, values);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static object Convert(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text, true);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				foreach (GameObject go in Loop.SceneObjects())
				{
					if (!go.activeInHierarchy || go.name != text) continue;
					if (type == typeof(GameObject)) return go;
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
				throw new ArgumentException("No live object " + text + " for " + type.Name);
			}
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		// Sets the `value` of the input held in the component's field, as typing into it would.
		public static void Type(string target, string field, string text)
		{
			Component c = FindOne(target);
			object input = Get(c, field);
			if (input == null) throw new ArgumentException(target + " has no input " + field);
			Type t = input.GetType();
			PropertyInfo p = t.GetProperty("value");
			if (p != null) p.SetValue(input, text);
			else t.GetField("value").SetValue(input, text);
		}

		static object Get(object o, string member)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, flags);
				if (f != null) return f.GetValue(o);
				PropertyInfo p = t.GetProperty(member, flags);
				if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(o);
			}
			return null;
		}

		// The active objects under the target's objects (all roots if none), indented, with each
		// component's public text, spriteName or value.
		public static string Show(string target = null)
		{
			StringBuilder sb = new StringBuilder();
			if (string.IsNullOrEmpty(target))
			{
				foreach (GameObject go in Loop.SceneObjects())
					if (go.transform.parent == null) Show(go, 0, sb);
			}
			else
			{
				foreach (Component c in Find(target)) Show(c.gameObject, 0, sb);
			}
			return sb.ToString();
		}

		static readonly string[] s_Shown = { "text", "spriteName", "value" };

		static void Show(GameObject go, int depth, StringBuilder sb)
		{
			if (!go.activeInHierarchy) return;
			sb.Append(' ', depth * 2).Append(go.name);
			foreach (Component c in go.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				sb.Append(" [").Append(c.GetType().Name);
				foreach (string member in s_Shown)
				{
					MemberInfo[] ms = c.GetType().GetMember(member, BindingFlags.Instance | BindingFlags.Public);
					if (ms.Length == 0) continue;
					object v = ms[0] is PropertyInfo ? ((PropertyInfo)ms[0]).GetValue(c) : ms[0] is FieldInfo ? ((FieldInfo)ms[0]).GetValue(c) : null;
					string s = v == null ? "null" : v is string ? "\"" + v + "\"" : System.Convert.ToString(v, CultureInfo.InvariantCulture);
					sb.Append(' ').Append(member).Append('=').Append(s);
				}
				UILabel label = c as UILabel;
				if (label != null && label.color != Color.white)
					sb.AppendFormat(CultureInfo.InvariantCulture, " color=({0}, {1}, {2}, {3})", label.color.r, label.color.g, label.color.b, label.color.a);
				sb.Append(']');
			}
			sb.Append('\n');
			foreach (Transform child in go.transform.m_Children.ToArray()) Show(child.gameObject, depth + 1, sb);
		}

		// Commands, one a line: frames N | wait SECONDS | call Type[@object][#N] Method [args] |
		// type Type[@object][#N] field text | show [Type[@object][#N]] | quit
		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0) continue;
				List<string> words = Split(line);
				string command = words[0];
				try
				{
					switch (command)
					{
						case "quit":
							return;
						case "frames":
							Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
							break;
						case "wait":
							Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
							break;
						case "call":
							Call(words[1], words[2], words.GetRange(3, words.Count - 3).ToArray());
							break;
						case "type":
							Type(words[1], words[2], string.Join(" ", words.GetRange(3, words.Count - 3)));
							break;
						case "show":
							output.Write(Show(words.Count > 1 ? words[1] : null));
							break;
						default:
							output.WriteLine("Unknown command: " + command);
							break;
					}
				}
				catch (Exception e)
				{
					output.WriteLine(command + ": " + e.Message);
				}
				output.Flush();
			}
		}

		// Words split at spaces; "double quotes" keep spaces in one word.
		static List<string> Split(string line)
		{
			List<string> words = new List<string>();
			StringBuilder word = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in line)
			{
				if (ch == '"') { quoted = !quoted; any = true; }
				else if (ch == ' ' && !quoted)
				{
					if (any) words.Add(word.ToString());
					word.Clear();
					any = false;
				}
				else { word.Append(ch); any = true; }
			}
			if (any) words.Add(word.ToString());
			return words;
		}
	}
}

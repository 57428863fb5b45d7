// Stand-in for the Unity engine's Application, AsyncOperation, Time, Screen and Debug
// (UnityEngine): additive scene loading by the project's scene convention, simulated time, a fixed
// screen, and logging to standard output.
using System;
using System.Reflection;

namespace UnityEngine
{
	public static class Application
	{
		// The name of the start scene's UI root; every loaded scene comes as a root of this name.
		public const string UIRootName = "UI Root";

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = () => LoadScene(levelName);
			Loop.AddPending(op);
			return op;
		}

		static void LoadScene(string levelName)
		{
			GameObject root = new GameObject(UIRootName);
			string x = levelName.EndsWith("Scene") ? levelName.Substring(0, levelName.Length - "Scene".Length) : levelName;
			Type type = FindComponentType(x) ?? FindComponentType(x + "UI") ?? FindComponentType(levelName);
			// A name matching no component type leaves an empty root and logs nothing, while Unity
			// logs an error for a scene missing from the build.
			if (type == null) return;
			GameObject child = new GameObject(type.Name);
			child.transform.SetParent(root.transform, false);
			child.AddComponent(type);
		}

		internal static Type FindComponentType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return t;
			}
			return null;
		}
	}

	public class AsyncOperation : YieldInstruction, IPending
	{
		internal Action m_Done;
		bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }

		void IPending.Settle(DateTime deadline)
		{
			if (m_Done != null) m_Done();
			m_IsDone = true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return Loop.DeltaTime; } }
		public static float time { get { return Loop.Now; } }
		/// <summary>
		/// This reads the same clock as time, where in Unity it counts real seconds regardless of
		/// time scale.
		/// </summary>
		public static float realtimeSinceStartup { get { return Loop.Now; } }
		public static int frameCount { get { return Loop.s_Frame; } }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Error("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Error("Exception: " + exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Error(string text)
		{
			EngineRunner.Errors.Add(text);
			Console.WriteLine(text);
		}
	}
}

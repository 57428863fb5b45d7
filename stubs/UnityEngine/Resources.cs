// Stand-in for the Unity engine's Resources, TextAsset, ScriptableObject and AssetBundle
// (UnityEngine): assets are JSON files under Resources.Root. A prefab is
//   {"active": true, "components": ["UISprite", {"type": "UILabel", "text": "x"}], "children": {"Name": {...}}}
// (a component entry is a type name, or an object with "type" and values for its public fields or
// properties; a value for a GameObject or Component member is the path of an object in the prefab,
// else a Resources path; a List or array of them takes an array of such paths). Other asset types (ScriptableObject ...) get their public fields from the
// JSON, then OnAfterDeserialize(); a TextAsset holds the file's text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public class TextAsset : Object
	{
		internal string m_Text;

		public string text { get { return m_Text; } }
	}

	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			Converters = { new JsonStringEnumConverter() },
		};

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(Root, path + ".json");
			if (!File.Exists(file)) return null;
			Type type = systemTypeInstance;
			bool prefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string key = path + "|" + (prefab ? "prefab" : type.FullName);
			Object asset;
			if (!s_Cache.TryGetValue(key, out asset) || asset == null)
			{
				string name = Path.GetFileName(path);
				if (type == typeof(TextAsset))
				{
					TextAsset text = new TextAsset();
					text.name = name;
					text.m_Text = File.ReadAllText(file);
					s_Cache[key] = text;
					return text;
				}
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					asset = prefab ? ReadPrefab(name, doc.RootElement) : ReadAsset(type, name, doc.RootElement);
				}
				s_Cache[key] = asset;
			}
			if (!prefab || type == typeof(Object) || type == typeof(GameObject)) return asset;
			return ((GameObject)asset).GetComponent(type);
		}

		internal static void Reset() { s_Cache.Clear(); }

		static Object ReadAsset(Type type, string name, JsonElement json)
		{
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			foreach (JsonProperty p in json.EnumerateObject())
			{
				// Only public fields are filled. Private fields marked SerializeField, which Unity
				// reads from assets, keep their defaults here.
				FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
				if (f == null || f.IsNotSerialized) continue;
				f.SetValue(asset, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, s_Json));
			}
			ISerializationCallbackReceiver receiver = asset as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnAfterDeserialize();
			return asset;
		}

		static GameObject ReadPrefab(string name, JsonElement json)
		{
			bool saved = Loop.s_MakingAsset;
			Loop.s_MakingAsset = true;
			try
			{
				GameObject root = new GameObject(name);
				Build(root, root, json);
				return root;
			}
			finally
			{
				Loop.s_MakingAsset = saved;
			}
		}

		static void Build(GameObject root, GameObject go, JsonElement json)
		{
			JsonElement e;
			if (json.TryGetProperty("active", out e)) go.m_Active = e.GetBoolean();
			if (json.TryGetProperty("children", out e))
			{
				foreach (JsonProperty child in e.EnumerateObject())
				{
					GameObject c = new GameObject(child.Name);
					c.transform.SetParent(go.transform, false);
					Build(root, c, child.Value);
				}
			}
			if (!json.TryGetProperty("components", out e)) return;
			foreach (JsonElement entry in e.EnumerateArray())
			{
				string typeName = entry.ValueKind == JsonValueKind.String ? entry.GetString() : entry.GetProperty("type").GetString();
				Type type = FindType(typeName);
				if (type == null)
				{
					Debug.LogError("Prefab " + root.name + ": no component type " + typeName);
					continue;
				}
				JsonElement values = entry;
				Loop.AddComponent(go, type, c =>
				{
					if (values.ValueKind == JsonValueKind.Object) SetValues(root, c, values);
				});
			}
		}

		static void SetValues(GameObject root, Component c, JsonElement values)
		{
			Type type = c.GetType();
			foreach (JsonProperty p in values.EnumerateObject())
			{
				if (p.Name == "type") continue;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
				FieldInfo f = type.GetField(p.Name, flags);
				PropertyInfo prop = f == null ? type.GetProperty(p.Name, flags) : null;
				Type memberType = f != null ? f.FieldType : prop != null && prop.CanWrite ? prop.PropertyType : null;
				if (memberType == null)
				{
					Debug.LogError("Prefab " + root.name + ": " + type.Name + " has no member " + p.Name);
					continue;
				}
				Type element = memberType.IsArray ? memberType.GetElementType() : memberType.IsGenericType ? memberType.GetGenericArguments()[0] : null;
				object value;
				if (typeof(Object).IsAssignableFrom(memberType) && p.Value.ValueKind == JsonValueKind.String)
					value = Reference(root, c, p.Value.GetString(), memberType);
				else if (element != null && typeof(Object).IsAssignableFrom(element))
				{
					// An array or a List of references: one path each.
					Array refs = Array.CreateInstance(element, p.Value.GetArrayLength());
					for (int i = 0; i < refs.Length; i++)
						refs.SetValue(Reference(root, c, p.Value[i].GetString(), element), i);
					value = memberType.IsArray ? refs : Activator.CreateInstance(memberType, refs);
				}
				else
					value = JsonSerializer.Deserialize(p.Value.GetRawText(), memberType, s_Json);
				if (f != null) f.SetValue(c, value); else prop.SetValue(c, value);
			}
		}

		static Object Reference(GameObject root, Component c, string path, Type type)
		{
			Transform t = c.transform.Find(path) ?? root.transform.Find(path);
			if (t == null) return Load(path, type);
			if (!typeof(Component).IsAssignableFrom(type)) return t.gameObject;
			return t.GetComponent(type);
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (found != null && typeof(Component).IsAssignableFrom(found)) break;
				found = null;
			}
			if (found != null) s_Types[name] = found;
			return found;
		}
	}

	// An asset bundle is a folder under Resources.Root; its assets are read as Resources assets.
	public class AssetBundle : Object
	{
		string m_Path;

		public static AssetBundle CreateFromFile(string path)
		{
			if (!Directory.Exists(Path.Combine(Resources.Root, path))) return null;
			AssetBundle bundle = new AssetBundle();
			bundle.m_Path = path;
			bundle.name = Path.GetFileName(path);
			return bundle;
		}

		public Object Load(string name, Type type) { return Resources.Load(m_Path + "/" + name, type); }

		/// <summary>
		/// The argument is ignored, and loaded assets stay alive in the Resources cache. In Unity,
		/// true also destroys the assets loaded from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}
}

// Stand-in for SimpleJson (JsonObject, JsonArray and the SimpleJson serializer), handing the
// parsing and writing on to System.Text.Json. Whole numbers come back as long, fractions as
// double, objects as JsonObject, arrays as JsonArray.
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
	public class JsonObject : IDictionary<string, object>
	{
		readonly Dictionary<string, object> mMembers = new Dictionary<string, object>();

		public object this[string key]
		{
			get { return mMembers[key]; }
			set { mMembers[key] = value; }
		}

		public ICollection<string> Keys { get { return mMembers.Keys; } }
		public ICollection<object> Values { get { return mMembers.Values; } }
		public int Count { get { return mMembers.Count; } }
		public bool IsReadOnly { get { return false; } }

		public void Add(string key, object value) { mMembers.Add(key, value); }
		public bool ContainsKey(string key) { return mMembers.ContainsKey(key); }
		public bool Remove(string key) { return mMembers.Remove(key); }
		public bool TryGetValue(string key, out object value) { return mMembers.TryGetValue(key, out value); }
		public void Clear() { mMembers.Clear(); }

		public void Add(KeyValuePair<string, object> item) { ((ICollection<KeyValuePair<string, object>>)mMembers).Add(item); }
		public bool Contains(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)mMembers).Contains(item); }
		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, object>>)mMembers).CopyTo(array, arrayIndex); }
		public bool Remove(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)mMembers).Remove(item); }

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return mMembers.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return mMembers.GetEnumerator(); }

		public override string ToString() { return SimpleJson.SerializeObject(this); }
	}

	public class JsonArray : List<object>
	{
		public override string ToString() { return SimpleJson.SerializeObject(this); }
	}

	public static class SimpleJson
	{
		static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string SerializeObject(object json)
		{
			return JsonSerializer.Serialize(json, json == null ? typeof(object) : json.GetType(), sOptions);
		}

		public static object DeserializeObject(string json)
		{
			// Malformed text throws System.Text.Json's JsonException here, where SimpleJson throws
			// a SerializationException.
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return Convert(doc.RootElement);
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						obj[p.Name] = Convert(p.Value);
					return obj;
				case JsonValueKind.Array:
					JsonArray arr = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray())
						arr.Add(Convert(item));
					return arr;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}

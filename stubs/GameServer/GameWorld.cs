// Stand-in for the game server (the world): one player's world in memory, seeded from world.json.
// Routes: every method marked [Route] taking and returning a JsonObject answers POST /<its name>.
// An area adds its routes in its own file, Routes<Area>.cs, as `partial class GameWorld`.
// Answers carry "code" (CODE_OK = 0) and, on refusal, "msg".
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

[AttributeUsage(AttributeTargets.Method)]
public class RouteAttribute : Attribute
{
}

public partial class GameWorld
{
	public const int CODE_OK = 0;
	public const int CODE_REFUSED = 1;
	public readonly Dictionary<string, Func<JsonObject, JsonObject>> Routes = new Dictionary<string, Func<JsonObject, JsonObject>>();
	/// <summary>The whole world as seeded from world.json and changed since.</summary>
	public JsonObject Data;
	/// <summary>Milliseconds added to the clock, to move the server's time.</summary>
	public long TimeShift;
	List<JsonObject> pushes = new List<JsonObject>();

	public JsonObject Player { get { return Data["player"].AsObject(); } }
	public long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + TimeShift; } }

	public GameWorld(JsonObject data)
	{
		Data = data;
		foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (m.GetCustomAttribute<RouteAttribute>() != null)
				Routes[m.Name] = (Func<JsonObject, JsonObject>)m.CreateDelegate(typeof(Func<JsonObject, JsonObject>), this);
		}
	}

	public static GameWorld Load(string path)
	{
		return new GameWorld(JsonNode.Parse(File.ReadAllText(path), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject());
	}

	/// <summary>Answers one request; status is the HTTP status to send.</summary>
	public JsonObject Handle(string route, string body, out int status)
	{
		Func<JsonObject, JsonObject> handler;
		status = 200;
		lock (this)
		{
			if (!Routes.TryGetValue(route, out handler))
			{
				status = 404;
				return Fail("unknown route " + route, 404);
			}
			try
			{
				return handler(string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject());
			}
			catch (Exception e)
			{
				status = 500;
				return Fail(e.Message, 500);
			}
		}
	}

	/// <summary>Queues a push for the player; the next Heartbeat hands it over.</summary>
	public void Push(string type, params object[] keyValues)
	{
		lock (this)
		{
			JsonObject push = Ok(keyValues);
			push.Remove("code");
			push["type"] = type;
			pushes.Add(push);
		}
	}

	/// <summary>An answer with code CODE_OK and the given key, value pairs.</summary>
	public static JsonObject Ok(params object[] keyValues)
	{
		JsonObject answer = new JsonObject();
		answer["code"] = CODE_OK;
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
			answer[(string)keyValues[i]] = Node(keyValues[i + 1]);
		return answer;
	}

	public static JsonObject Fail(string msg, int code = CODE_REFUSED)
	{
		JsonObject answer = new JsonObject();
		answer["code"] = code;
		answer["msg"] = msg;
		return answer;
	}

	public static JsonNode Node(object value)
	{
		JsonNode node = value as JsonNode;
		if (node != null)
			return node.Parent == null ? node : node.DeepClone();
		return JsonSerializer.SerializeToNode(value);
	}

	public static int Int(JsonObject msg, string key)
	{
		return msg[key].GetValue<int>();
	}
}

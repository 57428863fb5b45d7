// Stand-in for the game server (HTTP host): an HttpListener on 127.0.0.1 handing each POST /<route>
// to the GameWorld, one request at a time. Startable in-process: GameServer.Start(port) / Stop().
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Text.Json.Nodes;

public class GameServer
{
	public const int DefaultPort = 8765;
	public readonly GameWorld World;
	public readonly int Port;
	HttpListener listener = new HttpListener();
	Thread thread;
	readonly object answering = new object(); // Stop waits for the answer being written

	public string Url { get { return "http://127.0.0.1:" + Port; } }

	GameServer(int port, GameWorld world)
	{
		Port = port;
		World = world;
	}

	/// <summary>Starts serving on the port (0: a free one) with the world seeded from worldFile (default: world.json beside the program).</summary>
	public static GameServer Start(int port = 0, string worldFile = null)
	{
		GameServer server = new GameServer(port == 0 ? FreePort() : port, GameWorld.Load(worldFile ?? Path.Combine(AppContext.BaseDirectory, "world.json")));
		server.listener.Prefixes.Add(server.Url + "/");
		server.listener.Start();
		server.thread = new Thread(server.Loop) { IsBackground = true };
		server.thread.Start();
		return server;
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public void Stop()
	{
		lock (answering)
		{
			listener.Stop();
			listener.Close();
		}
		thread.Join();
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			lock (answering)
			{
				try { Answer(ctx); }
				catch (Exception) { } // a request the listener already refused (e.g. no body length), or one cut by Stop
			}
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
		int status;
		JsonObject answer = World.Handle(ctx.Request.Url.AbsolutePath.Trim('/'), body, out status);
		byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = "application/json";
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}
}

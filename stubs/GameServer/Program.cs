// Stand-in for the game server (console program): serves one player's world over HTTP on 127.0.0.1.
// Usage: GameServer [port] [world file]   (default 8765, the port Resources/Settings/Network.json names;
// the world is seeded from the file, default world.json beside the program)
using System;
using System.Threading;

public static class Program
{
	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : GameServer.DefaultPort;
		GameServer server = GameServer.Start(port, args.Length > 1 ? args[1] : null);
		Console.WriteLine("Game server stand-in listening on " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}
}

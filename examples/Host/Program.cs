using System;
using UnityEngine;

// The host: does Unity's part. Adds GameManager to an empty world and hands control to the engine
// runner, which reads commands on standard input. "--server URL" points the game at another server.
public static class Program
{
	static void Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--server")
				NetworkManager.Server = args[i + 1];
		}
		new GameObject("GameManager").AddComponent<GameManager>();
		EngineRunner.Run(Console.In, Console.Out);
	}
}

// The start: a console program standing in for the Unity player (the host). It registers the game's two
// scenes, loads HOME, runs about 30 frames a second and reads typed commands (see Player.Execute).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace MagnatePlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			MagnateServer.GameServer server = null;
			if (Array.IndexOf(args, "--offline") < 0)
				server = Player.StartServerIfNone();
			else
				Environment.SetEnvironmentVariable("MAGNATE_SERVER", "http://127.0.0.1:1/");
			var player = new Player(Console.Out);
			player.Boot();
			var lines = new BlockingCollection<string>();
			new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
			while (true)
			{
				if (lines.TryTake(out string line, 33))
				{
					if (!player.Execute(line)) break;
				}
				else if (lines.IsCompleted) break;
				else Engine.Step();
			}
			player.Execute("quit");
			server?.Stop();
			return 0;
		}
	}
}

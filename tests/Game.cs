using System;
using System.IO;
using MagnatePlayer;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh data folder and a fresh engine, the game started as the player starts it.
public abstract class Game : IDisposable
{
	protected readonly string DataFolder;
	protected readonly StringWriter Output = new StringWriter();
	protected Player Player;

	protected Game()
	{
		DataFolder = Path.Combine(Path.GetTempPath(), "magnate-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataFolder);
		Environment.SetEnvironmentVariable("MAGNATE_DATA", DataFolder);
		Environment.SetEnvironmentVariable("MAGNATE_SERVER", "http://127.0.0.1:1/");
		UnityEngine.Debug.Quiet = true;
		Engine.Reset();
	}

	protected void Boot()
	{
		Player = new Player(Output);
		Player.Boot();
	}

	protected void Run(params string[] commands)
	{
		foreach (string c in commands) Player.Execute(c);
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}

using System;
using System.IO;
using System.Linq;
using MagnatePlayer;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh data folder and engine; the game started as the player starts it, offline unless the
// test starts the game-server stand-in in-process.
public abstract class Game : IDisposable
{
	protected string DataFolder;
	protected readonly StringWriter Output = new StringWriter();
	protected Player Player;
	protected MagnateServer.GameServer Server;

	/// <summary>
	/// Tests run one at a time (parallelization is off for the assembly) because the data folder
	/// and the server address are process-wide environment variables, and Engine is reset through
	/// static calls.
	/// </summary>
	protected Game()
	{
		// A fresh folder per test, so no save is shared between tests.
		UseDataFolder(Path.Combine(Path.GetTempPath(), "magnate-test-" + Guid.NewGuid().ToString("N")));
		// Port 1 is unreachable, so a test is offline unless it calls StartServer.
		Environment.SetEnvironmentVariable("MAGNATE_SERVER", "http://127.0.0.1:1/");
		UnityEngine.Debug.Quiet = true;
		Engine.Reset();
		ClearGameEvents();
	}

	// The game subscribes each scene's AnalyticController to the static login event and never takes it off (one login
	// per process in the game), and each social screen to the name popup's event until it is destroyed: the games
	// ended here (Engine.Reset, as their process ends) must not answer the next one's.
	protected static void ClearGameEvents()
	{
		// The static event fields are emptied by reflection, since the game itself never
		// unsubscribes from them.
		typeof(RalreTroController).GetField("onLoginDone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		typeof(CanvasScreenInputText_Script).GetField("OnInputConfirmed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	protected void UseDataFolder(string folder)
	{
		DataFolder = folder;
		Directory.CreateDirectory(DataFolder);
		Environment.SetEnvironmentVariable("MAGNATE_DATA", DataFolder);
	}

	protected void StartServer()
	{
		Server = MagnateServer.GameServer.Start(0);
		Environment.SetEnvironmentVariable("MAGNATE_SERVER", Server.BaseUrl);
	}

	protected void Boot()
	{
		Player = new Player(Output);
		Player.Boot();
	}

	// Quits the running game (its save written) and starts it again on the same data folder.
	protected void Restart()
	{
		// "quit" comes before Engine.Reset so the save is written before the engine is torn down.
		// Boot then reads the same folder.
		Run("quit");
		Engine.Reset();
		Boot();
	}

	protected void Run(params string[] commands)
	{
		foreach (string c in commands) Player.Execute(c);
	}

	protected bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		return Engine.RunUntil(done, seconds);
	}

	protected const string Play = "tap /CanvasScreenSplash/BackGround_HOME/PlayButton";

	protected static PlayerData PData { get { return MainController.instance.PData; } }

	protected static bool Active(string path)
	{
		GameObject go = Engine.Find(path);
		return go != null && go.activeInHierarchy;
	}

	// Boots HOME, waits for the level to load, lets SETUP change the save and taps Play (the tutorial done, unless told).
	protected void StartHome(bool tutorialDone = true, Action setup = null)
	{
		Boot();
		Xunit.Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		// Every tutorial step is marked done, so the tutorial does not interrupt the test.
		if (tutorialDone)
			for (int i = 0; i < Tutorial_script.instance.tutorialStepsState.Length; i++) Tutorial_script.instance.tutorialStepsState[i] = true;
		setup?.Invoke();
		Run(Play);
	}

	protected static T Find<T>(string path) where T : Component
	{
		GameObject go = Engine.Find(path);
		// Null when nothing is at the path or it has no such component.
		return go == null ? null : go.GetComponents<T>().FirstOrDefault();
	}

	protected static string TextAt(string path)
	{
		UnityEngine.UI.Text text = Find<UnityEngine.UI.Text>(path);
		return text == null ? null : text.text;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		// Server is null in tests that never started one. A folder still in use stays behind
		// instead of failing the test.
		Server?.Stop();
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}

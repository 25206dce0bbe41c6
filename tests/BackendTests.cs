/*
 * The constructor hooks RalreTroController.onLoginDone and Dispose unhooks it, so _loggedInId
 * holds the id of the latest login seen by this test instance. BootAndLogIn clears that id, boots,
 * and polls until the login, the internet flag and the loaded profile agree. ServerPlayer then
 * finds the server's record, which the tests compare with the game's PData. The tests cover a
 * remembered login, a server that comes late or goes away, and a failing call that is retried.
 */
using System;
using System.Collections.Generic;
using RalreTro;
using RalreTro.ClientModels;
using UnityEngine;
using Xunit;

// The backend: the login of RalreTroController, BackEndManager's calls through the RalreTroAPIRequests queue and
// the RalreTro SDK core, against the game-server stand-in started in-process.
public class BackendTests : Game
{
	/// <summary>
	/// Zero means no login has been seen yet; BootAndLogIn sets it back to zero before each boot,
	/// so an id from an earlier boot in the same test cannot end the wait.
	/// </summary>
	int _loggedInId;

	public BackendTests()
	{
		RalreTroController.onLoginDone += OnLoginDone;
	}

	public override void Dispose()
	{
		// The handler sits on a static event, so it is removed before the base teardown; otherwise
		// this instance would go on receiving the logins of later tests.
		RalreTroController.onLoginDone -= OnLoginDone;
		base.Dispose();
	}

	void OnLoginDone(int id) { _loggedInId = id; }

	static MainController Main { get { return MainController.instance; } }
	static BackEndManager BackEnd { get { return MainController.instance.BackEnd; } }

	MagnateServer.Store.Player ServerPlayer(int id)
	{
		return Server.State.Players.Find(p => p.id == id);
	}

	// Boots the player on its data folder and waits for its login and the first answers (the user data).
	int BootAndLogIn()
	{
		_loggedInId = 0;
		Boot();
		// The wait ends only when the login callback has fired, the game reports the internet as
		// available, and the profile in PData carries that same id.
		Assert.True(RunUntil(() => _loggedInId != 0 && Main.InternetAvailable && Main.PData.Profile.id == _loggedInId, 10f), "no login");
		return _loggedInId;
	}

	[Fact]
	public void TheStartLogsInSendsTheProfileWhenPausedAndTheNextStartIsTheSamePlayerWithTheServersData()
	{
		StartServer();
		int id = BootAndLogIn();
		MagnateServer.Store.Player player = ServerPlayer(id);
		Assert.NotNull(player);
		Assert.Equal(player.beuid, Main.PData.Profile.beuid);
		Assert.Equal(player.beuid, PlayerPrefs.GetString("magnateloginid"));

		Main.PData.Profile.name = "Alice";
		Main.PData.Profile.userdata.diamonds = 7;
		Run("quit");
		Assert.True(RunUntil(() => player.name == "Alice" && (int)player.userdata["diamonds"] == 7, 5f), "the profile did not reach the server");

		// This is changed on the server only after the upload, so the next boot can only show 42
		// by fetching it; Assert.Single then checks that the second login did not add another
		// player.
		player.userdata["diamonds"] = 42;
		Engine.Reset();
		Assert.Equal(id, BootAndLogIn());
		Assert.True(RunUntil(() => Main.PData.Diamonds == 42, 5f), "the user data was not fetched");
		Assert.Single(Server.State.Players);
	}

	[Fact]
	public void WithoutTheServerTheGamePlaysOfflineThenALateServerGetsTheOfflineDataAndAServerGoneIsNoticed()
	{
		Boot();
		Run("wait 2.5");
		Assert.False(Main.InternetAvailable);
		Assert.Equal(0, _loggedInId);
		Main.PData.Profile.userdata.diamonds = 9;
		Main.PData.CheckLocalHasPriority();
		Assert.True(Main.PData.LocalHasPriority);

		StartServer();
		Assert.True(RunUntil(() => _loggedInId != 0 && Main.InternetAvailable, 10f), "the server that came late was not picked up");
		MagnateServer.Store.Player player = ServerPlayer(_loggedInId);
		Assert.True(RunUntil(() => (int)player.userdata["diamonds"] == 9 && !Main.PData.LocalHasPriority, 5f), "the offline data did not reach the server");

		Server.Stop();
		Assert.True(RunUntil(() => !Main.InternetAvailable, 6f), "the server that went away was not noticed");
	}

	[Fact]
	public void AFailingCallIsTriedAgainThreeTimesThenEndsInItsErrorCallbackAndTheQueueGoesOn()
	{
		StartServer();
		BootAndLogIn();
		// This is set before the call whose retry messages, those starting "TRY AGAIN
		// GET_EVENT_CONF", are counted from the log.
		Main.DEBUGLOG = true;
		var tries = new List<string>();
		Action<string, string, LogType> log = (message, stack, type) => { if (message.StartsWith("TRY AGAIN GET_EVENT_CONF")) tries.Add(message); };
		Application.logMessageReceived += log;
		try
		{
			BackEndError error = null;
			int errors = 0;
			RalreTroAPIRequests.instance.AddAPICall(RalreTroAPIRequests.CallFunctions.GET_EVENT_CONF, new GameConfRequest { jsonid = "NO_SUCH_THEME" },
				result => Assert.Fail("a missing theme was answered"), e => { error = e; errors++; });
			Assert.True(RunUntil(() => error != null, 10f), "no error callback");
			Assert.Equal(3, tries.Count);
			// The short wait after the error callback checks that the callback is not called a
			// second time.
			Run("wait 0.3");
			Assert.Equal(1, errors);
			Assert.Equal(404, error.HttpCode);
			Assert.Equal("NotFound", error.Error);

			EventConfResponse conf = null;
			bool answered = false;
			// A later call through BackEndManager still gets its answer, so the queue did not stay
			// stuck behind the failed call.
			BackEnd.GetEventConf("LEVEL_PIRATES", c => { conf = c; answered = true; });
			Assert.True(RunUntil(() => answered, 5f));
			Assert.NotNull(conf);
		}
		finally
		{
			Application.logMessageReceived -= log;
		}
	}
}

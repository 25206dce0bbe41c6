using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalreTro;
using RalreTro.ClientModels;
using UnityEngine;
using Xunit;

// The backend: the login of RalreTroController, BackEndManager's calls through the RalreTroAPIRequests queue and
// the RalreTro SDK core, against the game-server stand-in started in-process.
public class BackendTests : Game
{
	int _loggedInId;
	readonly List<string> _folders = new List<string>();

	public BackendTests()
	{
		RalreTroController.onLoginDone += OnLoginDone;
	}

	public override void Dispose()
	{
		RalreTroController.onLoginDone -= OnLoginDone;
		base.Dispose();
		foreach (string folder in _folders)
			try { Directory.Delete(folder, true); } catch (IOException) { }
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
		Assert.True(RunUntil(() => _loggedInId != 0 && Main.InternetAvailable && Main.PData.Profile.id == _loggedInId, 10f), "no login");
		return _loggedInId;
	}

	// Quits the running player and boots another one on its own data folder (another phone, the same server).
	// FOLDER null: a new phone.
	int SwitchToPlayer(string folder = null)
	{
		Run("quit");
		Engine.Reset();
		_folders.Add(DataFolder);
		UseDataFolder(folder ?? Path.Combine(Path.GetTempPath(), "magnate-test-" + Guid.NewGuid().ToString("N")));
		return BootAndLogIn();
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
	public void AScorePostedByOnePlayerIsInTheRankingAnotherPlayerReadsAboveHisOwn()
	{
		StartServer();
		int alice = BootAndLogIn();
		PostHomeScore("Alice", 5000);

		int bob = SwitchToPlayer();
		Assert.NotEqual(alice, bob);
		PostHomeScore("Bob", 50);
		Assert.True(RunUntil(() => BackEnd.GlobalRankList.Count == 2 && Main.PData.LastRankingGlobalPosition == 2 && Main.PData.LastRankingWeeklyPosition == 2, 5f), "no ranking or position");
		Assert.Equal(new[] { "Alice", "Bob" }, BackEnd.GlobalRankList.Select(r => r.username));
		Assert.Equal(new[] { alice, bob }, BackEnd.WeeklyRankList.Select(r => r.id));
		Assert.True(BackEnd.GlobalRankList[0].amount > BackEnd.GlobalRankList[1].amount);
	}

	// The home level's score (earnings per second since the first play), posted as the ranking timer does.
	void PostHomeScore(string name, double perSecond)
	{
		double seconds = 1000;
		Main.PData.Profile.name = name;
		Main.PData.TimeFirstPlay = Renmera_script.GetSecondsNowFromServer() - seconds;
		Main.PData.TotalAmount = perSecond * seconds;
		AccountManager_Script.TotalAmount = perSecond * seconds;
		bool? posted = null;
		BackEnd.UpdateUserScore("global", ok => posted = ok);
		Assert.True(RunUntil(() => posted.HasValue, 5f));
		Assert.True(posted.Value);
	}

	[Fact]
	public void AChipSentByOnePlayerIsCollectedByTheOtherOnceAndThenNoLongerWaits()
	{
		StartServer();
		int bob = BootAndLogIn();
		string bobsFolder = DataFolder;
		SwitchToPlayer();
		int? sent = null;
		BackEnd.SendChip(new Chip { destiny_id = bob, numchips = CanvasScreenSocial_script.CHIPS_SEND_REWARD, time_expires = 1, time_collect_expires = Renmera_script.GetSecondsNowFromServer() + 3600 }, n => sent = n);
		Assert.True(RunUntil(() => sent.HasValue, 5f));
		Assert.Equal(1, sent.Value);
		int? noSuchFriend = null;
		BackEnd.SendChip(new Chip { destiny_id = 9999, numchips = 1 }, n => noSuchFriend = n);
		Assert.True(RunUntil(() => noSuchFriend.HasValue, 5f));
		Assert.Equal(0, noSuchFriend.Value);

		// Bob's next start on his phone: a call made before his login waits for it and gets his chip.
		Run("quit");
		Engine.Reset();
		UseDataFolder(bobsFolder);
		_loggedInId = 0;
		Boot();
		Assert.True(Main.InternetAvailable);
		bool? loaded = null;
		int receivedThen = -1;
		BackEnd.GetUserChips(ok => { loaded = ok; receivedThen = BackEnd.ReceivedChips.Count; });
		Assert.True(RunUntil(() => loaded.HasValue, 10f));
		Assert.Equal(bob, _loggedInId);
		Assert.Equal(1, receivedThen);
		Chip chip = BackEnd.ReceivedChips[0];
		Assert.Equal((int)Renmera_script.CHIP_STATUS.WAIT_COLLECT, chip.status);

		ChipsGUI row = new GameObject("ChipRow").AddComponent<ChipsGUI>();
		row.SetChip(chip);
		row.CollectChip(false);
		Assert.True(RunUntil(() => !row.gameObject.activeSelf, 5f), "the chip was not collected");
		Assert.Equal((int)Renmera_script.CHIP_STATUS.COLLECTED, chip.status);
		Assert.Equal(MagnateServer.Store.Collected, Server.State.Chips.Single().status);

		bool? again = null;
		BackEnd.CollectChip(chip.id, ok => again = ok);
		Assert.True(RunUntil(() => again.HasValue, 5f));
		Assert.False(again.Value);
		bool? reloaded = null;
		BackEnd.GetUserChips(ok => reloaded = ok);
		Assert.True(RunUntil(() => reloaded.HasValue, 5f));
		Assert.Empty(BackEnd.ReceivedChips);
	}

	[Fact]
	public void AFailingCallIsTriedAgainThreeTimesThenEndsInItsErrorCallbackAndTheQueueGoesOn()
	{
		StartServer();
		BootAndLogIn();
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
			Run("wait 0.3");
			Assert.Equal(1, errors);
			Assert.Equal(404, error.HttpCode);
			Assert.Equal("NotFound", error.Error);

			EventConfResponse conf = null;
			bool answered = false;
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

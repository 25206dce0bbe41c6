/*
 * Runs the client's Social and Rankings flows from start to finish. Each test starts the server
 * and boots a player through PlayAs. It then acts through taps, typed text or direct backend
 * calls, and checks both the scene and the server's recorded state. Switching players always goes
 * through PlayAs, which quits the run, resets the engine and moves to another data folder, so a
 * player's state carries over only through its folder and the server. Helpers find objects by
 * absolute scene path each time, because list rows are rebuilt when their data refreshes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalreTro.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The home Social screen (chips, friend requests, deals, bot friends) and the Rankings screen (global, friends and
// weekly lists, badges, tournament end), played by two players on two data folders against one game-server stand-in.
public class SocialTests : Game
{
	/// <summary>
	/// Every path here is absolute from a root canvas, and the screen paths below are built by
	/// concatenation, so a renamed object in the scene must be renamed here too.
	/// </summary>
	const string SOCIAL = "/CanvasScreenSocial/Background/Base/";
	const string FRIENDS = SOCIAL + "FriendsScreen/";
	const string CHIPS = SOCIAL + "ChipsScreen/";
	const string RANKINGS = "/CanvasScreenRankings/";
	/// <summary>
	/// The text of the message popup, which WaitMessage polls and the tests compare word for word.
	/// </summary>
	const string MESSAGE = "/CanvasScreenMessage/ImageMessage/TextMessage";
	/// <summary>
	/// The Yes button of the confirm dialog, tapped after a received request's Confirm button.
	/// </summary>
	const string CONFIRM_YES = "/CanvasScreenConfirm_script/ImageMessage/ButtonYes";
	/// <summary>
	/// Ends in a slash, so child names such as InputField or BGAlert append directly.
	/// </summary>
	const string NAME_POPUP = "/CanvasScreenInputText/ImageMessage/";

	/// <summary>
	/// Data folders that a PlayAs switch has left. Dispose deletes them recursively, and Contains
	/// keeps a folder that is revisited from being listed twice.
	/// </summary>
	readonly List<string> _folders = new List<string>();

	/// <summary>
	/// Both shorthands read the singleton on every use, so after PlayAs reboots the game they
	/// follow the current instance instead of keeping the one from before the restart.
	/// </summary>
	static MainController Main { get { return MainController.instance; } }
	static BackEndManager BackEnd { get { return MainController.instance.BackEnd; } }

	public override void Dispose()
	{
		// Base teardown runs first; then each recorded folder is removed.
		base.Dispose();
		// An IOException, including the DirectoryNotFoundException of a folder already gone, is
		// ignored so that cleanup cannot fail a test.
		foreach (string folder in _folders)
			try { Directory.Delete(folder, true); } catch (IOException) { }
	}

	// The player of FOLDER (a new phone when null) starts the game against the server and taps Play; the first
	// time, it takes NAME (set in its data and sent up, as the name popup does; null: it stays "Guest").
	// Quits the player that was running first.
	string PlayAs(string folder, string name)
	{
		// Only runs when a player is already up. On the first call Boot uses the current
		// DataFolder and FOLDER is not read, which is why the tests pass DataFolder first.
		if (Player != null)
		{
			// The old run is quit and the engine and game events are cleared before the folder
			// changes, so nothing of the previous player is left when the next Boot starts.
			Run("quit");
			Engine.Reset();
			ClearGameEvents();
			// The folder being left is recorded here. The folder in use at the end is only added
			// if a later call switches away from it.
			if (!_folders.Contains(DataFolder)) _folders.Add(DataFolder);
			// A null FOLDER becomes a fresh temp folder named with a GUID in "N" format (32 hex
			// digits, no dashes), so it holds no saved profile.
			UseDataFolder(folder ?? Path.Combine(Path.GetTempPath(), "magnate-test-" + Guid.NewGuid().ToString("N")));
		}
		Boot();
		// Login counts as done only when all four hold: internet, a server-assigned profile id, at
		// least one deal, and the first loading finished. Later steps read the id and the deals
		// list.
		Assert.True(RunUntil(() => Main.InternetAvailable && Main.PData.Profile.id != 0 && BackEnd.availableDealList.Count > 0
			&& AccountManager_Script.FinishFirstLoading, 10f), "no login");
		// Play on a new phone; once the first tutorial step is done the splash offers Facebook or Guest
		Run("tap /CanvasScreenSplash/BackGround_HOME/" + (Active("/CanvasScreenSplash/BackGround_HOME/PlayButton") ? "PlayButton" : "GuestButton"), "wait 0.3");
		// Renames only when a name is given and differs from the stored one, so coming back to an
		// already named player with the same name sends nothing.
		if (name != null && Main.PData.Profile.name != name)
		{
			// The name is set on both Profile and PData before UpdateUserProfileDB posts it.
			Main.PData.Profile.name = Main.PData.Name = name;
			BackEnd.UpdateUserProfileDB(true);
			int id = Main.PData.Profile.id;
			// Waits on the server's own player record, found by id, rather than the local profile,
			// so the assert proves the name was posted.
			Assert.True(RunUntil(() => Server.State.Players.Find(p => p.id == id).name == name, 5f), "the name did not reach the server");
		}
		// Returns the folder now in use; callers keep it to return to this player later.
		return DataFolder;
	}

	void Tap(string path)
	{
		// Remembers how long the output log is, so only the text this tap adds is inspected.
		int before = Output.ToString().Length;
		Run("tap " + path);
		string said = Output.ToString().Substring(before);
		// A tap that the run does not report as "tapped PATH" fails here, with the new output as
		// the failure message.
		Assert.True(said.Contains("tapped " + path), said);
	}

	string WaitMessage(string text, float seconds = 5f)
	{
		// Waits until the message canvas is active and shows exactly TEXT, but does not assert.
		// The caller's Assert.Equal then reports the actual message if the wait runs out.
		RunUntil(() => Engine.Find("/CanvasScreenMessage").activeSelf && TextAt(MESSAGE) == text, seconds);
		return TextAt(MESSAGE);
	}

	static List<string> Shown<T>(string path, Func<T, string> text) where T : Component
	{
		// The search includes inactive components (true) and then keeps those whose own GameObject
		// is active. activeSelf ignores the parents, so a row under a hidden parent is still
		// listed.
		return Engine.Find(path).GetComponentsInChildren<T>(true).Where(c => c.gameObject.activeSelf).Select(text).ToList();
	}

	static List<string> RowNames(string path)
	{
		// Each active FriendGUI row's name, read from its NameFriendText child through the row's
		// full path.
		return Shown<FriendGUI>(path, r => TextAt(PathOf(r.transform) + "/NameFriendText"));
	}

	static string PathOf(Transform t)
	{
		// Recursive from the node up to its root. For example, a row named Row under ScrollContent
		// under the root Canvas gives "/Canvas/ScrollContent/Row", the form Tap and TextAt take.
		return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
	}

	// The friends screen of a player still named Guest asks for a name: NAME is typed in the popup and confirmed.
	void TypeName(string name)
	{
		// Fails unless the name popup is up, which for a Guest happens when the friends screen
		// opens.
		Assert.True(Active("/CanvasScreenInputText"), "no name popup");
		Run("type " + NAME_POPUP + "InputField " + name);
		// Does not wait for the answer; callers check themselves whether the popup closed or
		// showed its alert.
		Tap(NAME_POPUP + "ButtonYes");
	}

	// A new player opens the friends screen and takes NAME in the name popup.
	void NameNewPlayer(string name)
	{
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Assert.Equal("Your name: Guest", TextAt(FRIENDS + "txtYourID"));
		TypeName(name);
		// The label is read only after the popup has closed.
		Assert.True(RunUntil(() => !Active("/CanvasScreenInputText"), 5f), "the name popup did not close");
		Assert.Equal("Your name: " + name, TextAt(FRIENDS + "txtYourID"));
		int id = Main.PData.Profile.id;
		// The name must also be on the server record for this id before the next player boots.
		Assert.True(RunUntil(() => Server.State.Players.Find(p => p.id == id).name == name, 5f), "the name did not reach the server");
	}

	[Fact]
	public void AFriendRequestSentByNameIsSeenByTheOtherPlayerWhoAcceptsItAndBothAreFriends()
	{
		StartServer();
		// Null keeps the player as Guest, so NameNewPlayer goes through the popup instead of the
		// backend.
		string alice = PlayAs(DataFolder, null);
		NameNewPlayer("Alice");
		// Kept because after the next PlayAs, Main refers to Bob's profile.
		int aliceId = Main.PData.Profile.id;
		string bob = PlayAs(null, null);
		NameNewPlayer("Bob");

		// The request is sent by typing the other player's name into the search field.
		Run("type " + FRIENDS + "AddFriendsTab/SearchText Alice");
		Tap(FRIENDS + "AddFriendsTab/RequestButton");
		Assert.Equal("Friend request sent.", WaitMessage("Friend request sent."));
		Assert.True(RunUntil(() => RowNames(FRIENDS + "AddFriendsTab/Scroll").Contains("Alice"), 5f), "the sent request is not listed");
		// Once a sent request is listed, the "no sent requests" label is emptied.
		Assert.Equal("", TextAt(FRIENDS + "txtNoSentRequests"));

		PlayAs(alice, null);
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Assert.True(RunUntil(() => RowNames(FRIENDS + "FriendsRequestPanel/Scroll").Contains("Bob"), 5f), "the received request is not listed");
		// Alice has one received request, Bob's, so the first active row is his. Accepting takes
		// Confirm and then the dialog's Yes.
		FriendGUI row = Engine.Find(FRIENDS + "FriendsRequestPanel/Scroll").GetComponentsInChildren<FriendGUI>().First(r => r.gameObject.activeSelf);
		Tap(PathOf(row.transform) + "/Confirm");
		Tap(CONFIRM_YES);
		Assert.Equal("Friend request accepted.", WaitMessage("Friend request accepted."));
		Assert.Contains(BackEnd.players_friendsList, f => f.name == "Bob");

		// Bob's side is checked only after his next boot, through his own friends list and Alice's
		// saved id.
		PlayAs(bob, null);
		Assert.True(RunUntil(() => BackEnd.players_friendsList.Exists(f => f.id == aliceId), 5f), "Alice is not Bob's friend");
	}

	[Fact]
	public void TheNamePopupRefusesANameThatAnotherPlayerHas()
	{
		StartServer();
		PlayAs(DataFolder, "Alice");
		PlayAs(null, null);
		Tap("/Canvas/TopPanelButtons/SocialButton");
		// The lower-case form is expected to be refused while "Alice" exists, so the name check is
		// expected to ignore case.
		TypeName("alice");
		Assert.True(RunUntil(() => Active(NAME_POPUP + "BGAlert") && TextAt(NAME_POPUP + "BGAlert/TextAlert") == "That name is not valid.", 5f), "the taken name was not refused");
		// After the refusal the popup stays open, and neither the local profile nor the server
		// record changes from Guest.
		Assert.True(Active("/CanvasScreenInputText"));
		Assert.Equal("Guest", Main.PData.Profile.name);
		Assert.Equal("Guest", Server.State.Players.Find(p => p.id == Main.PData.Profile.id).name);
	}

	// Two players who are friends: BOB sends ALICE a request (by name) and Alice accepts it through the backend.
	(string alice, string bob) Friends()
	{
		StartServer();
		string alice = PlayAs(DataFolder, "Alice");
		string bob = PlayAs(null, "Bob");
		// Starts at a value other than 0, so the wait below passes only after the callback reports
		// success (0).
		int code = -9;
		BackEnd.SaveRequestToServer("Alice", c => code = c);
		Assert.True(RunUntil(() => code == 0, 5f));
		PlayAs(alice, null);
		// Alice's boot loads her received requests; exactly one, Bob's, must be there.
		Assert.True(RunUntil(() => BackEnd.requestListReceived.Count == 1, 5f));
		bool accepted = false;
		// Accepts through the backend with the request id and the sender's beuid, without the
		// screen's dialog.
		BackEnd.AcceptRequest(BackEnd.requestListReceived[0].id, BackEnd.requestListReceived[0].sender.beuid, ok => accepted = ok);
		Assert.True(RunUntil(() => accepted, 5f));
		// Alice is the running player when this returns.
		return (alice, bob);
	}

	ChipsGUI ChipRow(string scroll, string friend)
	{
		ChipsGUI row = null;
		// The lookup is repeated inside RunUntil because chip rows fill in after the screen opens.
		// The assignment inside the predicate keeps the last row found, matched by friend name.
		RunUntil(() => (row = Engine.Find(CHIPS + scroll + "/ScrollContent").GetComponentsInChildren<ChipsGUI>()
			.FirstOrDefault(r => r.gameObject.activeSelf && r.ChipFriendName.text == friend)) != null, 5f);
		Assert.True(row != null, "no " + scroll + " row for " + friend);
		return row;
	}

	[Fact]
	public void AChipSentToAFriendIsCollectedByTheFriendAndBothGetTheirChips()
	{
		var (alice, bob) = Friends();
		PlayAs(bob, null);
		// Chips before the send; sending is expected to pay CHIPS_SEND_REWARD to the sender.
		int bobChips = Main.PData.Profile.userdata.chips;
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Tap(SOCIAL + "ChipsButton");
		ChipsGUI send = ChipRow("SendScroll", "Alice");
		Tap(PathOf(send.ChipButton.transform));
		Assert.True(RunUntil(() => Main.PData.Profile.userdata.chips == bobChips + CanvasScreenSocial_script.CHIPS_SEND_REWARD, 5f), "the sender got no chips");
		// Once sent, the row hides its button and shows a countdown, recognised by its colon.
		Assert.True(RunUntil(() => !send.ChipButton.gameObject.activeSelf && send.ExpireTime.text.Contains(":"), 3f), "the sent chip shows no timer");
		// The send leaves exactly one chip record on the server.
		Assert.Single(Server.State.Chips);

		PlayAs(alice, null);
		int aliceChips = Main.PData.Profile.userdata.chips;
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Tap(SOCIAL + "ChipsButton");
		ChipsGUI collect = ChipRow("CollectScroll", "Bob");
		// Before collecting, the row shows the reward the collect will pay.
		Assert.Equal(CanvasScreenSocial_script.CHIPS_COLLECT_REWARD.ToString(), collect.ChipTotal.text);
		Tap(PathOf(collect.ChipButton.transform));
		Assert.True(RunUntil(() => Main.PData.Profile.userdata.chips == aliceChips + CanvasScreenSocial_script.CHIPS_COLLECT_REWARD, 5f), "the collected chip was not credited");
		Assert.False(collect.gameObject.activeSelf);
		// The server marks the one chip as Collected, and the row is hidden.
		Assert.Equal(MagnateServer.Store.Collected, Server.State.Chips[0].status);
	}

	[Fact]
	public void ABotFriendAnswersTheFirstChipWithAChipToCollectAndCollectAllTakesItWithTheFriendsChips()
	{
		var (alice, bob) = Friends();
		PlayAs(bob, null);
		Main.PData.Team = Renmera_script.TEAM.BUSINESS;
		// Steps 1 to 7 (the loop stops before 8) are marked done, so the tutorial is at step 8,
		// where Magnatus' request shows.
		for (int step = 1; step < 8; step++) Tutorial_script.instance.SetTutorialStepDone(step);   // the home steps done
		Tutorial_script.instance.Hide();
		Tap("/Canvas/TopPanelButtons/SocialButton");
		// Fetched explicitly so that the request rows, including the bot's, are built.
		BackEnd.GetFriendsRequest(null);
		Assert.True(RunUntil(() => Engine.Find(FRIENDS + "FriendsRequestPanel/Scroll/ScrollContent/RequestMagnatus").activeSelf, 5f), "no request of Magnatus");
		Tap("/Tutorial_script/Background/Tutorial8Panel/PlayButton");   // the tutorial's step 8: Magnatus accepted, then the chips
		Assert.False(Engine.Find(FRIENDS + "FriendsRequestPanel/Scroll/ScrollContent/RequestMagnatus").activeSelf);
		Assert.True(RunUntil(() => Engine.Find("/Tutorial_script/Background/Tutorial9Panel").activeSelf, 3f), "no step 9");
		ChipRow("SendScroll", "Alice");
		ChipRow("SendScroll", "Magnatus");
		// Send all is expected to become usable once both the friend's and the bot's rows are
		// there.
		Assert.True(RunUntil(() => Find<Button>(CHIPS + "BaseTitleSendChips/SendAllButton").interactable, 3f));
		Tap("/Tutorial_script/Background/Tutorial9Panel/PlayButton");   // step 9: a chip to all
		// Only one server chip appears, Alice's. The bot's chip is tracked locally in
		// NextBotChipMagnatus, which becomes non-zero.
		Assert.True(RunUntil(() => Server.State.Chips.Count == 1 && Main.PData.NextBotChipMagnatus != 0, 5f), "send all did not reach the friend and the bot");

		PlayAs(alice, null);
		// Alice sends Bob a chip through the backend, with both expiries taken from server time.
		// Bob then has two things to collect: hers and the bot's.
		BackEnd.SendChip(new Chip { destiny_id = Server.State.Players.Find(p => p.name == "Bob").id, time_expires = Renmera_script.GetSecondsNowFromServer() + Renmera_script.TIME_NEXT_CHIP, time_collect_expires = Renmera_script.GetSecondsNowFromServer() + Renmera_script.TIME_EXPIRE_COLLECT }, r => { });
		Assert.True(RunUntil(() => Server.State.Chips.Count == 2, 5f));

		PlayAs(bob, null);
		int chips = Main.PData.Profile.userdata.chips;
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Tap(SOCIAL + "ChipsButton");
		ChipsGUI toBot = ChipRow("SendScroll", "Magnatus");
		// After Bob's reboot the bot row is still counting down with its button hidden, so the
		// sent state survives the restart.
		Assert.True(RunUntil(() => toBot.ChipRunning && !toBot.ChipButton.gameObject.activeSelf, 3f), "after the restart Magnatus can be sent a chip again at once");
		ChipRow("CollectScroll", "Alice");
		Assert.True(Engine.Find(CHIPS + "CollectScroll/ScrollContent/CollectLoanMagnatus").activeSelf, "Magnatus' chip is not there to collect");
		Assert.True(RunUntil(() => Find<Button>(CHIPS + "BaseTitleCollectChips/CollectAllButton").interactable, 3f));
		Tap(CHIPS + "BaseTitleCollectChips/CollectAllButton");
		// Collect all pays two rewards: one for Alice's chip and one for Magnatus'.
		Assert.True(RunUntil(() => Main.PData.Profile.userdata.chips == chips + 2 * CanvasScreenSocial_script.CHIPS_COLLECT_REWARD, 5f), "collect all did not credit both chips");
		Assert.False(Engine.Find(CHIPS + "CollectScroll/ScrollContent/CollectLoanMagnatus").activeSelf);
		double now = Renmera_script.GetSecondsNowFromServer();
		// Collecting the bot's chip restarts its day: the next one is 86400 seconds after now,
		// within a minute either way for the time the test took.
		Assert.InRange(Main.PData.NextBotChipMagnatus - now, 86400 - 60, 86400 + 60);
		// Every server chip addressed to Bob ends up Collected.
		Assert.True(RunUntil(() => Server.State.Chips.All(c => c.destiny_id != Main.PData.Profile.id || c.status == MagnateServer.Store.Collected), 5f));
	}

	[Fact]
	public void ABotChipWaitsForItsTimeAndAnExpiredOneStartsItsDayAgain()
	{
		StartServer();
		PlayAs(DataFolder, "Carol");
		CanvasScreenSocial_script social = CanvasScreenSocial_script.instance;
		GameObject magnatus = Engine.Find(CHIPS + "CollectScroll/ScrollContent/CollectLoanMagnatus");
		double now = Renmera_script.GetSecondsNowFromServer();

		Main.PData.NextBotChipMagnatus = 0; // never started
		BackEnd.GetUserChips(null);
		// A fixed wait instead of RunUntil, because here the check is that the row does not
		// appear.
		Run("wait 0.5");
		Assert.False(magnatus.activeSelf);

		Main.PData.NextBotChipMagnatus = now + 3600; // the next chip in an hour
		BackEnd.GetUserChips(null);
		Run("wait 0.5");
		Assert.False(magnatus.activeSelf);

		// Eight days back, past the week that the comment gives as the chip's lifetime.
		Main.PData.NextBotChipMagnatus = now - 8 * 86400; // waited past its lifetime of a week
		BackEnd.GetUserChips(null);
		Assert.True(RunUntil(() => magnatus.activeSelf, 3f));
		// CustomUpdate is called once directly before the day is checked, so the check does not
		// wait for a frame.
		social.CustomUpdate();
		// The expired chip is shown again with its next time one day ahead (plus or minus a
		// minute).
		Assert.InRange(Main.PData.NextBotChipMagnatus - now, 86400 - 60, 86400 + 60);
		Assert.Contains(":", TextAt(CHIPS + "CollectScroll/ScrollContent/CollectLoanMagnatus/Background/ExpireTime"));
	}

	[Fact]
	public void AReceivedChipPastItsCollectTimeIsHiddenAndNotCredited()
	{
		var (alice, bob) = Friends();
		double now = Renmera_script.GetSecondsNowFromServer();
		int bobId = Server.State.Players.Find(p => p.name == "Bob").id;
		// The chip can be collected for only 3 seconds but runs for 10, so it is shown briefly.
		// The 6-second wait below covers the collect window.
		BackEnd.SendChip(new Chip { destiny_id = bobId, time_expires = now + 10, time_collect_expires = now + 3 }, r => { });
		Assert.True(RunUntil(() => Server.State.Chips.Count == 1, 5f));

		PlayAs(bob, null);
		int chips = Main.PData.Profile.userdata.chips;
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Tap(SOCIAL + "ChipsButton");
		ChipsGUI row = ChipRow("CollectScroll", "Alice");
		Assert.True(RunUntil(() => !row.gameObject.activeSelf, 6f), "the expired chip is still shown");
		// With the only row gone, Collect all turns non-interactable.
		Assert.True(RunUntil(() => !Find<Button>(CHIPS + "BaseTitleCollectChips/CollectAllButton").interactable, 2f));
		// The expired chip paid nothing.
		Assert.Equal(chips, Main.PData.Profile.userdata.chips);
	}

	[Fact]
	public void ARequestIsAcceptedOnlyOnceAndTheScreenChecksTheNameAndTheFriendsLimit()
	{
		StartServer();
		PlayAs(DataFolder, "Dave");
		string dave = DataFolder;
		PlayAs(null, "Erin");
		Tap("/Canvas/TopPanelButtons/SocialButton");
		// Parallel arrays: empty, the default Guest, the player's own name, and a name with '*'.
		// Only the empty name has its own message.
		string[] names = { "", "Guest", "Erin", "no*way" };
		string[] messages = { "Please enter your friend's name.", "That name is not valid.", "That name is not valid.", "That name is not valid." };
		for (int i = 0; i < names.Length; i++)
		{
			Run("type " + FRIENDS + "AddFriendsTab/SearchText " + names[i]);
			Tap(FRIENDS + "AddFriendsTab/RequestButton");
			Assert.Equal(messages[i], WaitMessage(messages[i]));
		}
		Run("type " + FRIENDS + "AddFriendsTab/SearchText Nobody");
		Tap(FRIENDS + "AddFriendsTab/RequestButton");
		Assert.Equal("No player with that name was found.", WaitMessage("No player with that name was found."));
		// None of the refused names, and not the unknown one, created a request on the server.
		Assert.Empty(Server.State.Requests);

		int max = BackEndManager.MAX_NUM_FRIENDS;
		List<Friend> friends = BackEnd.players_friendsList;
		// The local list is filled with MAX_NUM_FRIENDS made-up friends (ids 1000 to 1000+max-1),
		// so the limit message comes before any request. The real list is put back afterwards.
		BackEnd.players_friendsList = Enumerable.Range(1000, max).Select(i => new Friend { id = i, name = "F" + i }).ToList();
		Run("type " + FRIENDS + "AddFriendsTab/SearchText Dave");
		Tap(FRIENDS + "AddFriendsTab/RequestButton");
		Assert.Equal("You have reached the friend limit.", WaitMessage("You have reached the friend limit."));
		BackEnd.players_friendsList = friends;
		// The search field still holds Dave, so tapping again sends the request.
		Tap(FRIENDS + "AddFriendsTab/RequestButton");
		Assert.Equal("Friend request sent.", WaitMessage("Friend request sent."));
		Assert.Single(Server.State.Requests);

		PlayAs(dave, null);
		Assert.True(RunUntil(() => BackEnd.requestListReceived.Count == 1, 5f));
		Request request = BackEnd.requestListReceived[0];
		// Nullable, so "not answered yet" is told apart from false.
		bool? first = null, second = null;
		BackEnd.AcceptRequest(request.id, request.sender.beuid, ok => first = ok);
		Assert.True(RunUntil(() => first != null, 5f));
		BackEnd.AcceptRequest(request.id, request.sender.beuid, ok => second = ok);
		Assert.True(RunUntil(() => second != null, 5f));
		Assert.True(first);
		// A second accept of the same request id reports false. Erin is listed once and no
		// received request remains.
		Assert.False(second);
		Assert.Single(BackEnd.players_friendsList, f => f.name == "Erin");
		Assert.Empty(BackEnd.requestListReceived);
	}

	[Fact]
	public void AtBusinessLevel1BillRatesAsksToBeAFriendAndIsAcceptedFromHisRow()
	{
		StartServer();
		PlayAs(DataFolder, "Dave");
		Main.PData.Team = Renmera_script.TEAM.BUSINESS;
		// Business team at level 1 is the state in which Bill Rates' request row is expected.
		Main.PData.BusinessLevel = 1;
		Tap("/Canvas/TopPanelButtons/SocialButton");
		BackEnd.GetFriendsRequest(null);
		const string row = FRIENDS + "FriendsRequestPanel/Scroll/ScrollContent/RequestBillRates";
		Assert.True(RunUntil(() => Engine.Find(row).activeSelf, 5f), "no request of Bill Rates");
		// Unlike a player's request, this row's Confirm accepts at once without the confirm
		// dialog, and Bill Rates is matched by beuid.
		Tap(row + "/Confirm");
		Assert.Contains(BackEnd.players_friendsList, f => f.beuid == BackEnd.BillRates.beuid);
		Assert.False(Engine.Find(row).activeSelf);
	}

	[Fact]
	public void FacebookInviteIsDeclinedWithoutAFacebookLogin()
	{
		StartServer();
		PlayAs(DataFolder, "Frank");
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Tap(FRIENDS + "FacebookTabButton");
		// Without a Facebook login, opening the Facebook tab shows the generic error message.
		Assert.Equal("Something went wrong. Please try again.", WaitMessage("Something went wrong. Please try again."));
	}

	[Fact]
	public void ADealBoughtWithChipsBoostsItsBusinessForItsTimeAndEnds()
	{
		StartServer();
		PlayAs(DataFolder, "Gina");
		// Twelve chips: enough for deal 1 but not for deal 2, as the interactable checks confirm.
		Main.PData.Profile.userdata.chips = 12;
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Tap(SOCIAL + "DealsButton");
		Deal_script[] rows = Engine.Find(SOCIAL + "DealsScreen/DealScroll").GetComponentsInChildren<Deal_script>(true);
		Deal_script row = rows[1]; // the third room's
		// Row 1 and availableDealList[1] are the same deal, so its price and booster are compared
		// directly.
		Deal deal = BackEnd.availableDealList[1];
		Assert.True(row.gameObject.activeSelf);
		Assert.Equal(deal.price.ToString(), row.DealTextPrice.text);
		// The booster is a fraction shown as a percent: for example 0.5 gives "earns 50% more".
		Assert.EndsWith("earns " + (deal.booster * 100) + "% more", row.DealTextDescription.text);
		Assert.True(RunUntil(() => row.DealBuyButton.interactable, 3f), "the deal can't be bought with the player's chips");
		Assert.False(rows[2].DealBuyButton.interactable); // costs more chips than the player has
		Generator_Script room = AccountManager_Script.instance.ArrGeneratorsScript[deal.businesindex];
		// The benefit before buying, used to check the boost and its end.
		double before = AccountManager_Script.GetCurrentBenefit(deal.businesindex, 1);

		Tap(PathOf(row.DealBuyButton.transform));
		// The price is taken from the chips at once.
		Assert.Equal(12 - deal.price, Main.PData.Profile.userdata.chips);
		Assert.True(row.TimePanel.activeSelf);
		UserDeal taken = AccountManager_Script.userDealList.Single();
		Assert.Equal(deal.businesindex, taken.GeneratorIndex);
		Assert.Equal("x" + taken.Multiplier, room._cycleMultiplierText.text);
		// The benefit is multiplied by the deal's multiplier; compared to 6 decimal places.
		Assert.Equal(before * taken.Multiplier, AccountManager_Script.GetCurrentBenefit(deal.businesindex, 1), 6);
		Assert.True(RunUntil(() => row.ExpireTimeText.text.Contains(":"), 3f));

		// Same folder: the same player quits and boots again.
		PlayAs(DataFolder, null); // the game quit and started again: the boost and its badge stay
		// Read again from the new AccountManager instance after the reboot.
		room = AccountManager_Script.instance.ArrGeneratorsScript[deal.businesindex];
		Assert.Equal("x" + taken.Multiplier, room._cycleMultiplierText.text);
		Assert.Equal(before * taken.Multiplier, AccountManager_Script.GetCurrentBenefit(deal.businesindex, 1), 6);
		Tap("/Canvas/TopPanelButtons/SocialButton");
		Tap(SOCIAL + "DealsButton");
		row = Engine.Find(SOCIAL + "DealsScreen/DealScroll").GetComponentsInChildren<Deal_script>(true)[1];

		// An expiry one second in the past ends the deal.
		row.DealExpireTime = Renmera_script.GetSecondsNow() - 1; // its time is over
		Assert.True(RunUntil(() => !row.TimePanel.activeSelf, 3f), "the deal did not end");
		Assert.Empty(AccountManager_Script.userDealList);
		Assert.Equal("", room._cycleMultiplierText.text);
		// Ending the deal empties userDealList, clears the badge and brings the benefit back to
		// its value before the purchase.
		Assert.Equal(before, AccountManager_Script.GetCurrentBenefit(deal.businesindex, 1), 6);
	}

	// The running player earns PERSECOND on the home level and posts it (the score of the weekly and global rankings).
	void Earn(double perSecond)
	{
		// First play is set 1000 seconds back and TotalAmount to perSecond times 1000. For
		// example, Earn(10) stores 10000, and the posted amount is expected to be 10 within 0.1.
		Main.PData.TimeFirstPlay = Renmera_script.GetSecondsNowFromServer() - 1000;
		AccountManager_Script.TotalAmount = perSecond * 1000;
		int id = Main.PData.Profile.id;
		// One post under "global" must show up in both the weekly and the global lists.
		BackEnd.UpdateUserScore("global");
		Assert.True(RunUntil(() => BackEnd.WeeklyRankList.Exists(r => r.id == id && Math.Abs(r.amount - perSecond) < 0.1)
			&& BackEnd.GlobalRankList.Exists(r => r.id == id && Math.Abs(r.amount - perSecond) < 0.1), 5f), "the score was not posted");
	}

	List<string> RankRows(string part)
	{
		// Reads the PART child text of each active RankingElement, in scene order, from the Top100
		// scroll.
		return Engine.Find(RANKINGS + "SectionRanking/Base/Top100/ScrollPanel/ScrollContent").GetComponentsInChildren<RankingElement>()
			.Where(r => r.gameObject.activeSelf).Select(r => TextAt(PathOf(r.transform) + "/" + part)).ToList();
	}

	[Fact]
	public void TheRankingsListThePostedScoresInOrderWithThePlayersPositionAndItsMove()
	{
		StartServer();
		PlayAs(DataFolder, "Alice");
		Earn(10);
		PlayAs(null, "Bob");
		Earn(5);
		Earn(20); // from the second row to the first

		Tap("/Canvas/TopPanelButtons/RankButton");
		Assert.True(Engine.Find("/CanvasScreenRankings").activeSelf);
		// Bob at 20 is listed above Alice at 10.
		Assert.Equal(new[] { "Bob", "Alice" }, RankRows("NameText"));
		// Rows write the position with a space ("# 2"), the profile badge without one ("#1").
		Assert.Equal("# 2", RankRows("PositionText")[1]);
		Assert.Equal("#1", TextAt(RANKINGS + "SectionRanking/Base/Profile/bgPosition/txtPositionValue"));
		Assert.Equal("1", RankRows("imgLastPosition/txtLastPosition")[0]);
		RankingElement bobRow = Engine.Find(RANKINGS + "SectionRanking/Base/Top100/ScrollPanel/ScrollContent").GetComponentsInChildren<RankingElement>()[0];
		Assert.Same(AccountManager_Script.instance.RankingIndicatorsImgs[2], Find<Image>(PathOf(bobRow.transform) + "/imgLastPosition").sprite);
		// The first reward row pays x200; row 3 says "No reward" and leaves its prize empty.
		Assert.Equal("x200", TextAt(RANKINGS + "SectionRanking/Base/Top100/ScrollPanel/ScrollContent/WeeklyRewardElementGUI0/imgBGReward/txtPrizeValue"));
		Assert.Equal("No reward", TextAt(RANKINGS + "SectionRanking/Base/Top100/ScrollPanel/ScrollContent/WeeklyRewardElementGUI3/txtReward"));
		Assert.Equal("", TextAt(RANKINGS + "SectionRanking/Base/Top100/ScrollPanel/ScrollContent/WeeklyRewardElementGUI3/imgBGReward/txtPrizeValue"));
		Assert.Contains(":", TextAt(RANKINGS + "SectionRanking/Base/Profile/Time/imgClock/txtTime"));

		Tap(RANKINGS + "Background/MainButtons/btnRanking");
		Assert.Equal(new[] { "Bob", "Alice" }, RankRows("NameText"));
		Assert.Equal("#1", TextAt(RANKINGS + "SectionRanking/Base/Profile/bgPosition/txtPositionValue"));
		Tap(RANKINGS + "SectionRanking/Base/Profile/GlobalRankButtons/FriendListButton");
		// With no friends, the friends ranking lists only the player.
		Assert.Equal(new[] { "Bob" }, RankRows("NameText")); // no friends yet
		Assert.Equal("#1", TextAt(RANKINGS + "SectionRanking/Base/Profile/bgPosition/txtPositionValue"));

		// a friends ranking not answered yet: the message alone, not the global rows left beneath it
		Tap(RANKINGS + "SectionRanking/Base/Profile/GlobalRankButtons/Top100ListButton");
		// Top100 is opened first so that the friends tab is reached from a list with rows. With
		// FriendsRankList empty, the tab must clear them and show only txtMessage.
		BackEnd.FriendsRankList = new List<RankingItemResult>();
		Tap(RANKINGS + "SectionRanking/Base/Profile/GlobalRankButtons/FriendListButton");
		Assert.Empty(RankRows("NameText"));
		Assert.Equal(Language.GetText("RANKING_TXTMESSAGE_GOTOCHIPS"), TextAt(RANKINGS + "SectionRanking/Base/txtMessage"));
	}

	[Fact]
	public void AtTheWeeksEndTheRankingsShowTheLastPositionItsPrizeAndTheBadgeAndABadgeIsEquipped()
	{
		StartServer();
		PlayAs(DataFolder, "Hank");
		Earn(3);
		// Rewards and challenges must be loaded before the tournament is changed.
		Assert.True(RunUntil(() => BackEnd.WeeklyRewardsList.Count > 0 && BackEnd.MainUserChallengesList.Count > 0, 5f));
		// Last week Hank was first: the server keeps last week's ranking, and the new tournament starts now (a week
		// passing, stood for by the tournament Hank saw being last week's, as the server served it then).
		DateTime now = DateTime.UtcNow;
		int id = Main.PData.Profile.id;
		Server.State.Rankings[Server.State.Data.RankingKey("global", now, true)] = new Dictionary<int, MagnateServer.Store.Score>
		{
			[id] = new MagnateServer.Store.Score { id = id, username = "Hank", amount = 3, eventgroup = 1 }
		};
		// WeeklyID takes the id of the event dates seven days back, so the next post meets a
		// tournament other than the one this player saw.
		Main.PData.WeeklyID = Server.State.Data.DatesOf(Server.State.Data.FindEvent("global"), now.AddDays(-7)).Id;
		// Last week's position, which the end popup and the stats use.
		Main.PData.LastRankingWeeklyPosition = 1;
		int diamonds = Main.PData.Profile.userdata.diamonds;
		Earn(3);
		// The second post is what triggers the new-tournament handling: WeeklyLasPositionShown
		// goes false, and PLAYED and WON count one each.
		Assert.True(RunUntil(() => !Main.PData.WeeklyLasPositionShown, 5f), "the new tournament was not seen");
		Assert.Equal(1, Main.PData.TournamentStats["PLAYED"]);
		Assert.Equal(1, Main.PData.TournamentStats["WON"]);

		Tap("/Canvas/TopPanelButtons/RankButton");
		GameObject popup = Engine.Find("/CanvasScreenPopUpTournamentEnd");
		Assert.True(RunUntil(() => popup.activeSelf, 5f), "no tournament end popup");
		Assert.Equal("1", TextAt("/CanvasScreenPopUpTournamentEnd/ImageMessage/User/txtPosition"));
		Assert.Equal("200", TextAt("/CanvasScreenPopUpTournamentEnd/ImageMessage/Reward/WithReward/imgBGReward/txtRewardValue"));
		// The popup's 200 diamonds are credited by the time it is shown.
		Assert.Equal(diamonds + 200, Main.PData.Profile.userdata.diamonds);
		Assert.True(Engine.Find("/CanvasScreenPopUpTournamentEnd/ImageMessage/NewBadge").activeSelf);
		// The server's challenge record under "global" must have T_WIN_POS1_1 at 1; the failure
		// message lists all stored challenge values.
		Assert.True(RunUntil(() => Server.State.Players.Find(p => p.id == id).challenges.TryGetValue("global", out var done) && done.GetValueOrDefault("T_WIN_POS1_1") == 1, 5f),
			string.Join(";", Server.State.Players.Find(p => p.id == id).challenges.Select(kv => kv.Key + ":" + string.Join(",", kv.Value.Select(v => v.Key + "=" + v.Value)))));
		Tap("/CanvasScreenPopUpTournamentEnd/ImageMessage/Button");
		Assert.False(popup.activeSelf);
		// Closing the popup marks the last position as shown.
		Assert.True(Main.PData.WeeklyLasPositionShown);

		BackEnd.GetUserChallenges("global"); // as at the next start
		Assert.True(RunUntil(() => BackEnd.MainUserChallengesList.Exists(c => c.challengeid == "T_WIN_POS1_1" && c.currentvalue == 1), 5f),
			string.Join(",", BackEnd.MainUserChallengesList.Select(c => c.challengeid + "=" + c.currentvalue)));
		Tap(RANKINGS + "Background/MainButtons/btnBadges");
		// The badge rows are rebuilt directly from the reloaded list. They follow its order, so
		// FindIndex gives the won badge's row.
		CanvasScreenRankings_script.Instance.LoadTournamentChallenges();
		int row = BackEnd.MainUserChallengesList.FindIndex(c => c.challengeid == "T_WIN_POS1_1");
		BadgeChallengeGUI won = Engine.Find(RANKINGS + "SectionBadges/Base/Scroll/ScrollPanel/ScrollContent").GetComponentsInChildren<BadgeChallengeGUI>()[row];
		Assert.Equal("Equip", TextAt(PathOf(won.transform) + "/btnEquip/txtEquip"));
		Assert.Equal(4, Engine.Find(RANKINGS + "SectionBadges/Base/Scroll/ScrollPanel/ScrollContent").GetComponentsInChildren<BadgeChallengeGUI>()
			.Count(b => Engine.Find(PathOf(b.transform) + "/btnEquip").activeSelf)); // the badges of the first, a top 5, a top 25 and a top 100
		Tap(PathOf(won.transform) + "/btnEquip");
		// Equipping changes the stats' BADGE entry and the button's label.
		Assert.Equal(8, Main.PData.TournamentStats["BADGE"]);
		Assert.Equal("Equipped", TextAt(PathOf(won.transform) + "/btnEquip/txtEquip"));
	}
}

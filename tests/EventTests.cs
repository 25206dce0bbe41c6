/*
 * End-to-end xUnit tests that drive the game with tap, wait and back commands on scene paths, then
 * assert on screen texts and on the saved state of the EventId event level. Every test starts from
 * OpenEvents or JoinEvent. These start the server, boot, tap Play and open the Events screen;
 * JoinEvent also enters the level and clicks through the tutorial. The constructor hooks Unity's
 * log so each logged exception lands in errors, and each test ends by asserting that list is
 * empty. Level and Event look up the live models on each access, so tests can read and change them
 * mid-run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalreTro.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Event levels, from the player's start with the game-server stand-in running LEVEL_PIRATES_1.
public class EventTests : Game
{
	/// <summary>
	/// Key for both PData.EventLevels and EventController's currentLevelsEvent.
	/// </summary>
	const string EventId = "LEVEL_PIRATES_1";
	/// <summary>
	/// Join, Enter and premium buttons of the first event card; the tests expect the running event
	/// on that card.
	/// </summary>
	const string Card = "/CanvasScreenEvents/Events/ScrollRect/ScrollContent/EventLevelGUI0/Active/Buttons/";
	/// <summary>
	/// Joined with a business index, so Gen + "0" addresses the first business's controller.
	/// </summary>
	const string Gen = "/CSMain/BoardGame/Content/PanelGenerator/GeneratorController";
	const string Panel = "/CSMain/BoardGame/Content/EventProgressPanel/";
	/// <summary>
	/// FinishTutorial taps this button three times.
	/// </summary>
	const string TutorialButton = "/CSTutorial/Background/Tutorial1_Welcome/Step_1_2_3/PlayButton";

	/// <summary>
	/// xUnit builds a new instance for each test, so each test starts with an empty list.
	/// </summary>
	readonly List<string> errors = new List<string>();

	public EventTests()
	{
		Application.logMessageReceived += OnLog;
	}

	void OnLog(string message, string stack, LogType type)
	{
		// Only exceptions are collected; logged errors and warnings do not fail a test.
		if (type == LogType.Exception) errors.Add(message + "\n" + stack);
	}

	public override void Dispose()
	{
		// Unhooked before the base cleanup, so a finished test stops collecting logs from later
		// runs.
		Application.logMessageReceived -= OnLog;
		base.Dispose();
	}

	/// <summary>
	/// Both lookups index by EventId, so they only work once the event is loaded; OpenEvents waits
	/// for that.
	/// </summary>
	static PDataEventLevelModel Level { get { return MainController.instance.PData.EventLevels[EventId]; } }
	static EventModel Event { get { return EventController.instance.currentLevelsEvent[EventId]; } }


	// The player starts the game with the server running, taps Play and opens the Events screen.
	void OpenEvents()
	{
		// The server is started before Boot, so the game can reach it at launch.
		StartServer();
		Boot();
		Assert.True(RunUntil(() => Active("/CanvasScreenSplash/BackGround_HOME/PlayButton"), 15), "no Play button");
		Run("tap /CanvasScreenSplash/BackGround_HOME/PlayButton");
		// Waits up to 40 s for the event to be both listed and loaded, since Event can't be read
		// before then.
		Assert.True(RunUntil(() => EventController.instance.currentLevelsEvent.ContainsKey(EventId) && Event.isLoaded, 40), "the event was not loaded");
		Run("tap /Canvas/BottomPanelButtons/MenuSection/EventButton");
	}

	void WaitForEventLevel()
	{
		// The level counts as started once CSMain is active and the loading screen is gone.
		Assert.True(RunUntil(() => CSMain.instance != null && CSMain.instance.IsActive() && !CSLoading.instance.IsActive(), 15), "the event level did not start");
	}

	void FinishTutorial()
	{
		// One tap per step of the Step_1_2_3 welcome group, each followed by a 0.2 s wait.
		for (int i = 0; i < 3; i++) { Run("tap " + TutorialButton, "wait 0.2"); }
	}

	void JoinEvent()
	{
		OpenEvents();
		Run("tap " + Card + "btnJoin");
		WaitForEventLevel();
		FinishTutorial();
	}

	[Fact]
	public void TheEventsScreenListsTheRunningEventAndJoiningItEntersThroughLoadingAndTutorial()
	{
		OpenEvents();
		Assert.Equal("Join free", TextAt(Card + "btnJoin/txtJoinFree"));
		Assert.Equal("x100", TextAt("/CanvasScreenEvents/Events/ScrollRect/ScrollContent/EventLevelGUI0/Active/RewardsPanel/Prizes/1stPrize/Prize/RewardValue"));
		Assert.StartsWith("5d ", TextAt("/CanvasScreenEvents/Events/ScrollRect/ScrollContent/EventLevelGUI0/Active/ProgressBar/txtClock"));
		// The player hasn't joined yet, so the event isn't started.
		Assert.False(Level.EventStarted);

		Run("tap " + Card + "btnJoin");
		// Joining marks the event started at once and switches the scene to EVENT while the
		// loading screen still shows.
		Assert.True(Level.EventStarted);
		Assert.Equal(Renmera_script.LEVELS.EVENT, MainController.instance.currentScene);
		Assert.True(CSLoading.instance.IsActive());
		WaitForEventLevel();

		Assert.Equal("Welcome to the event! Build a new empire here.", TextAt("/CSTutorial/Background/Tutorial1_Welcome/Step_1_2_3/Popup/Text"));
		FinishTutorial();
		Assert.False(CSTutorial.Instance.IsActive());
		// The first tutorial step is saved as done.
		Assert.True(Level.ArrTutorialSteps[0]);
		Assert.Equal("Rum Tavern", TextAt(Gen + "0/_lockedRoomRoomNameText"));
		Assert.Equal("Sell your empire before the thieves arrive!", TextAt(Panel + "DescriptionPanelText"));
		Assert.Empty(errors);
	}

	// The server's event made premium (50 diamonds) on the card the player sees; the events list refreshes
	// the event's model now and then, so it is set again right before each tap.
	void MakePremium()
	{
		Event.EventData.ispremiumevent = true;
		Event.EventData.premiumprice = 50;
		// FillData redraws the card from the changed model, so the premium price and button
		// appear.
		Engine.Find("/CanvasScreenEvents/Events/ScrollRect/ScrollContent/EventLevelGUI0").GetComponent<EventLevelGUI>().FillData(EventId);
	}

	[Fact]
	public void APremiumEventCostsDiamondsOrOffersADiamondPackWhenThePlayerHasTooFew()
	{
		OpenEvents();
		MakePremium();
		// A premium event hides the free Join button.
		Assert.False(Active(Card + "btnJoin"));
		Assert.Equal("50", TextAt(Card + "btnJoinPremium/EventPrice/txtEventPrice"));

		// 20 is below the price of 50, so the tap opens the not-enough-diamonds dialog and the
		// scene stays HOME.
		MainController.instance.PData.Profile.userdata.diamonds = 20;
		MakePremium();
		Run("tap " + Card + "btnJoinPremium");
		Assert.True(CanvasScreenConfirmDiamonds_script.Instance.IsActive(), Output.ToString());
		Assert.StartsWith("Not enough diamonds", TextAt("/CanvasScreenConfirmDiamonds/ImageMessage/TextMessage"));
		Assert.Equal(Renmera_script.LEVELS.HOME, MainController.instance.currentScene);
		Run("tap /CanvasScreenConfirmDiamonds/ImageMessage/ButtonNo");

		// 60 covers the price; after Yes, 60 − 50 = 10 diamonds remain.
		MainController.instance.PData.Profile.userdata.diamonds = 60;
		MakePremium();
		Run("tap " + Card + "btnJoinPremium");
		Assert.True(CanvasScreenConfirm_script.Instance.IsActive());
		Run("tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
		Assert.Equal(10, MainController.instance.PData.Profile.userdata.diamonds);
		Assert.True(Level.PremiumPaid);
		WaitForEventLevel();
		Assert.Empty(errors);
	}

	[Fact]
	public void PlayingRunsCyclesBuysBusinessesManagersAndUpgradesAndTurnsAChallengeIntoAClaim()
	{
		JoinEvent();
		Assert.Equal("0", TextAt("/CSMain/TopPanel/Amount/AmountText"));
		Run("tap " + Gen + "0/EnabledPanel/_startCycleButton");
		Assert.True(RunUntil(() => NewLevelController.CurrentAmount > 0, 5));
		// The first cycle pays 1, which the top panel shows.
		Assert.True(RunUntil(() => TextAt("/CSMain/TopPanel/Amount/AmountText") == "1", 3));

		// Sets both amounts high enough for every purchase below; the 0.6 s wait gives the UI time
		// to refresh the buttons.
		NewLevelController.CurrentAmount = 1e12;
		NewLevelController.TotalAmount = 1e12;
		Run("wait 0.6");
		Run("tap " + Gen + "0/EnabledPanel/_buyUpgradeButton");
		// One upgrade tap takes the business from level 1 to level 2.
		Assert.Equal(2, NewLevelController.instance.ArrGenerators[0].TotalUpgrades);
		Assert.Equal("2", TextAt(Gen + "0/_currentLevelText"));

		Run("tap " + Gen + "0/EnabledPanel/_supervisorBuyButton");
		Assert.True(NewLevelController.instance.ArrGenerators[0].SupervisorActive);

		// Opening every business completes the OPEN challenge: its reward becomes a claim.
		Assert.False(Find<GeneratorController>(Gen + "1")._startCycleButton.gameObject.activeInHierarchy); // a locked business can't be started
		// Starts at 1 because business 0 is already open; each unlock waits 0.6 s first.
		for (int i = 1; i < NewLevelController.instance.ArrGenerators.Length; i++)
		{
			Run("wait 0.6", "tap " + Gen + i + "/_lockedRoomUnlockButton");
			Assert.True(NewLevelController.instance.ArrGenerators[i].Active, "business " + i);
		}
		// Opening the last business turns the EV_OPEN_1 challenge into a claim and flags it as
		// new.
		Assert.True(Level.Claims.ContainsKey("EV_OPEN_1"));
		Assert.True(Level.NewClaims);

		// Menu > Boosters: the first cash upgrade is bought and doubles the profit of its business.
		double before = NewLevelController.GetCurrentBenefit(0, 1);
		Run("tap /CSMain/BottomPanelButtons/MenuSection/MenuButton", "tap /CSMenu/ScreenMenu/MenuScreenPanel/ButtonBoosters", "wait 0.2");
		Assert.True(CSCashUpgrades.instance.IsActive());
		Upgrade first = NewLevelController.instance.ArrUpgrades.Values.First(u => u.GeneratorIndex == 0 && u.Target == Buyable.TargetType.CASH);
		// Reflection reads CSCashUpgrades' ArrUpgradesScript field to get its rows; the first
		// active row is the one tapped.
		var rows = (BuyableController[])typeof(CSCashUpgrades).GetField("ArrUpgradesScript", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(CSCashUpgrades.instance);
		BuyableController row = rows.First(b => b.gameObject.activeInHierarchy);
		Run("tap " + PathOf(row.transform) + "/Animation/AllComponents/ButtonBuyMore");
		Assert.Contains(NewLevelController.instance.ArrUpgrades.Values, u => u.Active);
		// The benefit is checked as not lower, not exactly doubled.
		Assert.True(NewLevelController.GetCurrentBenefit(0, 1) >= before);

		// Menu > Event: the challenges list shows the OPEN challenge done.
		Run("tap /CSCashUpgrades/_myButtonClose");
		Assert.False(Find<Canvas>("/CSCashUpgrades").enabled); // the screen itself is closed
		Run("tap /CSMain/BottomPanelButtons/MenuSection/MenuButton", "tap /CSMenu/ScreenMenu/MenuScreenPanel/ButtonPrizes");
		Assert.True(CSChallenges.instance.IsActive());
		Assert.Empty(errors);
	}

	static string PathOf(Transform t)
	{
		string path = "";
		// Walks from the object up to the root, prepending each name. An object Row under List
		// under Root gives "/Root/List/Row".
		for (; t != null; t = t.parent) path = "/" + t.name + path;
		return path;
	}

	[Fact]
	public void SellingTheEmpireGivesBondsAndTheThiefTimerEndsInTheDefeatOrTheWinMessage()
	{
		JoinEvent();
		// With no money, selling isn't possible.
		Assert.False(Engine.Find(Panel + "SellEmpireButton").GetComponent<Button>().interactable);

		// Enough money for the first sale (15 bonds): the win message, then the sale.
		NewLevelController.TotalAmount = 4e13;
		NewLevelController.CurrentAmount = 4e13;
		Assert.True(RunUntil(() => CSMessageWin.Instance.IsActive(), 3));
		Assert.Equal("30 bonds to claim!!", TextAt("/CSMessageWin/ImageMessage/MultiplyValue"));
		Run("tap /CSMessageWin/ImageMessage/ButtonYes", "tap " + Panel + "SellEmpireButton");
		Assert.Equal(30, Level.BondsClaimed);
		Assert.Equal(1, Level.numSellEmpire);
		Assert.True(CSMessageSold.Instance.IsActive());
		Assert.True(Level.Claims.ContainsKey("EV_EMPIRE_1"));
		// A sale resets the current money to 0.
		Assert.Equal(0, NewLevelController.CurrentAmount);
		Run("tap /CSMessageSold/ImageMessage/ButtonYes");

		// The thieves come when the timer of the last sale runs out: the defeat message, money back to the last sale.
		NewLevelController.TotalAmount = 5e13;
		// Moves the last sale back one second past the thief time, so the timer has already run
		// out.
		Level.timeLastSellEmpire = Renmera_script.GetSecondsNow() - Event.currentThieveTime - 1;
		Assert.True(RunUntil(() => CSMessageDefeat.Instance.IsActive(), 3));
		Assert.Equal("ROBBED!", TextAt("/CSMessageDefeat/ImageMessage/TitleText"));
		Run("tap /CSMessageDefeat/ImageMessage/ButtonOK");
		Assert.False(CSMessageDefeat.Instance.IsActive());
		// The robbery returns the total to its value at the last sale, 4e13, and restarts the
		// timer from now.
		Assert.Equal(4e13, NewLevelController.TotalAmount);
		Assert.True(Renmera_script.GetSecondsNow() - Level.timeLastSellEmpire < 5);
		Assert.Empty(errors);
	}

	[Fact]
	public void TheRankingListsTheTop100AndFriendsAndTheShopLiveOpAndAdBoosterOpen()
	{
		JoinEvent();
		// Waits up to 10 s for the server's top-100 list.
		Assert.True(RunUntil(() => MainController.instance.BackEnd.Top100RankEventLevelList != null && MainController.instance.BackEnd.Top100RankEventLevelList.Count > 0, 10), "no ranking");
		Run("tap /CSMain/TopPanel/TopPanelButtons/RankingButton");
		Assert.True(CSRankEventLevel.Instance.IsActive());
		Assert.Equal("#1", TextAt("/CSRankEventLevel/Background/Base/Profile/PositionText"));
		Run("tap /CSRankEventLevel/Background/Base/Profile/FriendListButton", "tap /CSRankEventLevel/Background/Base/Profile/Top100ListButton");
		// An empty friends list must leave every ranking row hidden.
		MainController.instance.BackEnd.FriendsRankEventLevelList = new List<RankingItemResult>(); // not answered yet
		Run("tap /CSRankEventLevel/Background/Base/Profile/FriendListButton");
		Assert.DoesNotContain(CSRankEventLevel.Instance.GetComponentsInChildren<RankingElementGUI>(), r => r.gameObject.activeSelf);
		Run("tap /CSRankEventLevel/ButtonClose");
		Assert.True(CSMain.instance.IsActive());

		Run("tap /CSMain/BottomPanelButtons/ShopSection/ShopButton");
		Assert.True(CSShop.Instance.IsActive());
		Run("tap /CSShop/ButtonClose");

		// The Timer button in the bottom bar opens the ad booster screen.
		Run("tap /CSMain/BottomPanelButtons/MenuSection/Timer");
		Assert.True(CSAdMessageConfirm.Instance.IsActive());
		Run("tap /CSAdMessageConfirm/ButtonClose");

		// the server's event offer: its box in the bottom bar opens it
		Assert.True(RunUntil(() => Active("/CSMain/BottomPanelButtons/MenuSection/LiveOp"), 5));
		Run("tap /CSMain/BottomPanelButtons/MenuSection/LiveOp/imgLiveOpBox");
		Assert.True(Active("/CSLiveOp"));
		Assert.Empty(errors);
	}

	[Fact]
	public void TheBackKeyClosesTheOpenPopupOrAsksToQuit()
	{
		JoinEvent();
		Run("tap /CSMain/BottomPanelButtons/MenuSection/MenuButton");
		Assert.True(CSMenu.Instance.IsActive());
		// The first back closes the menu, the second asks to quit from the main screen, and the
		// third closes that question.
		Run("back");
		Assert.False(CSMenu.Instance.IsActive());
		Assert.True(CSMain.instance.IsActive());
		Run("back");
		Assert.True(CanvasScreenConfirm_script.Instance.IsActive());
		Assert.Equal(Language.GetText("POPUP_QUITGAME"), TextAt("/CanvasScreenConfirm_script/ImageMessage/TextMessage"));
		Run("back");
		Assert.False(CanvasScreenConfirm_script.Instance.IsActive());
		Assert.Empty(errors);
	}

	[Fact]
	public void LeavingForHomeAndComingBackPaysTheOfflineEarnings()
	{
		JoinEvent();
		// 1e6 is enough to buy the manager of business 0, which keeps earning while the player is
		// away.
		NewLevelController.CurrentAmount = 1e6;
		Run("wait 0.6", "tap " + Gen + "0/EnabledPanel/_supervisorBuyButton");
		Assert.True(NewLevelController.instance.ArrGenerators[0].SupervisorActive);
		Run("tap /CSMain/BottomPanelButtons/MenuSection/EventButton");
		Assert.Equal(Renmera_script.LEVELS.HOME, MainController.instance.currentScene);
		Assert.True(RunUntil(() => Active("/Canvas/BottomPanelButtons/MenuSection/EventButton"), 10));
		Assert.True(RunUntil(() => CanvasScreenCanvas_script.Instance.IsActive(), 5));
		Assert.Equal(MainController.instance.PData.Profile.userdata.diamonds.ToString("N0"), TextAt("/Canvas/TopPanelButtons/DiamondButton/DiamondsText"));

		// An hour away from the event.
		Level.TimeOnPause -= 3600;
		Run("wait 3", "tap /Canvas/BottomPanelButtons/MenuSection/EventButton");
		Assert.True(RunUntil(() => Active(Card + "btnEnter"), 5), "no Enter button");
		Run("tap " + Card + "btnEnter");
		Assert.True(RunUntil(() => CSWelcome.Instance != null && CSWelcome.Instance.IsActive(), 15), "no welcome back");
		// The manager bought above makes the offline earnings positive.
		Assert.True(NewLevelController.TotalAmountInPause > 0);
		Assert.Equal("Welcome back!", TextAt("/CanvasScreenWelcomeMessage/Title/Text"));
		Assert.Empty(errors);
	}

	// The game quit in the event and started again: online, the event's card on the Events screen enters the
	// level again; without the server, the Events screen says so and shows the claims, and nothing throws.
	[Fact]
	public void AfterARestartTheEventsCardEntersTheJoinedEventAgainOrOfflineSaysThereIsNoInternet()
	{
		JoinEvent();
		// After the restart, the saved level is still joined, so the card offers Enter rather than
		// Join.
		Restart();
		Assert.True(RunUntil(() => Active("/CanvasScreenSplash/BackGround_HOME/PlayButton"), 15), "no Play button");
		Run("tap /CanvasScreenSplash/BackGround_HOME/PlayButton");
		Assert.True(RunUntil(() => EventController.instance.currentLevelsEvent.ContainsKey(EventId) && Event.isLoaded, 15), "the event was not loaded");
		Run("wait 1", "tap /Canvas/BottomPanelButtons/MenuSection/EventButton");
		Assert.True(RunUntil(() => Active(Card + "btnEnter"), 5), "no Enter button");
		Run("tap " + Card + "btnEnter");
		WaitForEventLevel();
		Assert.Equal(EventId, MainController.instance.levelID);
		Assert.Equal("Rum Tavern", TextAt(Gen + "0/_lockedRoomRoomNameText"));

		// a save without the level's event id: the running event is found on the server and downloaded again
		Level.CurrentEventID = string.Empty;
		Restart();
		Assert.True(RunUntil(() => Active("/CanvasScreenSplash/BackGround_HOME/PlayButton"), 15), "no Play button");
		Run(Play);
		Assert.True(RunUntil(() => EventController.instance.currentLevelsEvent.ContainsKey(EventId) && Event.isLoaded && Level.CurrentEventID == EventId, 15), "the event was not downloaded");

		// Points the game at a port on localhost where nothing is expected to answer, so the next
		// start runs offline.
		Environment.SetEnvironmentVariable("MAGNATE_SERVER", "http://127.0.0.1:1/");
		Restart();
		Assert.True(RunUntil(() => Active("/CanvasScreenSplash/BackGround_HOME/PlayButton"), 15), "no Play button offline");
		Run("tap /CanvasScreenSplash/BackGround_HOME/PlayButton", "wait 1", "tap /Canvas/BottomPanelButtons/MenuSection/EventButton");
		Assert.Equal(Language.GetText("no_internet"), TextAt("/CanvasScreenMessage/ImageMessage/TextMessage"));
		// The joined state from the save survives the offline start.
		Assert.True(Level.EventStarted);
		Assert.Empty(errors);
	}

	[Fact]
	public void AtTheEventsEndTheFinalPositionGivesThePrizeAndTheClaimsAreCollectedOnceAtHome()
	{
		JoinEvent();
		// Waits up to 10 s for the server to rank the player first.
		Assert.True(RunUntil(() => Level.RankingPosition == 1, 10), "no position");
		// Adds the challenge claim by hand instead of playing for it.
		Level.Claims.Add("EV_OPEN_1", Event.ExportChallengeRewards("EV_OPEN_1"));
		Level.NewClaims = true;
		Run("tap /CSMain/BottomPanelButtons/MenuSection/EventButton");
		Assert.True(RunUntil(() => Active("/Canvas/BottomPanelButtons/MenuSection/EventButton"), 10));

		// The server ends the event.
		System.Text.Json.Nodes.JsonObject ev = Server.State.Data.FindEvent(EventId);
		ev["startdays"] = -8.0;
		// ...and its time is over for the game too (as a minute after its end).
		foreach (EventModel model in EventController.instance.levelEvents.Where(m => m.EventData.eventid == EventId).Concat(new[] { Event }))
		{
			model.EventData.dateend = DateTime.UtcNow.AddMinutes(-1);
			model.dateEndTimeStamp = Renmera_script.GetSecondsNowFromServer() - 60;
		}
		Level.DateEnd = DateTime.UtcNow.AddMinutes(-1);
		// Allows up to 30 s for the game to notice the end and build the end popup.
		Assert.True(RunUntil(() => Level.EventFinished && CanvasScreenEndEvent.Instance != null, 30), "the event did not end");
		int diamonds = MainController.instance.PData.Profile.userdata.diamonds;
		Run("tap /Canvas/BottomPanelButtons/MenuSection/EventButton");
		Assert.True(RunUntil(() => CanvasScreenEndEvent.Instance.IsActive(), 5), "no end popup");
		Assert.Equal("1", TextAt("/CanvasScreenEndEvent/ImageMessage/Texts/TextPlayerPosition"));
		Assert.Equal("100", TextAt("/CanvasScreenEndEvent/ImageMessage/Texts/Win/Prize/RewardValue"));
		// First place pays 100 diamonds when the end popup opens.
		Assert.Equal(diamonds + 100, MainController.instance.PData.Profile.userdata.diamonds);
		Run("tap /CanvasScreenEndEvent/ImageMessage/ButtonYes");

		// The claim of the challenge: 10 diamonds, once.
		Run("tap /CanvasScreenEvents/Title/SectionEvents/Claims");
		// Reflection reads the events screen's private claim elements; the first one is the
		// EV_OPEN_1 claim added above.
		var claims = (ClaimElementGUI[])typeof(CanvasScreenEvents_script).GetField("_claimElementsGO", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CanvasScreenEvents_script.Instance);
		string claim = PathOf(claims[0].transform);
		Assert.True(Active(claim), Output.ToString());
		Assert.Contains("10", TextAt(claim + "/ClaimRewardBackground/ClaimRewardValue"));
		Run("tap " + claim + "/ClaimButton");
		// The claim adds 10 more diamonds: 100 + 10 = 110 over the starting count.
		Assert.Equal(diamonds + 110, MainController.instance.PData.Profile.userdata.diamonds);
		Assert.False(Level.Claims.ContainsKey("EV_OPEN_1"));
		Assert.False(Active(claim));
		// A second tap on the removed claim must not pay again.
		Run("tap " + claim + "/ClaimButton");
		Assert.Equal(diamonds + 110, MainController.instance.PData.Profile.userdata.diamonds);
		Assert.Empty(errors);
	}

	// Rules of the event economy, in the event level the player joined.
	[Fact]
	public void TheBenefitBondsThiefTimeAndChallengesFollowTheEventsRules()
	{
		JoinEvent();

		// Benefit: base x ad multiplier x boosters x active cash upgrades, plus bonds x ratio.
		Level.Boosters = 1;
		NewLevelController.AdMultiplier = 0;
		Level.BondsClaimed = 0;
		double plain = NewLevelController.GetCurrentBenefit(0, 10);
		Level.Boosters = 2;
		NewLevelController.AdMultiplier = 3;
		// Boosters 2 × ad multiplier 3 = 6 times the plain benefit, compared to 6 decimal places.
		Assert.Equal(plain * 6, NewLevelController.GetCurrentBenefit(0, 10), 6);
		Level.BondsClaimed = 10;
		double ratio = NewLevelController.CalcClientRatio();
		// Ten bonds add 10 × ratio on top of the multiplied benefit.
		Assert.Equal(plain * 6 * (1 + 10 * ratio), NewLevelController.GetCurrentBenefit(0, 10), 6);
		// Restores the neutral values so the later checks are not affected.
		Level.Boosters = 1; NewLevelController.AdMultiplier = 0; Level.BondsClaimed = 0;

		// Bonds: round(150 x sqrt(total / 1e15)), less those already claimed in the event's lifetime.
		NewLevelController.TotalAmount = 4e15;
		// 4e15 / 1e15 = 4, sqrt is 2, and 150 × 2 = 300.
		Assert.Equal(300, Event.CalculateBonds(false));
		Level.BondsClaimedLifeTime = 100;
		// 300 less 100 already claimed gives 200; with 400 claimed, the result stops at 0 and does
		// not go negative.
		Assert.Equal(200, Event.CalculateBonds());
		Level.BondsClaimedLifeTime = 400;
		Assert.Equal(0, Event.CalculateBonds());

		// Next sale and thief time: 15 bonds first (1e13), then x2 after a sale; 24 hours of thieves.
		Level.BondsClaimedLifeTime = 0;
		Event.CalculateNextSellEmpire(0);
		// With no bonds claimed, the first sale needs 1e13, and the thieves come after 24 × 3600 =
		// 86400 s.
		Assert.Equal(1e13, Event.neededAmountNextSellEmpire);
		Assert.Equal(24 * 3600, Event.currentThieveTime);
		Level.BondsClaimedLifeTime = 15;
		Event.CalculateNextSellEmpire(1);
		// After one sale, with 15 bonds claimed, the next sale needs 4e13.
		Assert.Equal(4e13, Event.neededAmountNextSellEmpire);

		// Challenges: the EMPIRE one completes at its value of sales, once, and opens the next.
		Level.numSellEmpire = 0;
		// With no sales, the EMPIRE challenge isn't complete yet.
		CSChallenges.instance.CheckChallenges(EventChallengeModel.ChallengeType.EMPIRE);
		Assert.False(Level.Claims.ContainsKey("EV_EMPIRE_1"));
		Level.numSellEmpire = 1;
		CSChallenges.instance.CheckChallenges(EventChallengeModel.ChallengeType.EMPIRE);
		// The second check must not complete the next challenge, whose progress is already 1 sale.
		CSChallenges.instance.CheckChallenges(EventChallengeModel.ChallengeType.EMPIRE);
		Assert.True(Level.Claims.ContainsKey("EV_EMPIRE_1"));
		Assert.False(Level.Claims.ContainsKey("EV_EMPIRE_2"));
		Assert.Equal(1, Level.ArrChallengesCurrent["EV_EMPIRE_2"]);
		Assert.Empty(errors);
	}
}

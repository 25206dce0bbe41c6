/*
 * Plays the home screens around the level the way a player reaches them, mostly from StartHome
 * with a setup that edits the save before Play. The make-it-rain helpers hire a manager and make
 * the minigame due. They then tap bills and cut the round's private clock short so it ends in
 * seconds. A few tests start the in-process server first, so the backend, the video ads and the
 * name checks run online. OpenedUrls captures what the game hands to Application.OpenURL. The
 * other screens are checked through their text and the PData fields their buttons change.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rest of the home screens around the level: main challenges and achievements, tutorial and comic
// choice, adviser, help, the remaining investments, the minigame double, profile and settings, name popup, rate, push prompt.
public class ScreensMoreTests : Game
{
	const string Board = "/Canvas/BoardGame/Content/";
	const string Challenges = "/CanvasScreenAchievements/Challenges/ScrollRect/ScrollContent/";


	const string Rain = "/CanvasMiniGameMakeItRain/";
	/// <summary>
	/// A tap command missing its last character: an index from 0 to 2 is appended to pick one of
	/// the three bill buttons.
	/// </summary>
	const string Bill = "tap /CanvasMiniGameMakeItRain/BillPanel/BottomBill_GO/TopParentButton/ButtonBillController";

	// Make-it-rain due at once (tutorial step 42 done by Start, a manager hired), opened from the squirrel button.
	void StartMakeItRain(Action setup = null)
	{
		// TimeNextShowMinigame = 1 lies long in the past, so the minigame is due at once. The
		// caller's own setup runs after these changes and can override them.
		StartHome(setup: () =>
		{
			AccountManager_Script.instance.ArrGenerators[0].SupervisorActive = true;
			PData.TimeNextShowMinigame = 1;
			PData.MinigameSelector = true;
			setup?.Invoke();
		});
	}

	void PlayMakeItRain(int bills)
	{
		Assert.True(RunUntil(() => Active("/Canvas/TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton"), 8f));
		Run("tap /Canvas/TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton", "tap " + Rain + "BillPanel/PanelStartTouch");
		for (int i = 0; i < bills; i++) Run(Bill + (i % 3));
		// the round's own clock run down (it lasts 30 s)
		typeof(MakeItRainController).GetField("_timeGamePlay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(MakeItRainController.Instance, 0.2f);
		Assert.True(RunUntil(() => Active(Rain + "UI/Win"), 3f));
	}

	/// <summary>
	/// The path of the main challenge row with index i, ending in a slash so that child names can
	/// be appended.
	/// </summary>
	static string Row(int i) { return Challenges + "MainChallengeElementGUI" + i + "/"; }

	[Fact]
	public void ChallengesCountUpgradesAndMinigameBoxesFromPlayAndTheDoneOneIsCollectedForDiamonds()
	{
		// 1e30 in cash makes every purchase below affordable.
		StartMakeItRain(() => AccountManager_Script.CurrentAmount = 1e30);
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonRewards");
		Assert.Equal("Buy 25 upgrades", TextAt(Row(3) + "Texts/txtDescription"));
		// The count is of businesses that have reached 25 upgrades, out of all 10.
		Assert.Equal("0/10", TextAt(Row(3) + "Active/ProgressBar/ProgressBarText"));   // businesses with 25 upgrades
		Assert.Equal("Open 1 minigame boxes", TextAt(Row(6) + "Texts/txtDescription"));
		Assert.Equal("0/1", TextAt(Row(6) + "Active/ProgressBar/ProgressBarText"));
		// The collect button stays disabled until the challenge is done.
		Assert.False(Find<UnityEngine.UI.Button>(Row(6) + "btnCollect").interactable);
		// the screen opened on the achievements tab (no new reward): the first business has no level yet
		Assert.Equal("1/25", TextAt("/CanvasScreenAchievements/Achievement/ScrollRect/Content/AchievementController0/SellersProgress/SellersTxt"));
		Run("tap /CanvasScreenAchievements/ButtonClose");

		// "LvL": the first business bought up to its next achievement, 25
		for (int i = 0; i < 4; i++) Run("tap /Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster");
		Run("tap " + Board + "Room0/EnabledPanel/_buyUpgradeButton");
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonRewards");
		Assert.Equal("1/10", TextAt(Row(3) + "Active/ProgressBar/ProgressBarText"));
		Run("tap /CanvasScreenAchievements/Title/SectionChallenges/Achievements");
		// With room 0 at 25, its next target is 50, and 1 of its 8 achievements is reached.
		Assert.Equal("25/50", TextAt("/CanvasScreenAchievements/Achievement/ScrollRect/Content/AchievementController0/SellersProgress/SellersTxt"));
		Assert.Equal("1/8", TextAt("/CanvasScreenAchievements/Achievement/ScrollRect/Content/AchievementController0/AchvReachedText"));
		Run("tap /CanvasScreenAchievements/ButtonClose");

		// all 225 bills of a round: the big prize, a box
		PlayMakeItRain(225);
		Run("tap " + Rain + "UI/CloseButton", "tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonRewards");
		Assert.True(Active(Row(6) + "Done/txtComplete"));
		Assert.True(Find<UnityEngine.UI.Button>(Row(6) + "btnCollect").interactable);
		Assert.True(Active(Row(7) + "Active"));                                             // the next one of its kind
		// The next challenge of the same kind appears as the second of three.
		Assert.Equal("2/3", TextAt(Row(7) + "Texts/txtNumber"));
		int diamonds = PData.Profile.userdata.diamonds;
		Run("tap " + Row(6) + "btnCollect");
		// Collecting pays 5 diamonds, removes the row and marks the challenge's first saved value
		// as DISABLED.
		Assert.Equal(diamonds + 5, PData.Profile.userdata.diamonds);
		Assert.False(Active(Row(6).TrimEnd('/')));
		Assert.Equal("DISABLED", PData.CurrentMainChallenges["MC_MGBOXES_1"][0]);
	}

	[Fact]
	public void TheMakeItRainWinIsDoubledForThreeDiamondsOnlyWhenThePlayerHasThem()
	{
		StartMakeItRain();
		PlayMakeItRain(5);
		Assert.False(Find<UnityEngine.UI.Button>(Rain + "UI/Win/ScorePanel/CollectButton").interactable);   // while the score counts up
		// The collect button waits for the score to finish counting up.
		Assert.True(RunUntil(() => Find<UnityEngine.UI.Button>(Rain + "UI/Win/ScorePanel/CollectButton").interactable, 5f));
		double won = MakeItRainController._score;
		Assert.True(won > 0);
		Run("tap " + Rain + "UI/Win/ScorePanel/CollectButton");
		Assert.Equal(Language.GetText("DOUBLE_BENEFIT"), TextAt(Rain + "UI/PopupConfirmAd/ImageMessage/TextMessage"));
		// Doubling with diamonds costs 3.
		Assert.Equal("x3", TextAt(Rain + "UI/PopupConfirmAd/ImageMessage/ButtonDiamonds/Text"));

		PData.Profile.userdata.diamonds = 2;
		double before = AccountManager_Script.CurrentAmount;
		Run("tap " + Rain + "UI/PopupConfirmAd/ImageMessage/ButtonDiamonds");
		// With 2 diamonds the not-enough notice shows and nothing is spent.
		Assert.True(Active(Rain + "UI/PopupConfirmAd/ImageMessage/txtNotEnoughDiamonds"));
		Assert.Equal(2, PData.Profile.userdata.diamonds);
		// offline, the video is refused too
		Run("tap " + Rain + "UI/PopupConfirmAd/ImageMessage/ButtonYes");
		// Neither refused choice changed the cash.
		Assert.Equal(before, AccountManager_Script.CurrentAmount);

		PData.Profile.userdata.diamonds = 5;
		Run("tap " + Rain + "UI/PopupConfirmAd/ImageMessage/ButtonDiamonds");
		// 5 − 3 leaves 2 diamonds, and the win is added once more to the cash.
		Assert.Equal(2, PData.Profile.userdata.diamonds);
		Assert.Equal(before + won, AccountManager_Script.CurrentAmount, 6);
		Assert.False(Active(Rain + "UI/PopupConfirmAd"));
		Run("tap " + Rain + "UI/Win/ScorePanel/CollectButton");   // now it closes
		Assert.False(MakeItRainController.Instance.IsActive());
		Assert.True(Active("/Canvas"));
	}

	[Fact]
	public void OnlineTheMakeItRainWinIsDoubledByWatchingAVideo()
	{
		// Started before the game boots, so the game talks to this server and not to the
		// unreachable default address.
		StartServer();
		StartMakeItRain();
		// Waits until the game sees the network, since the video choice needs it.
		Assert.True(RunUntil(() => MainController.instance.InternetAvailable, 5f));
		PlayMakeItRain(5);
		Assert.True(RunUntil(() => Find<UnityEngine.UI.Button>(Rain + "UI/Win/ScorePanel/CollectButton").interactable, 5f));
		double won = MakeItRainController._score, before = AccountManager_Script.CurrentAmount;
		Run("tap " + Rain + "UI/Win/ScorePanel/CollectButton", "tap " + Rain + "UI/PopupConfirmAd/ImageMessage/ButtonYes");
		Assert.True(RunUntil(() => !Active(Rain + "UI/PopupConfirmAd"), 3f));   // the video played to its end
		// the win again, and what the manager's room earned meanwhile (a dollar a cycle)
		Assert.InRange(AccountManager_Script.CurrentAmount - before, won, won + 3);
		// The video costs no diamonds.
		Assert.Equal(0, PData.Profile.userdata.diamonds);
	}

	[Fact]
	public void AFreshPlayerSkipsTheIntroComicToTheFirstTutorialStepWhichGotItClosesForGood()
	{
		// With the tutorial not done, Play opens the intro comic first.
		StartHome(tutorialDone: false);
		Assert.True(Active("/CanvasScreenComicIntro"));
		Assert.Equal(Language.GetText("SKIP_INTRO"), TextAt("/CanvasScreenComicIntro/_mySkipButtonText"));
		Run("tap /CanvasScreenComicIntro/_mySkipButton");
		Assert.False(Active("/CanvasScreenComicIntro"));
		Assert.True(RunUntil(() => Active("/Tutorial_script/Background/Tutorial1Panel"), 2f));
		Assert.Equal("Welcome, future magnate! Let's make some money.", TextAt("/Tutorial_script/Background/Tutorial1Panel/Text"));
		Assert.Equal("Got it!", TextAt("/Tutorial_script/Background/Tutorial1Panel/PlayButton/Text"));
		Run("tap /Tutorial_script/Background/Tutorial1Panel/PlayButton");
		Assert.False(Active("/Tutorial_script"));
		// Got it marks step 1 done, and after Restart neither the comic nor the tutorial comes
		// back.
		Assert.True(Tutorial_script.instance.CheckStepState(1));

		Restart();
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		Run(Play);
		Assert.True(Active("/Canvas"));
		Assert.False(Active("/Tutorial_script"));
	}

	[Fact]
	public void TheTeamChoiceCostReachedStep18PlaysTheComicWhoseSkipLeadsToTheChoiceTheAdviserConfirmsThenTheEvents()
	{
		// Step 24 is cleared so that its panel can show after a side is chosen.
		StartHome(setup: () => Tutorial_script.instance.tutorialStepsState[24] = false);
		// Reaching the team choice cost in lifetime cash brings up step 18.
		AccountManager_Script.TotalAmount = AccountManager_Script.TeamChoiceCost;
		Assert.True(RunUntil(() => Active("/Tutorial_script/Background/Tutorial18Panel"), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP18_MSG1"), TextAt("/Tutorial_script/Background/Tutorial18Panel/Text"));
		Run("tap /Tutorial_script/Background/Tutorial18Panel/PlayButton");
		Assert.True(Active("/CanvasScreenComicChoice/_page1GO"));
		// The home canvas is hidden while the comic plays.
		Assert.False(CanvasScreenCanvas_script.Instance.IsActive());
		// After the wait, the comic's next button reads NEXT.
		Run("wait 3.5");
		Assert.Equal(Language.GetText("NEXT"), TextAt("/CanvasScreenComicChoice/_myNextButtonText"));
		Run("tap /CanvasScreenComicChoice/_mySkipButton");
		Assert.False(Active("/CanvasScreenComicChoice"));
		Assert.True(Active("/CanvasScreenChoice"));
		Assert.False(Active("/CanvasScreenChoice/ButtonClose"));    // no way out but choosing

		// Choosing the bad bot opens the adviser's confirmation; Skip closes it and leaves no side
		// chosen.
		Run("tap /CanvasScreenChoice/Unlocked/UnlockedContent/btnBadBot");
		Assert.Equal(Language.GetText("POPUP_CHOICECONFIRM"), TextAt("/CanvasScreenAdvice/ImageMessage/Background/TextMessage"));
		Assert.True(Active("/CanvasScreenAdvice/imgBadBot"));
		Run("tap /CanvasScreenAdvice/ImageMessage/ButtonSkip");    // changed their mind
		Assert.False(Active("/CanvasScreenAdvice"));
		Assert.Equal(Renmera_script.TEAM.NONE, PData.Team);

		// The good bot confirmed with Yes sets the BUSINESS side, marks step 25 and brings back
		// the home canvas.
		Run("tap /CanvasScreenChoice/Unlocked/UnlockedContent/btnGoodBot", "tap /CanvasScreenAdvice/ImageMessage/ButtonYes");
		Assert.Equal(Renmera_script.TEAM.BUSINESS, PData.Team);
		Assert.True(Tutorial_script.instance.CheckStepState(25));
		Assert.False(Active("/CanvasScreenChoice"));
		Assert.True(CanvasScreenCanvas_script.Instance.IsActive());
		// with a side, the events are open: step 24 says so
		Assert.True(RunUntil(() => Active("/Tutorial_script/Background/Tutorial24Panel"), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP24_MSG1"), TextAt("/Tutorial_script/Background/Tutorial24Panel/Popup/Text"));
		Run("tap /Tutorial_script/Background/Tutorial24Panel/CloseButton");
		Assert.True(Tutorial_script.instance.CheckStepState(24));
	}

	[Fact]
	public void TheHelperButtonOpensThePagedHelpAndDoneClosesIt()
	{
		StartHome();
		Run("tap /Canvas/BottomPanelButtons/HelperSection/HelperButton");
		// Help opens on the first of three pages, with no left arrow.
		Assert.True(Active("/CanvasScreenHelp/Screen/ArrTuto0"));
		Assert.False(Active("/CanvasScreenHelp/Screen/ButtonLeft"));
		Assert.Equal(Language.GetText("HELP_TAPTOBUSINESS"), TextAt("/CanvasScreenHelp/_textTapToBusiness"));
		Run("tap /CanvasScreenHelp/Screen/ButtonRight", "tap /CanvasScreenHelp/Screen/ButtonRight");
		// Two taps to the right reach the third and last page, where the right arrow is hidden.
		Assert.True(Active("/CanvasScreenHelp/Screen/ArrTuto2"));
		Assert.False(Active("/CanvasScreenHelp/Screen/ArrTuto0"));
		Assert.False(Active("/CanvasScreenHelp/Screen/ButtonRight"));   // the last page
		Run("tap /CanvasScreenHelp/Screen/ButtonLeft");
		Assert.True(Active("/CanvasScreenHelp/Screen/ArrTuto1"));
		Run("tap /CanvasScreenHelp/_myButtonClose");
		Assert.False(Active("/CanvasScreenHelp"));
		Assert.True(Active("/Canvas"));
	}

	const string Investments = "/CanvasScreenShop/Investments/ScrollRect/ScrollContent/";

	// An investment as the player buys it: its button, then Yes on the confirm popup.
	void Invest(string panel)
	{
		// The confirm popup's Yes is what spends the diamonds.
		Run("tap " + Investments + panel + "/Button", "tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
	}

	[Fact]
	public void EachInvestmentCostsItsPriceInDiamondsAndTheNextOfItsLineIsUnlocked()
	{
		StartHome(setup: () =>
		{
			// 200 diamonds pay for every investment below. A manager on room 0 gives the time
			// jumps something to earn.
			PData.Profile.userdata.diamonds = 200;
			AccountManager_Script.instance.ArrGenerators[0].SupervisorActive = true;
		});
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonInvestments");
		// The 7-day and 2000-chip panels stay hidden until the previous one in their line is
		// bought.
		Assert.False(Active(Investments + "PanelTime7d"));
		Assert.False(Active(Investments + "PanelChips1000"));

		// time travel: a day of the manager's room, cycle by cycle
		double cycle = AccountManager_Script.instance.ArrGeneratorsScript[0].WorkCycleTime;
		double profit = AccountManager_Script.instance.ArrGeneratorsScript[0].CalcCurrentBenefit(false);
		double cash = AccountManager_Script.CurrentAmount;
		Invest("PanelTime1d");
		// The 1-day jump costs 15 diamonds (200 → 185). The 7-day jump costs 30 and the 14-day
		// jump 45.
		Assert.Equal(185, PData.Profile.userdata.diamonds);
		// (plus a cycle the room may finish meanwhile)
		Assert.InRange(AccountManager_Script.CurrentAmount - cash, Math.Floor(86400 / cycle) * profit, (Math.Floor(86400 / cycle) + 1) * profit);
		Assert.True(Active(Investments + "PanelTime7d"));
		// A newly unlocked panel carries a new-item alert.
		Assert.True(Active(Investments + "PanelTime7d/NewAlert"));
		cash = AccountManager_Script.CurrentAmount;
		Invest("PanelTime7d");
		Assert.Equal(155, PData.Profile.userdata.diamonds);
		Assert.InRange(AccountManager_Script.CurrentAmount - cash, Math.Floor(604800 / cycle) * profit, (Math.Floor(604800 / cycle) + 1) * profit);
		Assert.True(Active(Investments + "PanelTime14d"));
		Invest("PanelTime14d");
		Assert.Equal(110, PData.Profile.userdata.diamonds);

		// chips: 500, then the pack that gives 2000
		int chips = PData.Profile.userdata.chips;
		Invest("PanelChips500");
		// 500 chips cost 10 diamonds; the next pack costs 20 and adds 2000, so 2500 in all.
		Assert.Equal(chips + 500, PData.Profile.userdata.chips);
		Assert.Equal(100, PData.Profile.userdata.diamonds);
		Assert.True(Active(Investments + "PanelChips1000"));
		Invest("PanelChips1000");
		Assert.Equal(chips + 2500, PData.Profile.userdata.chips);
		Assert.Equal(80, PData.Profile.userdata.diamonds);

		// no cash reset: refused under ten bonds; then the bonds available are claimed without selling the empire
		Run("tap " + Investments + "PanelNoReestart/Button");
		// Claiming with no cash reset is refused with a warning while fewer than ten bonds are
		// available.
		Assert.Equal(Language.GetText("POPUP_WARNING_NOCASHRESET"), TextAt("/CanvasScreenMessage/ImageMessage/TextMessage"));
		Run("tap /CanvasScreenMessage/ImageMessage/ButtonYes");
		AccountManager_Script.TotalAmount = 1e13;   // 150 bonds
		Run("wait 0.6");
		// After the periodic update, the 150 bonds of 1e13 lifetime cash are available to claim.
		Assert.Equal(150, AccountManager_Script.AvailableClients);
		double claimed = AccountManager_Script.CurrentClientsReclaimed;
		Invest("PanelNoReestart");
		Assert.Equal(50, PData.Profile.userdata.diamonds);
		// For 30 diamonds the 150 bonds are claimed and none are left, while the lifetime cash
		// stays. The extra 100 allowed covers what the manager earns meanwhile.
		Assert.Equal(claimed + 150, AccountManager_Script.CurrentClientsReclaimed);
		Assert.Equal(0, AccountManager_Script.AvailableClients);
		Assert.InRange(AccountManager_Script.TotalAmount, 1e13, 1e13 + 100);   // the cash stays
		Run("tap /CanvasScreenMessage/ImageMessage/ButtonYes");

		// the 12-hour ad booster, bought once: its panel goes
		Assert.Equal(4, AccountManager_Script.instance.AdBoosterTimeLength);
		Invest("PanelAd12h");
		Assert.Equal(35, PData.Profile.userdata.diamonds);
		Assert.Equal(12, AccountManager_Script.instance.AdBoosterTimeLength);
		Assert.False(Active(Investments + "PanelAd12h"));
	}

	const string Profile = "/CanvasScreenProfile/ScreenProfile/";
	const string Background = Profile + "Scroller/Background/";

	void OpenProfile()
	{
		// The profile is reached from the business map's own profile button, so the tests that use
		// it pick a side first.
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonProfile", "tap /CanvasScreenBusiness/_btnProfile");
		Assert.True(Active(Profile.TrimEnd('/')));
	}

	// What the game sends to Application.OpenURL (the stand-in prints it) while RUN runs.
	static string OpenedUrls(Action run)
	{
		var console = new System.IO.StringWriter();
		System.IO.TextWriter before = Console.Out;
		Console.SetOut(console);
		// Console.Out is restored in finally, even when the run throws.
		try { run(); }
		finally { Console.SetOut(before); }
		// Only lines starting with [OpenURL] are kept, joined by newlines; with none, the result
		// is an empty string.
		return string.Join("\n", console.ToString().Split('\n').Where(l => l.StartsWith("[OpenURL]")));
	}

	[Fact]
	public void TheProfileOpensThePrivacyPolicyAndTheCreditsAndSharesNoMoreThanOnceInFiveSeconds()
	{
		// Recorded before the game boots, so it comes no later than the game's start that the
		// share rule counts from.
		float started = Time.time;
		StartHome(setup: () => AccountManager_Script.instance.TeamSelected(Renmera_script.TEAM.BUSINESS));   // the profile is reached through the business map
		OpenProfile();
		Assert.False(Active(Background + "ButtonRestorePurchases"));   // a developer's button only
		// The privacy button opens exactly one address.
		Assert.Equal("[OpenURL] http://www.publisher.example/legal/privacy/", OpenedUrls(() => Run("tap " + Background + "PrivacyPolicy/ButtonPrivacy")));

		Run("tap " + Background + "Credits/ButtonShowCredits");
		Assert.True(Active("/CanvasScreenProfile/ScreenCredits"));
		Assert.False(Active(Profile.TrimEnd('/')));
		Assert.Equal(Language.GetText("CREDITS_TITLE"), TextAt("/CanvasScreenProfile/Title/Text"));
		// A tap on the credits screen returns to the profile.
		Run("tap /CanvasScreenProfile/ScreenCredits");
		Assert.True(Active(Profile.TrimEnd('/')));

		// the share button counts its five seconds from the game's start
		Assert.Equal("", OpenedUrls(() => Run("tap " + Background + "SharePanel/ShareButton", "wait 0.1")));
		Assert.True(RunUntil(() => Time.time > started + 5.5f, 7f));
		// After 5.5 s the share opens once, and a tap right after it is refused again.
		Assert.StartsWith("[OpenURL] " + Renmera_script.FB_SHARE_URL, OpenedUrls(() => Run("tap " + Background + "SharePanel/ShareButton", "wait 0.1")));
		Assert.Equal("", OpenedUrls(() => Run("tap " + Background + "SharePanel/ShareButton", "wait 0.1")));
	}

	[Fact]
	public void FacebookLoginFromTheProfileIsRefusedWhenCancelledAndLogoutForgetsTheAccount()
	{
		StartServer();
		StartHome(setup: () => AccountManager_Script.instance.TeamSelected(Renmera_script.TEAM.BUSINESS));
		// the server's copy of the profile is read once after the backend login (it would overwrite an earlier login)
		Assert.True(RunUntil(() => Server.State.Players.Count > 0, 5f));
		Run("wait 1");
		OpenProfile();
		Assert.True(Active(Background + "FacebookLogin/LoginFbButton"));
		Assert.False(Active(Background + "FacebookLogin/LogedFb"));

		Run("tap " + Background + "FacebookLogin/LoginFbButton", "wait 0.3");   // the player cancels Facebook's dialog
		Assert.Equal(Language.GetText("ERROR_FBLOGIN"), TextAt("/CanvasScreenMessage/ImageMessage/TextMessage"));
		// The cancelled login leaves the Facebook id empty.
		Assert.Equal(string.Empty, PData.Profile.fbid);
		Run("tap /CanvasScreenMessage/ImageMessage/ButtonYes");

		// The test login makes the next Facebook dialog return this user id.
		Facebook.Unity.FB.TestLogInUser("fb-4242");
		Run("tap " + Background + "FacebookLogin/LoginFbButton", "wait 0.3");
		Assert.Equal("fb-4242", PData.Profile.fbid);
		Run("tap /CanvasScreenProfile/ScreenProfile/ButtonClose");
		// The logged-in state shows only after the profile is opened again.
		OpenProfile();
		Assert.True(Active(Background + "FacebookLogin/LogedFb"));
		Assert.False(Active(Background + "FacebookLogin/LoginFbButton"));

		// Tapping the logged-in button logs out, clearing both saved Facebook ids and the
		// backend's login.
		Run("tap " + Background + "FacebookLogin/LogedFb");
		Assert.Equal(string.Empty, PData.Profile.fbid);
		Assert.Equal(string.Empty, PData.FBuid);
		Assert.False(MainController.instance.BackEnd.IsUserFBLogged());
	}

	[Fact]
	public void TheNamePopupRefusesAnEmptyOrOddNameAndTakesAValidOne()
	{
		StartServer();
		StartHome();
		// A filled deal list shows the backend has answered, so the friends screen can act online.
		Assert.True(RunUntil(() => MainController.instance.BackEnd.availableDealList.Count > 0, 10f));
		// a player still named Guest is asked for a name on the friends screen
		Run("tap /Canvas/TopPanelButtons/SocialButton", "tap /CanvasScreenSocial/Background/Base/FriendsButton");
		const string Popup = "/CanvasScreenInputText/ImageMessage/";
		Assert.Equal("Your name:", TextAt(Popup + "TextMessage"));
		Run("tap " + Popup + "ButtonYes");
		Assert.True(Active(Popup + "BGAlert"));
		// An empty name gets the error whose text is filled with 3.
		Assert.Equal(Language.GetText("POPUP_ASKINPUT_ERROR3", "3"), TextAt(Popup + "BGAlert/TextAlert"));
		// Dots, a space and an exclamation mark get the first error.
		Run("type " + Popup + "InputField Mr. Bond!", "tap " + Popup + "ButtonYes");
		Assert.Equal(Language.GetText("POPUP_ASKINPUT_ERROR1"), TextAt(Popup + "BGAlert/TextAlert"));
		// 21 characters, one past the 20 named in the alert.
		Run("type " + Popup + "InputField " + new string('a', 21), "tap " + Popup + "ButtonYes");
		Assert.Equal(Language.GetText("POPUP_ASKINPUT_ERROR4", "20"), TextAt(Popup + "BGAlert/TextAlert"));
		// None of the refused names was saved.
		Assert.Equal("Guest", PData.Profile.name);

		// The name is typed with a space on each side; it is saved trimmed.
		Run("type " + Popup + "InputField  Tycoon_99 ", "tap " + Popup + "ButtonYes");
		Assert.True(RunUntil(() => !Active("/CanvasScreenInputText"), 5f));
		Assert.Equal("Tycoon_99", PData.Profile.name);
	}

	[Fact]
	public void TheTenthBusinessRatePopupOpensTheStoreOnRateAndRemembersNo()
	{
		StartHome(setup: () => AccountManager_Script.CurrentAmount = 1e30);
		// Unlocking the tenth business brings up the rate popup.
		Run("tap " + Board + "Room9/_lockedRoomUnlockButton");
		Assert.Equal(Language.GetText("RATE_RATE"), TextAt("/CanvasScreenRate/ImageMessage/ButtonYes/Text"));
		Assert.Equal("[OpenURL] market://details?id=com.example.game", OpenedUrls(() => Run("tap /CanvasScreenRate/ImageMessage/ButtonYes")));
		Assert.False(Active("/CanvasScreenRate"));
		// Rate opens the store page and marks the app as rated.
		Assert.True(PData.IsAppRated);

		PData.IsAppRated = false;
		// The remind time is set to a non-zero value so its reset can be seen.
		PData.NextAppRateRemind = 1;
		CanvasScreenRate_script.Instance.Show();   // as at the tenth business again
		Run("tap /CanvasScreenRate/ImageMessage/ButtonNo");
		Assert.False(Active("/CanvasScreenRate"));
		// No also marks the app as rated and sets the remind time to 0, so the popup is not
		// offered again.
		Assert.True(PData.IsAppRated);
		Assert.Equal(0, PData.NextAppRateRemind);
	}

	[Fact]
	public void PushNotificationsAreAskedOnceATeamIsChosenAndAskedAgainAfterARefusalOnlyLater()
	{
		StartHome(setup: () => PData.Team = Renmera_script.TEAM.BUSINESS);
		// the home canvas asks from its once-a-second update, which starts five seconds in: called at once here
		CanvasScreenCanvas_script.Instance.CheckAskForPushNotifications();
		Assert.True(Active("/CanvasScreenConfirm_script/ImageMessage"));
		Assert.Equal(Language.GetText("POPUP_ALLOW_PUSH_1"), TextAt("/CanvasScreenConfirm_script/ImageMessage/TextMessage"));
		Run("tap /CanvasScreenConfirm_script/ImageMessage/ButtonNo");
		// Refusing keeps push off, sets the ad-video count to 1 and moves the next ask three days
		// ahead, within ten seconds.
		Assert.False(PData.SendPushNotifications);
		Assert.Equal(1, PData.NumAskNextAdVideos);
		Assert.InRange(PData.NextAskForPush - Renmera_script.GetSecondsNow(), 3 * 86400 - 10, 3 * 86400);
		// Before that time, the check shows no popup.
		CanvasScreenCanvas_script.Instance.CheckAskForPushNotifications();
		Assert.False(Active("/CanvasScreenConfirm_script/ImageMessage"));

		// later, while an ad booster runs after three videos: the second wording, accepted
		PData.NextAskForPush = Renmera_script.GetSecondsNow() - 1;
		PData.TimeFinishAdBooster = Renmera_script.GetSecondsNow() + 3600;
		PData.Profile.userdata.liveop_numads = 3;
		CanvasScreenCanvas_script.Instance.CheckAskForPushNotifications();
		Assert.True(Active("/CanvasScreenConfirm_script/ImageMessage"));
		Assert.Equal(Language.GetText("POPUP_ALLOW_PUSH_2"), TextAt("/CanvasScreenConfirm_script/ImageMessage/TextMessage"));
		Run("tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
		Assert.True(PData.SendPushNotifications);
		// Accepting turns push on and sets the next ask time to 0.
		Assert.Equal(0, PData.NextAskForPush);
	}
}

/*
 * Tests that drive the game from its home screen by tapping object paths, then check which screens
 * are active, what texts show and what the shared PData profile holds. Each test starts the home
 * through the base class, with StartServer first when the store, the live ops or the server's
 * records are needed. A setup delegate passed to StartHome sets profile values before the home
 * appears. StartWithMinigameDue and EndRound are shared by the two minigame tests. Values are
 * often set straight in PData between taps, so the order of steps matters.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The home screens around the level: menu, investments shop, live ops, daily rewards, minigames,
// challenges, tutorial, profile, rate; each reached from the player's start, then the rules they rest on.
public class ScreensTests : Game
{
	/// <summary>
	/// Path prefix of the investments list; a panel name is appended, as in Investments +
	/// "PanelMultix3/Button".
	/// </summary>
	const string Investments = "/CanvasScreenShop/Investments/ScrollRect/ScrollContent/";



	/// <summary>
	/// The locked events button only shows a message, and that message must be closed with
	/// ButtonYes before the investments button can be tapped. Opening investments closes the menu;
	/// the x3 pack costs 25 diamonds and the x501 pack costs 1200.
	/// </summary>
	[Fact]
	public void MenuSaysWhyLockedEventsAreClosedAndOpensTheInvestments()
	{
		StartHome();
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton");
		Assert.True(Active("/CanvasScreenMenu"));
		Assert.Equal("Investments", TextAt("/CanvasScreenMenu/_myButtonInvestmentsText"));

		Run("tap /CanvasScreenMenu/_myButtonEventsLocked");
		Assert.Equal("Events are not unlocked yet.", TextAt("/CanvasScreenMessage/ImageMessage/TextMessage"));
		Run("tap /CanvasScreenMessage/ImageMessage/ButtonYes", "tap /CanvasScreenMenu/_myButtonInvestments");

		Assert.False(Active("/CanvasScreenMenu"));
		Assert.True(Active("/CanvasScreenShop/Investments"));
		Assert.Equal("25", TextAt(Investments + "PanelMultix3/Button/Texts/txtPrice"));
		Assert.Equal("1200", TextAt(Investments + "PanelMultix501/Button/Texts/txtPrice"));
	}

	[Fact]
	public void AnInvestmentIsPaidInDiamondsAfterTheConfirmAndRefusedWithoutThem()
	{
		StartHome();
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonInvestments");
		Run("tap " + Investments + "PanelMultix3/Button");
		// The confirm box is reused: after ButtonYes its text turns into the refusal, and a second
		// ButtonYes closes it.
		Assert.Equal("Buy a 3x booster?", TextAt("/CanvasScreenConfirm_script/ImageMessage/TextMessage"));
		Run("tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
		// offline: no pack can be offered, the player is told why
		Assert.Equal(Language.GetText("NOT_ENOUGH_DIAMONDS"), TextAt("/CanvasScreenConfirm_script/ImageMessage/TextMessage"));
		Assert.Equal(1, PData.Profile.userdata.multiplier);
		Run("tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");

		// Worked numbers: 30 diamonds minus the price of 25 leaves 5, and the multiplier of 1 plus
		// 3 becomes 4, shown in the shop title as "x4".
		PData.Profile.userdata.diamonds = 30;
		Run("tap " + Investments + "PanelMultix3/Button", "tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
		Assert.Equal(5, PData.Profile.userdata.diamonds);
		Assert.Equal(4, PData.Profile.userdata.multiplier);
		Assert.Equal("x4", TextAt("/CanvasScreenShop/Title/Multipliers/CurrentBoostersText"));
	}

	[Fact]
	public void OnlineWithoutEnoughDiamondsTheSmallestCoveringPackIsOfferedAndTheStoreLeavesItUnpaid()
	{
		StartServer();
		StartHome();
		// The store's item list must have arrived before the pack choice can be checked, so the
		// test waits up to 5 s and only then empties the diamonds.
		Assert.True(RunUntil(() => InAppPurchasesUnity.instance.shopItems != null, 5f));
		PData.Profile.userdata.diamonds = 0;
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonInvestments");
		Run("tap " + Investments + "PanelMultix3/Button", "tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
		// 25 missing: the 20-diamond pack is too small, the 55 one is offered
		Assert.StartsWith("Get 55 diamonds", TextAt("/CanvasScreenConfirmDiamonds/ImageMessage/TextMessage"));
		// The store does not pay this purchase, so half a second later nothing has changed: 0
		// diamonds and multiplier 1.
		Run("tap /CanvasScreenConfirmDiamonds/ImageMessage/ButtonYes", "wait 0.5");
		Assert.Equal(0, PData.Profile.userdata.diamonds);
		Assert.Equal(1, PData.Profile.userdata.multiplier);
	}

	[Fact]
	public void TheServersLiveOpShowsInTheBottomBarAndIsBoughtWithDiamonds()
	{
		StartServer();
		StartHome();
		// The live op comes from the server, so the test waits for it to be shown and its
		// countdown to start at 01:59, just under two hours.
		Assert.True(RunUntil(() => PData.LiveOpCurrentShow, 10f));
		Assert.Equal("LO_MAIN_INVESTMENT", PData.LiveOpCurrentID);
		Assert.True(RunUntil(() => TextAt("/Canvas/BottomPanelButtons/MenuSection/LiveOp/Time/ExpireTime") != null && TextAt("/Canvas/BottomPanelButtons/MenuSection/LiveOp/Time/ExpireTime").StartsWith("01:59:"), 8f));
		PData.Profile.userdata.diamonds = 60;
		Run("tap /Canvas/BottomPanelButtons/MenuSection/LiveOp/imgLiveOpBox");
		Assert.True(Active("/CanvasScreenLiveOp"));
		LiveOpElementGUI card = CanvasScreenShop_script.Instance.GetLiveOpGUI();
		Assert.Equal("50", card._txtPopupPrice.text);
		Assert.Equal("-75%", card._txtDiscount.text);

		// The card's buy button is clicked directly instead of by path. With 60 diamonds and a
		// price of 50, 10 are left, and the multiplier goes from 1 to 3.
		card._btnPopupBuy.OnPointerClick(null);
		Run("tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes", "wait 0.5");
		Assert.Equal(10, PData.Profile.userdata.diamonds);
		Assert.Equal(3, PData.Profile.userdata.multiplier);
		Assert.True(PData.LiveOpCurrentBuyed);
		// The purchase is also sent to the server, which records it in a player's liveops list.
		Assert.True(RunUntil(() => Server.State.Players.Any(p => p.liveops.Count == 1), 5f));
	}

	[Fact]
	public void TheGiftButtonAppearsOnTheSecondDayInARowAndCollectsThatDaysReward()
	{
		// Setting the last play date to yesterday makes this start count as the second day in a
		// row, so the streak reads 1.
		StartHome(setup: () => PData.DailyReward_lastPlayDate = DateTime.Today.AddDays(-1).ToString("d"));
		Assert.Equal(1, PData.DailyReward_consecutiveDays);
		Assert.True(Active("/Canvas/BottomPanelButtons/MenuSection/DailyReward"));
		Run("tap /Canvas/BottomPanelButtons/MenuSection/DailyReward/BoxBackground");
		Assert.True(Active("/CanvasScreenPopupDailyRewards"));
		Assert.Equal("x5", TextAt("/CanvasScreenPopupDailyRewards/ImageMessage/DailyRewardGUI0/RewardPanel/BackgroundValue/ValueText"));
		Assert.Equal("2", TextAt("/CanvasScreenPopupDailyRewards/ImageMessage/DailyRewardGUI1/RewardText"));

		// Only the first card (x5) is paid, so diamonds end at 5. Only its pending flag is
		// cleared, and the gift button hides.
		Run("tap /CanvasScreenPopupDailyRewards/ImageMessage/ButtonOK");
		Assert.Equal(5, PData.Profile.userdata.diamonds);
		Assert.False(PData.DailyReward_rewardsPending[0]);
		Assert.True(PData.DailyReward_rewardsPending[1]);
		Assert.False(Active("/Canvas/BottomPanelButtons/MenuSection/DailyReward"));
	}

	[Fact]
	public void TheDailyStreakCountsConsecutiveDatesAndRestartsAfterAMissedDayOrAFullWeek()
	{
		StartHome();
		// The controller reads and writes PData directly, so the values set below are what it
		// compares against.
		var daily = new DailyRewardController();
		PData.DailyReward_consecutiveDays = 3;
		// Dates are stored as short-date strings ("d"), so the test writes them the same way.
		PData.DailyReward_lastPlayDate = DateTime.Today.ToString("d");
		Assert.Equal(3, daily.CheckConsecutiveDay()); // same day: unchanged

		PData.DailyReward_lastPlayDate = DateTime.Today.AddDays(-1).ToString("d");
		Assert.Equal(4, daily.CheckConsecutiveDay());
		Assert.Equal(DateTime.Today.ToString("d"), PData.DailyReward_lastPlayDate);

		// One flag is cleared first so that the reset to all-true after a missed day can be seen.
		PData.DailyReward_rewardsPending[0] = false;
		PData.DailyReward_lastPlayDate = DateTime.Today.AddDays(-2).ToString("d");
		Assert.Equal(0, daily.CheckConsecutiveDay()); // a missed day
		Assert.True(PData.DailyReward_rewardsPending.All(p => p));

		// With 8 days taken and yesterday's date, the streak restarts at 0 instead of reaching 9.
		PData.DailyReward_consecutiveDays = 8;
		PData.DailyReward_lastPlayDate = DateTime.Today.AddDays(-1).ToString("d");
		Assert.Equal(0, daily.CheckConsecutiveDay()); // all eight taken: a new week
	}

	// The squirrel button: due in a second once tutorial step 42 is done (Start marks every step) and a manager is hired.
	void StartWithMinigameDue(bool makeItRain)
	{
		StartHome(setup: () =>
		{
			// Generator 0's supervisor stands for the hired manager. TimeNextShowMinigame = 1
			// makes the button due, and MinigameSelector picks Make It Rain when true and the
			// pinata when false.
			AccountManager_Script.instance.ArrGenerators[0].SupervisorActive = true;
			PData.TimeNextShowMinigame = 1;
			PData.MinigameSelector = makeItRain;
		});
		Assert.True(RunUntil(() => Active("/Canvas/TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton"), 8f));
		Run("tap /Canvas/TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton");
	}

	// The minigame's own clock run down (a real round lasts 25-30 s).
	static void EndRound(object controller)
	{
		// Sets the private field _timeGamePlay through reflection so the round ends within 0.2 s.
		// If the field is renamed, GetField returns null and SetValue throws.
		controller.GetType().GetField("_timeGamePlay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(controller, 0.2f);
	}

	[Fact]
	public void ThePinataIsHitByTouchAndItsScoreIsCreditedAsSecondsOfProfit()
	{
		StartWithMinigameDue(makeItRain: false);
		Assert.True(PinataMinigameController.instance.IsActive());
		Run("touch 1.1", "wait 3.2");                   // the first touch starts the countdown
		Assert.True(PinataMinigameController.playingGame);
		Run("touch 0.45", "wait 0.3", "touch 0.45", "wait 0.3");
		Assert.True(PinataMinigameController._score > 0);
		double before = AccountManager_Script.CurrentAmount;
		EndRound(PinataMinigameController.instance);
		Assert.True(RunUntil(() => Active("/PinataMinigame/UI/Win/ScorePanel/CollectButton"), 5f));
		Assert.True(PinataMinigameController._score > 0);    // the seconds of profit, now in cash
		// The check uses >= so that other income arriving during the wait does not fail it.
		Assert.True(AccountManager_Script.CurrentAmount >= before + PinataMinigameController._score);
		Assert.True(PData.FirstMiniGamePlayed);
	}

	[Fact]
	public void MakeItRainCountsTheBillsSentAndCreditsTheirSecondsOfProfit()
	{
		StartWithMinigameDue(makeItRain: true);
		Assert.True(MakeItRainController.Instance.IsActive());
		Run("tap /CanvasMiniGameMakeItRain/BillPanel/PanelStartTouch");
		string bill = "tap /CanvasMiniGameMakeItRain/BillPanel/BottomBill_GO/TopParentButton/ButtonBillController";
		// Five taps on controllers 0, 1, 2, 0, 1. The counter shows them zero-padded to three
		// digits, "005".
		Run(bill + "0", bill + "1", bill + "2", bill + "0", bill + "1");
		Assert.Equal("005", TextAt("/CanvasMiniGameMakeItRain/UI/BillCount"));
		double before = AccountManager_Script.CurrentAmount;
		EndRound(MakeItRainController.Instance);
		Assert.True(RunUntil(() => Active("/CanvasMiniGameMakeItRain/UI/Win/ScorePanel"), 3f));
		Assert.True(AccountManager_Script.CurrentAmount >= before + MakeItRainController._score);
		Assert.True(MakeItRainController._score > 0);   // 5 bills x1 tier / 2 = 2 seconds of profit
	}

	[Fact]
	public void TheProfileIsReachedThroughTheBusinessMapAndTurnsTheSoundOff()
	{
		// The team is chosen in setup so the business screen's profile button is there. The path
		// is menu, then profile, then that button.
		StartHome(setup: () => AccountManager_Script.instance.TeamSelected(Renmera_script.TEAM.BUSINESS));   // the profile opens once a side is chosen
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonProfile", "tap /CanvasScreenBusiness/_btnProfile");
		Assert.True(Active("/CanvasScreenProfile/ScreenProfile"));
		Assert.True(SoundManager.instance.SoundEnabled);
		// One tap turns sound off, which shows OffSlider and hides OnSlider.
		Run("tap /CanvasScreenProfile/ScreenProfile/Scroller/Background/ActivateSound/ButtonSound");
		Assert.False(SoundManager.instance.SoundEnabled);
		Assert.True(Active("/CanvasScreenProfile/ScreenProfile/Scroller/Background/ActivateSound/OffSlider"));
		Assert.False(Active("/CanvasScreenProfile/ScreenProfile/Scroller/Background/ActivateSound/OnSlider"));
	}

	[Fact]
	public void TheTenthBusinessAsksForARatingAndRemindLaterWaitsThreeDays()
	{
		StartHome();
		Run("tap /Canvas/BoardGame/Content/Room9/_lockedRoomUnlockButton");   // not enough cash: nothing bought
		Assert.False(Active("/CanvasScreenRate"));
		// With 1e30 cash the unlock is affordable, and buying this business opens the rate popup.
		AccountManager_Script.CurrentAmount = 1e30;
		Run("tap /Canvas/BoardGame/Content/Room9/_lockedRoomUnlockButton");
		Assert.True(Active("/CanvasScreenRate"));
		Assert.Equal(Language.GetText("RATE_MESSAGE"), TextAt("/CanvasScreenRate/ImageMessage/TextMessage"));
		Run("tap /CanvasScreenRate/ImageMessage/ButtonRemind");
		Assert.False(Active("/CanvasScreenRate"));
		Assert.False(PData.IsAppRated);
		// 259200 s is 3 × 86400, so the reminder is three days away. The 10 s margin covers time
		// passing between the tap and the check.
		Assert.InRange(PData.NextAppRateRemind - Renmera_script.GetSecondsNow(), 259190d, 259200d);

		// Three days later (the reminder's time set as passed) the game started again asks again; once rated, never again.
		Action threeDaysLater = () =>
		{
			// Setting the reminder one second in the past makes it due. Restart then reloads the
			// game, and the test enters as a guest once the first loading ends.
			PData.NextAppRateRemind = Renmera_script.GetSecondsNow() - 1;
			Restart();
			Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading && Active("/CanvasScreenSplash/BackGround_HOME/GuestButton"), 10f));
			Run("tap /CanvasScreenSplash/BackGround_HOME/GuestButton");
		};
		threeDaysLater();
		Assert.True(Active("/CanvasScreenRate"), "the rate popup did not come back");
		Run("tap /CanvasScreenRate/ImageMessage/ButtonYes");
		Assert.True(PData.IsAppRated);
		// After ButtonYes sets IsAppRated, the same due reminder no longer brings the popup back.
		threeDaysLater();
		Assert.False(Active("/CanvasScreenRate"));
	}
}

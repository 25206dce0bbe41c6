/*
 * Drives the home level through the commands a player uses. Enter boots the game, lets the caller
 * edit the save, waits for the first loading and taps Play. SetCash and direct writes to the
 * level's static amounts stand in for long earning. The first group of tests follows a player's
 * path: start a cycle, buy rooms and levels, hire a manager, buy upgrades, sell for bonds, pick a
 * side, climb the business map and earn while away. The second group calls the level's formulas
 * directly and checks worked numbers. After Restart, changes to PData made before the first
 * loading ends shape the offline earnings of the new load.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The home level (AccountManager_Script, Generator_Script rooms, home.xml): the jobs of the home empire as the player
// reaches them from the splash, then the rules they rest on. Money is set through AccountManager_Script's state
// (or PData before the level loads) instead of long waits.
public class HomeTests : Game
{
	const string Board = "/Canvas/BoardGame/Content/";
	const string Menu = "/CanvasScreenMenu/";

	/// <summary>
	/// Read again on every use rather than cached, so after Restart it names the newly loaded level
	/// and not the one that was quit.
	/// </summary>
	static AccountManager_Script Level { get { return AccountManager_Script.instance; } }


	/// <summary>
	/// A button counts only if it is found, its interactable flag is set and it is shown in the
	/// hierarchy. A missing button or a hidden but enabled one both give false.
	/// </summary>
	static bool Interactable(string path)
	{
		Button b = Find<Button>(path);
		return b != null && b.interactable && b.gameObject.activeInHierarchy;
	}

	// Boots (the caller may change PData before the level loads it), waits for the home level, taps Play.
	void Enter(Action beforeLoad = null)
	{
		Boot();
		// Runs before the wait on FinishFirstLoading, so values written to PData here are the ones
		// the level reads as it loads.
		beforeLoad?.Invoke();
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		// The short wait comes before the tap, as in the first test, where the Play button is
		// checked active only after it.
		Run("wait 0.2", "tap /CanvasScreenSplash/BackGround_HOME/PlayButton");
		// The level counts as entered once the home canvas is shown and the splash canvas is gone.
		Assert.True(RunUntil(() => Active("/Canvas") && !Active("/CanvasScreenSplash"), 5f));
	}

	void SetCash(double amount)
	{
		// Writes the level's static cash directly, with no purchase or earning logic involved.
		AccountManager_Script.CurrentAmount = amount;
		Run("wait 0.6"); // the rooms' CustomUpdateCalcs (every 0.5 s) enable what can be paid
	}

	// ---- the jobs ----

	[Fact]
	public void PlayOnTheSplashEntersTheHomeLevel()
	{
		Boot();
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		Run("wait 0.2");
		Assert.True(Active("/CanvasScreenSplash/BackGround_HOME/PlayButton"));

		Run("tap /CanvasScreenSplash/BackGround_HOME/PlayButton");
		Assert.True(RunUntil(() => Active("/Canvas") && !Active("/CanvasScreenSplash"), 5f));
		// A fresh save starts with no cash and the buy multiplier at x1.
		Assert.Equal("0", TextAt("/Canvas/TopPanel/Amount/AmountText"));
		Assert.Equal("x1", TextAt("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text"));
		// Ten rooms, and only the first is open on a fresh save; the next one shows its name on
		// its locked panel.
		Assert.Equal(10, Level.ArrGenerators.Length);
		Assert.True(Level.ArrGenerators[0].Active);
		Assert.False(Level.ArrGenerators[1].Active);
		Assert.Equal("Newspaper Route", TextAt(Board + "Room1/_lockedRoomRoomNameText"));

		// big amounts are named with home.xml's <prefixe> list (its first name is 1000^1)
		AccountManager_Script.CurrentAmount = 1500000;
		Run("wait 0.6");
		Assert.Equal("1.500 million", TextAt("/Canvas/TopPanel/Amount/AmountText"));
	}

	[Fact]
	public void AStartedCyclePaysItsBenefitWhenItEnds()
	{
		Enter();
		Assert.Equal("0", TextAt("/Canvas/TopPanel/Amount/AmountText"));
		Run("wait 1.5");
		Assert.Equal(0, AccountManager_Script.CurrentAmount); // nothing is earned before the room works

		Run("tap " + Board + "Room0/EnabledPanel/_startCycleButton");
		// One cycle of room 0 pays 1, and it is added to both the current cash and the lifetime
		// total.
		Assert.True(RunUntil(() => AccountManager_Script.CurrentAmount >= 1, 3f));
		Assert.Equal(1, AccountManager_Script.CurrentAmount);
		Assert.Equal(1, AccountManager_Script.TotalAmount);
		Assert.True(RunUntil(() => TextAt("/Canvas/TopPanel/Amount/AmountText") == "1", 2f));
		Run("wait 1.5");
		Assert.Equal(1, AccountManager_Script.CurrentAmount); // one tap, one cycle
	}

	[Fact]
	public void BuyARoomThenLevelsByOneTenAHundredAndMax()
	{
		Enter();
		Assert.False(Level.ArrGeneratorsScript[1]._startCycleButton.gameObject.activeInHierarchy); // a locked room can't be started
		SetCash(1000);
		// Unlocking room 1 costs 60, so 1000 leaves 940.
		Run("tap " + Board + "Room1/_lockedRoomUnlockButton");
		Assert.True(Level.ArrGenerators[1].Active);
		Assert.Equal(940, AccountManager_Script.CurrentAmount, 6);

		Generator room0 = Level.ArrGenerators[0];
		Run("wait 0.6");
		// Room 0's buy button names how many levels a tap buys at the current multiplier.
		Assert.Equal("Open 1", TextAt(Board + "Room0/_buyUpgradeAmountText"));
		Run("tap " + Board + "Room0/EnabledPanel/_buyUpgradeButton");
		Assert.Equal(2, room0.TotalUpgrades);
		// A level costs 4 × 1.07^TotalUpgrades. From level 1 that is 4 × 1.07 = 4.28.
		Assert.Equal(940 - 4 * 1.07, AccountManager_Script.CurrentAmount, 6);
		Assert.Equal("2", TextAt(Board + "Room0/_currentLevelText"));

		// The booster button cycles x1, x10, x100, MAX, LvL and back to x1; the taps below walk
		// through all five.
		Run("tap /Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster");
		Assert.Equal("x10", TextAt("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text"));
		Assert.Equal("Open 10", TextAt(Board + "Room0/_buyUpgradeAmountText"));
		double before = AccountManager_Script.CurrentAmount;
		Run("tap " + Board + "Room0/EnabledPanel/_buyUpgradeButton");
		Assert.Equal(12, room0.TotalUpgrades);
		// Ten levels from level 2 cost the geometric sum 4 × (1.07^2 + … + 1.07^11), which is 4 ×
		// 1.07^2 × (1.07^10 − 1) / 0.07.
		Assert.Equal(before - 4 * Math.Pow(1.07, 2) * (Math.Pow(1.07, 10) - 1) / 0.07, AccountManager_Script.CurrentAmount, 6);

		Run("tap /Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster");
		Assert.Equal("x100", TextAt("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text"));
		Assert.False(Interactable(Board + "Room0/EnabledPanel/_buyUpgradeButton")); // a hundred levels cost more than is left

		Run("tap /Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster");
		Assert.Equal("MAX", TextAt("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text"));
		// MAX buys as many levels as the cash allows; the check below shows that the next one can
		// no longer be paid.
		Run("tap " + Board + "Room0/EnabledPanel/_buyUpgradeButton");
		Assert.True(room0.TotalUpgrades > 12);
		Assert.True(AccountManager_Script.CurrentAmount < 4 * Math.Pow(1.07, room0.TotalUpgrades)); // the next level can't be paid

		Run("tap /Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster");
		Assert.Equal("LvL", TextAt("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text"));
		Run("tap /Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster");
		Assert.Equal("x1", TextAt("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text"));

		double cash = AccountManager_Script.CurrentAmount;
		Run("tap " + Board + "Room1/EnabledPanel/_startCycleButton"); // the bought room works
		// Room 1 earns 60 a cycle, so one started cycle raises the cash by at least 60.
		Assert.True(RunUntil(() => AccountManager_Script.CurrentAmount >= cash + 60, 5f));
	}

	[Fact]
	public void AHiredManagerRunsHisRoomByHimself()
	{
		Enter();
		Assert.False(Interactable(Board + "Room0/EnabledPanel/_supervisorBuyButton"));
		SetCash(1000);
		// The manager of room 0 costs exactly 1000: the button opens at 1000 and the purchase
		// leaves 0.
		Assert.True(Interactable(Board + "Room0/EnabledPanel/_supervisorBuyButton"));
		Run("tap " + Board + "Room0/EnabledPanel/_supervisorBuyButton");
		Assert.True(Level.ArrGenerators[0].SupervisorActive);
		Assert.Equal(0, AccountManager_Script.CurrentAmount);

		// no tap on the start button: the manager starts every cycle
		Assert.True(RunUntil(() => AccountManager_Script.CurrentAmount >= 2, 4f));
	}

	[Fact]
	public void ACashAndABondsUpgradeRaiseTheRoomsProfit()
	{
		Enter();
		SetCash(5000);
		// Room 0's bar shows its profit per cycle, 1 before any upgrade.
		Assert.Equal("1", TextAt(Board + "Room0/_cycleBarEarningsText"));
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap " + Menu + "_myButtonUpgrade", "wait 0.6");
		const string cashRow = "/CanvasScreenCash/_myScreenCashSR/Content/BuyableController0/Animation/AllComponents/";
		Assert.Equal("Lemonade Stand", TextAt(cashRow + "BackgroundImage/TextName"));
		// The cash upgrade costs 4000, printed with a thousands separator.
		Assert.Equal("4,000", TextAt(cashRow + "BackgroundImage/TextCost"));
		Assert.True(Interactable(cashRow + "ButtonBuyMore"));
		Assert.True(Interactable("/CanvasScreenCash/_lockedBondsButton")); // no bonds yet: the bonds tab is locked

		Run("tap " + cashRow + "ButtonBuyMore", "wait 0.6");
		// 5000 − 4000 leaves 1000, and the room's profit is tripled from 1 to 3.
		Assert.Equal(1000, AccountManager_Script.CurrentAmount);
		Assert.Equal("3", TextAt(Board + "Room0/_cycleBarEarningsText"));
		Run("wait 0.5");
		Assert.False(Active("/CanvasScreenCash/_myScreenCashSR/Content/BuyableController0")); // a bought upgrade leaves the list

		// with bonds (a sold empire) the bonds upgrades can be bought
		AccountManager_Script.CurrentClientsReclaimed = 1000;
		Level.CalcGeneratorsBenefit();
		Run("wait 0.6");
		Assert.Equal(63, AccountManager_Script.GetCurrentBenefit(0, 1), 4); // 3 + 1000 bonds x 2% x 3
		Assert.StartsWith("6", TextAt(Board + "Room0/_cycleBarEarningsText"));
		Run("tap /CanvasScreenCash/_buttonShowSectionBonds", "wait 0.6");
		const string bondsRow = "/CanvasScreenCash/_myScreenBondsSR/Content/BuyableController0/Animation/AllComponents/";
		// Bonds upgrades are paid in bonds: this one costs 10, leaving 990.
		Assert.Equal("10 Bonds", TextAt(bondsRow + "BackgroundImage/TextCost"));
		Run("tap " + bondsRow + "ButtonBuyMore", "wait 0.6");
		Assert.Equal(990, AccountManager_Script.CurrentClientsReclaimed);
		// The bonds upgrade triples every room, so 3 × 3 = 9 cash, and 990 bonds × 2% = 19.8,
		// giving 9 × (1 + 19.8) = 187.2.
		Assert.Equal(187.2, AccountManager_Script.GetCurrentBenefit(0, 1), 4); // 9 + 990 x 2% x 9
		Assert.StartsWith("187", TextAt(Board + "Room0/_cycleBarEarningsText"));
		Run("tap /CanvasScreenCash/_myButtonClose");
		Assert.True(RunUntil(() => !Active("/CanvasScreenCash"), 3f)); // the screen itself is closed
	}

	[Fact]
	public void SellTheEmpireForBondsOnceEnoughIsMadeAndNotBefore()
	{
		Enter();
		AccountManager_Script.TotalAmount = 1e10; // 150 x sqrt(1e10 / 1e13) = 4 bonds: under the 10 of a first sale
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "wait 1.1");
		Assert.False(Interactable(Menu + "_myButtonSellEmpire"));
		Run("tap " + Menu + "_myButtonSellEmpireLocked");
		Assert.Equal("Earn more money to sell your empire.", TextAt("/CanvasScreenMessage/ImageMessage/TextMessage"));
		// Calling the level's sale directly with too few bonds leaves the claimed bonds at 0, the
		// same as the locked button.
		Level.doClaimClients(true); // the game's own sale refuses too
		Assert.Equal(0, AccountManager_Script.CurrentClientsReclaimed);

		// A lifetime of 1e13 gives 150 × sqrt(1e13 / 1e13) = 150 bonds. The cash and the open
		// second room are set only so the reset shows after the sale.
		AccountManager_Script.TotalAmount = 1e13;
		AccountManager_Script.CurrentAmount = 5e12;
		Level.ArrGenerators[1].Active = true;
		Run("wait 1.1");
		Assert.True(Interactable(Menu + "_myButtonSellEmpire"));
		Run("tap " + Menu + "_myButtonSellEmpire", "wait 0.2");
		Assert.Equal("150 bonds to claim", TextAt("/CanvasScreenSellEmpire/ScreenClients/Panel/ButtonClaimClients/RedPanel/txtBondsToClaim"));
		Run("tap /CanvasScreenSellEmpire/ScreenClients/Panel/ButtonClaimClients/ClaimClientsButton",
			"tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
		// The sale adds the bonds to both the claimed and the lifetime counts, empties the cash
		// and locks the rooms again.
		Assert.Equal(150, AccountManager_Script.CurrentClientsReclaimed);
		Assert.Equal(150, AccountManager_Script.TotalLifeTimeClients);
		Assert.Equal(0, AccountManager_Script.CurrentAmount);
		Assert.False(Level.ArrGenerators[1].Active); // the empire starts again from its first business
		Assert.Equal(150, PData.TotalLifeTimeClients); // saved
		Assert.True(RunUntil(() => Active("/CanvasScreenSellEmpireCongratz"), 5f));
	}

	[Fact]
	public void WithoutASideTheMapIsLockedAndTheSidesOpenOnlyAtTheirCost()
	{
		Enter();
		Assert.Equal(Renmera_script.TEAM.NONE, PData.Team);
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap " + Menu + "_myButtonProfile");
		Assert.False(Active("/CanvasScreenBusiness")); // no side: the business map is locked
		Run("tap " + Menu + "_myButtonClose");

		// Half the team choice cost in lifetime cash keeps the choice screen locked; the full cost
		// opens it after the periodic update.
		AccountManager_Script.TotalAmount = AccountManager_Script.TeamChoiceCost / 2;
		Run("tap /Canvas/BottomPanelButtons/BusinessSection/SliderBusinessProgress/ButtonSquirrellSelection", "wait 0.5");
		Assert.False(Active("/CanvasScreenChoice/Unlocked")); // not paid for yet
		AccountManager_Script.TotalAmount = AccountManager_Script.TeamChoiceCost;
		Run("wait 0.5");
		Assert.True(Active("/CanvasScreenChoice/Unlocked"));   // the choice itself: ScreensMoreTests
	}

	[Fact]
	public void TheBusinessMapMovesToTheNextLevelWhenItIsPaidFor()
	{
		// The side is set before the level loads, because the business map is closed without one.
		Enter(() => PData.Team = Renmera_script.TEAM.BUSINESS);
		AccountManager_Script.TotalAmount = 5e13; // level 1 costs 1e14 of lifetime cash
		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap " + Menu + "_myButtonProfile", "wait 1.1");
		const string next = "/CanvasScreenBusiness/_myBusinessScrollTR/Business1/";
		Assert.Equal("The City", TextAt(next + "LevelName"));
		Assert.False(Interactable(next + "Locked/ButtonGo"));

		// 2e14 passes the 1e14 cost of level 1; the Go button opens at the next periodic update.
		AccountManager_Script.TotalAmount = 2e14;
		int diamonds = PData.Profile.userdata.diamonds;
		Run("wait 1.1");
		Assert.True(Interactable(next + "Locked/ButtonGo"));
		Run("tap " + next + "Locked/ButtonGo");
		Assert.True(RunUntil(() => Active(next + "Prix/ButtonCollect"), 5f));
		Run("tap " + next + "Prix/ButtonCollect");
		Assert.Equal(1, PData.BusinessLevel);
		// Collecting the level's prize gives 50 diamonds, moves the map to level 1 and empties the
		// cash.
		Assert.Equal(diamonds + 50, PData.Profile.userdata.diamonds);
		Assert.Equal(0, AccountManager_Script.CurrentAmount);
		Assert.Equal(40000, Level.ArrGenerators[0].CurrentCost); // the rooms of level 1
		Assert.True(Active(next + "Unlocked/Current"));
	}

	[Fact]
	public void QuitWaitAndComeBackToTheOfflineEarnings()
	{
		Enter();
		SetCash(1000);
		Run("tap " + Board + "Room0/EnabledPanel/_supervisorBuyButton");
		Restart();
		// Moving the saved pause time an hour back, before the level finishes loading, makes the
		// load count an hour away.
		PData.TimeOnPause -= 3600; // an hour away
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		Assert.InRange(AccountManager_Script.TotalAmountInPause, 3590, 3610); // a 1 s cycle worth 1, an hour
		// The welcome message waits for Play; it is not shown on the splash.
		Assert.False(Active("/CanvasScreenWelcomeMessage"));
		Run("wait 0.2", "tap /CanvasScreenSplash/BackGround_HOME/PlayButton");
		Assert.True(Active("/CanvasScreenWelcomeMessage"));
		// The message prints the offline earnings with invariant thousands separators, for example
		// 3,600.
		Assert.Equal(AccountManager_Script.TotalAmountInPause.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture), TextAt("/CanvasScreenWelcomeMessage/Body/BackGroundMessage/TextMessage"));
		// The away clock reads about one hour, allowing for the seconds between quitting and
		// loading.
		Assert.Contains("1:00:0", TextAt("/CanvasScreenWelcomeMessage/BackGroundTimer/AdClock"));
		// The offline earnings are added to the cash, so the cash is at least their amount.
		Assert.True(AccountManager_Script.CurrentAmount >= AccountManager_Script.TotalAmountInPause);
	}

	// A room's cycle left running ends while the player is away: it is paid on the return, and only then.
	[Fact]
	public void ACycleLeftRunningIsPaidOnceForTheTimeAway()
	{
		Enter();
		Run("tap " + Board + "Room0/EnabledPanel/_startCycleButton", "wait 0.3");
		// A progress between 1 and 99 shows the cycle was half done when the game was quit.
		Assert.InRange(Level.ArrGenerators[0].Progress, 1, 99);
		Restart();
		PData.TimeOnPause -= 3600;
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		Run("wait 0.2", Play, "wait 1.5");
		// With no manager, only the cycle already running is paid: 1 in total, not one per second
		// away.
		Assert.Equal(1, AccountManager_Script.TotalAmountInPause);
		Assert.Equal(1, AccountManager_Script.CurrentAmount);
	}

	// Away for an hour with a manager, the ad booster (x2) for its first half and a deal (x2) still running:
	// the first half earns both multipliers, the second the deal's.
	[Fact]
	public void AwayWithADealThatOutlastsTheAdBoosterBothCount()
	{
		Enter();
		SetCash(1000);
		Run("tap " + Board + "Room0/EnabledPanel/_supervisorBuyButton");
		// The deal doubles room 0 and expires two hours from now, so it lasts through the whole
		// hour away.
		AccountManager_Script.userDealList.Add(new UserDeal { DealId = "deal", GeneratorIndex = 0, Multiplier = 2, ExpireTime = Renmera_script.GetSecondsNow() + 7200 });
		Restart();
		PData.TimeOnPause -= 3600;
		// The ad booster ends 1800 s after the pause began, halfway through the hour.
		PData.TimeFinishAdBooster = PData.TimeOnPause + 1800;
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		// Per second of the first half, 1 × 2 × 2 = 4, so 7200; the second half earns 2 a second,
		// so about 3600, with ten seconds either way.
		Assert.InRange(AccountManager_Script.TotalAmountInPause, 4 * 1800 + 2 * 1790, 4 * 1800 + 2 * 1810);
	}

	// ---- the rules ----

	[Fact]
	public void TheBenefitMultipliesAchievementsUpgradesAndBonds()
	{
		Enter();
		// Room 1 with no bonus returns the base profit it is given, 60.
		Assert.Equal(60, AccountManager_Script.GetCurrentBenefit(1, 60));

		// The milestones at 25, 50, 100 and 200 each double the speed, 2^4 = 16, and the one at
		// 300 doubles the cash: 1 becomes 2.
		Level.ArrGenerators[0].TotalUpgrades = 300; // 25, 50, 100, 200: speed; 300: cash x2
		AccountManager_Script.CheckAchievements(false, 0);
		Assert.Equal(2, AccountManager_Script.GetCurrentBenefit(0, 1));
		Assert.Equal(60, AccountManager_Script.GetCurrentBenefit(1, 60)); // another room's milestone is not this one's
		Assert.Equal(16, AccountManager_Script.getAllAchievementsValues(Achievement.TargetType.SPEED, 0));

		Level.ArrUpgrades[0].Active = true;        // room 0 cash x3
		Level.ArrUpgradesBonds[0].Active = true;   // all rooms x3 (bonds)
		// Room 0: 2 × 3 (its cash upgrade) × 3 (bonds upgrade) = 18. Room 1 gets only the bonds
		// upgrade: 60 × 3 = 180.
		Assert.Equal(18, AccountManager_Script.GetCurrentBenefit(0, 1));
		Assert.Equal(180, AccountManager_Script.GetCurrentBenefit(1, 60));

		// Math.Max keeps room 0 at its 300 levels while raising every other room to 25.
		for (int i = 0; i < Level.ArrGenerators.Length; i++) Level.ArrGenerators[i].TotalUpgrades = Math.Max(Level.ArrGenerators[i].TotalUpgrades, 25);
		AccountManager_Script.CheckAllAchievements(true); // every room at 25: all cash x2
		Assert.Equal(360, AccountManager_Script.GetCurrentBenefit(1, 60));

		AccountManager_Script.CurrentClientsReclaimed = 10; // each bond adds 2% of the profit
		// 10 bonds × 2% = 0.2, so 360 × 1.2 = 432.
		Assert.Equal(360 * 1.2, AccountManager_Script.GetCurrentBenefit(1, 60), 4);
	}

	[Fact]
	public void ThePriceUpgradeLowersOnlyItsRoomsSellerCost()
	{
		Enter();
		Assert.Equal(60, AccountManager_Script.CalcSellerIndividualCost(60, 1));
		Level.ArrUpgradesBonds[4].Active = true; // room 1 price -10%
		// 10% off 60 gives 54, while room 0's cost of 4 is unchanged.
		Assert.Equal(54, AccountManager_Script.CalcSellerIndividualCost(60, 1), 4);
		Assert.Equal(4, AccountManager_Script.CalcSellerIndividualCost(4, 0));
	}

	[Fact]
	public void TheBondsRatioGrowsWithTheClientsUpgradesOfBothLists()
	{
		Enter();
		// The ratio starts at 2%, and each clients upgrade adds one point, whether it comes from
		// the bonds list or the cash list.
		Assert.Equal(0.02f, AccountManager_Script.CalcClientRatio(), 5);
		Level.ArrUpgradesBonds[1].Active = true; // +1%
		Assert.Equal(0.03f, AccountManager_Script.CalcClientRatio(), 5);
		Level.ArrUpgrades[11].Active = true;     // +1% (cash)
		Assert.Equal(0.04f, AccountManager_Script.CalcClientRatio(), 5);
	}

	[Fact]
	public void WhatCantBePaidIsRefused()
	{
		Enter();
		SetCash(59);
		// 59 is one short of room 1's price of 60. The lock image stays, the room stays shut and
		// the cash is untouched.
		Run("tap " + Board + "Room1/_lockedRoomUnlockButton"); // the button stays, the purchase refuses
		Assert.True(Find<Image>(Board + "Room1/_lockedRoomLockedLockImage").enabled);
		Assert.False(Level.ArrGenerators[1].Active);
		Assert.Equal(59, AccountManager_Script.CurrentAmount);

		SetCash(4);
		Assert.False(Interactable(Board + "Room0/EnabledPanel/_buyUpgradeButton"));
		// Called directly with 4, under the level cost of 4.28 and the manager's 1000, both
		// purchases change nothing.
		Level.ArrGeneratorsScript[0].BuyUpgrade();
		Assert.Equal(1, Level.ArrGenerators[0].TotalUpgrades);
		Level.ArrGeneratorsScript[0].BuySupervisor();
		Assert.False(Level.ArrGenerators[0].SupervisorActive);
		Assert.Equal(4, AccountManager_Script.CurrentAmount);

		Run("tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap " + Menu + "_myButtonUpgrade", "wait 0.6");
		Assert.False(Interactable("/CanvasScreenCash/_myScreenCashSR/Content/BuyableController0/Animation/AllComponents/ButtonBuyMore"));
		// The buy-all of the cash list buys nothing when the first cash upgrade, at 4000, can't be
		// paid.
		Level.BuyAllUpgrades("cash");
		Assert.False(Level.ArrUpgrades[0].Active);
		Assert.Equal(4, AccountManager_Script.CurrentAmount);

		// Without the 1e14 of lifetime cash, moving to level 1 is refused.
		Level.GoToBusinessLevel(1); // not paid for
		Assert.Equal(0, PData.BusinessLevel);
	}

	[Fact]
	public void OfflineTimeBelowZeroOrAboveItsLimitIsRejected()
	{
		Enter();
		SetCash(1000);
		Run("tap " + Board + "Room0/EnabledPanel/_supervisorBuyButton");
		// −3600 puts the pause an hour in the future; 3000001 s is past the limit. Both give no
		// time away and no earnings.
		foreach (double away in new[] { -3600.0, 3000001.0 })
		{
			Restart();
			PData.TimeOnPause = Renmera_script.GetSecondsNow() - away;
			Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
			Assert.Equal(0, AccountManager_Script.TimePassed);
			Assert.Equal(0, AccountManager_Script.TotalAmountInPause);
		}
		Restart();
		// 2,999,000 s is under the limit, so the manager's 1 a second yields more than 2,900,000.
		PData.TimeOnPause = Renmera_script.GetSecondsNow() - 2999000;
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		Assert.True(AccountManager_Script.TotalAmountInPause > 2900000);
	}
}

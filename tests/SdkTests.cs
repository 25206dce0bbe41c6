using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Ads, store, analytics and platform achievements: the game's wrappers (AdControllerIronSource,
// InAppPurchasesUnity) and its screens over the SDK stand-ins, as the player reaches them from the start.
public class SdkTests : Game
{
	const string Booster = "/CanvasScreenAdMessageConfirm";
	const string Shop = "/CanvasScreenShop/Diamonds/ScrollRect/ScrollContent/";


	// The home screen of a new player, online (the shop's diamonds and the videos need the network), once the
	// login's refresh has brought the player's data (its last call brings the live ops).
	void StartAtHome()
	{
		StartServer();
		Boot();
		// Waits for the network, the store's items, the live ops and an active Play button. The
		// live ops come in the login refresh's last call, so the tests read the player's loaded
		// data rather than its defaults.
		Assert.True(RunUntil(() => MainController.instance.InternetAvailable && InAppPurchasesUnity.instance.shopItems != null
			&& MainController.instance.BackEnd.availableLiveOps.Count > 0
			&& Engine.Find("/CanvasScreenSplash/BackGround_HOME/PlayButton") != null
			&& Engine.Find("/CanvasScreenSplash/BackGround_HOME/PlayButton").activeInHierarchy, 15f));
		Run("tap /CanvasScreenSplash/BackGround_HOME/PlayButton");
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading && Engine.Find("/Canvas").activeInHierarchy, 5f));
	}

	/// <summary>
	/// Counts every "adShow" event recorded so far, so callers compare counts before and after a
	/// video rather than an absolute number.
	/// </summary>
	static int AdShows()
	{
		return DeltaDNA.DDNA.Instance.RecordedEvents.Count(e => e.Name == "adShow");
	}

	void WatchVideo(string panel)
	{
		// The booster's end time is the sign the reward landed. The wait is on it changing, so it
		// holds for the first video and for extra ones alike.
		double finish = PData.TimeFinishAdBooster;
		Run("tap " + Booster + "/PanelBooster/" + panel + "/ButtonWatchIt");
		Assert.True(RunUntil(() => PData.TimeFinishAdBooster != finish, 5f));
	}

	[Fact]
	public void TheAdBoostersVideoStartsTheBoosterAndMoreVideosAddHoursUpToADay()
	{
		StartAtHome();
		int hours = AccountManager_Script.instance.AdBoosterTimeLength;
		Run("tap /Canvas/BottomPanelButtons/MenuSection/Timer");
		Assert.Contains("x2", TextAt(Booster + "/PanelBooster/FirstAdPanel/FirstAdMessageText"));

		int adShows = AdShows();
		double before = Renmera_script.GetSecondsNow();
		WatchVideo("FirstAdPanel");
		Assert.Equal(adShows + 1, AdShows());
		// With 4 hours, a video watched at second 1000 must end between 15399 and the current
		// second plus 14401. The one-second margins cover rounding between the two clock reads.
		Assert.InRange(PData.TimeFinishAdBooster, before + hours * 3600 - 1, Renmera_script.GetSecondsNow() + hours * 3600 + 1);
		Assert.False(MainController.instance.doingAd);
		Assert.True(Engine.Find(Booster + "/PanelBooster/MultiAdPanel").activeInHierarchy);
		Assert.Equal("Your multiplier is x2", TextAt(Booster + "/PanelBooster/MultiAdPanel/MultiAdMessageTextLine1"));

		// A running booster gets the video's hours on top...
		double finish = PData.TimeFinishAdBooster;
		WatchVideo("MultiAdPanel");
		// The hours are added to the running end, not to now: two 4-hour videos end 8 hours after
		// the first. Precision 0 compares to the whole second.
		Assert.Equal(finish + hours * 3600, PData.TimeFinishAdBooster, 0);
		Assert.Equal("Watch 4 more videos", TextAt(Booster + "/PanelBooster/MultiAdPanel/MultiAdMessageTextLine3"));

		// ...but no video is offered that would take it past a day from now.
		PData.TimeFinishAdBooster = Renmera_script.GetSecondsNow() + (24 - hours) * 3600 + 60;
		CanvasScreenAdMessageConfirm_script.Instance.Show();
		Assert.False(Find<UnityEngine.UI.Button>(Booster + "/PanelBooster/MultiAdPanel/ButtonWatchIt").interactable);
	}

	[Fact]
	public void AVideoThatCannotShowGivesNoBoosterAndSaysSo()
	{
		StartAtHome();
		Run("tap /Canvas/BottomPanelButtons/MenuSection/Timer");
		// A static setting; the finally restores it so a failed wait does not leave later tests
		// without videos.
		IronSource.TestRewardedVideoAvailable = false;
		try
		{
			Run("tap " + Booster + "/PanelBooster/FirstAdPanel/ButtonWatchIt");
			Assert.True(RunUntil(() => !MainController.instance.doingAd, 5f));
		}
		finally
		{
			IronSource.TestRewardedVideoAvailable = true;
		}
		// Gives the error message time to show after doingAd clears.
		Run("wait 0.2");
		Assert.True(PData.TimeFinishAdBooster < Renmera_script.GetSecondsNow());
		// A video that never showed adds nothing to the live op's ad count.
		Assert.Equal(0, PData.Profile.userdata.liveop_numads);
		Assert.Equal(Language.GetText("ERROR_ADNOTAVAILABLE"), TextAt("/CanvasScreenMessage/ImageMessage/TextMessage"));
	}

	[Fact]
	public void SellingTheEmpireUnlocksItsPlatformAchievementAndTheSaveKeepsIt()
	{
		const string SellEmpire = "CgkIkO6h7_wcEAIQGw";
		// No server is started here. The flag is read from the player's data and again after
		// Restart.
		Boot();
		Assert.True(RunUntil(() => Engine.Find("/CanvasScreenSplash/BackGround_HOME/PlayButton") != null
			&& Engine.Find("/CanvasScreenSplash/BackGround_HOME/PlayButton").activeInHierarchy, 15f));
		Run("tap /CanvasScreenSplash/BackGround_HOME/PlayButton");
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 5f));
		Assert.False(PData.ArrMPlatformAchievements[SellEmpire]);

		AccountManager_Script.TotalAmount = 1e12;	// lifetime cash worth 47 bonds, short of the next business level
		Run("wait 1.2", "tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonSellEmpire",
			"tap /CanvasScreenSellEmpire/ScreenClients/Panel/ButtonClaimClients/ClaimClientsButton",
			"tap /CanvasScreenConfirm_script/ImageMessage/ButtonYes");
		Assert.True(PData.ArrMPlatformAchievements[SellEmpire]);
		Assert.Contains(SellEmpire, EasyMobile.GameServices.UnlockedAchievements);

		// Restart reloads the saved data, so the flag still being set shows it was saved, not only
		// set in memory.
		Restart();
		Assert.True(PData.ArrMPlatformAchievements[SellEmpire]);
	}

	[Fact]
	public void ADiamondPackTheStoreDoesNotPayLeavesTheDiamondsAsTheyWere()
	{
		StartAtHome();
		// A distinct count, so any grant or charge shows up in the check below.
		PData.Profile.userdata.diamonds = 7;
		Run("tap /Canvas/BottomPanelButtons/ShopSection/ShopButton");
		Assert.Equal("$1.99", TextAt(Shop + "PanelD20/Button/Texts/txtPrice"));

		// PayNextPurchases is not set here, so the store does not pay. After the wait a message
		// shows and nothing is left pending.
		Run("tap " + Shop + "PanelD700/Button", "wait 0.3");
		Assert.True(Engine.Find("/CanvasScreenMessage/ImageMessage").activeInHierarchy);
		Assert.Equal(7, PData.Profile.userdata.diamonds);
		// pendingIAP can be null when no purchase was ever queued, hence both cases.
		Assert.True(PData.pendingIAP == null || PData.pendingIAP.Count == 0);
		Assert.False(MainController.instance.doingIAP);
	}

	// The store pays (the test's own call), but the server validates each receipt before anything is given, and the
	// stand-in refuses every one: neither a diamond pack nor the server's shop offer priced in money (IAP_TIER10,
	// shown from the second day played, registered with the store when it arrives) gives anything.
	[Fact]
	public void APaidPurchaseWhoseReceiptTheServerRefusesGivesNothing()
	{
		StartAtHome();
		// Second day played, the investment live op done and the live-op clock at 0. These are the
		// conditions under which the refresh is expected to land on LO_MAIN_SHOP.
		PData.Profile.userdata.liveop_daysplayer = 2;
		if (!PData.LiveOpsDone.Contains("LO_MAIN_INVESTMENT")) PData.LiveOpsDone.Add("LO_MAIN_INVESTMENT");
		PData.LiveOpCurrentTime = 0;
		MainController.instance.BackEnd.GetLiveOps();
		// Waits for the offer's price to be registered with the store too, since the card's price
		// is read from ShopLiveOpPrice.
		Assert.True(RunUntil(() => PData.LiveOpCurrentID == "LO_MAIN_SHOP" && InAppPurchasesUnity.instance.ShopLiveOpPrice.ContainsKey("com.galrenix.mag.liveop1"), 10f));
		PData.Profile.userdata.diamonds = 7;
		int chips = PData.Profile.userdata.chips;
		Run("tap /Canvas/BottomPanelButtons/ShopSection/ShopButton");
		LiveOpElementGUI card = CanvasScreenShop_script.Instance.GetLiveOpGUI();
		Assert.Equal("$9.99", card._txtPrice.text);

		// From here the store pays, so any refusal comes from the server's receipt check alone.
		FakeStore.PayNextPurchases = true;
		Run("tap " + Shop + "PanelD115/Button");
		Assert.True(RunUntil(() => !MainController.instance.doingIAP, 5f));
		Assert.True(Active("/CanvasScreenMessage/ImageMessage"));
		Run("tap /CanvasScreenMessage/ImageMessage/ButtonYes");   // the shop stays open
		// Clicked directly with a null event; the card is not reached by a path tap.
		card._btnBuy.OnPointerClick(null);
		Assert.True(RunUntil(() => !MainController.instance.doingIAP, 5f));
		Assert.True(Active("/CanvasScreenMessage/ImageMessage"));

		Assert.Equal(7, PData.Profile.userdata.diamonds);
		Assert.Equal(chips, PData.Profile.userdata.chips);
		Assert.False(PData.LiveOpCurrentBuyed);
		// Unlike the unpaid case, the list must exist here, and be empty.
		Assert.Empty(PData.pendingIAP);
	}

	// Paid while the network is down: the purchase waits, nothing given, until the game comes back with the server.
	[Fact]
	public void APurchasePaidOfflineWaitsForTheServersAnswer()
	{
		StartServer();
		// StartHome, not StartAtHome: only the network and the store's items are awaited.
		StartHome();
		Assert.True(RunUntil(() => MainController.instance.InternetAvailable && InAppPurchasesUnity.instance.shopItems != null, 10f));
		int diamonds = PData.Profile.userdata.diamonds;
		Run("wait 1.5", "tap /Canvas/BottomPanelButtons/ShopSection/ShopButton");	// the shop closes itself once started
		// Nothing listens on port 1 of the loopback address, so server calls fail and the game
		// sees itself offline.
		System.Environment.SetEnvironmentVariable("MAGNATE_SERVER", "http://127.0.0.1:1/");
		Assert.True(RunUntil(() => !MainController.instance.InternetAvailable, 6f));
		FakeStore.PayNextPurchases = true;
		Run("tap " + Shop + "PanelD115/Button", "wait 0.3");
		// Paid while offline: kept once in pendingIAP, with nothing given and no purchase in
		// progress.
		Assert.Single(PData.pendingIAP);
		Assert.False(MainController.instance.doingIAP);

		System.Environment.SetEnvironmentVariable("MAGNATE_SERVER", Server.BaseUrl);
		Assert.True(RunUntil(() => MainController.instance.InternetAvailable, 6f));
		// Resuming from pause is what retries the pending purchase; the network coming back does
		// not do it alone.
		AccountManager_Script.instance.OnApplicationPause(false);
		Assert.True(RunUntil(() => PData.pendingIAP.Count == 0, 5f));
		Assert.True(Active("/CanvasScreenMessage/ImageMessage"));
		// The server refuses the receipt, so once it is handled the diamonds are unchanged.
		Assert.Equal(diamonds, PData.Profile.userdata.diamonds);
	}
}

/*
 * Sends gameplay, tutorial, ad and purchase analytics to DeltaDNA, and in production builds also
 * sends level-ups and real-money purchases to Facebook. Awake starts the DeltaDNA SDK with the dev
 * or live key and hooks the login callback. Start caches the MainController and fills the two
 * level-two business name tables. When login completes, Init tags Crashlytics with the user IDs
 * and raises OnStartedDDNA. Each Save method builds a DeltaDNA GameEvent in the shared
 * optionsEvent field, stamps it with the player's server ID read through _MainController, and
 * records it in the same call, so none of them may run before Start.
 */
using UnityEngine;
using System.Collections.Generic;
using DeltaDNA;
using EasyMobile;
using Facebook.Unity;
using System;


/// <summary>
/// Scene component that other scripts reach through the static instance field to record analytics.
/// </summary>
public class AnalyticController : MonoBehaviour {

    /// <summary>
    /// Awake assigns the component whose Awake ran most recently.
    /// </summary>
    public static AnalyticController instance;

    /// <summary>
    /// Raised at the end of Init, after the start-game first step has been recorded and Crashlytics
    /// has been tagged. It is never raised before login completes.
    /// </summary>
    public static event StartedDDNA OnStartedDDNA;
    public delegate void StartedDDNA();

	/// <summary>
	/// Chosen by StartSDK when Renmera_script.IsProduction() is false.
	/// </summary>
	private static string _DEV_GALRENIX = "YOUR_DDNA_DEV_ENVIRONMENT_KEY";
	/// <summary>
	/// Chosen by StartSDK when Renmera_script.IsProduction() is true.
	/// </summary>
	private static string _LIVE_GALRENIX = "YOUR_DDNA_LIVE_ENVIRONMENT_KEY";
	/// <summary>
	/// Both environment keys share this collect endpoint and the engage endpoint below.
	/// </summary>
	private static string _COLLECT_URL_GALRENIX = "https://collect10074mgntg.deltadna.net/collect/api";
	private static string _ENGAGE_URL_GALRENIX = "https://engage10074mgntg.deltadna.net";

    /// <summary>
    /// Every member's name, produced by ToString, becomes the DeltaDNA event name, so renaming a
    /// member changes the name the backend receives. The numeric values are not sent by this class.
    /// </summary>
    public enum EVENT_ID : byte
    {
        ftueTracking = 0,
        playerLevel,
        playerRoute,
        levelOneBusiness,
        levelOneManagers,
        levelMoney,
        miniGameScore,
        transaction,
        adMultiplier,
        adShow,
        level2LegalBusiness,
        level2IllegalBusiness,
        appleWatchBondEarnings,
        appleWatchIsUsed,
        appsFlyerAttribution,
        firstSteps,
        popUpResponses,
        liveOpsLaunched,
        gameEvents,
        mainGameEvents,
        playerGroup
    };

    /// <summary>
    /// SaveTutorialStepAnalytic sends both the number and the name. The values run from 1 to 13
    /// without gaps and ENDGAME jumps to 20, so WELCOME sends 1, SELLEMPIRE sends 13 and ENDGAME
    /// sends 20.
    /// </summary>
    public enum TUTORIAL_STEPS : byte
    {
        WELCOME = 1,
        FIRSTDOLLARS,
        FIRSTUPGRADE,
        OPENBUSINESS,
        OPENMANAGER,
        SHOWBULK,
        ENTERMENU,
        TIMETRAVEL,
        NEXTLEVELADVISE,
        NEXTLEVELREACH,
        ENTERRANKING,
        ENTERSOCIAL,
        SELLEMPIRE,
        ENDGAME = 20
    };

    /// <summary>
    /// PopUpResponses sends popUpType and popUpResponse as their names. For example, REVIEW with
    /// LATER is recorded as "REVIEW" and "LATER".
    /// </summary>
    public enum popUpType : byte
    {
        NOTIFICATION,
        REVIEW
    };

    public enum popUpResponse : byte
    {
        YES,
        NO,        
        LATER
    };

    public enum gameEventType : byte
    {
        LEVEL,
        GAME,
        SEASON
    };

    /// <summary>
    /// Sent by name as gameEventAction, both by SaveMainGameEvent and by EventAction.
    /// </summary>
    public enum gameEventAction : byte
    {
        SELLEMPIRE,
        FIRST_PLAY,
        VIDEO_ADS,
        CHALLENGE,
        OPEN_BUSINESS,
        TOTAL_MONEY,
        ENTER_EVENT,
        MONEY_ROBBED,
        AVOID_ROBBERY,
        NOTIFICATION,
        VIDEO_AD_MULTIPLIER,
        MINIGAME_DOUBLE_BENEFIT,
        EXIT_EVENT
    };

    public enum EnumAds : byte { BOOSTER = 1 };

    /// <summary>
    /// Sent by name as gameEventInfo by SaveMainGameEvent.
    /// </summary>
    public enum gameEventInfo : byte
    {
        OPEN_BY_PUSH,
        SPENT_DIAMONDS
    };

    /// <summary>
    /// Filled in Start. Index i names the i-th level-two business on that route, because
    /// EnableLevelTwoBusiness passes the generator position straight through as the index.
    /// </summary>
    string[] _level2LegalBusiness;
    string[] _level2IllegalBusiness;
    /// <summary>
    /// Scratch event that every Save method overwrites. Each method builds and records it within
    /// the same call, so nothing carries over from one call to the next.
    /// </summary>
    DeltaDNA.GameEvent optionsEvent;
    MainController _MainController;


    /// <summary>
    /// Unity runs Awake before the Start of the scene's components, so the SDK is started and the
    /// client version is set before later initialization code can record events.
    /// </summary>
    void Awake()
    {
        if (instance != this)
        {
            instance = this;
        }
        DDNA.Instance.Settings.DebugMode = true;
        DDNA.Instance.ClientVersion = Renmera_script.GetAPPVersion();
        if (PlayerPrefs.HasKey("nst"))
        {
        }
        StartSDK();

        // Init receives the user ID when login finishes. Init reads _MainController, so login must
        // complete after this component's Start has run.
        RalreTroController.onLoginDone += Init;


    }

    // Use this for initialization
    void Start()
    {
        // Cached here rather than in Awake. Every Save method dereferences it, so a call made
        // before Start throws a null reference exception.
        _MainController = MainController.instance;

        if (_MainController.DEBUGLOG) Debug.Log("<color='orange'> **** [Plugin INIT] [DDNA] </color>");

        // Ten names per route. SaveLevelTwoLegalBusiness and SaveLevelTwoIllegalBusiness index
        // these arrays directly, so valid indices are 0 to 9.
        _level2LegalBusiness = new string[]{"lemonade_stand", "ice_cream_truck", "car_wash", "bakery", "muffin_franchise", "karaoke_bar", "sports_bar", "nightclub", "restaurant", "hostels" };
        _level2IllegalBusiness = new string[] { "heads_or_tails_scam", "rock_paper_scissors_game", "one_ball_three_cups_scam", "three_card_scams", "arm_wrestling_bets", "darts_game", "cockfight_bets", "illegal_roulette_scam", "wheel_of_fortune_scam", "street_racing_bets" };

    }

    /// <summary>
    /// Login callback. It records the start-game first step, gives Crashlytics the backend user ID
    /// as the user identifier and the DeltaDNA user ID as a key, and then notifies subscribers.
    /// </summary>
    void Init(int user_id)
    {
        if (_MainController.DEBUGLOG) Debug.Log("<color='white'>**** [DDNA] init, user_id: " + user_id + ", DDNA userid: " + DDNA.Instance.UserID + "</color>");
        FirstSteps(Renmera_script.FIRST_STEP_START_GAME);

        Fabric.Crashlytics.Crashlytics.SetUserIdentifier(user_id.ToString());

        Fabric.Crashlytics.Crashlytics.SetKeyValue("DDNAUserID", DDNA.Instance.UserID);

        // With no subscribers the event field is null, so it is checked before it is invoked.
        if (OnStartedDDNA != null)
        {
            OnStartedDDNA();
        }
    }

    /// <summary>
    /// Only the environment key differs between the two branches; the collect and engage URLs are
    /// the same.
    /// </summary>
    private void StartSDK()
    {
        if (!Renmera_script.IsProduction())
            DDNA.Instance.StartSDK(_DEV_GALRENIX, _COLLECT_URL_GALRENIX, _ENGAGE_URL_GALRENIX);
        else
            DDNA.Instance.StartSDK(_LIVE_GALRENIX, _COLLECT_URL_GALRENIX, _ENGAGE_URL_GALRENIX);
    }

    /// <summary>
    /// Initializes EasyMobile notifications only when they are not already initialized, so repeated
    /// calls do nothing further.
    /// </summary>
    public void RegisterForPushNotifications()
    {
        if (!EasyMobile.Notifications.IsInitialized())
        {
            EasyMobile.Notifications.Init();
        }
    }

    /// <summary>
    /// gets the machineID from DDNA instance and returns it.
    /// </summary>
    /// <returns></returns>
    public string GetDDNAID()
    {
        return DDNA.Instance.UserID;
    }

    /// <summary>
    /// The PLAY_AGAIN tutorial step works as a once-only flag. The first call marks it done before
    /// recording the event, so every later call records nothing. The same status string is sent
    /// under both acquisitionChannel and afAttrStatus.
    /// </summary>
    public void AppsFlyerEvent(string status)
    {
        if (!Tutorial_script.instance.CheckStepState((byte)Tutorial_script.TUTsteps.PLAY_AGAIN))
        {
            Tutorial_script.instance.SetTutorialStepToDone((byte)Tutorial_script.TUTsteps.PLAY_AGAIN);
            optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.appsFlyerAttribution.ToString())
            .AddParam("acquisitionChannel", status)
            .AddParam("afAttrStatus", status);
            DDNA.Instance.RecordEvent(optionsEvent);
            if (_MainController.DEBUGLOG) Debug.Log("[DDNA] APSSFLYER DDNA EVENT: " + status);
        }
    }


    /// <summary>
    /// The step is cast through byte to int, so OPENBUSINESS sends step 4 together with
    /// stepDescription "OPENBUSINESS".
    /// </summary>
    public void SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS stepDesc)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.ftueTracking.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("step", (int)(byte)stepDesc)
            .AddParam("stepDescription", stepDesc.ToString());

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    public void SaveMinigameScore(int score)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.miniGameScore.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("minigameScore", score);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// The parameter name carries the level number: level 3 sends "level3" = true. In production,
    /// and only if FB is initialized, Facebook also gets fb_level "Level 3".
    /// </summary>
    public void SavePlayerCompletedLevel(int level)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.playerLevel.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("level" + level, true);

        DDNA.Instance.RecordEvent(optionsEvent);

        if (Renmera_script.IsProduction())
        {
            if (FB.IsInitialized)
            {
                var fbParams = new Dictionary<string, object>();
                fbParams["fb_level"] = "Level " + level;

                FB.LogAppEvent("fb_mobile_level_achieved", parameters: fbParams);
            }
        }
    }

    /// <summary>
    /// Each route becomes its own boolean. MAFIA sends badRoute true and goodRoute false; a team
    /// that is neither MAFIA nor BUSINESS sends both as false.
    /// </summary>
    public void SavePlayerRoute(Renmera_script.TEAM team)
    {


        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.playerRoute.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("badRoute", team == Renmera_script.TEAM.MAFIA)
            .AddParam("goodRoute", team == Renmera_script.TEAM.BUSINESS);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// gameEventExtraInfo is added only when extraInfo is non-empty. The debug line is written
    /// whatever the DEBUGLOG setting.
    /// </summary>
    public void SaveMainGameEvent(gameEventAction action, gameEventInfo info, string extraInfo = null)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.mainGameEvents.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("gameEventAction", action.ToString())
            .AddParam("gameEventInfo", info.ToString());
        if (!string.IsNullOrEmpty(extraInfo))
        {
            optionsEvent.AddParam("gameEventExtraInfo", extraInfo);
        }
        Debug.Log(string.Format("[Analytic] SaveMainGameEvents: {0}, {1}, {2}", action, info, extraInfo));
        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Sends ten booleans with exactly one of them true. businessIndex 3 sets supermarket true and
    /// the other nine false; an index outside 0 to 9 sends all ten as false.
    /// </summary>
    public void SaveLevelOneBusiness(int businessIndex)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.levelOneBusiness.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("hotdog", businessIndex == 0)
            .AddParam("fastfood", businessIndex == 1)
            .AddParam("foodtruck", businessIndex == 2)
            .AddParam("supermarket", businessIndex == 3)
            .AddParam("motel", businessIndex == 4)
            .AddParam("mall", businessIndex == 5)
            .AddParam("horserenbaan", businessIndex == 6)
            .AddParam("stadium", businessIndex == 7)
            .AddParam("casino", businessIndex == 8)
            .AddParam("chipsfactory", businessIndex == 9);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// The business name comes from _level2LegalBusiness, so businessIndex must be 0 to 9 and Start
    /// must already have filled the array. event_name and values are fixed strings.
    /// </summary>
    public void SaveLevelTwoLegalBusiness(int businessIndex)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.level2LegalBusiness.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
        .AddParam("event_name", "L2 Legal Business")
        .AddParam("parameter", _level2LegalBusiness[businessIndex])
        .AddParam("values", true);
        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Mirrors SaveLevelTwoLegalBusiness but reads names from _level2IllegalBusiness.
    /// </summary>
    public void SaveLevelTwoIllegalBusiness(int businessIndex)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.level2IllegalBusiness.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
        .AddParam("event_name", "L2 Illegal Business")
        .AddParam("parameter", _level2IllegalBusiness[businessIndex])
        .AddParam("values", true);
        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Counts active generators from the start of the array and stops at the first inactive one. It
    /// then records one event per counted business on the player's route, illegal for MAFIA and
    /// legal for any other team. For example, Active states true, true, false, true give
    /// level2Index 2, so only businesses 0 and 1 are recorded.
    /// </summary>
    public void EnableLevelTwoBusiness(Generator[] arrGenerators)
    {
        int level2Index = 0;
        for (int i = 0, total = arrGenerators.Length; i < total; i++)
        {
            if (arrGenerators[i].Active) level2Index++;
            else
                break;
        }

        if (_MainController.PData.Team == Renmera_script.TEAM.MAFIA)
        {
            for (int i = 0; i < level2Index; i++)
            {
                SaveLevelTwoIllegalBusiness(i);
            }
        }
        else
        {
            for (int i = 0; i < level2Index; i++)
            {
                SaveLevelTwoLegalBusiness(i);
            }
        }
    }



    /// <summary>
    /// Same scheme as SaveLevelOneBusiness, with one true flag per manager. An index outside 0 to 9
    /// sends every flag as false.
    /// </summary>
    public void SaveLevelOneManagers(int businessIndex)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.levelOneManagers.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("hotdogManager", businessIndex == 0)
            .AddParam("fastfoodManager", businessIndex == 1)
            .AddParam("foodtruckManager", businessIndex == 2)
            .AddParam("supermarketManager", businessIndex == 3)
            .AddParam("motelManager", businessIndex == 4)
            .AddParam("mallManager", businessIndex == 5)
            .AddParam("horserenbaanManager", businessIndex == 6)
            .AddParam("stadiumManager", businessIndex == 7)
            .AddParam("casinoManager", businessIndex == 8)
            .AddParam("chipsfactoryManager", businessIndex == 9);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// The earnings arrive as a string and are forwarded unchanged.
    /// </summary>
    public void SaveAppleWatchBondEarning(string earnings)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.appleWatchBondEarnings.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("bondEarnings", earnings);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    public void SaveAppleWatchIsUsed()
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.appleWatchIsUsed.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("appleWatchUsed", true);


        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// The parameter name carries the level: level 2 with completed 0.5 sends "levelMoney2" = 0.5.
    /// </summary>
    public void SaveLevelMoney(int level, float completed)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.levelMoney.ToString())
        .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
        .AddParam("levelMoney" + level, completed);


        DDNA.Instance.RecordEvent(optionsEvent);
    }


    public void SaveAdShow(string type)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.adShow.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("adType", type);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// multiplierEnabled is always true; only lastExpired comes from the caller.
    /// </summary>
    public void SaveAdMultiplier(bool lastExpired)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.adMultiplier.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("multiplierEnabled", true)
            .AddParam("lastExpired", lastExpired);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Item bought with CASH from the Shopview
    /// </summary>
    /// <param name="pID">P ID.</param>
    public void SaveTransactionBooster(int level, int pID, Buyable.CurrencyType currency)
    {
        // Received is one Booster item named after the currency, and spent is one unit of that
        // currency. For example, the transaction name becomes "BOOSTER - " followed by the
        // currency enum name.
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.transaction.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("userLevel", level)
            .AddParam("transactionName", "BOOSTER - " + currency)
            .AddParam("productID", pID.ToString())
            .AddParam("transactionType", "TRADE")
            .AddParam("clientVersion", DDNA.Instance.ClientVersion)
            .AddParam("productsReceived", new Product().AddItem(currency.ToString(), "Booster", 1))
            .AddParam("productsSpent", new Product().AddVirtualCurrency(currency.ToString(), "CASH", 1));

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Business dealbought with CASH, this is a pre-INVEST action, the registered action is not the purchase
    /// is the result of the purchase.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="businessNumber">Business number.</param>
    /// <param name="dealAmount">Deal amount.</param>
    public void SaveTransactionDeal(int level, int businessNumber, int dealAmount)
    {
        // productID becomes "business " plus the number, and spent is dealAmount units of the
        // CHIPS virtual currency of type CASH.
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.transaction.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("userLevel", level)
            .AddParam("transactionName", "DEAL")
            .AddParam("productID", "business " + businessNumber)
            .AddParam("transactionType", "TRADE")
            .AddParam("clientVersion", DDNA.Instance.ClientVersion)
            .AddParam("productsReceived", new Product().AddItem("Deal", "Deal", 1))
            .AddParam("productsSpent", new Product().AddVirtualCurrency("CHIPS", "CASH", dealAmount));
        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Investiment bought with virtual currency, in this case diamonds.
    /// </summary>
    /// <param name="level">Level</param>
    public void SaveInvestments(int level, string investmentName, string investmentID)
    {
        // productID gets "_" plus the user group appended unless the group is "A": "3x" for group
        // "B" becomes "3x_B". The transaction name is "INVESTMENTS - " followed by investmentName.
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.transaction.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("userLevel", level)
            .AddParam("transactionName", "INVESTMENTS - " + investmentName)
            .AddParam("productID", investmentID + (_MainController.PData.Profile.userAB != "A" ? "_" + _MainController.PData.Profile.userAB : ""))
            .AddParam("clientVersion", DDNA.Instance.ClientVersion)
            .AddParam("transactionType", "TRADE");


        // Each known investment ID maps to a received item and a diamond price taken from
        // ShopController. An ID that matches no branch is still recorded, without productsReceived
        // or productsSpent.
        if (investmentID == "3x")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Multiplier", "Booster", 3));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_X3_PRICE));
        }
        else if (investmentID == "12x")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Multiplier", "Booster", 12));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_X12_PRICE));
        }
        else if (investmentID == "27x")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Multiplier", "Booster", 27));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_X27_PRICE));
        }
        else if (investmentID == "99x")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Multiplier", "Booster", 99));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_X99_PRICE));
        }
        else if (investmentID == "501x")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Multiplier", "Booster", 501));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_X501_PRICE));
        }
        else if (investmentID == "timetravel_24")
        {
            // Time travel is reported in seconds: 86400 is 24 × 3600, 604800 is 7 days and 1209600
            // is 14 days.
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Time", "Seconds", 86400));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_TRAVEL24H_PRICE));
        }
        else if (investmentID == "timetravel_7d")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Time", "Seconds", 604800));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_TRAVEL7D_PRICE));
        }
        else if (investmentID == "timetravel_14d")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Time", "Seconds", 1209600));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_TRAVEL14D_PRICE));
        }
        else if (investmentID == "nocashreset")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("No cash reset", "reset", 1));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_NOCASHRESET_PRICE));
        }
        else if (investmentID == "500chips")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Chips", "Currency", 500));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_CHIPS500_PRICE));
        }
        else if (investmentID == "1000chips")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Chips", "Currency", 1000));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_CHIPS1000_PRICE));
        }
        else if (investmentID == "ad_booster_12")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Ad booster 12h", "time", 1));
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", ShopController.Instance.BOOSTER_AD12H_PRICE));
        }
        else if (investmentID == "ad_multiplier")
        {
            optionsEvent.AddParam("productsReceived", new Product().AddItem("Ad multiplier", "ad multiplier", 2));
            // This branch uses a fixed 15 diamonds instead of a ShopController price.
            optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", 15));
        }

        // The theme is added only outside the HOME scene and only when the current event level's
        // ThemeID is non-empty. The && short-circuits, so the EventLevels lookup is skipped in
        // HOME.
        if (_MainController.currentScene != Renmera_script.LEVELS.HOME && !string.IsNullOrEmpty(_MainController.PData.EventLevels[_MainController.levelID].ThemeID))
        {
            optionsEvent.AddParam("gameEventThematic", _MainController.PData.EventLevels[_MainController.levelID].ThemeID);
        }

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// The received product comes from the caller. The diamonds spent are read from
    /// LiveOpsController's current live op, so a live op must be current when this is called.
    /// </summary>
    public void SaveInvestmentLiveOP(int level, string investmentID, Product loProduct)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.transaction.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("userLevel", level)
            .AddParam("transactionName", "INVESTMENTS - LIVE OP")
            .AddParam("productID", investmentID + (_MainController.PData.Profile.userAB != "A" ? "_" + _MainController.PData.Profile.userAB : ""))
            .AddParam("clientVersion", DDNA.Instance.ClientVersion)
            .AddParam("transactionType", "TRADE");


        optionsEvent.AddParam("productsReceived", loProduct);
        optionsEvent.AddParam("productsSpent", new Product().AddVirtualCurrency("Diamonds", "DIAMONDS", LiveOpsController.instance.currentLiveOp.price.diamonds));

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Investment bought with REAL CURRENCY REAL MONEY sync IAP
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="iapID">Iap ID.</param>
    public void SaveIAPLiveOP(int level, string iapID, Product loProduct, int rewardDiamondIndex)
    {
        // The price is looked up in the InAppPurchasesUnity tiers by the current live op's tier.
        // Tier values are integers scaled by 100, as the Facebook call below divides by 100f: a
        // tier value of 499 is logged as 4.99 USD.
        int liveOpPrice = InAppPurchasesUnity.instance.Tiers[LiveOpsController.instance.currentLiveOp.price.tier];
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.transaction.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("userLevel", level)
            .AddParam("transactionName", "IAP - LIVE OP")
            .AddParam("productID", iapID + (_MainController.PData.Profile.userAB != "A" ? "_" + _MainController.PData.Profile.userAB : ""))
            .AddParam("clientVersion", DDNA.Instance.ClientVersion)
            .AddParam("transactionType", "PURCHASE");


        optionsEvent.AddParam("productsReceived", loProduct);
        optionsEvent.AddParam("productsSpent", new Product().SetRealCurrency("USD", liveOpPrice));//0.99x100

        // In a sandbox app nothing is recorded, neither to DeltaDNA nor to Facebook.
        if (!Renmera_script.MG_APP_IS_SANDBOX)
        {
            DDNA.Instance.RecordEvent(optionsEvent);
            if (Renmera_script.IsProduction())
            {
                int diamonds = 0;
                // A rewardDiamondIndex of 1000 or more skips the reward lookup, and Facebook is
                // told 0 diamonds.
                if (rewardDiamondIndex < 1000)
                {
                    diamonds = LiveOpsController.instance.currentLiveOp.rewards[rewardDiamondIndex].pivot.value;
                }
                if (FB.IsInitialized)
                {
                    FB.LogPurchase(liveOpPrice / 100f, "USD"
                    , new Dictionary<string, object>() {
                        {"userLevel", level},
                        {"productID", iapID},
                        {"currencyReceived", "Diamonds"},
                        {"productsReceived", diamonds }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Real-money diamond pack purchase. The transaction name is "IAP - " followed by iapName, and
    /// the productID carries the same group suffix as SaveInvestments.
    /// </summary>
    public void SaveIAP(int level, string iapName, string iapID)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.transaction.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("userLevel", level)
            .AddParam("transactionName", "IAP - " + iapName)
            .AddParam("productID", iapID + (_MainController.PData.Profile.userAB != "A" ? "_" + _MainController.PData.Profile.userAB : ""))
            .AddParam("clientVersion", DDNA.Instance.ClientVersion)
            .AddParam("transactionType", "PURCHASE");

        int diamondAmount = 0;
        int price = 0;

        // Six known product IDs map in order to shopItems 0 to 5 and to their tier keys. Any other
        // ID is still recorded, with 0 diamonds and a price of 0.
        if (iapID == "com.galrenix.mag.diamonds2")
        {
            diamondAmount = InAppPurchasesUnity.instance.shopItems[0].rewardNum;
            price = InAppPurchasesUnity.instance.Tiers["IAP_TIER2"];
        }

        else if (iapID == "com.galrenix.mag.diamonds5")
        {
            diamondAmount = InAppPurchasesUnity.instance.shopItems[1].rewardNum;
            price = InAppPurchasesUnity.instance.Tiers["IAP_TIER5"];
        }

        else if (iapID == "com.galrenix.mag.diamonds10")
        {
            diamondAmount = InAppPurchasesUnity.instance.shopItems[2].rewardNum;
            price = InAppPurchasesUnity.instance.Tiers["IAP_TIER10"];
        }

        else if (iapID == "com.galrenix.mag.diamonds20b")
        {
            diamondAmount = InAppPurchasesUnity.instance.shopItems[3].rewardNum;
            price = InAppPurchasesUnity.instance.Tiers["IAP_TIER20"];
        }
        else if (iapID == "com.galrenix.mag.diamonds50b")
        {
            diamondAmount = InAppPurchasesUnity.instance.shopItems[4].rewardNum;
            price = InAppPurchasesUnity.instance.Tiers["IAP_TIER50"];
        }
        else if (iapID == "com.galrenix.mag.diamonds60b")
        {
            diamondAmount = InAppPurchasesUnity.instance.shopItems[5].rewardNum;
            price = InAppPurchasesUnity.instance.Tiers["IAP_TIER60"];
        }

        optionsEvent.AddParam("productsReceived", new Product().AddItem("Diamonds", "Currency", diamondAmount));
        // The price stays in the scaled integer unit here; it is divided by 100 only for the
        // Facebook call.
        optionsEvent.AddParam("productsSpent", new Product().SetRealCurrency("USD", price));//0.99x100
        if (_MainController.currentScene != Renmera_script.LEVELS.HOME && !string.IsNullOrEmpty(_MainController.PData.EventLevels[_MainController.levelID].ThemeID))
        {
            optionsEvent.AddParam("gameEventThematic", _MainController.PData.EventLevels[_MainController.levelID].ThemeID);
        }

        // As in SaveIAPLiveOP, sandbox apps record nothing. Facebook is also skipped outside
        // production or when FB is not initialized.
        if (!Renmera_script.MG_APP_IS_SANDBOX)
        {
            DDNA.Instance.RecordEvent(optionsEvent);

            if (Renmera_script.IsProduction())
            {
                if (FB.IsInitialized)
                {
                    FB.LogPurchase(price / 100f, "USD"
                    , new Dictionary<string, object>() {
                        {"userLevel", level},
                        {"productID", iapID},
                        {"currencyReceived", "Diamonds"},
                        {"productsReceived", diamondAmount }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Init calls this with Renmera_script.FIRST_STEP_START_GAME; other callers pass their own step
    /// names.
    /// </summary>
    public void FirstSteps(string step)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.firstSteps.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("step_name", step);

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    public void PopUpResponses(popUpType puType, popUpResponse answer)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.popUpResponses.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("popUpType", puType.ToString())
            .AddParam("answer", answer.ToString());

        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Records the launched live op's identifier as liveOpID.
    /// </summary>
    public void liveOpsLaunched(string lopID)
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.liveOpsLaunched.ToString())
        .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
        .AddParam("liveOpID", lopID);
        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// The theme and gameEventID come from the current levelID, with no scene or empty-theme check
    /// like the one in SaveInvestments, so this assumes an event level is loaded. value defaults to
    /// 1, and gameEventExtraInfo is added only when non-empty.
    /// </summary>
    public void EventAction(gameEventAction type, int value = 1, string xtraValue = "")
    {
        optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.gameEvents.ToString())
        .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
        .AddParam("gameEventThematic", _MainController.PData.EventLevels[_MainController.levelID].ThemeID)
        .AddParam("gameEventID", _MainController.levelID)
        .AddParam("gameEventType", gameEventType.LEVEL.ToString())
        .AddParam("gameEventAction", type.ToString())
        .AddParam("gameEventValue", value);
        if (!string.IsNullOrEmpty(xtraValue))
        {
            optionsEvent.AddParam("gameEventExtraInfo", xtraValue);
        }
        if (_MainController.DEBUGLOG)
        {
            // The debug line reads the theme and event IDs from EventController, not from the
            // MainController data sent above.
            Debug.Log("[EVENT ACTION] -- theme:" + EventController.instance.currentLevelsEvent[_MainController.levelID].EventData.jsonid + ", ID: " + EventController.instance.currentLevelsEvent[_MainController.levelID].EventData.eventid);
        }
        DDNA.Instance.RecordEvent(optionsEvent);
    }

    /// <summary>
    /// Sends the player's user group only when it is non-empty; a null or empty group records
    /// nothing.
    /// </summary>
    public void PlayerGroup()
    {
        if (!String.IsNullOrEmpty(_MainController.PData.Profile.userAB))
        {
            optionsEvent = new DeltaDNA.GameEvent(EVENT_ID.playerGroup.ToString())
            .AddParam("uniqueServerID", _MainController.PData.Profile.beuid)
            .AddParam("playerGroup", _MainController.PData.Profile.userAB);
            DDNA.Instance.RecordEvent(optionsEvent);
        }
    }
}

/*
 * Runs the home level of the game: it reads the home XML into achievements, business levels, daily
 * rewards, challenges and, for the current business level, the rooms and their cash and bond
 * upgrades, then binds that data to the room, upgrade-row and map objects of the scene. Loading is
 * a chain of delayed steps (Start, CustomAwake, CustomStart, preInit). This chain restores the
 * saved PData and credits offline time. Only then does it start the half-second CustomUpdate loop
 * and let StartGame enter the level. The static money and bond fields are shared state that other
 * scripts read; purchases, selling the empire and moving to a business level change them here and
 * then call Initialization again to rebuild the scene. The static benefit and cost helpers combine
 * achievements, upgrades, deals, boosters and bonds into each room's profit and price, and
 * FillPlayerData and Save write everything back to PData on pause, quit, level changes and logins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System;
using Facebook.Unity;

/// <summary>
/// The HOME level controller: the main empire (business levels 0-3), home twin of NewLevelController.
/// It reads the home level XML (Resources/Levels/home, same tags as the event XML), runs the money and bonds state,
/// the rooms (Generator_Script), the cash and bond upgrades, the sell empire, the team choice, the business map,
/// the offline earnings (CanvasScreenWelcome_script) and saves the home level in PData through MainController.
/// </summary>
public class AccountManager_Script : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Single scene instance reached by the static helpers below; most of them dereference it
    /// without a null check, so they may only run after Awake.
    /// </summary>
    public static AccountManager_Script instance = null;
    #region const
    /// <summary>
    /// Ceiling for CurrentAmount and TotalAmount, applied each CustomUpdate; it stays about ten
    /// times below the largest double, so a few more additions or multiplications cannot reach
    /// infinity.
    /// </summary>
    private const double MAXVALUEALLOWED = 1.7e+307;
    /// <summary>
    /// Delay in seconds between the Invoke steps of the loading chain, so each step runs on a later
    /// frame.
    /// </summary>
    private const float LOADING_TIME_STEPS = 0.1f;
    private const double MAX_TIME_PASSED = 3000000; //Offline time above this is refused (as NewLevelController.CheckTime)
    private const double BONDS_DIVIDER = 1e13;      //Bonds = 150 * sqrt(TotalAmount / BONDS_DIVIDER) - bonds already claimed
    private const double BONDS_FACTOR = 150;
    private const int NUM_BUSINESS_LEVELS = 4;
    private const string HOME_XML = "Levels/home";
    #endregion

    /// <summary>
    /// Alert handlers receive true to show a badge or play its animation and false to clear it.
    /// </summary>
    public delegate void AlertDelegate(bool play);
    /// <summary>
    /// The menu alert is raised with true whenever one of the cash, sell-empire or new-level alerts
    /// turns on; CheckonNewMenuAlert recomputes it from the three flags.
    /// </summary>
    public static event AlertDelegate onNewMenuAlert;
    public static event AlertDelegate onNewCashAlert;
    public static event AlertDelegate onNewBondsAlert;
    public static event AlertDelegate onNewSellEmpireAlert;
    public static event AlertDelegate onNewRewardsAlert;
    public static event AlertDelegate onNewLevelAlert;
    /// <summary>
    /// Raised after loading, after a business level change and after the team choice, so listeners
    /// redraw anything tied to the current level or team.
    /// </summary>
    public static event System.Action OnUpdateNewLevel;

    /// <summary>
    /// Parsed home XML, loaded once in Start and reused by rebootData, LoadTables and every
    /// LoadBusiness call.
    /// </summary>
    XmlDocument _XMLData;

    //Money and bonds
    public static double TotalAmount;
    /// <summary>
    /// CurrentAmount is the spendable wallet: cash upgrades take from it, and Reset and
    /// GoToBusinessLevel set it to 0. TotalAmount is never lowered by purchases, resets or level
    /// changes in this class, and it drives the bond formula and the business level costs.
    /// </summary>
    public static double CurrentAmount;
    public static double TotalAmountInPause;
    /// <summary>
    /// CurrentClientsReclaimed is the bond balance that bond upgrades spend and that boosts every
    /// room's profit; TotalLifeTimeClients only grows, and it is subtracted in CalcAvailableClients
    /// so bonds already claimed are not counted twice.
    /// </summary>
    public static double CurrentClientsReclaimed;
    public static double TotalLifeTimeClients;
    public static double AvailableClients;
    /// <summary>
    /// Purchase step of the rooms, cycled by setGlobalMultiplier through 1, 10, 100, 0 (shown as
    /// MAX) and -1 (shown as LvL).
    /// </summary>
    public static int GlobalMultiplier = 1;
    /// <summary>
    /// 0 means no ad booster is running; adCountDownClock copies the profile's admultiplier here
    /// while PData.TimeFinishAdBooster is in the future.
    /// </summary>
    public static int AdMultiplier;
    /// <summary>
    /// Seconds of offline time credited on load or resume, already clamped by CalcTimePassed.
    /// </summary>
    public static double TimePassed = 0;
    /// <summary>
    /// Turns true in preInit and false again in CancelRefreshData; resume, quit and StartGame check
    /// it so they never touch half-loaded data.
    /// </summary>
    public static bool FinishFirstLoading = false;

    /// <summary>
    /// Base bond bonus per claimed bond: with 100 bonds and a ratio of 0.02, GetCurrentBenefit adds
    /// 100 × 0.02 = 2 times the room's profit on top of it.
    /// </summary>
    public static float ClientRate = 0.02f;         //Extra profit of every bond claimed
    public static float ClientRateFB = 0.02f;       //Extra ratio for the players logged in with Facebook
    public static double MINBONDS = 10;             //Bonds needed to sell the empire the first time
    public static double TeamChoiceCost = 25000000000000; //Lifetime cash that unlocks the team choice (CanvasScreenChoice_script.TOTALTOUNLOCK)

    /// <summary>
    /// Deals bought by the player, saved with FillPlayerData; expired entries stay in the list and
    /// are simply skipped by GetCurrentBenefit.
    /// </summary>
    public static List<UserDeal> userDealList = new List<UserDeal>();

    [HideInInspector]
    public int AdBoosterTimeLength = 4;

    //Level data
    [HideInInspector]
    public Achievement[] ArrAchievements;
    [HideInInspector]
    public Dictionary<int, List<int>> DicArrAchievement;
    [HideInInspector]
    public Generator[] ArrGenerators;
    [HideInInspector]
    public Dictionary<int, Upgrade> ArrUpgrades;
    [HideInInspector]
    public Dictionary<int, Upgrade> ArrUpgradesBonds;
    [HideInInspector]
    public Business[] ArrBusiness;
    [HideInInspector]
    public MainChallengeModel[] ArrChallenges;
    [HideInInspector]
    public Dictionary<MainChallengeModel.ChallengeType, int> TotalChallengesNumber;
    [HideInInspector]
    public DailyReward[] ArrDailyRewards;
    [HideInInspector]
    public DailyRewardController dailyRewardController;

    //Scene elements (the rooms, the upgrade rows of the Cash screen, the business map)
    public Generator_Script[] ArrGeneratorsScript;
    /// <summary>
    /// Upgrade rows found under /Pool in Awake; InitUpgradeRows binds one upgrade to each row, so
    /// the pool size caps how many upgrades can be shown.
    /// </summary>
    [HideInInspector]
    public BuyableController[] ArrUpgradesScript;
    [HideInInspector]
    public BuyableController[] ArrUpgradesBondsScript;
    public Business_Script[] ArrBusinessScript;
    public Sprite[] RankingIndicatorsImgs;
    [HideInInspector]
    public GameObject[] BoostersPanels;

    [HideInInspector]
    public GameObject MenuSection;
    [HideInInspector]
    public GameObject QuestsObject;
    [HideInInspector]
    public Text QuestText;
    [HideInInspector]
    public Image ProfileImage;
    [HideInInspector]
    public ScrollRect ScrollGenerators;
    [HideInInspector]
    public Slider BusinessLevelSlider;

    [HideInInspector]
    public bool AllreadyNewAlertIsShowed = false;
    [HideInInspector]
    public bool ButtonBusinessIsPressed = false;
    [HideInInspector]
    public bool searchForBuyAllCash = true;
    [HideInInspector]
    public bool searchForBuyAllClients = true;
    /// <summary>
    /// Cost of all cash upgrades affordable together, cheapest first, as last computed by
    /// CalcBuyAll; BuyAllAmountClients is the same for bond upgrades.
    /// </summary>
    [HideInInspector]
    public double BuyAllAmount = 0;
    [HideInInspector]
    public double BuyAllAmountClients = 0;

    #region Static helpers
    /// <summary>
    /// Scratch values shared by the static benefit and cost helpers; each call overwrites them, so
    /// their values mean nothing between calls.
    /// </summary>
    private static double cbMultiplier;
    private static double cbTotal = 0;
    private static double achievementMultiplier;
    private static double csCurrentCost;
    /// <summary>
    /// Scratch list reference reused by the achievement helpers; it always points into
    /// DicArrAchievement and is reassigned by each call.
    /// </summary>
    private static List<int> ListIndex;
    #endregion
    /// <summary>
    /// Eleven buckets of upgrade ids: buckets 0 to 9 hold the upgrades of room 0 to 9, and bucket
    /// 10 holds those marked for every room (generatorIndex -1).
    /// </summary>
    private List<int>[] DicArrUpgrades = new List<int>[11];
    private List<int>[] DicArrUpgradesBonds = new List<int>[11];

    private Transform _myTransform;
    private Text _txtAmount;
    private Text _txtMultiplier;
    private Transform _trAchievementsContent;
    private AchievementController[] _arrAchievementsScript;

    /// <summary>
    /// Position in the loading chain: 0 to 2 run in CustomAwake, 3 and 4 in CustomStart, and the
    /// index only moves forward.
    /// </summary>
    int StartStepIndex = 0;
    /// <summary>
    /// True until the first CalcAmountInPause; while true, Initialization credits offline time, and
    /// once false only CheckTime on resume does it.
    /// </summary>
    private bool showResumeMessage = true;
    /// <summary>
    /// Set when offline earnings are worth a popup, held until the level is shown, then cleared by
    /// ShowWelcome.
    /// </summary>
    private bool _welcomePending = false;
    /// <summary>
    /// Records a StartGame call that came before loading finished; preInit calls StartGame again
    /// when it is set.
    /// </summary>
    private bool _startGameRequested = false;
    /// <summary>
    /// Makes StartGame run its entry only once and gates the resume welcome and the tutorial
    /// checks.
    /// </summary>
    private bool _gameStarted = false;
    /// <summary>
    /// Last values sent for each alert; the alert events fire only when a freshly computed value
    /// differs from these.
    /// </summary>
    private bool _cashAlertOn = false;
    private bool _bondsAlertOn = false;
    private bool _sellEmpireAlertOn = false;
    private bool _newLevelAlertOn = false;
    private bool _challengesLoaded = false;

    private MainController _MainController;
    /// <summary>
    /// Seconds counted in half-second ticks since the last profile upload in CustomUpdate.
    /// </summary>
    private float _timeSinceLastPause = 0;
    #endregion

    /// <summary>
    /// Keeps the first instance built; Awake later assigns instance unconditionally, so the scene
    /// object wins.
    /// </summary>
    public AccountManager_Script()
    {
        if (AccountManager_Script.instance == null)
            AccountManager_Script.instance = this;
    }

    #region Application events
    /// <summary>
    /// Quit saves through CustomExitApplication, which does nothing until the first loading has
    /// finished.
    /// </summary>
    public void OnApplicationQuit()
    {
        if (_MainController != null && _MainController.DEBUGLOG)
        {
            Debug.Log("**** BYE BYE PLAYER! (QUIT)");
        }
        CustomExitApplication();
    }

    /// <summary>
    /// On pause the profile is sent to the back end and the level is saved. On resume nothing
    /// happens before the first loading ends, and offline time is not credited while a purchase or
    /// an ad is in progress.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (_MainController != null && _MainController.DEBUGLOG)
            {
                Debug.Log("**** BYE BYE PLAYER! (PAUSE)");
            }
            // The player's data goes to the server.
            if (_MainController != null && _MainController.BackEnd != null)
                _MainController.BackEnd.UpdateUserProfileDB(false);
            CustomExitApplication();
        }
        else
        {
            // A resume during loading is skipped, since Initialization credits the offline time
            // itself.
            if (_MainController == null || !FinishFirstLoading)
                return;

            if (_MainController.DEBUGLOG)
            {
                Debug.Log("**** WELCOME PLAYER!");
            }

            // Returning from a purchase or ad window also fires this event, so the offline
            // earnings and pending purchase check wait for a real return.
            if (!_MainController.doingIAP && !_MainController.doingAd)
            {
                CheckTime();
                InAppPurchasesUnity.instance.CheckPendingIAPs();
            }
        }
    }

    /// <summary>
    /// Resume path for offline time. It runs only after the first credit, because until then
    /// showResumeMessage is still true and Initialization handles it.
    /// </summary>
    void CheckTime()
    {
        CalcTimePassed();

        if (!showResumeMessage)
        {
            // Cleared before the rooms resume, so an earlier resume's amount is not shown again.
            TotalAmountInPause = 0;
            CalcAmountInPause();
            // Before StartGame the welcome stays pending; StartGame shows it when the player
            // enters.
            if (_gameStarted)
                ShowWelcome();
            LiveOpsController.instance.UpdateLiveOpsUserData();
        }
    }

    //The offline time since the last save (PData.TimeOnPause); 0 when it is negative or too long
    void CalcTimePassed()
    {
        // Difference between the current time in seconds and the TimeOnPause stamped by
        // FillPlayerData: a save 600 seconds ago gives 600, and a clock moved backwards gives a
        // negative value that becomes 0.
        TimePassed = Renmera_script.GetSecondsNow() - _MainController.PData.TimeOnPause;
        if (TimePassed < 0 || TimePassed > MAX_TIME_PASSED)
        {
            TimePassed = 0;
        }
    }
    #endregion

    #region Boot
    /// <summary>
    /// Resets the static state, because statics survive a scene reload, and finds the scene objects
    /// by absolute paths, so renaming any object on those paths breaks loading.
    /// </summary>
    void Awake()
    {
        // Assigned unconditionally, unlike the constructor, so a reloaded scene replaces the old
        // instance.
        instance = this;
        _myTransform = transform;

        // Zeroed here so that Load starts from a clean slate; the saved values come back in
        // ImportPDATA.
        TotalAmountInPause = 0;
        CurrentAmount = 0;
        TotalAmount = 0;
        CurrentClientsReclaimed = 0;
        TotalLifeTimeClients = 0;
        AvailableClients = 0;
        FinishFirstLoading = false;
        GlobalMultiplier = 1;
        AdMultiplier = 0;
        TimePassed = 0;
        userDealList = new List<UserDeal>();
        dailyRewardController = new DailyRewardController();

        //Scene references of the home main screen (/Canvas)
        MenuSection = _myTransform.Find("/Canvas/BottomPanelButtons/MenuSection").gameObject;
        QuestsObject = _myTransform.Find("/Canvas/Quest").gameObject;
        QuestText = _myTransform.Find("/Canvas/Quest/Text").GetComponent<Text>();
        ProfileImage = _myTransform.Find("/Canvas/TopPanel/Amount/ProfileImage").GetComponent<Image>();
        ScrollGenerators = _myTransform.Find("/Canvas/BoardGame").GetComponent<ScrollRect>();
        BusinessLevelSlider = _myTransform.Find("/Canvas/BottomPanelButtons/BusinessSection/SliderBusinessProgress").GetComponent<Slider>();
        _txtAmount = _myTransform.Find("/Canvas/TopPanel/Amount/AmountText").GetComponent<Text>();
        _txtMultiplier = _myTransform.Find("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text").GetComponent<Text>();

        //The rooms of the board, when the scene does not give them
        if (ArrGeneratorsScript == null || ArrGeneratorsScript.Length == 0)
        {
            // Inactive rooms are included (the true argument) because Initialization switches
            // rooms on and off by the size of the business.
            ArrGeneratorsScript = _myTransform.Find("/Canvas/BoardGame/Content").GetComponentsInChildren<Generator_Script>(true);
        }

        // Upgrade and achievement rows live under /Pool; InitUpgradeRows and
        // InitAchievementsScreen later move them into their screens.
        ArrUpgradesScript = _myTransform.Find("/Pool/UpgradeCash").GetComponentsInChildren<BuyableController>();
        ArrUpgradesBondsScript = _myTransform.Find("/Pool/UpgradeBonds").GetComponentsInChildren<BuyableController>();
        _arrAchievementsScript = _myTransform.Find("/Pool/Achievements").GetComponentsInChildren<AchievementController>();

        // Guarantees three ranking sprites so indexing 0 to 2 never goes out of range; slots added
        // here stay null.
        if (RankingIndicatorsImgs == null || RankingIndicatorsImgs.Length < 3)
        {
            RankingIndicatorsImgs = new Sprite[3];
        }
    }

    /// <summary>
    /// MainController.instance is read here, not in Awake, so the controller's own Awake has run by
    /// then.
    /// </summary>
    void Start()
    {
        _MainController = MainController.instance;

        _XMLData = new XmlDocument();
        // Parses the whole home XML once; a missing resource makes GetHomeXML throw and stops the
        // loading chain.
        _XMLData.LoadXml(GetHomeXML());

        // Static tables (prefixes, achievements, map, rewards, challenges) must exist before Load
        // builds the rooms of the business level.
        rebootData();

        // Starts the delayed loading chain instead of loading everything in one frame.
        Invoke("CustomAwake", LOADING_TIME_STEPS);
    }

    /// <summary>
    /// Loads the TextAsset at Resources/Levels/home and returns its text.
    /// </summary>
    string GetHomeXML()
    {
        TextAsset xml = Resources.Load(HOME_XML) as TextAsset;
        return xml.text;
    }

    //All loading stuff in CustomAwake / CustomStart, step by step (as NewLevelController)
    public void CustomAwake()
    {
        // Step 0 stamps the first play time once; a value of 0 means it was never set.
        if (StartStepIndex == 0)
        {
            // TimeFirstPlay is only set when still 0, so later loads keep the original moment.
            if (_MainController.PData.TimeFirstPlay == 0)
            {
                _MainController.PData.TimeFirstPlay = Renmera_script.GetSecondsNow();
            }
            StartStepIndex++;
            Invoke("CustomAwake", LOADING_TIME_STEPS);
            return;
        }

        if (StartStepIndex == 1)
        {
            // Step 1 moves on only when Load reports success; Load always passes true, but a false
            // would freeze the chain at this step.
            Load((bool success) =>
            {
                if (success)
                {
                    StartStepIndex++;
                    Invoke("CustomAwake", LOADING_TIME_STEPS);
                }
            });
            return;
        }

        // Step 2 hands over to CustomStart after one more delay.
        if (StartStepIndex == 2)
        {
            StartStepIndex++;
            Invoke("CustomStart", LOADING_TIME_STEPS);
            return;
        }
    }

    /// <summary>
    /// Step 3 binds data to the scene through Initialization; step 4 starts preInit, which ends the
    /// chain.
    /// </summary>
    void CustomStart()
    {
        if (StartStepIndex == 3)
        {
            Initialization();
            StartStepIndex++;
            Invoke("CustomStart", LOADING_TIME_STEPS);
            return;
        }

        if (StartStepIndex == 4)
        {
            StartStepIndex++;
            StartCoroutine(preInit());
            return;
        }
    }

    /// <summary>
    /// Waits one frame, then marks loading as finished. It starts the half-second CustomUpdate loop
    /// and the ad booster clock, and enters the game or enables the splash buttons.
    /// </summary>
    public IEnumerator preInit()
    {
        yield return null;

        FinishFirstLoading = true;
        // CancelInvoke before each start keeps a single timer running if preInit is ever reached
        // again.
        CancelInvoke("CustomUpdate");
        InvokeRepeating("CustomUpdate", 0, 0.5f);
        CancelInvoke("adCountDownClock");
        adCountDownClock();

        RaiseUpdateNewLevel();

        // Coming back from an event level, or after a Play tap during loading, the game starts at
        // once; otherwise the splash waits for the player.
        if (_MainController.lastScene == Renmera_script.LEVELS.EVENT || _startGameRequested)
        {
            StartGame();
        }
        else
        {
            CanvasScreenSplash_script.Instance.ManageButtons();
        }
    }

    /// <summary>
    /// Play (or Guest) on the splash: enters the home level.
    /// </summary>
    public void StartGame()
    {
        // A tap before loading ends is remembered and replayed by preInit; a second call after the
        // start returns at once.
        if (!FinishFirstLoading)
        {
            _startGameRequested = true;
            return;
        }
        // Guard that makes the screen switch, analytics step and welcome run only once.
        if (_gameStarted)
            return;
        _gameStarted = true;
        _startGameRequested = false;

        CanvasScreenSplash_script.Instance.Hide();
        CanvasScreenCanvas_script.Instance.Show();
        CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
        SetMultiplierText();
        AnalyticController.instance.FirstSteps(Renmera_script.FIRST_STEP_START_GAME);

        // Offline earnings take precedence over the intro comic; a new player has not finished
        // tutorial step 1, so the comic plays instead.
        if (_welcomePending)
        {
            ShowWelcome();
        }
        else if (!Tutorial_script.instance.CheckStepState(1))
        {
            //A new player: the intro comic, then the tutorial's first step
            CanvasScreenComicIntro_script.Instance.Play();
        }

        //"Later" on the rate popup: it comes back once its reminder is due, to a player who has not rated (nor declined)
        if (!_MainController.PData.IsAppRated && _MainController.PData.NextAppRateRemind > 0 && Renmera_script.GetSecondsNow() > _MainController.PData.NextAppRateRemind)
        {
            // The reminder is a time in seconds; 0 means no reminder was scheduled.
            CanvasScreenRate_script.Instance.Show();
        }

        if (LiveOpsController.instance != null)
            LiveOpsController.instance.UpdateLiveOpsUserData();
    }

    /// <summary>
    /// Saves only after loading completed, so a quit during loading cannot overwrite PData with
    /// empty data.
    /// </summary>
    private void CustomExitApplication()
    {
        if (!FinishFirstLoading)
            return;
        Save();
    }

    /// <summary>
    /// Leaving the home level for an event (EventLevelGUI): stop the home timers and keep the home saved.
    /// </summary>
    public void CancelRefreshData()
    {
        // Saves only when loaded; the timers are then stopped and FinishFirstLoading reset, so
        // quit and pause stop saving the home level until it loads again.
        if (FinishFirstLoading)
        {
            Save();
        }
        CancelInvoke("CustomUpdate");
        CancelInvoke("adCountDownClock");
        FinishFirstLoading = false;
    }
    #endregion

    #region Level data (XML)
    /// <summary>
    /// Rebuilds the tables that do not depend on the business level: number prefixes, achievements
    /// grouped by room, then the map, daily rewards and challenges through LoadTables.
    /// </summary>
    public void rebootData()
    {
        CurrentAmount = 0;

        // Each prefixe tag gives one localized number term, in XML order; the list is handed to
        // Renmera_script for number formatting.
        XmlNodeList xmlBudgets = _XMLData.GetElementsByTagName("prefixe");
        string[] arrBudgetTerms = new string[xmlBudgets.Count];
        for (int i = 0; i < xmlBudgets.Count; i++)
        {
            arrBudgetTerms[i] = Language.GetText(xmlBudgets[i].Attributes["name"].Value);
        }
        Renmera_script.setPrefixes(arrBudgetTerms);

        // Achievements are grouped by their generatorIndex in XML order, and the helpers treat
        // that order as the unlock order, so the XML must list them by rising sellerNumber.
        DicArrAchievement = new Dictionary<int, List<int>>();
        xmlBudgets = _XMLData.GetElementsByTagName("achievement");
        ArrAchievements = new Achievement[xmlBudgets.Count];
        for (int i = 0, max = xmlBudgets.Count; i < max; i++)
        {
            ArrAchievements[i] = new Achievement();
            ArrAchievements[i].generatorIndex = ParseInt(xmlBudgets[i], "generatorIndex");
            ArrAchievements[i].sellerNumber = ParseInt(xmlBudgets[i], "sellerNumber");
            ArrAchievements[i].Value = (float)ParseDouble(xmlBudgets[i], "value");
            ArrAchievements[i].Active = false;
            ArrAchievements[i].Name = Language.GetText(xmlBudgets[i].Attributes["name"].Value, ArrAchievements[i].Value.ToString());
            // -99 means the achievement boosts its own room; any other effect value names the room
            // whose profit it changes.
            if (xmlBudgets[i].Attributes["effect"] != null)
                ArrAchievements[i].effect = ParseInt(xmlBudgets[i], "effect");
            else
                ArrAchievements[i].effect = -99;

            if (xmlBudgets[i].Attributes["target"].Value == "speed")
                ArrAchievements[i].Target = Achievement.TargetType.SPEED;
            else
                ArrAchievements[i].Target = Achievement.TargetType.CASH;

            // One list per room index, plus the -1 list for milestones that need every room.
            if (!DicArrAchievement.ContainsKey(ArrAchievements[i].generatorIndex))
                DicArrAchievement.Add(ArrAchievements[i].generatorIndex, new List<int>());
            DicArrAchievement[ArrAchievements[i].generatorIndex].Add(i);
        }
        // The -1 list must exist even when the XML has no global achievement, because
        // CheckAllAchievements and UpdateAchievementsScreen index it directly.
        if (!DicArrAchievement.ContainsKey(-1))
            DicArrAchievement.Add(-1, new List<int>());

        LoadTables();
    }

    //The tables the home screens index: business map, daily rewards, main challenges.
    private void LoadTables()
    {
        // Map entries keep the XML index as ID and their position as Index; IsBusinessLevelPaid
        // and GoToBusinessLevel use the position.
        XmlNodeList xmlList = _XMLData.GetElementsByTagName("businesslevel");
        ArrBusiness = new Business[xmlList.Count];
        for (int i = 0; i < xmlList.Count; i++)
        {
            ArrBusiness[i] = new Business();
            ArrBusiness[i].ID = ParseInt(xmlList[i], "index");
            ArrBusiness[i].Index = i;
            ArrBusiness[i].Cost = ParseDouble(xmlList[i], "cost");
            ArrBusiness[i].Diamonds = ParseInt(xmlList[i], "diamonds");
            ArrBusiness[i].Chips = ParseInt(xmlList[i], "chips");
            ArrBusiness[i].Name = Language.GetText(xmlList[i].Attributes["name"].Value);
            ArrBusiness[i].Currency = Buyable.CurrencyType.CASH;
            ArrBusiness[i].Active = false;
        }

        xmlList = _XMLData.GetElementsByTagName("dailyreward");
        ArrDailyRewards = new DailyReward[xmlList.Count];
        for (int i = 0; i < xmlList.Count; i++)
        {
            ArrDailyRewards[i] = new DailyReward();
            ArrDailyRewards[i].consecutiveDay = ParseInt(xmlList[i], "day");
            ArrDailyRewards[i].value = ParseInt(xmlList[i], "value");
            // An absent secret attribute means not secret; only the exact value "1" marks a secret
            // reward.
            ArrDailyRewards[i].isSecret = xmlList[i].Attributes["secret"] != null && xmlList[i].Attributes["secret"].Value == "1";
            switch (xmlList[i].Attributes["type"].Value)
            {
                case "diamonds":
                    ArrDailyRewards[i].rewardType = DailyReward.RewardType.DIAMONDS;
                    break;
                case "chips":
                    ArrDailyRewards[i].rewardType = DailyReward.RewardType.CHIPS;
                    break;
                case "time":
                    ArrDailyRewards[i].rewardType = DailyReward.RewardType.TIME;
                    break;
                // Any type other than diamonds, chips or time becomes a booster reward.
                default:
                    ArrDailyRewards[i].rewardType = DailyReward.RewardType.BOOSTER;
                    break;
            }
        }

        xmlList = _XMLData.GetElementsByTagName("challenge");
        ArrChallenges = new MainChallengeModel[xmlList.Count];
        // Every challenge type starts at 0, so types absent from the XML can still be read from
        // the dictionary.
        TotalChallengesNumber = new Dictionary<MainChallengeModel.ChallengeType, int>();
        foreach (MainChallengeModel.ChallengeType type in Enum.GetValues(typeof(MainChallengeModel.ChallengeType)))
        {
            TotalChallengesNumber[type] = 0;
        }
        for (int i = 0; i < xmlList.Count; i++)
        {
            ArrChallenges[i] = new MainChallengeModel();
            ArrChallenges[i].ID = xmlList[i].Attributes["id"].Value;
            // Parsing ignores case, and an unknown type throws and stops rebootData.
            ArrChallenges[i].challengeType = (MainChallengeModel.ChallengeType)Enum.Parse(typeof(MainChallengeModel.ChallengeType), xmlList[i].Attributes["type"].Value, true);
            ArrChallenges[i].priority = ParseInt(xmlList[i], "priority");
            ArrChallenges[i].valueToGet = ParseDouble(xmlList[i], "value");
            ArrChallenges[i].diamondReward = ParseInt(xmlList[i], "diamonds");
            ArrChallenges[i].textKEY = xmlList[i].Attributes["text"].Value;
            ArrChallenges[i].index = i;
            TotalChallengesNumber[ArrChallenges[i].challengeType]++;
        }
    }

    /// <summary>
    /// Builds the rooms and both upgrade tables of one business level from the business tag at that
    /// position; an index outside the list falls back to the first business.
    /// </summary>
    private void LoadBusiness(XmlDocument xmlData, int index)
    {
        XmlNodeList xmlBusiness = xmlData.GetElementsByTagName("business");
        if (index < 0 || index >= xmlBusiness.Count)
            index = 0;
        XmlNode xmlRootPacket = xmlBusiness.Item(index);
        XmlNodeList xmlGen = ((XmlElement)xmlRootPacket).GetElementsByTagName("generator");
        ArrGenerators = new Generator[xmlGen.Count];
        for (int i = 0, max = ArrGenerators.Length; i < max; i++)
        {
            ArrGenerators[i] = new Generator();
            ArrGenerators[i].CurrentCost = ParseDouble(xmlGen[i], "initCost");
            ArrGenerators[i].CurrentBenefit = ParseDouble(xmlGen[i], "initBenefit");
            ArrGenerators[i].CurrentCoeficient = ParseDouble(xmlGen[i], "coeficient");
            // Both timers start at the load moment, so a fresh room has no elapsed cycle;
            // ImportPDATA then overwrites them with saved values.
            ArrGenerators[i].StartTimeFromBegin = Renmera_script.GetSecondsNow();
            ArrGenerators[i].StartTime = Renmera_script.GetSecondsNow();
            ArrGenerators[i].CurrentTime = ParseDouble(xmlGen[i], "initTime");
            ArrGenerators[i].FinishTime = ArrGenerators[i].StartTime;
            ArrGenerators[i].Progress = 0;
            ArrGenerators[i].SupervisorActive = false;
            ArrGenerators[i].SupervisorCost = ParseDouble(xmlGen[i], "supervisorCost");
            // The localized name and icon key come from the business index and room index, for
            // example business 2, room 3 gives BUSINESS_WORLD_2_3.
            ArrGenerators[i].Description = Language.GetText("BUSINESS_WORLD_" + index + "_" + i + "_NAME");
            ArrGenerators[i].Icon = "BUSINESS_WORLD_" + index + "_" + i;

            // Debug builds set every room price to 5, and LoadUpgrades does the same for upgrade
            // prices.
            if (_MainController.DEBUGGAME)
                ArrGenerators[i].CurrentCost = 5;

            // Only the first room starts open, owning one unit; Reset restores the same state.
            if (i == 0)
            {
                ArrGenerators[i].TotalUpgrades = 1;
                ArrGenerators[i].Active = true;
            }
            else
            {
                ArrGenerators[i].TotalUpgrades = 0;
                ArrGenerators[i].Active = false;
            }
        }
        if (_MainController.DEBUGGAME)
            Debug.Log(ArrGenerators.Length + " generators Loaded");

        // New dictionaries and buckets each time, so no upgrade of the previous business level
        // survives a level change.
        ArrUpgrades = new Dictionary<int, Upgrade>();
        ArrUpgradesBonds = new Dictionary<int, Upgrade>();
        for (int j = 0, max = DicArrUpgrades.Length; j < max; j++)
            DicArrUpgrades[j] = new List<int>();
        for (int j = 0, max = DicArrUpgradesBonds.Length; j < max; j++)
            DicArrUpgradesBonds[j] = new List<int>();

        // Cash and bond upgrades share one loader, and the currency decides which wallet CanPay
        // later checks.
        LoadUpgrades(((XmlElement)xmlRootPacket).GetElementsByTagName("upgradecash"), Buyable.CurrencyType.CASH, ArrUpgrades, DicArrUpgrades);
        LoadUpgrades(((XmlElement)xmlRootPacket).GetElementsByTagName("upgradeclient"), Buyable.CurrencyType.CLIENTS, ArrUpgradesBonds, DicArrUpgradesBonds);

        if (_MainController.DEBUGLOG) Debug.Log("TOTAL UPGRADE CASH = " + ArrUpgrades.Count + ", BONDS = " + ArrUpgradesBonds.Count);
    }

    /// <summary>
    /// Reads the upgrade tags into the dictionary by id and files each id in its room bucket, or in
    /// bucket 10 when it applies to every room.
    /// </summary>
    private void LoadUpgrades(XmlNodeList xmlGen, Buyable.CurrencyType currency, Dictionary<int, Upgrade> arrUpgrades, List<int>[] dicArrUpgrades)
    {
        int gIndex;
        Upgrade upgrade;
        for (int i = 0, max = xmlGen.Count; i < max; i++)
        {
            upgrade = new Upgrade();
            upgrade.Currency = currency;
            upgrade.Active = false;
            upgrade.Cost = ParseDouble(xmlGen[i], "cost");
            upgrade.Multiplier = (float)ParseDouble(xmlGen[i], "multiplier");
            upgrade.GeneratorIndex = ParseInt(xmlGen[i], "generatorIndex");
            upgrade.ID = ParseInt(xmlGen[i], "id");
            if (_MainController.DEBUGGAME)
                upgrade.Cost = 5;

            // Unknown target values fall back to STANDS, the upgrade that adds units to rooms.
            if ((xmlGen[i]).Attributes["target"].Value == "cash")
                upgrade.Target = Buyable.TargetType.CASH;
            else if ((xmlGen[i]).Attributes["target"].Value == "price")
                upgrade.Target = Buyable.TargetType.PRICE;
            else if ((xmlGen[i]).Attributes["target"].Value == "clients")
                upgrade.Target = Buyable.TargetType.CLIENTS;
            else
                upgrade.Target = Buyable.TargetType.STANDS;

            // The id is the key, so two tags with the same id leave only the later upgrade in the
            // dictionary, while both ids still go into the buckets.
            arrUpgrades[upgrade.ID] = upgrade;
            gIndex = upgrade.GeneratorIndex;
            upgrade.Description = (xmlGen[i]).Attributes["name"].Value;
            // Global upgrades show the word for all; the bond-ratio one shows the word for bonds
            // and its own icon instead.
            if (upgrade.GeneratorIndex == -1)
            {
                upgrade.Name = Language.GetText("WORD_ALL");
                if (upgrade.Target == Buyable.TargetType.CASH)
                {
                    upgrade.Icon = "managers_generic_icon";
                }
                else if (upgrade.Target == Buyable.TargetType.CLIENTS)
                {
                    upgrade.Name = Language.GetText("WORD_BONDS");
                    upgrade.Icon = "clients";
                }
                // Bucket 10 collects the every-room upgrades, and UpgradesMultiplier and
                // CalcSellerIndividualCost read it for every room.
                gIndex = 10;
            }
            else if (upgrade.GeneratorIndex < ArrGenerators.Length)
            {
                upgrade.Name = ArrGenerators[upgrade.GeneratorIndex].Description;
            }

            dicArrUpgrades[gIndex].Add(upgrade.ID);
        }
    }

    /// <summary>
    /// Parsing with the invariant culture makes "1.5" read the same on devices whose locale uses a
    /// comma decimal separator; a missing attribute throws.
    /// </summary>
    private static double ParseDouble(XmlNode node, string attribute)
    {
        return double.Parse(node.Attributes[attribute].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Same invariant parsing for integers; a missing attribute throws.
    /// </summary>
    private static int ParseInt(XmlNode node, string attribute)
    {
        return int.Parse(node.Attributes[attribute].Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }
    #endregion

    #region Initialization
    /// <summary>
    /// Binds the loaded data to the scene and is called again after Reset and GoToBusinessLevel, so
    /// every step here must tolerate being repeated.
    /// </summary>
    void Initialization()
    {
        _txtAmount.text = Renmera_script.niceNumber(CurrentAmount, true, true);

        //The rooms of the board
        int numGenerators = ArrGenerators.Length;
        // Rooms past the size of the business are hidden; Reset and GoToBusinessLevel rely on that
        // when the new business has fewer rooms.
        for (int i = 0, max = ArrGeneratorsScript.Length; i < max; i++)
        {
            if (i < numGenerators)
            {
                ArrGeneratorsScript[i].gameObject.SetActive(true);
                ArrGeneratorsScript[i].SetGenerator(ArrGenerators[i]);
                ArrGeneratorsScript[i].SetIndex(i);
                ArrGeneratorsScript[i].Initialize();
                // A room with a manager runs on its own, so its manual start button is disabled.
                if (ArrGenerators[i].SupervisorActive)
                {
                    ArrGeneratorsScript[i]._startCycleButton.interactable = false;
                }
            }
            else
            {
                ArrGeneratorsScript[i].gameObject.SetActive(false);
            }
        }

        // Milestones are checked quietly first (onStart true), so the per-room sliders, cycle
        // times and profits below already include them.
        CheckAllAchievements(true);
        for (int i = 0; i < numGenerators && i < ArrGeneratorsScript.Length; i++)
        {
            ArrGeneratorsScript[i].UpdateAchievementSlider();
            ArrGeneratorsScript[i].CalWorkCycleTime();
            ArrGeneratorsScript[i].CalcCurrentBenefit();
        }

        InitUpgrades();
        InitBusinessMap();
        InitAchievementsScreen();
        SetupLevelScenery();
        RefreshBoosters();
        CalcAvailableClients();

        // Challenges are loaded once per session, not on every Initialization.
        if (!_challengesLoaded && CanvasScreenRewards_script.Instance != null)
        {
            _challengesLoaded = true;
            CanvasScreenRewards_script.Instance.LoadChallenges();
        }

        // Only the first Initialization credits offline time; Reset and GoToBusinessLevel clear
        // showResumeMessage first.
        if (showResumeMessage)
            CalcAmountInPause();
    }

    //The home screens that show the business level: office, bottom of the building
    private void SetupLevelScenery()
    {
        // The office and the bottom image depend on the business level and the team, so they are
        // refreshed on every Initialization.
        CanvasScreenCanvas_script.Instance.InitOffice();
        CanvasScreenCanvas_script.Instance.SetBottomImageBasedOnBusinessLevel();
        SetMapIcon();
    }

    /// <summary>
    /// Shows each booster panel as saved in PData, for as many entries as both arrays have.
    /// </summary>
    private void RefreshBoosters()
    {
        if (BoostersPanels == null || _MainController.PData.ArrBoostersEnabled == null)
            return;
        for (int i = 0, max = Mathf.Min(BoostersPanels.Length, _MainController.PData.ArrBoostersEnabled.Length); i < max; i++)
        {
            if (BoostersPanels[i] != null)
                BoostersPanels[i].SetActive(_MainController.PData.ArrBoostersEnabled[i]);
        }
    }

    /// <summary>
    /// Map entries get their position as index before Initialize, then the progress slider is
    /// updated.
    /// </summary>
    private void InitBusinessMap()
    {
        if (ArrBusinessScript == null || ArrBusinessScript.Length == 0)
        {
            ArrBusinessScript = CanvasScreenBusiness_script.Instance._myBusinessScrollTR.GetComponentsInChildren<Business_Script>(true); //the map screen is hidden
        }
        for (int i = 0; i < ArrBusinessScript.Length; i++)
        {
            ArrBusinessScript[i].SetIndex(i);
            ArrBusinessScript[i].Initialize();
        }
        UpdateBusinessLevelSlider();
    }

    /// <summary>
    /// Lets each room resume for TimePassed seconds, then decides whether the welcome popup is
    /// worth showing.
    /// </summary>
    void CalcAmountInPause()
    {
        for (int i = 0, max = ArrGenerators.Length; i < max && i < ArrGeneratorsScript.Length; i++)
        {
            ArrGeneratorsScript[i].ResumeGameGenerator(TimePassed);
        }

        // Absences under a minute, or with nothing earned, are credited silently.
        if (TimePassed >= 60 && TotalAmountInPause > 0)
        {
            _welcomePending = true;
        }

        // After the first credit only resumes credit offline time again, through CheckTime.
        showResumeMessage = false;
    }

    //Offline earnings: CanvasScreenWelcome_script once the player is in the game
    private void ShowWelcome()
    {
        // Runs once per pending welcome; the flag is cleared before the popup opens.
        if (!_welcomePending)
            return;
        _welcomePending = false;
        // The last argument allows the daily double when it was never used or when its next-use
        // time set by doDailyDouble has passed.
        CanvasScreenWelcome_script.Instance.Show(TimePassed, TotalAmountInPause, _MainController.PData.TimeSinceLastDailyDouble == 0 || _MainController.PData.TimeSinceLastDailyDouble < Renmera_script.GetSecondsNow());
    }
    #endregion

    #region Update
    /// <summary>
    /// Half-second loop started by preInit: clamps money, refreshes the amount text, recomputes
    /// bonds and alerts, advances the tutorial and periodically uploads the profile.
    /// </summary>
    void CustomUpdate()
    {
        // Clamped before display and before the bond formula reads TotalAmount.
        if (CurrentAmount > MAXVALUEALLOWED) CurrentAmount = MAXVALUEALLOWED;
        if (TotalAmount > MAXVALUEALLOWED) TotalAmount = MAXVALUEALLOWED;

        _txtAmount.text = Renmera_script.niceNumber(CurrentAmount, true, true);

        // The order matters: available bonds are recomputed before CheckSellEmpireAlert reads
        // them.
        CalcAvailableClients();
        UpdateUpgradeRows();
        CheckSellEmpireAlert();
        UpdateBusinessLevelSlider();
        CheckNewLevelAlert();
        CheckQuest();
        CheckTutorialSteps();

        //The profile goes up to the server every TIME_NEXT_PUTPROFILE seconds
        _timeSinceLastPause += 0.5f;
        // The counter only resets after an upload, so while offline it keeps growing and the
        // upload happens on the first tick with internet.
        if (_timeSinceLastPause >= Renmera_script.TIME_NEXT_PUTPROFILE && _MainController.InternetAvailable)
        {
            _timeSinceLastPause = 0;
            _MainController.BackEnd.UpdateUserProfileJSON();
        }
    }

    //The business objective (/Canvas/Quest) until the team is chosen (Tutorial step 18 hides it)
    private void CheckQuest()
    {
        // Once the quest object is hidden the check stops for the rest of the session.
        if (!QuestsObject.activeSelf)
            return;
        // The quest hides for good once tutorial step 25 is done; until then the tutorial
        // refreshes its objective text.
        if (Tutorial_script.instance.CheckStepState(25))
            QuestsObject.SetActive(false);
        else
            Tutorial_script.instance.GetQuestStep();
    }

    //The home steps of the tutorial, one after another, each once the player can do what it asks
    private void CheckTutorialSteps()
    {
        // No step is offered before the game starts, while a step is already showing, while the
        // main canvas is hidden or while the intro comic plays.
        Tutorial_script tutorial = Tutorial_script.instance;
        if (!_gameStarted || tutorial.IsActive() || !CanvasScreenCanvas_script.Instance.IsActive() || CanvasScreenComicIntro_script.Instance.IsActive())
            return;
        int level = _MainController.PData.BusinessLevel;
        // Example: business level 1 gives step 23, level 2 gives 12 and level 3 gives 13; level 0
        // has no welcome step.
        int welcomeStep = level == 1 ? 23 : 10 + level;   //the welcome to business level 1 is step 23, to level 2-7 step 12-17
        // The else-if chain offers only the first unfinished step on each tick, so the steps come
        // strictly in this order.
        if (!tutorial.CheckStepState(1))
            tutorial.ShowTutorialStep(1);
        else if (!tutorial.CheckStepState(2))
            tutorial.ShowTutorialStep(2);
        else if (!tutorial.CheckStepState(3))
        {
            //the first upgrade once affordable, then a tap on the room each time it stops
            if (tutorial.Tutorial3SubStep == 1 ? ArrGeneratorsScript[0]._buyUpgradeButton.interactable : ArrGeneratorsScript[0]._startCycleButton.interactable)
                tutorial.ShowTutorialStep(3);
        }
        else if (!tutorial.CheckStepState(4) && !ArrGenerators[1].Active)
            ShowTutorialStepOrSaving(4, ArrGenerators[1].CurrentCost, 30);
        else if (!tutorial.CheckStepState(5) && !ArrGenerators[0].SupervisorActive)
            ShowTutorialStepOrSaving(5, ArrGenerators[0].SupervisorCost, 31);
        else if (!tutorial.CheckStepState(6))
            tutorial.ShowTutorialStep(6);
        else if (!tutorial.CheckStepState(7))
            ShowTutorialStepOrSaving(7, ArrUpgradesScript[0].BuyableElement.Cost, 32);   //the menu, once its first cash upgrade can be paid
        else if (level > 0 && !tutorial.CheckStepState(welcomeStep))
            tutorial.ShowTutorialStep(welcomeStep);
        else if (!tutorial.CheckStepState(20))
        {
            //the time travel once four managers run their rooms (objective 5)
            if (Array.FindAll(ArrGenerators, g => g.SupervisorActive).Length >= 4)
                tutorial.ShowTutorialStep(20);
        }
        else if (!tutorial.CheckStepState(21))
        {
            //the team choice to aim at once the last objective is met
            if (TotalAmount >= 3000000000)
                tutorial.ShowTutorialStep(21);
        }
        else if (_MainController.PData.Team == Renmera_script.TEAM.NONE)
        {
            //the comic and the choice of a side, once it can be paid
            if (TotalAmount >= TeamChoiceCost)
                tutorial.ShowTutorialStep(18);
        }
        else if (!tutorial.CheckStepState(24))
            tutorial.ShowTutorialStep(24);   //the events, open to a player with a team
    }

    //STEP once the player has COST, before it the step SAVINGSTEP telling what to save (once)
    private void ShowTutorialStepOrSaving(int step, double cost, int savingStep)
    {
        // Example: step 4 with a room costing 500 and a wallet of 200 shows saving step 30 once;
        // when the wallet reaches 500, step 4 itself shows.
        if (CurrentAmount >= cost)
            Tutorial_script.instance.ShowTutorialStep(step);
        else if (!Tutorial_script.instance.CheckStepState(savingStep))
            Tutorial_script.instance.ShowTutorialStep(savingStep);
    }

    //Bonds that selling the empire now would give
    private void CalcAvailableClients()
    {
        // Example: TotalAmount 4e13 gives 4e13 / 1e13 = 4, square root 2, times 150 = 300; with
        // 100 bonds already claimed, 200 are available. Negative totals count as 0.
        double bonds = Math.Floor(BONDS_FACTOR * Math.Sqrt(Math.Max(0, TotalAmount) / BONDS_DIVIDER)) - TotalLifeTimeClients;
        // A negative result, meaning lifetime cash has not caught up with bonds already claimed,
        // shows as 0.
        AvailableClients = bonds > 0 ? bonds : 0;
    }

    public bool CanSellEmpire()
    {
        // The first sale needs at least MINBONDS available (10); after one sale, any positive
        // amount allows another.
        return (TotalLifeTimeClients > 0 && AvailableClients > 0) || (TotalLifeTimeClients == 0 && AvailableClients >= MINBONDS);
    }

    /// <summary>
    /// Edge-triggered: the event fires only when the answer changes, and the menu badge only when
    /// it turns on.
    /// </summary>
    private void CheckSellEmpireAlert()
    {
        bool canSell = CanSellEmpire();
        if (canSell != _sellEmpireAlertOn)
        {
            _sellEmpireAlertOn = canSell;
            if (onNewSellEmpireAlert != null)
                onNewSellEmpireAlert(canSell);
            if (canSell && onNewMenuAlert != null)
                onNewMenuAlert(true);
        }
    }

    private void UpdateBusinessLevelSlider()
    {
        int next = _MainController.PData.BusinessLevel + 1;
        // The slider is full when there is no next level, when the map table is missing or when
        // the next level costs nothing.
        if (ArrBusiness == null || next >= ArrBusiness.Length || ArrBusiness[next].Cost <= 0)
        {
            BusinessLevelSlider.value = 1;
        }
        else
        {
            // Example: 5e9 lifetime cash toward a next level costing 1e10 sets the slider to 0.5;
            // beyond the cost it stays at 1.
            BusinessLevelSlider.value = (float)Math.Min(1, TotalAmount / ArrBusiness[next].Cost);
        }
    }

    private void CheckNewLevelAlert()
    {
        // A paid next level only counts once a team is chosen.
        bool newLevel = IsBusinessLevelPaid(_MainController.PData.BusinessLevel + 1) && _MainController.PData.Team != Renmera_script.TEAM.NONE;
        if (newLevel && !_newLevelAlertOn)
        {
            _newLevelAlertOn = true;
            if (onNewLevelAlert != null)
                onNewLevelAlert(true);
            if (onNewMenuAlert != null)
                onNewMenuAlert(true);
            // The new-level screen opens once per rising edge, and not while the business button
            // is pressed.
            if (!ButtonBusinessIsPressed && CanvasScreenNewLevel.Instance != null)
                CanvasScreenNewLevel.Instance.Show();
        }
        else if (!newLevel && _newLevelAlertOn)
        {
            _newLevelAlertOn = false;
        }
    }

    public bool IsBusinessLevelPaid(int level)
    {
        // Only levels 1 to 3 can be paid, and only when the map table has them; the cost is
        // checked against lifetime cash, not the wallet.
        return ArrBusiness != null && level > 0 && level < ArrBusiness.Length && level <= NUM_BUSINESS_LEVELS - 1 && TotalAmount >= ArrBusiness[level].Cost;
    }
    #endregion

    #region Save / Load
    /// <summary>
    /// Writes the level into PData and has MainController save it; any failure is logged rather
    /// than thrown, so a pause or quit save cannot raise out of the Unity callbacks.
    /// </summary>
    public void Save()
    {
        try
        {
            // Without rooms or upgrades the save is refused, so an unloaded level never overwrites
            // good saved data.
            if (ArrGenerators == null || ArrUpgrades == null)
            {
                throw new System.Exception("[Save] Bad data in memory");
            }

            FillPlayerData();
            _MainController.SaveDatFileContent();
        }
        catch (Exception ex)
        {
            // The log gets the stack trace and message with this class and method as context.
            _MainController.ConsoleOutPut($"[Save] {ex.StackTrace}, {ex.Message}", true, "AccountManager_Script", "Save");
        }
    }

    /// <summary>
    /// Copies the static money fields, the rooms, the active upgrades, the deals, the tutorial
    /// steps and the booster panels into PData.
    /// </summary>
    public void FillPlayerData()
    {
        PlayerData pData = _MainController.PData;
        // This stamp is what CalcTimePassed later subtracts to get the offline time.
        pData.TimeOnPause = Renmera_script.GetSecondsNow();
        pData.CurrentAmount = CurrentAmount;
        pData.TotalAmount = TotalAmount;
        pData.CurrentClientsReclaimed = CurrentClientsReclaimed;
        pData.TotalLifeTimeClients = TotalLifeTimeClients;

        // The array is rebuilt each time, so it always has as many entries as the current business
        // has rooms.
        pData.ArrGenerators = new Dictionary<string, object>[ArrGenerators.Length];
        for (int i = 0, max = ArrGenerators.Length; i < max; i++)
        {
            pData.ArrGenerators[i] = ArrGenerators[i].ExportToDictionary();
        }

        // Only bought upgrades are stored; ImportUpgrades treats a missing entry as not bought.
        pData.ArrUpgrades = ExportActiveUpgrades(ArrUpgrades);
        pData.ArrUpgradeClients = ExportActiveUpgrades(ArrUpgradesBonds);

        // Expire times are stored as whole seconds (long), so fractions of a second are dropped.
        List<Dictionary<string, object>> arrAux = new List<Dictionary<string, object>>();
        for (int i = 0; i < userDealList.Count; i++)
        {
            arrAux.Add(new Dictionary<string, object>
            {
                { "DealId", userDealList[i].DealId },
                { "GeneratorIndex", userDealList[i].GeneratorIndex },
                { "Multiplier", userDealList[i].Multiplier },
                { "ExpireTime", (long)userDealList[i].ExpireTime }
            });
        }
        pData.ArrDeals = arrAux.ToArray();

        if (Tutorial_script.instance != null && Tutorial_script.instance.tutorialStepsState != null)
        {
            // A copy is stored, so later tutorial changes do not alter PData until the next save.
            pData.ArrTutorialSteps = (bool[])Tutorial_script.instance.tutorialStepsState.Clone();
        }

        // A null panel is saved as disabled.
        if (BoostersPanels != null)
        {
            pData.ArrBoostersEnabled = new bool[BoostersPanels.Length];
            for (int i = 0; i < BoostersPanels.Length; i++)
            {
                pData.ArrBoostersEnabled[i] = BoostersPanels[i] != null && BoostersPanels[i].activeSelf;
            }
        }
    }

    /// <summary>
    /// Exports only the upgrades with Active set.
    /// </summary>
    private Dictionary<string, object>[] ExportActiveUpgrades(Dictionary<int, Upgrade> arrUpgrades)
    {
        List<Dictionary<string, object>> arrAux = new List<Dictionary<string, object>>();
        foreach (var item in arrUpgrades)
        {
            if (item.Value.Active)
            {
                arrAux.Add(item.Value.ExportToDictionary());
            }
        }
        return arrAux.ToArray();
    }

    /// <summary>
    /// Clamps the saved business level to 0 to 3 and repairs the free-unit counters before the
    /// rooms are built, then imports saved data if there is any. The callback always receives true.
    /// </summary>
    public void Load(System.Action<bool> callback)
    {
        PlayerData pData = _MainController.PData;
        if (pData.BusinessLevel < 0 || pData.BusinessLevel >= NUM_BUSINESS_LEVELS)
            pData.BusinessLevel = 0;
        // Ten counters, one per room that a STANDS upgrade can add units to.
        if (pData.nBuyedUpgradesNoCost == null || pData.nBuyedUpgradesNoCost.Length < 10)
            pData.nBuyedUpgradesNoCost = new int[10];

        // The rooms and upgrades must exist before ImportPDATA writes saved values into them.
        LoadBusiness(_XMLData, pData.BusinessLevel);

        // A TimeOnPause of 0 means the level was never saved, so there is nothing to import and no
        // offline time.
        if (pData.TimeOnPause != 0)
        {
            ImportPDATA();
        }
        else
        {
            TimePassed = 0;
        }

        callback(true);
    }

    /// <summary>
    /// Restores money, rooms, upgrades, deals and tutorial steps from PData, then computes the
    /// offline time from the saved pause stamp.
    /// </summary>
    public void ImportPDATA()
    {
        PlayerData pData = _MainController.PData;
        CurrentAmount = pData.CurrentAmount;
        TotalAmount = pData.TotalAmount;
        CurrentClientsReclaimed = pData.CurrentClientsReclaimed;
        TotalLifeTimeClients = pData.TotalLifeTimeClients;

        if (pData.ArrGenerators != null)
        {
            // Only rooms present in both the save and the current business are restored; extra
            // entries on either side are ignored.
            for (int i = 0, max = Mathf.Min(pData.ArrGenerators.Length, ArrGenerators.Length); i < max; i++)
            {
                if (pData.ArrGenerators[i] != null)
                    ArrGenerators[i].ImportFromDictionary(pData.ArrGenerators[i]);
            }
        }

        ImportUpgrades(pData.ArrUpgrades, ArrUpgrades);
        ImportUpgrades(pData.ArrUpgradeClients, ArrUpgradesBonds);

        // Deals are rebuilt from scratch; entries without a DealId are skipped.
        userDealList = new List<UserDeal>();
        if (pData.ArrDeals != null)
        {
            for (int i = 0; i < pData.ArrDeals.Length; i++)
            {
                Dictionary<string, object> d = pData.ArrDeals[i];
                if (d == null || !d.ContainsKey("DealId"))
                    continue;
                UserDeal userDeal = new UserDeal();
                userDeal.DealId = Convert.ToString(d["DealId"]);
                userDeal.GeneratorIndex = Convert.ToInt32(d["GeneratorIndex"]);
                userDeal.Multiplier = Convert.ToInt32(d["Multiplier"]);
                userDeal.ExpireTime = Convert.ToDouble(d["ExpireTime"]);
                userDealList.Add(userDeal);
                // Expired deals stay in the list without the badge; GetCurrentBenefit checks the
                // expire time again on each call.
                if (userDeal.ExpireTime > Renmera_script.GetSecondsNow())
                {
                    //its room's "xN" badge (the room takes its index here, before Initialization gives it)
                    ArrGeneratorsScript[userDeal.GeneratorIndex].SetIndex(userDeal.GeneratorIndex);
                    ArrGeneratorsScript[userDeal.GeneratorIndex].SetDealColor(true, isOnAwake: true);
                }
            }
        }

        // Steps are copied up to the shorter of the two arrays, so a save from a longer or shorter
        // step list still loads.
        if (pData.ArrTutorialSteps != null && Tutorial_script.instance != null && Tutorial_script.instance.tutorialStepsState != null)
        {
            for (int i = 0, max = Mathf.Min(pData.ArrTutorialSteps.Length, Tutorial_script.instance.tutorialStepsState.Length); i < max; i++)
            {
                Tutorial_script.instance.tutorialStepsState[i] = pData.ArrTutorialSteps[i];
            }
        }

        // TimePassed is set here from the saved pause stamp, before Initialization credits it.
        CalcTimePassed();
    }

    /// <summary>
    /// Marks the saved upgrades as bought; unknown ids, null entries and entries without an ID are
    /// skipped.
    /// </summary>
    private void ImportUpgrades(Dictionary<string, object>[] saved, Dictionary<int, Upgrade> arrUpgrades)
    {
        if (saved == null)
            return;
        int index;
        for (int i = 0, max = saved.Length; i < max; i++)
        {
            if (saved[i] == null || !saved[i].ContainsKey("ID"))
                continue;
            // The id may come back as any boxed number or string, so it goes through its text
            // form.
            index = int.Parse(saved[i]["ID"].ToString());
            if (arrUpgrades.ContainsKey(index))
            {
                arrUpgrades[index].Active = Convert.ToBoolean(saved[i]["Active"]);
                // Upgrades loaded as active cannot be bought again.
                arrUpgrades[index].isBuyable = false;
            }
        }
    }

    /// <summary>
    /// Returns null past the last room; negative indexes are not checked.
    /// </summary>
    public Generator GetArrGenerator(int i)
    {
        if (i < ArrGenerators.Length)
        {
            return ArrGenerators[i];
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region Sell empire (bonds)
    /// <summary>
    /// Sells the empire: the available bonds are claimed and the level starts again from its first business.
    /// </summary>
    public void doClaimClients(object obj)
    {
        // Bonds are recomputed first so the check uses the current lifetime cash, not the last
        // tick's value.
        CalcAvailableClients();
        if (!CanSellEmpire())
        {
            CanvasScreenMessage_script.Instance.Show(Language.GetText("POPUP_SELLEMPIRELOCKED"));
            return;
        }

        // The old balance is kept so the effect can count from it up to the new balance.
        double fromBonds = CurrentClientsReclaimed;
        CurrentClientsReclaimed += AvailableClients;
        TotalLifeTimeClients += AvailableClients;
        AvailableClients = 0;
        // Cleared directly, so CheckSellEmpireAlert does not fire an off event on the next tick.
        _sellEmpireAlertOn = false;
        _MainController.PData.ShowSellEmpire = false;
        // Records the time of the sale in seconds.
        _MainController.PData.TimeSellEmpireAvailable = Renmera_script.GetSecondsNow();

        // Reset leaves TotalAmount untouched, so after the sale the bond formula gives 0 until
        // lifetime cash grows further: with 4e13 and 300 bonds claimed, 150 × 2 − 300 = 0.
        Reset();

        if (onNewBondsAlert != null)
            onNewBondsAlert(true);

        // The effect runs on the sell-empire screen's coroutine, and the save follows right away.
        CanvasScreenSellEmpire_script.Instance.StartCoroutine(CanvasScreenSellEmpire_script.Instance.doSellEmpireFX(fromBonds, CurrentClientsReclaimed));
        Save();
    }

    /// <summary>
    /// Returns the current business to its starting state: empty wallet, only the first room open
    /// with one unit, no managers, no achievements or upgrades, no free units, then a rebuild
    /// through Initialization. Bonds and lifetime cash are kept.
    /// </summary>
    public void Reset()
    {
        CurrentAmount = 0;
        DisableAllAchievements();
        for (int i = 0, max = ArrGenerators.Length; i < max; i++)
        {
            // The first room stays open with one unit, as LoadBusiness sets it.
            ArrGenerators[i].Active = i == 0;
            ArrGenerators[i].TotalUpgrades = i == 0 ? 1 : 0;
            ArrGenerators[i].SupervisorActive = false;
            ArrGenerators[i].Progress = 0;
            ArrGenerators[i].StartTime = Renmera_script.GetSecondsNow();
            ArrGenerators[i].FinishTime = ArrGenerators[i].StartTime;
        }
        // The free-unit counters are cleared along with the units they added.
        _MainController.PData.nBuyedUpgradesNoCost = new int[10];

        for (int i = 0, max = ArrGenerators.Length; i < max && i < ArrGeneratorsScript.Length; i++)
        {
            ArrGeneratorsScript[i].Reset(true);
        }

        foreach (var item in ArrUpgrades)
            item.Value.Active = false;

        foreach (var item in ArrUpgradesBonds)
            item.Value.Active = false;

        // Cleared so that Initialization does not credit offline time a second time.
        showResumeMessage = false;
        Initialization();
    }
    #endregion

    #region Business levels
    /// <summary>
    /// Moves the empire to a business level of the map (Business_Script, once its present is collected).
    /// </summary>
    public void GoToBusinessLevel(int level)
    {
        // Only the level right after the current one can be entered, and only when it is paid;
        // other calls are ignored.
        if (level != _MainController.PData.BusinessLevel + 1 || !IsBusinessLevelPaid(level))
        {
            return;
        }

        // The level's diamond and chip rewards go straight into the profile.
        _MainController.PData.Profile.userdata.diamonds += ArrBusiness[level].Diamonds;
        _MainController.PData.Profile.userdata.chips += ArrBusiness[level].Chips;
        ArrBusiness[level].Active = true;

        _MainController.PData.BusinessLevel = level;
        _newLevelAlertOn = false;
        ButtonBusinessIsPressed = false;
        if (onNewLevelAlert != null)
            onNewLevelAlert(false);

        //A new business level: its businesses, its upgrades, a new wallet
        CurrentAmount = 0;
        // The new business starts with no free units and no deals; TotalAmount is not reset, so
        // lifetime cash keeps counting toward the next level.
        _MainController.PData.nBuyedUpgradesNoCost = new int[10];
        userDealList = new List<UserDeal>();
        DisableAllAchievements();
        // LoadBusiness replaces the room and upgrade tables, so the rooms must be given their new
        // Generator objects before their Reset.
        LoadBusiness(_XMLData, level);
        for (int i = 0, max = ArrGenerators.Length; i < max && i < ArrGeneratorsScript.Length; i++)
        {
            ArrGeneratorsScript[i].SetGenerator(ArrGenerators[i]);
            ArrGeneratorsScript[i].Reset(true);
        }
        // Cleared so that Initialization does not credit offline time for the new business.
        showResumeMessage = false;

        SoundManager.instance.Play("LevelSuccess");
        Initialization();

        // Raised after Initialization so listeners see the new level's data.
        RaiseUpdateNewLevel();

        CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
        // PData is told to compare local and server priority before the save.
        _MainController.PData.CheckLocalHasPriority();
        Save();
    }
    #endregion

    #region Team choice
    /// <summary>
    /// Stores the chosen team, refreshes the office that depends on it, notifies the level
    /// listeners and saves.
    /// </summary>
    public void TeamSelected(Renmera_script.TEAM t)
    {
        _MainController.PData.Team = t;
        SoundManager.instance.Play("SuccessAlert");

        CanvasScreenCanvas_script.Instance.InitOffice();

        RaiseUpdateNewLevel();

        Save();
    }

    /// <summary>
    /// Puts the team icon on the map entry of the current business level; out-of-range levels are
    /// ignored.
    /// </summary>
    public void SetMapIcon()
    {
        if (ArrBusinessScript == null)
            return;
        int level = _MainController.PData.BusinessLevel;
        if (level >= 0 && level < ArrBusinessScript.Length)
        {
            ArrBusinessScript[level].SetTeamIcon();
        }
    }
    #endregion

    #region Facebook
    /// <summary>
    /// Without internet the login is refused with a popup; otherwise the SDK is initialized first
    /// if needed, and the login runs in its callback.
    /// </summary>
    public void FBLogin(bool fromProfile)
    {
        if (!_MainController.InternetAvailable)
        {
            Renmera_script.PopupAndLogError("no_internet");
            return;
        }

        if (!FB.IsInitialized)
        {
            FB.Init(() => { DoFBLogin(fromProfile); });
        }
        else
        {
            DoFBLogin(fromProfile);
        }
    }

    private void DoFBLogin(bool fromProfile)
    {
        // Asks only for the public profile and friends permissions.
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, (ILoginResult result) =>
        {
            // On success the user id goes into both PData fields, and profits are recomputed
            // because the bond ratio in CalcClientRatio can change with the login state.
            if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
            {
                _MainController.PData.FBuid = AccessToken.CurrentAccessToken.UserId;
                _MainController.PData.Profile.fbid = AccessToken.CurrentAccessToken.UserId;
                _MainController.PData.CheckLocalHasPriority();
                CalcGeneratorsBenefit(); //The Facebook bonus on the bonds ratio
                Save();
            }
            else if (fromProfile)
            {
                CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_FBLOGIN"));
            }
        });
    }

    /// <summary>
    /// The ids are cleared and profits recomputed even when the SDK was not initialized or logged
    /// in, so the local state always ends logged out.
    /// </summary>
    public void FBLogout(string from)
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        _MainController.PData.FBuid = string.Empty;
        _MainController.PData.Profile.fbid = string.Empty;
        _MainController.PData.CheckLocalHasPriority();
        CalcGeneratorsBenefit();
        Save();
    }
    #endregion

    #region ad Logic
    /// <summary>
    /// Restarts the booster clock right away: cancelling first keeps a single chain of one-second
    /// Invoke calls, and the immediate call sets AdMultiplier before profits are recomputed.
    /// </summary>
    public void doAdX2()
    {
        CancelInvoke("adCountDownClock");
        adCountDownClock();
        CalcGeneratorsBenefit();
    }

    /// <summary>
    /// Self-scheduling clock: while the booster runs it re-reads the multiplier and calls itself
    /// every second; when time runs out it stops and clears the booster.
    /// </summary>
    private void adCountDownClock()
    {
        if (Renmera_script.GetSecondsNow() >= _MainController.PData.TimeFinishAdBooster)
        {
            CancelInvoke("adCountDownClock");

            // Profits are recomputed only when a running booster ends (the stamp is non-zero), not
            // on every expired check.
            if (_MainController.PData.TimeFinishAdBooster != 0)
            {
                _MainController.PData.TimeFinishAdBooster = 0;
                AdMultiplier = 0;
                CalcGeneratorsBenefit();
            }
            AdMultiplier = 0;
        }
        else
        {
            // Re-read every second, so a profile change to the multiplier applies within a second.
            AdMultiplier = _MainController.PData.Profile.userdata.admultiplier;
            Invoke("adCountDownClock", 1);
        }
    }

    /// <summary>
    /// Stores a time one day ahead; ShowWelcome allows the next double only once the clock passes
    /// it.
    /// </summary>
    public void doDailyDouble()
    {
        //The welcome back amount is given twice once a day (CanvasScreenWelcome_script adds the amount)
        _MainController.PData.TimeSinceLastDailyDouble = Renmera_script.GetSecondsNow() + 86400;
    }
    #endregion

    #region Multiplier
    /// <summary>
    /// Cycles 1 → 10 → 100 → 0 → -1 → 1; any unexpected value returns to 1. Only open rooms
    /// recompute their purchase amounts.
    /// </summary>
    public void setGlobalMultiplier()
    {
        if (GlobalMultiplier == 1)
            GlobalMultiplier = 10;
        else if (GlobalMultiplier == 10)
            GlobalMultiplier = 100;
        else if (GlobalMultiplier == 100)
            GlobalMultiplier = 0;
        else if (GlobalMultiplier == 0)
            GlobalMultiplier = -1;
        else
            GlobalMultiplier = 1;

        SetMultiplierText();

        for (int i = 0, max = ArrGenerators.Length; i < max && i < ArrGeneratorsScript.Length; i++)
        {
            if (ArrGenerators[i].Active)
                ArrGeneratorsScript[i].CalcGlobalMultiplier();
        }
    }

    /// <summary>
    /// 0 shows MAX and any other value outside 1, 10 and 100 shows LvL, matching the cycle of
    /// setGlobalMultiplier.
    /// </summary>
    private void SetMultiplierText()
    {
        switch (GlobalMultiplier)
        {
            case 1: _txtMultiplier.text = "x1"; break;
            case 10: _txtMultiplier.text = "x10"; break;
            case 100: _txtMultiplier.text = "x100"; break;
            case 0: _txtMultiplier.text = "MAX"; break;
            default: _txtMultiplier.text = "LvL"; break;
        }
    }
    #endregion

    /// <summary>
    /// Lets UI buttons play a named sound through this object.
    /// </summary>
    public void PlaySound(string sound)
    {
        SoundManager.instance.Play(sound);
    }

    public void ShowUpgradeBondsHelp()
    {
        SoundManager.instance.Play("TapButton");
        // The ratio is shown as a percentage: 0.04 appears as 4.
        CanvasScreenMessage_script.Instance.Show(Language.GetText("POPUP_BONDS_HELP", (CalcClientRatio() * 100).ToString()));
    }

    #region static helpers

    #region Achievements
    /// <summary>
    /// Negative indexes fall back to the first achievement; an index past the end throws.
    /// </summary>
    public static Achievement getAchievementByIndex(int index)
    {
        if (index < 0)
            index = 0;
        return AccountManager_Script.instance.ArrAchievements[index];
    }

    /// <summary>
    /// Counts achievements unlocked in order for one room, stopping at the first locked one: with
    /// the list locked, unlocked, unlocked the result is 0.
    /// </summary>
    public int getCurrentAchievementTotalActive(int gIndex)
    {
        ListIndex = DicArrAchievement[gIndex];
        int result = ListIndex.Count;
        for (int i = 0, max = ListIndex.Count; i < max; i++)
        {
            if (!ArrAchievements[ListIndex[i]].Active)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the array index of the room's first locked achievement, or of its last one when all
    /// are unlocked; the room must have a non-empty list.
    /// </summary>
    public static int getCurrentAchievementIndex(int gIndex)
    {
        ListIndex = instance.DicArrAchievement[gIndex];
        int result = ListIndex[ListIndex.Count - 1];
        for (int i = 0, max = ListIndex.Count; i < max; i++)
        {
            if (!AccountManager_Script.instance.ArrAchievements[ListIndex[i]].Active)
            {
                result = ListIndex[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Product of the values of the active achievements of one target that apply to the room: its
    /// own ones with effect -99, every global one (index -1), and any whose effect names this room.
    /// With none active the result is 1.
    /// </summary>
    public static double getAllAchievementsValues(Achievement.TargetType target, int gIndex)
    {
        double result = 1;
        Achievement[] arrAchievements = AccountManager_Script.instance.ArrAchievements;
        for (int i = 0; i < arrAchievements.Length; i++)
        {
            // An achievement filed under another room but with effect equal to gIndex counts here,
            // which lets one room's milestone boost a different room.
            if (arrAchievements[i].Active && arrAchievements[i].Target == target
                && ((arrAchievements[i].generatorIndex == gIndex && arrAchievements[i].effect == -99) || arrAchievements[i].generatorIndex == -1 || arrAchievements[i].effect == gIndex))
            {
                result *= arrAchievements[i].Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Unlocks a room's achievements in list order while its unit count reaches their thresholds,
    /// stopping at the first one not reached; onStart true silences the sound and alert and skips
    /// the per-effect profit recalculation.
    /// </summary>
    public static void CheckAchievements(bool onStart, int GeneratorIndex)
    {
        // Rooms with no achievement list are ignored.
        if (!instance.DicArrAchievement.ContainsKey(GeneratorIndex))
            return;
        bool unlockAchievement = false;
        ListIndex = instance.DicArrAchievement[GeneratorIndex];
        int speedNTotal = 0;
        for (int i = 0, max = ListIndex.Count; i < max; i++)
        {
            Achievement achievement = instance.ArrAchievements[ListIndex[i]];
            // Example: thresholds 25, 50, 100 and a room with 60 units unlock the first two, and
            // the loop stops at 100.
            if (!achievement.Active && GeneratorIndex < instance.ArrGenerators.Length && instance.ArrGenerators[GeneratorIndex].TotalUpgrades >= achievement.sellerNumber)
            {
                unlockAchievement = true;
                achievement.Active = true;
                if (achievement.Target == Achievement.TargetType.SPEED)
                {
                    speedNTotal++;
                }
                if (!onStart && achievement.effect >= 0 && achievement.effect < instance.ArrGeneratorsScript.Length)
                {
                    instance.ArrGeneratorsScript[achievement.effect].CalcCurrentBenefit();
                }
            }
            else if (!achievement.Active)
            {
                // Stops at the first locked achievement that is not reached, so later ones are
                // never unlocked out of order.
                break;
            }
        }
        if (!onStart && unlockAchievement)
        {
            SoundManager.instance.Play("QuestAchieved");
            if (onNewRewardsAlert != null)
                onNewRewardsAlert(true);
        }
        // The room gets the number of speed achievements just unlocked, so its conveyor can speed
        // up by that many steps.
        if (speedNTotal > 0 && GeneratorIndex < instance.ArrGeneratorsScript.Length)
            instance.ArrGeneratorsScript[GeneratorIndex].UpdateConveyorHangerSpeed(speedNTotal, onStart);
    }

    //Milestones reached when every business has the same number of levels
    public static void CheckAllAchievements(bool onStart = false)
    {
        // The global list (-1) is unlocked in order; each milestone needs every room of the
        // business to own at least its threshold.
        bool unlockAchievement = false;
        ListIndex = instance.DicArrAchievement[-1];
        for (int i = 0, max1 = ListIndex.Count; i < max1; i++)
        {
            Achievement achievement = instance.ArrAchievements[ListIndex[i]];
            if (!achievement.Active)
            {
                bool isOK = true;
                // A business with no rooms passes every threshold.
                for (int j = 0; j < instance.ArrGenerators.Length; j++)
                {
                    if (instance.ArrGenerators[j].TotalUpgrades < achievement.sellerNumber)
                        isOK = false;
                }
                if (isOK)
                {
                    unlockAchievement = true;
                    achievement.Active = true;
                    // These five thresholds also unlock a platform achievement, whose id is built
                    // from the prefix and the threshold.
                    switch (achievement.sellerNumber)
                    {
                        case 100:
                        case 300:
                        case 666:
                        case 1500:
                        case 2500:
                            UnlockPlatformAchievement("YOUR_ACHIEVEMENT_ID_" + achievement.sellerNumber);
                            break;
                    }
                }
                else
                {
                    // The walk stops at the first milestone not reached, as in CheckAchievements.
                    break;
                }
            }
        }
        if (!onStart && unlockAchievement)
        {
            SoundManager.instance.Play("QuestAchieved");
            // A global milestone can change every room, so all profits and cycle times are
            // recomputed; at load this is left to Initialization.
            instance.CalcGeneratorsBenefit();
            instance.CalcGeneratorsWorkCycle();
        }
    }

    /// <summary>
    /// Skips ids that PData already records as done; missing ids and ids recorded as false are
    /// sent.
    /// </summary>
    private static void UnlockPlatformAchievement(string id)
    {
        bool done;
        if (!MainController.instance.PData.ArrMPlatformAchievements.TryGetValue(id, out done) || !done)
        {
            MPlatform_Achievements.Instance.UnlockAchievement(id);
        }
    }

    /// <summary>
    /// Locks every achievement; Reset and GoToBusinessLevel call this before rebuilding.
    /// </summary>
    public void DisableAllAchievements()
    {
        for (int i = 0; i < ArrAchievements.Length; i++)
            ArrAchievements[i].Active = false;
    }

    //Home Achievements tab of CanvasScreenRewards_script: one AchievementController row per business (rows of /Pool/Achievements)
    private void InitAchievementsScreen()
    {
        // The pool rows are moved into the rewards screen once, on the first call that finds that
        // screen.
        if (_trAchievementsContent == null && CanvasScreenRewards_script.Instance != null)
        {
            _trAchievementsContent = CanvasScreenRewards_script.Instance.transform.Find("Achievement/ScrollRect/Content");
            for (int i = 0; i < _arrAchievementsScript.Length; i++)
            {
                _arrAchievementsScript[i].myTransform.SetParent(_trAchievementsContent);
                _arrAchievementsScript[i].myTransform.localScale = Vector3.one;
            }
        }
        for (int i = 0; i < _arrAchievementsScript.Length; i++)
        {
            //(AchievementController.Initialize takes the event icons of ImageBankEvent: the home row keeps its own)
            if (i < ArrGenerators.Length)
                _arrAchievementsScript[i].GeneratorName.text = ArrGenerators[i].Description;
        }
        UpdateAchievementsScreen();
    }

    public void UpdateAchievementsScreen()
    {
        for (int i = 0; i < _arrAchievementsScript.Length; i++)
        {
            // Row i shows room i; the row right after the last room shows the global milestones
            // (-1).
            int gIndex = i < ArrGenerators.Length ? i : -1;
            // Rows past the global one, and rows whose list is missing or empty, are hidden.
            if (i > ArrGenerators.Length || !DicArrAchievement.ContainsKey(gIndex) || DicArrAchievement[gIndex].Count == 0)
            {
                _arrAchievementsScript[i].gameObject.SetActive(false);
                continue;
            }
            _arrAchievementsScript[i].gameObject.SetActive(true);

            List<int> achievementsList = DicArrAchievement[gIndex];
            int done = getCurrentAchievementTotalActive(gIndex);
            // Shows the next achievement to reach, or the last one when all are done.
            int position = achievementsList[Mathf.Min(done, achievementsList.Count - 1)];
            int current = gIndex >= 0 ? ArrGenerators[gIndex].TotalUpgrades : MinTotalUpgrades();
            // Example: thresholds 25, 50, 100 with one done and 30 units give from 25, to 50, the
            // text 30/50 and 1/3.
            int from = (done == 0 || done >= achievementsList.Count) ? 0 : ArrAchievements[achievementsList[done - 1]].sellerNumber;
            int to = ArrAchievements[position].sellerNumber;

            if (gIndex == -1)
            {
                _arrAchievementsScript[i].GeneratorName.text = Language.GetText("WORD_ALL");
                _arrAchievementsScript[i].SetAchievementAll();
            }
            _arrAchievementsScript[i].AchvDescription.text = ArrAchievements[position].Name;
            _arrAchievementsScript[i].AchvReached.text = done + "/" + achievementsList.Count;
            _arrAchievementsScript[i].NumSellersText.text = current + "/" + to;
            // With all done the slider is drawn full from to to to.
            if (done >= achievementsList.Count)
                _arrAchievementsScript[i].CalcSliderSellers(to, to, current);
            else
                _arrAchievementsScript[i].CalcSliderSellers(from, to, current);
        }
    }

    /// <summary>
    /// Smallest unit count over all rooms, the figure the global milestones compare; an empty
    /// business gives 0.
    /// </summary>
    private int MinTotalUpgrades()
    {
        int result = int.MaxValue;
        for (int i = 0; i < ArrGenerators.Length; i++)
            result = Mathf.Min(result, ArrGenerators[i].TotalUpgrades);
        // int.MaxValue survives only when there are no rooms.
        return result == int.MaxValue ? 0 : result;
    }
    #endregion

    #region Benefit calcs
    /// <summary>
    /// Profit of one cycle of a room: base profit times the ad booster, profile multiplier,
    /// achievements, cash upgrades and active deals, then a bond bonus on top. Example: base 10, ad
    /// 2, achievements 3, upgrades 3 give 180; with 50 bonds and a ratio of 0.02 it becomes 180 +
    /// 50 × 0.02 × 180 = 360.
    /// </summary>
    public static double GetCurrentBenefit(int gIndex, double gCurrentBenefit)
    {
        cbMultiplier = 1;
        achievementMultiplier = getAllAchievementsValues(Achievement.TargetType.CASH, gIndex);
        // A multiplier of 0 means the source is off and is skipped rather than zeroing the profit.
        if (AdMultiplier != 0)
        {
            cbMultiplier *= AccountManager_Script.AdMultiplier;
        }
        if (MainController.instance.PData.Profile.userdata.multiplier != 0)
        {
            cbMultiplier *= MainController.instance.PData.Profile.userdata.multiplier;
        }
        if (achievementMultiplier != 0)
        {
            cbMultiplier *= achievementMultiplier;
        }
        // Both cash-target and bond-bought upgrades of the CASH target multiply profit, first the
        // room's own bucket and then the every-room bucket.
        cbMultiplier *= UpgradesMultiplier(instance.ArrUpgrades, instance.DicArrUpgrades, gIndex);
        cbMultiplier *= UpgradesMultiplier(instance.ArrUpgradesBonds, instance.DicArrUpgradesBonds, gIndex);

        //Deals bought with chips (CanvasScreenSocial_script)
        for (int i = 0, max = userDealList.Count; i < max; i++)
        {
            // Only unexpired deals on this room with a positive multiplier apply; several such
            // deals multiply together.
            if (userDealList[i].GeneratorIndex == gIndex && userDealList[i].ExpireTime > Renmera_script.GetSecondsNow() && userDealList[i].Multiplier > 0)
            {
                cbMultiplier *= userDealList[i].Multiplier;
            }
        }

        cbTotal = cbMultiplier * gCurrentBenefit;

        // The bond bonus is proportional to the profit already multiplied, so it scales with every
        // other boost.
        if (CurrentClientsReclaimed > 0)
        {
            cbTotal += CurrentClientsReclaimed * CalcClientRatio() * cbTotal;
        }

        return cbTotal;
    }

    /// <summary>
    /// Product of the active CASH-target multipliers of the room's bucket and bucket 10; only rooms
    /// 0 to 9 have their own bucket, and a missing or empty table gives 1.
    /// </summary>
    private static double UpgradesMultiplier(Dictionary<int, Upgrade> arrUpgrades, List<int>[] dicArrUpgrades, int gIndex)
    {
        double result = 1;
        if (arrUpgrades == null || arrUpgrades.Count == 0)
            return result;
        if (gIndex >= 0 && gIndex < 10)
        {
            result = CashMultiplier(arrUpgrades, dicArrUpgrades[gIndex], result);
        }
        // Bucket 10 applies to every room, including indexes outside 0 to 9.
        return CashMultiplier(arrUpgrades, dicArrUpgrades[10], result);
    }

    //result times the multipliers of the active cash upgrades of the list
    private static double CashMultiplier(Dictionary<int, Upgrade> arrUpgrades, List<int> indexes, double result)
    {
        for (int i = 0, max = indexes.Count; i < max; i++)
        {
            if (arrUpgrades[indexes[i]].Active && arrUpgrades[indexes[i]].Target == Buyable.TargetType.CASH)
            {
                // Each multiplier is cast to float before multiplying, so it carries float
                // precision.
                result *= (float)arrUpgrades[indexes[i]].Multiplier;
            }
        }
        return result;
    }

    /// <summary>
    /// Price of one unit after the active PRICE upgrades, applied in a fixed order: room bonds,
    /// room cash, every-room bonds, every-room cash. Rooms outside 0 to 9 keep the base price.
    /// </summary>
    public static double CalcSellerIndividualCost(double gCurrentCost, int gIndex)
    {
        csCurrentCost = gCurrentCost;
        if (gIndex < 0 || gIndex >= 10)
            return csCurrentCost;

        List<int>[] dicArrUpgradesBonds = instance.DicArrUpgradesBonds;
        List<int>[] dicArrUpgrades = instance.DicArrUpgrades;

        csCurrentCost = PriceReduction(instance.ArrUpgradesBonds, dicArrUpgradesBonds[gIndex], csCurrentCost);
        csCurrentCost = PriceReduction(instance.ArrUpgrades, dicArrUpgrades[gIndex], csCurrentCost);
        csCurrentCost = PriceReduction(instance.ArrUpgradesBonds, dicArrUpgradesBonds[10], csCurrentCost);
        csCurrentCost = PriceReduction(instance.ArrUpgrades, dicArrUpgrades[10], csCurrentCost);

        return csCurrentCost;
    }

    //cost less the reductions of the active price upgrades of the list
    private static double PriceReduction(Dictionary<int, Upgrade> arrUpgrades, List<int> indexes, double cost)
    {
        for (int i = 0, max = indexes.Count; i < max; i++)
        {
            Upgrade upgrade = arrUpgrades[indexes[i]];
            if (upgrade.Active && upgrade.Target == Buyable.TargetType.PRICE)
            {
                // Each reduction is a percent of the price left so far, so they compound: 1000
                // less 10% is 900, and another 10% gives 810.
                cost -= (float)upgrade.Multiplier * cost / 100;
            }
        }
        return cost;
    }

    /// <summary>
    /// Bond ratio: the base rate, plus the login bonus when the back end reports a logged-in user,
    /// plus each active CLIENTS upgrade's multiplier as a percent. Example: 0.02 + 0.02 + 5/100 =
    /// 0.09.
    /// </summary>
    public static float CalcClientRatio()
    {
        float result = ClientRate;
        if (MainController.instance.BackEnd != null && MainController.instance.BackEnd.IsUserFBLogged())
        {
            result += ClientRateFB;
        }
        // Before the scene instance exists, only the base and login rates count.
        if (instance == null)
            return result;
        result = ClientsRatio(instance.ArrUpgrades, result);
        return ClientsRatio(instance.ArrUpgradesBonds, result);
    }

    //result plus the ratios of the active bond upgrades
    private static float ClientsRatio(Dictionary<int, Upgrade> arrUpgrades, float result)
    {
        if (arrUpgrades == null)
            return result;
        foreach (var item in arrUpgrades)
        {
            // A multiplier of 5 adds 0.05 to the ratio.
            if (item.Value.Active && item.Value.Target == Buyable.TargetType.CLIENTS)
                result += (float)item.Value.Multiplier / 100;
        }
        return result;
    }

    /// <summary>
    /// Recomputes the profit of every room present both in the data and in the scene.
    /// </summary>
    public void CalcGeneratorsBenefit()
    {
        for (int i = 0, max = ArrGenerators.Length; i < max && i < ArrGeneratorsScript.Length; i++)
        {
            ArrGeneratorsScript[i].CalcCurrentBenefit();
        }
    }

    /// <summary>
    /// Recomputes the cycle time of every room present both in the data and in the scene.
    /// </summary>
    public void CalcGeneratorsWorkCycle()
    {
        for (int i = 0, max = ArrGenerators.Length; i < max && i < ArrGeneratorsScript.Length; i++)
        {
            ArrGeneratorsScript[i].CalWorkCycleTime();
        }
    }
    #endregion

    #region Deals
    /// <summary>
    /// A deal bought with chips (Deal_script) multiplies the profit of one business until it expires.
    /// </summary>
    public static void SetActiveDeal(string dealToken, bool active)
    {
        // The token is the deal's identity; buying the same deal again updates the existing entry
        // instead of adding one.
        UserDeal userDeal = userDealList.Find((UserDeal item) => item.DealId == dealToken);
        if (active)
        {
            // Activation needs the deal to be among the back end's available deals; otherwise
            // nothing changes.
            RalreTro.ClientModels.Deal deal = MainController.instance.BackEnd.availableDealList.Find((RalreTro.ClientModels.Deal item) => item.dealtoken == dealToken);
            if (deal == null)
                return;
            if (userDeal == null)
            {
                userDeal = new UserDeal();
                userDealList.Add(userDeal);
            }
            userDeal.DealId = dealToken;
            userDeal.GeneratorIndex = deal.businesindex;
            // Example: a booster of 1 gives 1 + 1 = 2, a doubled profit; the result is never below
            // 1.
            userDeal.Multiplier = Mathf.Max(1, Mathf.RoundToInt(1f + deal.booster)); // "earns booster*100 % more"
            userDeal.ExpireTime = Renmera_script.GetSecondsNow() + deal.duration;
        }
        else if (userDeal != null)
        {
            // Deactivating an unknown token returns before touching any room.
            userDealList.Remove(userDeal);
        }
        else
        {
            return;
        }
        // The room's badge and profit are refreshed only for a valid room index.
        if (userDeal.GeneratorIndex >= 0 && userDeal.GeneratorIndex < instance.ArrGeneratorsScript.Length)
        {
            instance.ArrGeneratorsScript[userDeal.GeneratorIndex].SetDealColor(active);
            instance.ArrGeneratorsScript[userDeal.GeneratorIndex].CalcCurrentBenefit(true);
        }
    }
    #endregion

    #region UpgradeMenu functions
    //The rows of the Cash screen (BuyableController of /Pool/UpgradeCash and /Pool/UpgradeBonds), one per upgrade of the level
    private void InitUpgrades()
    {
        // Both row pools are filled from their tables, and the buy-all totals are flagged for
        // recalculation on the next update.
        InitUpgradeRows(ArrUpgradesScript, ArrUpgrades, CanvasScreenCash_script.Instance.GetCashParent());
        InitUpgradeRows(ArrUpgradesBondsScript, ArrUpgradesBonds, CanvasScreenCash_script.Instance.GetBondsParent());
        searchForBuyAllCash = true;
        searchForBuyAllClients = true;
    }

    private void InitUpgradeRows(BuyableController[] rows, Dictionary<int, Upgrade> arrUpgrades, Transform parent)
    {
        List<Upgrade> sorted = new List<Upgrade>(arrUpgrades.Values);
        // Rows follow the upgrades in ascending cost; each upgrade's Index records its row, and
        // upgrades beyond the pool size get no row.
        sorted.Sort((a, b) => a.Cost.CompareTo(b.Cost));
        for (int i = 0; i < rows.Length; i++)
        {
            BuyableController row = rows[i];
            if (i < sorted.Count)
            {
                sorted[i].Index = i;
                row.gameObject.SetActive(true);
                row.SetParentT(parent);
                row.SetBuyableElement(sorted[i]);
                row.ArrUpID = sorted[i].ID;
                //The row's own Initialize, update and Buy are the event level's (NewLevelController, ImageBankEvent):
                //the home level fills the row and runs its purchase here
                InitUpgradeRowTexts(row, sorted[i]);
                // Listeners are replaced, not added, so repeated Initialization calls never stack
                // several purchases on one tap.
                row.ButtonBuyMoreComponent.onClick.RemoveAllListeners();
                row.ButtonBuyMoreComponent.onClick.AddListener(() => { BuyUpgradeRow(row); });
                row.ButtonBuyMoreComponent.interactable = false;
                // Rows of upgrades already bought are hidden.
                row.Show(!sorted[i].Active);
                if (sorted[i].Active)
                    row.gameObject.SetActive(false);
            }
            else
            {
                row.gameObject.SetActive(false);
            }
        }
    }

    private void InitUpgradeRowTexts(BuyableController row, Upgrade upgrade)
    {
        Transform trRow = row.transform;
        trRow.Find("Animation/AllComponents/BackgroundImage/TextName").GetComponent<Text>().text = upgrade.Name;
        // The description text is filled with the multiplier formatted with up to three decimals.
        trRow.Find("Animation/AllComponents/BackgroundImage/TextDescription").GetComponent<Text>().text = Language.GetText(upgrade.Description, upgrade.Multiplier.ToString("#.###", CultureInfo.InvariantCulture));
        // Cash prices and bond prices are formatted differently, bond prices with the word for
        // bonds.
        if (upgrade.Currency == Buyable.CurrencyType.CASH)
            trRow.Find("Animation/AllComponents/BackgroundImage/TextCost").GetComponent<Text>().text = Renmera_script.niceNumber(upgrade.Cost, true, true, true, string.Empty, true);
        else
            trRow.Find("Animation/AllComponents/BackgroundImage/TextCost").GetComponent<Text>().text = Renmera_script.niceNumber(upgrade.Cost, true, true, false, Language.GetText("WORD_BONDS"), false);

        Image imgManager = trRow.Find("Animation/AllComponents/ImageManager").GetComponent<Image>();
        // Room upgrades use the room's icon, and every-room upgrades use the icon named in
        // LoadUpgrades.
        if (upgrade.GeneratorIndex >= 0)
            imgManager.sprite = ImageBank.Instance.GetBusinessIconSprite(upgrade.GeneratorIndex);
        else
            imgManager.sprite = ImageBank.Instance.GetBusinessCommonIcon(upgrade.Icon);
    }

    private bool CanPay(Buyable upgrade)
    {
        // Cash upgrades are paid from the wallet and bond upgrades from the bond balance.
        if (upgrade.Currency == Buyable.CurrencyType.CASH)
            return CurrentAmount >= upgrade.Cost;
        return CurrentClientsReclaimed >= upgrade.Cost;
    }

    private void UpdateUpgradeRows()
    {
        bool cashAlert = false;
        bool bondsAlert = false;
        UpdateUpgradeRows(ArrUpgradesScript, ref cashAlert);
        UpdateUpgradeRows(ArrUpgradesBondsScript, ref bondsAlert);

        // While the cash screen is open, turning the cash alert on is not announced, but turning
        // it off still is; the stored flag changes either way.
        bool cashScreenActive = CanvasScreenCash_script.Instance.IsActive();
        if (cashAlert != _cashAlertOn)
        {
            _cashAlertOn = cashAlert;
            if (!cashScreenActive || !cashAlert)
            {
                if (onNewCashAlert != null)
                    onNewCashAlert(cashAlert);
                if (onNewMenuAlert != null && cashAlert)
                    onNewMenuAlert(true);
            }
        }
        if (bondsAlert != _bondsAlertOn)
        {
            _bondsAlertOn = bondsAlert;
            if (onNewBondsAlert != null)
                onNewBondsAlert(bondsAlert);
        }

        // Buy-all totals are recomputed when something was bought or while the cash screen is
        // open.
        if (searchForBuyAllCash || cashScreenActive)
        {
            BuyAllAmount = CalcBuyAll(ArrUpgrades, false);
            searchForBuyAllCash = false;
        }
        if (searchForBuyAllClients || cashScreenActive)
        {
            BuyAllAmountClients = CalcBuyAll(ArrUpgradesBonds, false);
            searchForBuyAllClients = false;
        }
    }

    private void UpdateUpgradeRows(BuyableController[] rows, ref bool alert)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            BuyableController row = rows[i];
            // Rows without an upgrade, already bought or hidden are skipped.
            if (row.BuyableElement == null || row.BuyableElement.Active || !row.gameObject.activeSelf)
                continue;
            bool canPay = CanPay(row.BuyableElement);
            row.BuyableElement.isBuyable = canPay;
            // The button is written only when its state changes.
            if (row.ButtonBuyMoreComponent.interactable != canPay)
                row.ButtonBuyMoreComponent.interactable = canPay;
            if (canPay)
                alert = true;
        }
    }

    //Total cost of every upgrade that can be paid now, cheapest first (and buys them when doBuy)
    private double CalcBuyAll(Dictionary<int, Upgrade> arrUpgrades, bool doBuy)
    {
        // Walks the unbought upgrades by ascending cost and adds them while the total fits the
        // wallet read at the start. Example: wallet 100 and costs 10, 30, 80 give 10 + 30 = 40,
        // and 80 would exceed 100, so the walk stops.
        if (arrUpgrades == null)
            return 0;
        List<Upgrade> sorted = new List<Upgrade>(arrUpgrades.Values);
        sorted.Sort((a, b) => a.Cost.CompareTo(b.Cost));
        // The table decides the wallet: the cash table uses CurrentAmount and any other table uses
        // the bond balance.
        double wallet = arrUpgrades == ArrUpgrades ? CurrentAmount : CurrentClientsReclaimed;
        double total = 0;
        for (int i = 0; i < sorted.Count; i++)
        {
            if (sorted[i].Active)
                continue;
            // Sorted by cost, so the first upgrade that does not fit ends the walk.
            if (total + sorted[i].Cost > wallet)
                break;
            total += sorted[i].Cost;
            // When buying, each purchase lowers the live wallet, but the running total never
            // exceeds the starting wallet, so each one stays affordable.
            if (doBuy)
                BuyUpgrade(sorted[i], true);
        }
        return total;
    }

    public void BuyAllUpgrades(string kind)
    {
        // Any kind other than "cash" buys bond upgrades.
        if (kind == "cash")
        {
            CalcBuyAll(ArrUpgrades, true);
            searchForBuyAllCash = true;
        }
        else
        {
            CalcBuyAll(ArrUpgradesBonds, true);
            searchForBuyAllClients = true;
        }
        CalcGeneratorsBenefit();
        UpdateUpgradeRows();
    }

    private void BuyUpgradeRow(BuyableController row)
    {
        Upgrade upgrade = row.BuyableElement as Upgrade;
        if (upgrade == null || upgrade.Active || !CanPay(upgrade))
            return;
        // Bond upgrades costing at least 10% of the bond balance ask for confirmation first: with
        // 100 bonds, one costing 10 asks and one costing 9 does not.
        if (upgrade.Currency == Buyable.CurrencyType.CLIENTS && upgrade.Cost >= CurrentClientsReclaimed * 0.10f)
        {
            CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_BONDS_WISEUPGRADES"), (obj) =>
            {
                BuyUpgrade(upgrade, false);
            }, null, null);
        }
        else
        {
            BuyUpgrade(upgrade, false);
        }
    }

    private void BuyUpgrade(Upgrade upgrade, bool fromBuyAll)
    {
        // Checks again, because a confirmation popup may answer after the wallet has changed.
        if (upgrade.Active || !CanPay(upgrade))
            return;

        if (upgrade.Currency == Buyable.CurrencyType.CASH)
        {
            CurrentAmount -= upgrade.Cost;
            searchForBuyAllCash = true;
        }
        else
        {
            CurrentClientsReclaimed -= upgrade.Cost;
            searchForBuyAllClients = true;
        }
        SetActiveUpgrade(upgrade);

        // The row is found by the upgrade object itself; buy-all disables it without the tap sound
        // and effect of a single purchase.
        BuyableController[] rows = upgrade.Currency == Buyable.CurrencyType.CASH ? ArrUpgradesScript : ArrUpgradesBondsScript;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].BuyableElement == upgrade)
            {
                rows[i].ButtonBuyMoreComponent.interactable = false;
                if (fromBuyAll)
                {
                    rows[i].DisableUpgrade();
                }
                else
                {
                    SoundManager.instance.Play("TapBuyable");
                    rows[i].doDisable();
                }
                break;
            }
        }
    }

    private void SetActiveUpgrade(Upgrade upgrade)
    {
        upgrade.Active = true;
        upgrade.isBuyable = false;

        int gIndex = upgrade.GeneratorIndex;
        // STANDS upgrades give the room, or every room for -1, as many free units as the
        // multiplier, counted in nBuyedUpgradesNoCost so a later Reset can clear them.
        if (upgrade.Target == Buyable.TargetType.STANDS)
        {
            for (int i = 0; i < ArrGenerators.Length && i < ArrGeneratorsScript.Length; i++)
            {
                if (gIndex == -1 || gIndex == i)
                {
                    // The multiplier is truncated to an integer unit count.
                    _MainController.PData.nBuyedUpgradesNoCost[i] += (int)upgrade.Multiplier;
                    ArrGeneratorsScript[i].AddSeller((int)upgrade.Multiplier);
                }
            }
        }
        else if (upgrade.Target == Buyable.TargetType.PRICE)
        {
            for (int i = 0; i < ArrGenerators.Length && i < ArrGeneratorsScript.Length; i++)
            {
                if (gIndex == -1 || gIndex == i)
                    ArrGeneratorsScript[i].CalcSellerIndividualCost();
            }
        }

        // A CASH upgrade of one room only needs that room's profit; any other upgrade can affect
        // all rooms, so every room is recomputed.
        if (gIndex >= 0 && gIndex < ArrGeneratorsScript.Length && upgrade.Target == Buyable.TargetType.CASH)
        {
            ArrGeneratorsScript[gIndex].CalcCurrentBenefit();
        }
        else
        {
            CalcGeneratorsBenefit();
        }
    }
    #endregion

    #region Alerts
    //The menu sets up the business level (level image, map button unlocked by the team choice)
    private void RaiseUpdateNewLevel()
    {
        // Notifies the listeners of OnUpdateNewLevel, if any.
        if (OnUpdateNewLevel != null)
            OnUpdateNewLevel();
    }

    /// <summary>
    /// The menu badge is the OR of the cash, sell-empire and new-level alerts; the bonds alert does
    /// not count.
    /// </summary>
    public void CheckonNewMenuAlert()
    {
        if (onNewMenuAlert != null)
            onNewMenuAlert(_cashAlertOn || _sellEmpireAlertOn || _newLevelAlertOn);
    }
    #endregion

    #endregion
}

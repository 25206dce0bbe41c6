/*
 * Runs one timed event level of an idle-business game: it loads the event's XML metrics, builds
 * generators, cash and bond upgrades and achievements from them, restores saved progress, and then
 * drives a once-a-second update, a ranking refresh loop and an ad-booster clock. Startup is split
 * into numbered steps: Start parses the XML and builds achievements, then CustomAwake and
 * CustomStart advance StartStepIndex one step per Invoke until preInit starts the repeating
 * updates. Most state is static or reached through the static instance, so the UI scripts and the
 * static helpers at the end read the same arrays and dictionaries this object fills. Pausing or
 * quitting writes the pause time, schedules a notification and saves an encrypted copy of the
 * player data; resuming recomputes the time away and lets each generator catch up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Xml;
using System.IO;
using System.Text;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using EasyMobile;

/// <summary>
/// Scene controller reached through the static instance; the static helpers below read every array
/// through that reference.
/// </summary>
public class NewLevelController : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Set by the constructor or Awake; the static helpers need it set and the XML data loaded
    /// before they are called.
    /// </summary>
    public static NewLevelController instance = null;
    #region const
    private const double MAXVALUEALLOWED = 1.7e+307;
    public const float FB_EXTRA_CLIENTRATIO = 0.02f;
    private const float LOADING_TIME_STEPS = 0f; //We can set this to 1.0f or more depending you want to create more steps to build the game.
    /// <summary>
    /// Seconds between ranking refreshes; divided by REDUCE_UPDATE_TIME with integer division, so
    /// 30 becomes 30 or 6.
    /// </summary>
    private const int TIME_UPDATE_RANKING = 30; //30 Mejor
    /// <summary>
    /// Seconds before retrying after a failed score upload; 10 becomes 10 or 2 after the same
    /// integer division.
    /// </summary>
    private const int TIME_RE_UPDATE_RANKING = 10; //10 Mejor
    public const int MAXADSMULTIPLIER = 500;
    private const string LEADERBOARD_CASHSECOND = "YOUR_LEADERBOARD_ID";
    public static class MULTIPLIER { public const int MULT_1 = 1, MULT_10 = 10, MULT_100 = 100, FULL = 0, MAX = -1; } // GlobalMultiplier values: FULL = all affordable ("MAX"), MAX = up to the next achievement ("LvL")

    #endregion
    [HideInInspector]
    public bool EnableAvatar;
    /// <summary>
    /// Bundled event XML files indexed by GetEventXML; entries 0 to 6 are read, so the array needs
    /// at least seven items for every theme to resolve.
    /// </summary>
    public TextAsset[] XmlMetrics;
    /// <summary>
    /// Parsed event XML; Start loads it before rebootData or LoadBusiness read it.
    /// </summary>
    XmlDocument _XMLData;    
    private string _XMLVersion = "1";
    /// <summary>
    /// Divisor for both ranking intervals; CustomUpdate raises it to 5 near the event's end for
    /// players ranked under 105, and nothing here sets it back to 1.
    /// </summary>
    private int REDUCE_UPDATE_TIME = 1;    

    //Generators
    bool AchievementShowAll = false;
    /// <summary>
    /// Shared totals, restored from save data by ImportPDATA and written back by FillPlayerData;
    /// Awake zeroes them first.
    /// </summary>
    public static double TotalAmount;
    public static double CurrentAmount;
    /// <summary>
    /// Offline earnings shown in the welcome popup; zeroed before CalcAmountInPause so a resume
    /// only shows the latest absence.
    /// </summary>
    public static double TotalAmountInPause;        
    /// <summary>
    /// Defaults to 1 at startup; the MULTIPLIER constants list the values it takes.
    /// </summary>
    public static int GlobalMultiplier;
    /// <summary>
    /// Copied from ExtraMultiplierAdBooster while the booster runs and 0 otherwise;
    /// GetCurrentBenefit skips it when 0.
    /// </summary>
    public static int AdMultiplier;
    /// <summary>
    /// Seconds value of the last pause, from the save data or from PlayerPrefs.
    /// </summary>
    public static double TimeOnPause;
    /// <summary>
    /// Seconds spent away, handed to each generator so it can catch up.
    /// </summary>
    public static double TimePassed = 0;
    public static double TimeFirstPlay;

    private static string StrTime = string.Empty;

    [HideInInspector]
    public Achievement[] ArrAchievements;
    [HideInInspector]
    public Generator[] ArrGenerators;
    [HideInInspector]
    public System.Collections.Generic.Dictionary<int, Upgrade> ArrUpgrades;
    [HideInInspector]
    public System.Collections.Generic.Dictionary<int, Upgrade> ArrUpgradesBonds;
    [HideInInspector]
    public Dictionary<int, List<int>> DicArrAchievement;
    [HideInInspector]
    public static Achievement[] ArrAchievementsAllPanel;

    private int LastManagerID;
    #region Static helpers
    public delegate void NewMenuAlert(bool play);
    /// <summary>
    /// Raised by CheckonNewMenuAlert with false.
    /// </summary>
    public static event NewMenuAlert OnNewMenuAlert;
    /// <summary>
    /// Scratch values shared by the static benefit and cost helpers; they hold only the last call's
    /// results, so nothing should rely on them between calls.
    /// </summary>
    private static double cbMultiplier;
    private static float cbClientRate;
    private static double cbTotal = 0;
    private List<int> cbListIndex;
    private static double achievementMultiplier;
    private static double csCurrentCost;
    private static List<int> ListIndex;
    #endregion
    /// <summary>
    /// Collects the current run of achievement indices while rebootData groups them; cleared after
    /// each group is copied.
    /// </summary>
    private List<int> DicListAchievement = new List<int>();
    /// <summary>
    /// Eleven buckets of upgrade ids: slots 0 to 9 by generatorIndex, slot 10 for upgrades with
    /// generatorIndex -1 that apply to every generator.
    /// </summary>
    private List<int>[] DicArrUpgrades = new List<int>[11];
    private List<int>[] DicArrUpgradesBonds = new List<int>[11];

    /// <summary>
    /// Set true in preInit once ranking and the per-second update start; CustomAwake sets it false
    /// at step 0.
    /// </summary>
    public static bool FinishFirstLoading = false;

    private int _levelNumber;
    [HideInInspector]
    public bool AllreadyNewAlertIsShowed = false;
    /// <summary>
    /// Current startup step: 0 to 2 run in CustomAwake, 3 to 5 in CustomStart; it rests at 6 after
    /// preInit starts.
    /// </summary>
    int StartStepIndex = 0;

    /// <summary>
    /// True until the first CalcAmountInPause; while true, Initialization shows the offline
    /// earnings, and once false CheckTime does it on each resume instead.
    /// </summary>
    private bool showResumeMessage = true;

    /// <summary>
    /// Counts CustomUpdate calls since the last profile upload; SaveJSONOnBackend resets it only
    /// when online.
    /// </summary>
    float _timeSinceLastPause = 0;

    [HideInInspector]
    public string chronoTimeString = string.Empty;
    private double chronoTimeDouble = 0;

    private MainController _MainController;
    #endregion

    /// <summary>
    /// The first object constructed claims instance; if a different one is constructed while
    /// instance is set, instance is cleared, and Awake fills it again when it finds it empty.
    /// </summary>
    public NewLevelController()
    {
        if (NewLevelController.instance == null)
            NewLevelController.instance = this;
        else if (NewLevelController.instance != this)
        {
            NewLevelController.instance = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Pushes the profile, saves locally through CustomExitApplication, and uploads the score only
    /// while event time remains.
    /// </summary>
    public void OnApplicationQuit()
    {
        if (_MainController.DEBUGLOG)
        {
            Debug.Log("**** BYE BYE PLAYER! (QUIT)");
        }
        if (_MainController != null)
        {
            _MainController.BackEnd.UpdateUserProfileDB(false);
        }
        CustomExitApplication();

        if (chronoTimeDouble > 0)
        {
            _MainController.BackEnd.UpdateUserScore(_MainController.levelID);
        }
    }

    /// <summary>
    /// Pausing runs the same save path as quitting, then sets the action log flag; resuming
    /// refreshes server data, restarts or stops the ranking loop, clears notifications and checks
    /// pending purchases.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {

            if (_MainController.DEBUGLOG)
            {
                Debug.Log("**** BYE BYE PLAYER! (PAUSE)");
            }
            if (Renmera_script.SAVE_LOG_ACTIONS) Renmera_script.SaveActionLog("****** GOOD BYE PLAYER (PAUSE) ******", "PAUSE EVENT");

            _MainController.BackEnd.UpdateUserProfileDB(false);
            CustomExitApplication();

            if (chronoTimeDouble > 0)
            {
                _MainController.BackEnd.UpdateUserScore(_MainController.levelID);
            }

            Renmera_script.SetSaveActionLogFlag(true);
        }
        else
        {
            if (_MainController.DEBUGLOG)
            {
                Debug.Log("**** WELCOME PLAYER!");
            }

            if (_MainController != null)
            {
                // Resume work is skipped while doingIAP or doingAd is set.
                if (!_MainController.doingIAP && !_MainController.doingAd)
                {

                    // Diamonds and boosters on screen are refreshed only once the server answers.
                    _MainController.BackEnd.GetUserData((bool success) => {
                        CSMain.instance.RefreshDiamondsAndBoosters();
                    });

                    if (Renmera_script.SAVE_LOG_ACTIONS) Renmera_script.SaveActionLog("****** WELCOME PLAYER ******", "PAUSE EVENT");

                    SaveJSONOnBackend();
                    _MainController.BackEnd.GetCurrentEvent();
                    Invoke("CheckTime", 0.01f); //Hay que esperar de que valga EventController.instance.currentLevelsEvent[CSMain.instance.EventID].dateEndTimeStamp desde el servidor

                    // UpdateRanking restarts its own loop; when no event time remains the pending
                    // refresh is cancelled instead.
                    if (chronoTimeDouble > 0)
                    {
                        UpdateRanking();
                    }
                    else
                    {
                        CancelInvoke("UpdateRanking");
                    }

                    Renmera_script.SaveActionLogInServer();

                    if (_MainController.PData.SendPushNotifications)
                    {
                        try
                        {
                            // Notifications are initialised lazily and those scheduled at pause
                            // are cleared because the player is back; any failure is logged and
                            // the resume goes on.
                            if (!Notifications.IsInitialized()) Notifications.Init();
                            Renmera_script.DeleteAllNotifications();
                        }
                        catch
                        {
                            _MainController.ConsoleOutPut("Local notifications are disabled", enableFirebaseCrashlytics: true);
                        }
                    }
                    //Validamos recibos pendientes
                    InAppPurchasesUnity.instance.CheckPendingIAPs();


                }
                if (!_MainController.doingAd)
                {
                    _MainController.doingAd = false;
                }

            }

            Renmera_script.ShowLoader(false);
        }
    }

    /// <summary>
    /// Works out the seconds since the last pause from the PlayerPrefs copy written by
    /// WriteTimeOnPause.
    /// </summary>
    void CheckTime()
    {
        TimeOnPause = ReadTimeOnPause();
        TimePassed = Renmera_script.GetSecondsNow() - TimeOnPause;
        // Values below 0 or above 3000000 count as 0, so a clock moved backwards gives no offline
        // earnings.
        if (TimePassed < 0 || TimePassed > 3000000)
        {
            TimePassed = 0;
        }

        // On the first start showResumeMessage is still true and Initialization pays the earnings,
        // so this path only runs on later resumes.
        if (!showResumeMessage)
        {
            TotalAmountInPause = 0;
            CalcAmountInPause();
            LiveOpsController.instance.UpdateLiveOpsUserData();
        }
    }

    /// <summary>
    /// Resets the shared totals so nothing from a previous scene carries over before Load restores
    /// them.
    /// </summary>
    void Awake()
    {
        if (NewLevelController.instance == null)
            NewLevelController.instance = this;

        Renmera_script.ShowLoader(false);

        // Seeds Unity's random generator with the current second, so only 60 different seeds
        // occur.
        UnityEngine.Random.seed = DateTime.Now.Second;
        TotalAmountInPause = 0;
        CurrentAmount = 0;
        TotalAmount = 0;
    }

    /// <summary>
    /// Order matters: the main controller is cached before GetEventXML reads the theme, and the XML
    /// is parsed before rebootData builds prefixes and achievements; the rest of startup is
    /// deferred to CustomAwake.
    /// </summary>
    void Start()
    {
        _MainController = MainController.instance;
        _XMLData = new XmlDocument();
        _XMLData.LoadXml(GetEventXML());

        rebootData(true);

        Invoke("CustomAwake", LOADING_TIME_STEPS);        
    }

    /// <summary>
    /// Prefers a downloaded theme file in persistent data, named after the level's ThemeID.
    /// </summary>
    string GetEventXML()
    {
        //Primero buscamos si el evento esta en los persistentData ...
        var xmlText = Renmera_script.ReadFileFromPersistentData(_MainController.PData.EventLevels[_MainController.levelID].ThemeID + ".xml");
        // An empty or missing file falls through to the bundled assets.
        if (!string.IsNullOrEmpty(xmlText))
        {
            return xmlText;
        }
        //Y si no está recuperamos el cacheado de Editor
        switch (_MainController.PData.EventLevels[_MainController.levelID].ThemeID)
        {
            case "LEVEL_PIRATES":
                return XmlMetrics[0].text;
            case "LEVEL_HALLOWEEN":
                return XmlMetrics[1].text;
            case "LEVEL_MEDIEVAL":
                return XmlMetrics[2].text;
            case "LEVEL_RAINBOW":
                return XmlMetrics[3].text;
            case "LEVEL_CHRISTMAS":
                return XmlMetrics[4].text;
            case "LEVEL_ANNIVERSARY":
                return XmlMetrics[5].text;
            case "LEVEL_MIX":
                return XmlMetrics[6].text;
            // An unrecognised theme uses entry 0, the same asset as LEVEL_PIRATES.
            default:
                return XmlMetrics[0].text;
        }
    }   

    void Update()
    {

        // Back key handling: while loading, splash, tutorial or result screens are open the key
        // does nothing; otherwise only the first open panel in this order is handled.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {

            if (CSLoading.instance.IsActive()
                || CanvasScreenSceneSplash.Instance.IsActive()
                || CSMessageDefeat.Instance.IsActive()
                || CSMessageSold.Instance.IsActive()
                || CSTutorial.Instance.IsActive()
                || CSMessageWin.Instance.IsActive())
            {
                //No hacemos nada
            }
            else
            {
                if (CSConfirmDiamonds.Instance.IsActive())
                {
                    // Dialogs that carry a callback stay open, so their choice cannot be skipped
                    // with the back key.
                    if (!CSConfirmDiamonds.Instance.hasCallback)
                        CSConfirmDiamonds.Instance.Hide();
                }
                else if (CSConfirm.Instance.IsActive())
                {
                    if (!CSConfirm.Instance.hasCallback)
                        CSConfirm.Instance.Hide();
                }
                else if (CSMessage.Instance.IsActive())
                {
                    if (!CSMessage.Instance.hasCallback)
                        CSMessage.Instance.Hide();
                }
                else if (CSEventHelp.Instance.IsActive())
                {
                    CSEventHelp.Instance.Hide();
                }
                else if (CanvasScreenConfirm_script.Instance.IsActive())
                {
                    if (!CanvasScreenConfirm_script.Instance.hasCallback)
                        CanvasScreenConfirm_script.Instance.Hide();
                }
                else if (CSAchievements.instance.IsActive())
                {
                    CSAchievements.instance.Hide();
                }
                else if (CSMenu.Instance.IsActive())
                {
                    CSMenu.Instance.ButtonClose();
                }
                else if (CSCashUpgrades.instance.IsActive())
                {
                    CSCashUpgrades.instance.ButtonClose();
                }
                else if (CSShop.Instance.IsActive())
                {
                    CSShop.Instance.Hide();
                }
                else if (CSWelcome.Instance.IsActive())
                {
                    CSWelcome.Instance.Hide();
                }
                else if (CSAdMessageConfirm.Instance.IsActive())
                {
                    CSAdMessageConfirm.Instance.Hide();
                }
                else if (CSChallenges.instance.IsActive())
                {
                    CSChallenges.instance.CloseAction();
                }
                else if (CSRankEventLevel.Instance.IsActive())
                {
                    CSRankEventLevel.Instance.Hide();
                }
                else if (CSMain.instance.IsActive())
                {
                    // On the main screen the key asks before leaving; confirming runs the save
                    // path first and then quits.
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_QUITGAME"), delegate (System.Object obj) {
                        CustomExitApplication();
                        Application.Quit();
                    }, null, null);
                }
            }
        }
    }

    /// <summary>
    /// Self-scheduling loop: any pending call is cancelled so only one stays queued, and the next
    /// is set 30 s ahead, or 6 s once REDUCE_UPDATE_TIME is 5.
    /// </summary>
    public void UpdateRanking()
    {
        CancelInvoke("UpdateRanking");
        Invoke("UpdateRanking", TIME_UPDATE_RANKING / REDUCE_UPDATE_TIME);
        // Only a successful score upload fetches the global ranking, the friends ranking and the
        // player's position.
        _MainController.BackEnd.UpdateUserScore(_MainController.levelID, (bool success) =>
        {
            if (success)
            {
                _MainController.BackEnd.GetRanking(_MainController.levelID);
                _MainController.BackEnd.GetFriendsRanking(_MainController.levelID);
                _MainController.BackEnd.GetPosition(_MainController.levelID);
            }
            else
            {
                // A failed upload replaces the 30 s call with a shorter retry of 10 s, or 2 s when
                // sped up.
                CancelInvoke("UpdateRanking");
                Invoke("UpdateRanking", TIME_RE_UPDATE_RANKING / REDUCE_UPDATE_TIME);
            }

        });
        // Each call also writes the local data file, whatever the upload result.
        _MainController.SaveDatFileContent();
    }

    /// <summary>
    /// Lets every generator script advance by TimePassed seconds; ArrGeneratorsScript needs at
    /// least as many entries as ArrGenerators.
    /// </summary>
    void CalcAmountInPause()
    {
        for (int i = 0, max = ArrGenerators.Length; i < max; i++)
        {
            CSMain.instance.ArrGeneratorsScript[i].ResumeGameGenerator(TimePassed, false);
        }


        // The popup appears only after at least 60 s away and with earnings above 0.
        if (TimePassed >= 60 && TotalAmountInPause > 0)
        {
            // The last argument is true when no daily double is pending, meaning its time is 0 or
            // already past.
            if (_MainController.PData.TimeSinceLastDailyDouble == 0 || _MainController.PData.TimeSinceLastDailyDouble < Renmera_script.GetSecondsNow())
            {
                CSWelcome.Instance.Show(TimePassed, TotalAmountInPause, true);               
            }
            else
                CSWelcome.Instance.Show(TimePassed, TotalAmountInPause, false);
        }

        // Clearing the flag hands later resumes over to CheckTime.
        showResumeMessage = false;
    }

    /// <summary>
    /// Runs once a second from preInit.
    /// </summary>
    void CustomUpdate()
    {
        // Online, time left is the event's end stamp minus server time.
        if (_MainController.InternetAvailable)
        {            
            //Esto solo si hay internet          
            chronoTimeDouble = EventController.instance.currentLevelsEvent[_MainController.levelID].dateEndTimeStamp - Renmera_script.GetSecondsNowFromServer();
            chronoTimeString = Renmera_script.GetNiceTimeDays(chronoTimeDouble);
        }
        else
        {
            // Offline the value is held at 1 with a dashed label, so the end-of-event check below
            // does not fire without a connection.
            chronoTimeDouble = 1;
            chronoTimeString = "--:--:--";
        }

        // At 90 s or less with ranking position under 105, ranking refreshes become five times as
        // frequent.
        if (chronoTimeDouble <= 90 && _MainController.PData.EventLevels[_MainController.levelID].RankingPosition < 105)
        {
            REDUCE_UPDATE_TIME = 5;
        }

        // At 0 or less the loop stops and the player is sent home after a message.
        if (chronoTimeDouble <= 0)
        {
            CancelInvoke("CustomUpdate");
            CSMessage.Instance.Show(Language.GetText("POPUP_EVENT_COMPLETE"), delegate
            {
                _MainController.LoadLevel(Renmera_script.LEVELS.HOME);
            });
        }

        // The profile is uploaded once the counter reaches TIME_NEXT_PUTPROFILE; below that the
        // counter climbs by one per call.
        if (_timeSinceLastPause >= Renmera_script.TIME_NEXT_PUTPROFILE)
        {
            SaveJSONOnBackend();
        }
        else
            _timeSinceLastPause++;

    }

    //This is only to avoid some problems while loading... All loading stuff in CustomAwake...
    public void CustomAwake()
    {
        // Step 0 resets the per-session statics, creates empty upgrade dictionaries for
        // LoadBusiness to fill, and stamps the first-play time once per event level using the
        // server clock.
        if (StartStepIndex == 0)
        {
            _MainController.SubscribeForNewLevelSceneEvents();
            ArrUpgrades = new System.Collections.Generic.Dictionary<int, Upgrade>();
            ArrUpgradesBonds = new System.Collections.Generic.Dictionary<int, Upgrade>();

            if (_MainController.PData.EventLevels[_MainController.levelID].TimeFirstPlay == 0)
            {
                _MainController.PData.EventLevels[_MainController.levelID].TimeFirstPlay = Renmera_script.GetSecondsNowFromServer();
                AnalyticController.instance.EventAction(AnalyticController.gameEventAction.FIRST_PLAY, 1);
            }
            EnableAvatar = false;
            GlobalMultiplier = 1;
            TimePassed = 0;
            AdMultiplier = 0;
            FinishFirstLoading = false;
            StartStepIndex++;
            Invoke("CustomAwake", LOADING_TIME_STEPS);
            return;
        }

        // Step 1 advances only from Load's callback; a false result would leave startup on this
        // step.
        if (StartStepIndex == 1)
        {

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

        // Step 2 clears stale local notifications and hands over to CustomStart.
        if (StartStepIndex == 2)
        {
            StartStepIndex++;

            if (_MainController.PData.SendPushNotifications)
            {                

                try
                {
                    if (!Notifications.IsInitialized()) Notifications.Init();
                    Renmera_script.DeleteAllNotifications();
                }
                catch
                {
                    Debug.Log("Local notifications are disabled");
                }
            }            

            Invoke("CustomStart", LOADING_TIME_STEPS);
            return;
        }
    }

    void CustomStart()
    {
        // Step 3 builds the UI from the loaded data through Initialization.
        if (StartStepIndex == 3)
        {
            Initialization();
            StartStepIndex++;
            Invoke("CustomStart", LOADING_TIME_STEPS);
            return;
        }

        // Step 4 only waits for one more Invoke.
        if (StartStepIndex == 4)
        {
            StartStepIndex++;
            Invoke("CustomStart", LOADING_TIME_STEPS);
            return;
        }

        // The index moves past 5 before the coroutine starts, so preInit is started once.
        if (StartStepIndex == 5)
        {
            StartStepIndex++;
            StartCoroutine(preInit());
            return;
        }
    }

    /// <summary>
    /// Waits 2 s, or 3 s offline, before the first ranking refresh, marks loading finished and
    /// starts CustomUpdate every second from now.
    /// </summary>
    public IEnumerator preInit()
    {
        yield return Renmera_script.Wait2Secs;

        if (!_MainController.InternetAvailable)
            yield return Renmera_script.Wait1Secs;

        UpdateRanking();
        FinishFirstLoading = true;
        InvokeRepeating("CustomUpdate", 0, 1);

        // Half a second later the loading screen buttons are set up and, if the ad booster has run
        // out, the video-ad alert starts.
        yield return Renmera_script.Wait0_5Secs;
        CSLoading.instance.ManageButtons();

        if (Renmera_script.GetSecondsNow() >= _MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster)
        {
            CSMain.instance.NewVideoAdAlertAnimation(true);
        }

        LiveOpsController.instance.UpdateLiveOpsUserData();
    }

    /// <summary>
    /// Swaps the loading screen for the main screen and logs entry into the event.
    /// </summary>
    public void StartGame()
    {
        CSMain.instance.Show();
        CSLoading.instance.Hide();
        AnalyticController.instance.EventAction(AnalyticController.gameEventAction.ENTER_EVENT, 1);
    }

    /// <summary>
    /// Shared by pause, quit and the back-key exit: writes the pause time, schedules the return
    /// notification, logs the exit with TotalAmount times 100 rounded to two decimals, then saves.
    /// </summary>
    private void CustomExitApplication()
    {
        WriteTimeOnPause();
        ScheduleNotifications();

        AnalyticController.instance.EventAction(AnalyticController.gameEventAction.EXIT_EVENT, 0, Math.Round(TotalAmount * 100, 2).ToString());
        try
        {
            Save();
        }
        catch (Exception ex)
        {
            // A save failure is only logged, so the exit path still completes.
            _MainController.ConsoleOutPut($"[CustomExitApplication] {ex.StackTrace}, {ex.Message}", true, "Save", "CustomExitApplication");
        }
    }

    /// <summary>
    /// Schedules at most one notification, and only when push notifications are enabled.
    /// </summary>
    public void ScheduleNotifications()
    {
        if (_MainController.PData.SendPushNotifications)
        {
            try
            {
                // The id array is replaced even when nothing gets scheduled, leaving its one slot
                // at 0.
                _MainController.PData.EventLevels[_MainController.levelID].PushNotificationIDs = new int[1];
                DateTime myDate;
                // GetSecondsNow is treated as seconds since the Unix epoch, so the date is built
                // by adding them to the epoch in UTC.
                myDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                double maxDays = 43200;
                // Seconds left until the last empire sale plus the event's thief time.
                double thiefTime = _MainController.PData.EventLevels[_MainController.levelID].timeLastSellEmpire + EventController.instance.currentLevelsEvent[_MainController.levelID].currentThieveTime - Renmera_script.GetSecondsNow();
                // Only when this exceeds maxDays is a notification set, at maxDays seconds before
                // that point: thiefTime 50000 gives nsTime 6800, so it fires 6800 s from now.
                if (thiefTime > maxDays)
                {
                    double nsTime = thiefTime - maxDays;

                    myDate = myDate.Add(TimeSpan.FromSeconds(Renmera_script.GetSecondsNow() + nsTime));
                    _MainController.PData.EventLevels[_MainController.levelID].PushNotificationIDs[0] = Renmera_script.ScheduleNotificationWithMessage(Renmera_script.EVENTS_EMOJI[_MainController.PData.EventLevels[_MainController.levelID].ThemeID] + " " + Language.GetText("POPUP_EVENT_NOTIFICATION") + " " + Renmera_script.EVENTS_EMOJI[_MainController.PData.EventLevels[_MainController.levelID].ThemeID], myDate);
                    // The id is kept in the level data and in PlayerPrefs under THIEVES_ plus the
                    // theme.
                    PlayerPrefs.SetInt("THIEVES_" + _MainController.PData.EventLevels[_MainController.levelID].ThemeID, _MainController.PData.EventLevels[_MainController.levelID].PushNotificationIDs[0]);
                }

            }
            catch
            {
                Debug.Log("Local notifications are disabled");
            }
        }
    }

    /// <summary>
    /// With rebootAll it rebuilds the number prefixes and the achievement table from the XML;
    /// otherwise it plays the success sound, reloads business _levelNumber and reruns
    /// Initialization. CurrentAmount is zeroed in both cases.
    /// </summary>
    public void rebootData(bool rebootAll = false)
    {
        CurrentAmount = 0;


        if (rebootAll)
        {
            XmlNodeList xmlBudgets = _XMLData.GetElementsByTagName("prefixe");
            string[] arrBudgetTerms = new string[xmlBudgets.Count];
            for (int i = 0; i < xmlBudgets.Count; i++)
            {
                // Each prefixe node's name is a language key; the translated texts are handed to
                // Renmera_script in document order.
                arrBudgetTerms[i] = Language.GetText(xmlBudgets[i].Attributes["name"].Value);
            }
            Renmera_script.setPrefixes(arrBudgetTerms);

            // -50 marks that no group has started yet.
            int p = -50;
            DicArrAchievement = new Dictionary<int, List<int>>();
            xmlBudgets = _XMLData.GetElementsByTagName("achievement");
            ArrAchievements = new Achievement[xmlBudgets.Count];
            for (int i = 0, max = xmlBudgets.Count; i < max; i++)
            {
                ArrAchievements[i] = new Achievement();
                ArrAchievements[i].generatorIndex = int.Parse((xmlBudgets[i]).Attributes["generatorIndex"].Value);
                ArrAchievements[i].sellerNumber = int.Parse((xmlBudgets[i]).Attributes["sellerNumber"].Value);
                ArrAchievements[i].Value = float.Parse((xmlBudgets[i]).Attributes["value"].Value);
                ArrAchievements[i].Active = false;
                ArrAchievements[i].Name = Language.GetText(xmlBudgets[i].Attributes["name"].Value, ArrAchievements[i].Value.ToString());

                // A missing effect attribute lands in the catch and becomes -99, which
                // getAllAchievementsValues treats as affecting only the achievement's own
                // generator.
                try { ArrAchievements[i].effect = int.Parse((xmlBudgets[i]).Attributes["effect"].Value); } catch { ArrAchievements[i].effect = -99; }


                if (p == -50)
                    p = ArrAchievements[i].generatorIndex;

                // Any target other than speed counts as CASH.
                if ((xmlBudgets[i]).Attributes["target"].Value == "speed")
                    ArrAchievements[i].Target = Achievement.TargetType.SPEED;
                else
                    ArrAchievements[i].Target = Achievement.TargetType.CASH;

                // Achievements are grouped by runs of equal generatorIndex: 0,0,1,1,1 gives
                // {0:[0,1], 1:[2,3,4]}. A generatorIndex that shows up again after another one
                // makes Dictionary.Add throw, so the XML must list each generator's achievements
                // together.
                if (p != ArrAchievements[i].generatorIndex)
                {
                    DicArrAchievement.Add(p, new List<int>(DicListAchievement));
                    DicListAchievement.Clear();
                    p = ArrAchievements[i].generatorIndex;
                }

                DicListAchievement.Add(i);

                // The last run is flushed here because no later change of generatorIndex closes
                // it.
                if (i + 1 == max)
                {
                    DicArrAchievement.Add(p, new List<int>(DicListAchievement));
                    DicListAchievement.Clear();
                }

            }
        }
        else
        {
            SoundManager.instance.Play("LevelSuccess");
            LoadBusiness(_XMLData, _levelNumber);
            Initialization();
        }
    }
 
    /// <summary>
    /// Builds ArrGenerators from the first child of business node index, then reads every
    /// upgradecash and upgradeclient node in the whole document into the two upgrade dictionaries
    /// and their per-generator id buckets.
    /// </summary>
    private void LoadBusiness(XmlDocument xmlData, int index)
    {
        bool bMixEvent = false;
        if (_MainController.PData.EventLevels[_MainController.levelID].ThemeID == "LEVEL_MIX") bMixEvent = true;
        XmlNodeList xmlBusiness = xmlData.GetElementsByTagName("business");
        XmlNode xmlRootPacket = xmlBusiness.Item(index);
        XmlNodeList xmlGen = xmlRootPacket.ChildNodes[0].ChildNodes;
        ArrGenerators = new Generator[xmlGen.Count];
        for (int i = 0, max = ArrGenerators.Length; i < max; i++)
        {
            ArrGenerators[i] = new Generator();
            ArrGenerators[i].CurrentCost = double.Parse((xmlGen[i]).Attributes["initCost"].Value);
            ArrGenerators[i].CurrentBenefit = double.Parse((xmlGen[i]).Attributes["initBenefit"].Value);
            ArrGenerators[i].CurrentCoeficient = float.Parse((xmlGen[i]).Attributes["coeficient"].Value);
            // Timers start at the current time with FinishTime equal to StartTime, so no cycle is
            // in progress yet.
            ArrGenerators[i].StartTimeFromBegin = Renmera_script.GetSecondsNow();
            ArrGenerators[i].StartTime = Renmera_script.GetSecondsNow();
            ArrGenerators[i].CurrentTime = double.Parse((xmlGen[i]).Attributes["initTime"].Value);
            ArrGenerators[i].FinishTime = ArrGenerators[i].StartTime;
            ArrGenerators[i].Progress = 0;
            ArrGenerators[i].SupervisorActive = false;
            ArrGenerators[i].SupervisorCost = double.Parse((xmlGen[i]).Attributes["supervisorCost"].Value);

            // Mix events take generator names from a shared list by position; other themes use
            // LVL_<theme>_<i> keys.
            if (bMixEvent)
                ArrGenerators[i].Description = Language.GetText(Renmera_script.EventMixBusinessNames[i]);
            else
                ArrGenerators[i].Description = Language.GetText("LVL_" + _MainController.PData.EventLevels[_MainController.levelID].ThemeID + "_" + i);

            // DEBUGGAME forces every generator and upgrade cost to 5.
            if (_MainController.DEBUGGAME)
                ArrGenerators[i].CurrentCost = 5;

            // Only generator 0 starts active, with one unit; the rest start locked.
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

        // Buckets are recreated on each load so ids from an earlier load do not remain.
        for (int j = 0, max = DicArrUpgrades.Length; j < max; j++)
            DicArrUpgrades[j] = new List<int>();
        for (int j = 0, max = DicArrUpgradesBonds.Length; j < max; j++)
            DicArrUpgradesBonds[j] = new List<int>();

        xmlGen = xmlData.GetElementsByTagName("upgradecash");
        int gIndex;
        Upgrade upgrade;
        gIndex = 0;
        for (int i = 0, max = xmlGen.Count; i < max; i++)
        {
            upgrade = new Upgrade();
            upgrade.Currency = Buyable.CurrencyType.CASH;
            upgrade.Active = false;
            upgrade.Cost = double.Parse((xmlGen[i]).Attributes["cost"].Value);
            upgrade.Multiplier = float.Parse((xmlGen[i]).Attributes["multiplier"].Value);
            upgrade.GeneratorIndex = int.Parse((xmlGen[i]).Attributes["generatorIndex"].Value);
            upgrade.ID = int.Parse((xmlGen[i]).Attributes["id"].Value);
            if (_MainController.DEBUGGAME)
                upgrade.Cost = 5;

            // Any target other than cash, price or clients becomes STANDS.
            if ((xmlGen[i]).Attributes["target"].Value == "cash")
                upgrade.Target = Buyable.TargetType.CASH;
            else if ((xmlGen[i]).Attributes["target"].Value == "price")
                upgrade.Target = Buyable.TargetType.PRICE;
            else if ((xmlGen[i]).Attributes["target"].Value == "clients")
                upgrade.Target = Buyable.TargetType.CLIENTS;
            else
                upgrade.Target = Buyable.TargetType.STANDS;

            // Assigning by id lets a later node with the same id replace the earlier one instead
            // of throwing.
            ArrUpgrades[upgrade.ID] = upgrade;
            gIndex = upgrade.GeneratorIndex;
            // generatorIndex -1 marks an upgrade for all generators and sends it to bucket 10;
            // other indices must be 0 to 9 to fit a bucket.
            if (upgrade.GeneratorIndex == -1)
            {
                upgrade.Description = (xmlGen[i]).Attributes["name"].Value;               
                upgrade.Name = Language.GetText("WORD_ALL");
                if (upgrade.Target == Buyable.TargetType.CASH) //Esta oculto pero lo dejamos para futuro...
                {
                    upgrade.Icon = "managers_generic_icon";
                }else if (upgrade.Target == Buyable.TargetType.CLIENTS)
                {
                    upgrade.Name = Language.GetText("WORD_BONDS");
                    upgrade.Icon = "clients";
                }
                gIndex = 10;
            }
            else if (upgrade.GeneratorIndex < ArrGenerators.Length)
            {
                upgrade.Name = ArrGenerators[upgrade.GeneratorIndex].Description;
                upgrade.Description = (xmlGen[i]).Attributes["name"].Value;
            }

            DicArrUpgrades[gIndex].Add(upgrade.ID);
        }
        if (MainController.instance.DEBUGLOG) Debug.Log("TOTAL UPGRADE CASH = " + ArrUpgrades.Count);

        gIndex = 0;
        // Bond upgrades are read the same way as cash upgrades, but they cost CLIENTS currency and
        // live in their own dictionary and buckets.
        xmlGen = xmlData.GetElementsByTagName("upgradeclient");
        for (int i = 0, max = xmlGen.Count; i < max; i++)
        {
            upgrade = new Upgrade();
            upgrade.Currency = Buyable.CurrencyType.CLIENTS;
            upgrade.Active = false;
            upgrade.Cost = double.Parse((xmlGen[i]).Attributes["cost"].Value);
            upgrade.Multiplier = float.Parse((xmlGen[i]).Attributes["multiplier"].Value);
            upgrade.GeneratorIndex = int.Parse((xmlGen[i]).Attributes["generatorIndex"].Value);
            upgrade.ID = int.Parse((xmlGen[i]).Attributes["id"].Value);

            if (_MainController.DEBUGGAME)
                upgrade.Cost = 5;

            if ((xmlGen[i]).Attributes["target"].Value == "cash")
                upgrade.Target = Buyable.TargetType.CASH;
            else if ((xmlGen[i]).Attributes["target"].Value == "price")
                upgrade.Target = Buyable.TargetType.PRICE;
            else if ((xmlGen[i]).Attributes["target"].Value == "clients")
                upgrade.Target = Buyable.TargetType.CLIENTS;
            else
                upgrade.Target = Buyable.TargetType.STANDS;

            ArrUpgradesBonds[upgrade.ID] = upgrade;
            gIndex = upgrade.GeneratorIndex;
            if (upgrade.GeneratorIndex == -1)
            {
                upgrade.Description = (xmlGen[i]).Attributes["name"].Value;
                upgrade.Name = Language.GetText("WORD_ALL");
                if (upgrade.Target == Buyable.TargetType.CASH) //Esta oculto pero lo dejamos para futuro...
                {
                    upgrade.Icon = "managers_generic_icon";
                }
                else if (upgrade.Target == Buyable.TargetType.CLIENTS)
                {
                    upgrade.Name = Language.GetText("WORD_BONDS");
                    upgrade.Icon = "clients";
                }
                gIndex = 10;
            }
            else if (upgrade.GeneratorIndex < ArrGenerators.Length)
            {
                upgrade.Name = ArrGenerators[upgrade.GeneratorIndex].Description;
                upgrade.Description = (xmlGen[i]).Attributes["name"].Value;
            }

            DicArrUpgradesBonds[gIndex].Add(upgrade.ID);
        }
        if (MainController.instance.DEBUGLOG) Debug.Log("TOTAL UPGRADE BONDS = " + ArrUpgradesBonds.Count);
    }

    /// <summary>
    /// Order matters: the main screen and ad clock come first, then cash upgrades, then
    /// CheckAllAchievements(true) silently unlocks earned all-generator achievements before the
    /// achievements panel and the per-generator achievement state are built from them.
    /// </summary>
    void Initialization()
    {
        CSMain.instance.Init();
        adCountDownClock();       
        CSCashUpgrades.instance.Init();
        CheckAllAchievements(true);
        CSAchievements.instance.Init();
        CSMain.instance.GeneratorsAchievementsInit();

        CSMain.instance.RefreshDiamondsAndBoosters();

        // Offline earnings are paid here only on the first run.
        if (showResumeMessage)
            CalcAmountInPause();
    }

    /// <summary>
    /// Uploads the profile only when online; offline the counter is not reset, so CustomUpdate
    /// calls this every second until a connection returns.
    /// </summary>
    public void SaveJSONOnBackend()
    {
        if (_MainController.InternetAvailable)
        {
            _timeSinceLastPause = 0;
            _MainController.BackEnd.UpdateUserProfileJSON();
        }
    }

    /// <summary>
    /// Refuses to save before the generator and upgrade data exist.
    /// </summary>
    public void Save()
    {
        try
        {
            if (ArrGenerators == null || ArrUpgrades == null)
            {
                throw new System.Exception("[Save] Bad data in memory");
            }

            FillPlayerData();

            // The older unencrypted player files are removed.
            if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
            {
                File.Delete(Application.persistentDataPath + "/playerInfo.dat");
            }

            if (File.Exists(Application.persistentDataPath + "/playerInfo_aux.dat"))
            {
                File.Delete(Application.persistentDataPath + "/playerInfo_aux.dat");
            }

            // Player data is serialised with BinaryFormatter, Base64-encoded and encrypted into
            // the _aux file first.
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, _MainController.PData.ExportToDictionary(false));
                File.WriteAllText(Application.persistentDataPath + "/encPlayerInfo_aux.dat", Renmera_script.encryptData(Convert.ToBase64String(stream.ToArray())));
            }


            // The main file is deleted and replaced by a copy only after the _aux write succeeds;
            // a failed write jumps to the catch and leaves the previous main file.
            if (File.Exists(Application.persistentDataPath + "/encPlayerInfo.dat"))
            {
                File.Delete(Application.persistentDataPath + "/encPlayerInfo.dat");
            }

            File.Copy(Application.persistentDataPath + "/encPlayerInfo_aux.dat", Application.persistentDataPath + "/encPlayerInfo.dat");

        }
        catch (Exception ex)
        {
            // Every error is logged, not thrown.
            _MainController.ConsoleOutPut($"[Save] {ex.StackTrace}, {ex.Message}", true, "Save", "Save");
        }
    }

    /// <summary>
    /// Copies live state into the level's save entry: pause time, both amounts, every generator,
    /// and only the active upgrades; ImportPDATA overlays only those, and everything else comes
    /// from the XML again.
    /// </summary>
    public void FillPlayerData()
    {
        _MainController.PData.EventLevels[_MainController.levelID].TimeOnPause = Renmera_script.GetSecondsNow();
        _MainController.PData.EventLevels[_MainController.levelID].CurrentAmount = CurrentAmount;
        _MainController.PData.EventLevels[_MainController.levelID].TotalAmount = TotalAmount;

        _MainController.PData.EventLevels[_MainController.levelID].ArrGenerators = new Dictionary<string, object>[ArrGenerators.Length];


        for (int i = 0, max = ArrGenerators.Length; i < max; i++)
        {
            _MainController.PData.EventLevels[_MainController.levelID].ArrGenerators[i] = ArrGenerators[i].ExportToDictionary();
        }

        List<Dictionary<string, object>> arrAux = new List<Dictionary<string, object>>();
        foreach (var item in ArrUpgrades)
        {
            if (item.Value.Active)
            {
                arrAux.Add(item.Value.ExportToDictionary());
            }
        }
        _MainController.PData.EventLevels[_MainController.levelID].ArrUpgrades = arrAux.ToArray();

        arrAux = new List<Dictionary<string, object>>();
        foreach (var item in ArrUpgradesBonds)
        {
            if (item.Value.Active)
            {
                arrAux.Add(item.Value.ExportToDictionary());
            }
        }
        _MainController.PData.EventLevels[_MainController.levelID].ArrUpgradesBonds = arrAux.ToArray();
    }


    /// <summary>
    /// Always rebuilds business 0 from the XML first, then overlays saved progress when the level
    /// has been saved before, that is when TimeOnPause is not 0.
    /// </summary>
    public void Load(System.Action<bool> callback)
    {
        double TimeFromServer = Renmera_script.GetSecondsNow();

        LoadBusiness(_XMLData, 0);

        if (_MainController.PData.EventLevels[_MainController.levelID].TimeOnPause != 0)
        {
            TimePassed = TimeFromServer - TimeOnPause;
            
            ImportPDATA();
        }

        SoundManager.instance.SetEventFX(_MainController.PData.EventLevels[_MainController.levelID].ThemeID);
        // The callback runs synchronously with true, so CustomAwake's step 1 advances within this
        // same call.
        callback(true);

    }

    /// <summary>
    /// Restores the amounts, the generators by position and the upgrades by their saved ID key.
    /// There must be no more saved generators than the XML loads, and every saved upgrade ID must
    /// still exist in the dictionaries, or the lookups throw.
    /// </summary>
    public void ImportPDATA()
    {
        TimeOnPause = _MainController.PData.EventLevels[_MainController.levelID].TimeOnPause;
        CurrentAmount = _MainController.PData.EventLevels[_MainController.levelID].CurrentAmount;
        TotalAmount = _MainController.PData.EventLevels[_MainController.levelID].TotalAmount;

        for (int i = 0, max = _MainController.PData.EventLevels[_MainController.levelID].ArrGenerators.Length; i < max; i++)
        {
            ArrGenerators[i].ImportFromDat(_MainController.PData.EventLevels[_MainController.levelID].ArrGenerators[i]);
        }

        int index;
        for (int i = 0, max = _MainController.PData.EventLevels[_MainController.levelID].ArrUpgrades.Length; i < max; i++)
        {
            index = int.Parse(_MainController.PData.EventLevels[_MainController.levelID].ArrUpgrades[i]["ID"].ToString());
            ArrUpgrades[index].ImportFromDat(_MainController.PData.EventLevels[_MainController.levelID].ArrUpgrades[i]);
        }
        for (int i = 0, max = _MainController.PData.EventLevels[_MainController.levelID].ArrUpgradesBonds.Length; i < max; i++)
        {
            index = int.Parse(_MainController.PData.EventLevels[_MainController.levelID].ArrUpgradesBonds[i]["ID"].ToString());
            ArrUpgradesBonds[index].ImportFromDat(_MainController.PData.EventLevels[_MainController.levelID].ArrUpgradesBonds[i]);
        }

        // TimePassed is set from the saved pause time to now.
        TimePassed = Renmera_script.GetSecondsNow() - TimeOnPause;
    }





    /// <summary>
    /// Returns null for an index at or past the end; a negative index still throws.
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

    /// <summary>
    /// Returns the level to its starting layout: achievements off, only generator 0 active with one
    /// unit, every upgrade inactive, then rebuilds the UI through Initialization. Amounts are left
    /// as they are.
    /// </summary>
    public void Reset()
    {
        DisableAllAchievements();
        for (int i = 0, max = ArrGenerators.Length; i < max; i++)
        {
            ArrGenerators[i].Active = i == 0;
            ArrGenerators[i].TotalUpgrades = i == 0 ? 1 : 0;
        }
        CSMain.instance.ResetGenerators();

        foreach (var item in ArrUpgrades)
            item.Value.Active = false;

        foreach (var item in ArrUpgradesBonds)
            item.Value.Active = false;

        Initialization();
    }

    #region ad Logic
    /// <summary>
    /// Called once a booster is granted: restarting the clock loads the new multiplier before
    /// benefits are recalculated.
    /// </summary>
    public void doAdX2()
    {
        adCountDownClock();
        CSMain.instance.CalcGeneratorsBenefit();
    }

    /// <summary>
    /// Runs every second while the booster lasts, updating the clock text and copying
    /// ExtraMultiplierAdBooster into AdMultiplier.
    /// </summary>
    private void adCountDownClock()
    {
        if (Renmera_script.GetSecondsNow() >= _MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster)
        {

            CancelInvoke("adCountDownClock");

            // A nonzero finish time is cleared once and benefits are recalculated; later calls
            // with finish time 0 only show zeros.
            if (_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster != 0)
            {
                _MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster = 0;
                AdMultiplier = 0;
                CSMain.instance.CalcGeneratorsBenefit();
            }
            AdMultiplier = 0;
            CSMain.instance.TxtAdBoosterClock.text = "00 : 00 : 00";
        }
        else
        {
            CSMain.instance.TxtAdBoosterClock.text = Renmera_script.GetNiceTime(_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster - Renmera_script.GetSecondsNow());
            AdMultiplier = _MainController.PData.EventLevels[_MainController.levelID].ExtraMultiplierAdBooster;
            Invoke("adCountDownClock", 1);
        }
    }
    #endregion
    public void PlaySound(string sound)
    {
        SoundManager.instance.Play(sound);
    }

    #region static helpers

    #region Achievements
    public static Achievement getAchievementByIndex(int index)
    {
        return NewLevelController.instance.ArrAchievements[index];
    }

    /// <summary>
    /// Throws KeyNotFoundException when the generator has no achievement group.
    /// </summary>
    public int countGeneratorAchievements(int gIndex)
    {
        ListIndex = (List<int>)DicArrAchievement[gIndex];
        return ListIndex.Count;
    }

    /// <summary>
    /// Counts the generator's achievements that come before its first locked one: with unlocked,
    /// unlocked, locked, locked it returns 2.
    /// </summary>
    public int getCurrentAchievementTotalActive(int gIndex)
    {
        ListIndex = (List<int>)DicArrAchievement[gIndex];
        int result = 0;
        for (int i = 0, max = ListIndex.Count; i < max; i++)
        {
            if (!NewLevelController.instance.ArrAchievements[ListIndex[i]].Active)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the global index of the generator's first locked achievement, or of its last one
    /// when all are unlocked.
    /// </summary>
    public static int getCurrentAchievementIndex(int gIndex)
    {
        ListIndex = (List<int>)instance.DicArrAchievement[gIndex];
        int result = ListIndex[ListIndex.Count - 1];
        for (int i = 0, max = ListIndex.Count; i < max; i++)
        {
            if (!NewLevelController.instance.ArrAchievements[ListIndex[i]].Active)
            {
                result = ListIndex[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Product of Value over active achievements of the given target that apply to gIndex: its own
    /// achievements without an effect, any all-generator achievement (-1), or any whose effect
    /// names gIndex. Active cash values 2 and 1.5 give 3; with none the result stays 1.
    /// </summary>
    public static double getAllAchievementsValues(Achievement.TargetType target, int gIndex)
    {
        double result = 1;
        for (int i = 0; i < NewLevelController.instance.ArrAchievements.Length; i++)
        {
            if (NewLevelController.instance.ArrAchievements[i].Active && NewLevelController.instance.ArrAchievements[i].Target == target
                && ((NewLevelController.instance.ArrAchievements[i].generatorIndex == gIndex && NewLevelController.instance.ArrAchievements[i].effect == -99) || (NewLevelController.instance.ArrAchievements[i].generatorIndex == -1 || (NewLevelController.instance.ArrAchievements[i].effect == gIndex)))

            )
            {
                result *= NewLevelController.instance.ArrAchievements[i].Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Walks the generator's group in XML order, unlocking each locked achievement whose
    /// sellerNumber is at most the generator's TotalUpgrades, and stops at the first locked one not
    /// yet reached, so thresholds are expected to rise. With TotalUpgrades 60 and thresholds 25,
    /// 50, 100, the first two unlock and the loop stops at 100.
    /// </summary>
    public static void CheckAchievements(bool onStart, int GeneratorIndex)
    {
        bool unlockAchievement = false;
        ListIndex = (List<int>)instance.DicArrAchievement[GeneratorIndex];
        Sprite aSprite = null;
        string aStrText = string.Empty;
        bool speedChanged = false;
        bool speedActive = false;
        int speedNTotal = 0;
        for (int i = 0, max = ListIndex.Count; i < max; i++)
        {
            // The bound check keeps groups whose index has no loaded generator, such as -1, from
            // unlocking here.
            if (!NewLevelController.instance.ArrAchievements[ListIndex[i]].Active && GeneratorIndex < instance.ArrGenerators.Length && instance.ArrGenerators[GeneratorIndex].TotalUpgrades >= NewLevelController.instance.ArrAchievements[ListIndex[i]].sellerNumber)
            {
                unlockAchievement = true;
                NewLevelController.instance.ArrAchievements[ListIndex[i]].Active = true;
                speedChanged = NewLevelController.instance.ArrAchievements[ListIndex[i]].Target == Achievement.TargetType.SPEED;
                if (speedChanged)
                {
                    speedNTotal++;
                    speedActive = true;
                }
                // onStart suppresses the alert and effect upgrades, but speed changes still apply
                // below.
                if (!onStart)
                {
                    // An effect of 0 or more also upgrades the generator it names, and that
                    // generator's icon is shown.
                    if (NewLevelController.instance.ArrAchievements[ListIndex[i]].effect >= 0)
                    {
                        aStrText = NewLevelController.instance.ArrAchievements[ListIndex[i]].Name;
                        aSprite = ImageBankEvent.Instance.GetBusinessIcon(NewLevelController.instance.ArrAchievements[ListIndex[i]].effect);
                        CSMain.instance.GeneratorAdUpgrade(NewLevelController.instance.ArrAchievements[ListIndex[i]].effect);
                    }
                    else
                    {
                        aStrText = NewLevelController.instance.ArrAchievements[ListIndex[i]].Name;
                        aSprite = ImageBankEvent.Instance.GetBusinessIcon(GeneratorIndex);
                    }
                }
            }
            else if (!NewLevelController.instance.ArrAchievements[ListIndex[i]].Active)
            {
                break;
            }
        }
        if (!onStart && unlockAchievement)
        {
            // When several achievements unlock at once, the alert shows only the last one.
            CSMain.instance.AchievementAlert(aSprite, aStrText); //Getting Achievement
        }
        // speedNTotal counts the speed achievements unlocked in this call.
        if (speedActive)
            CSMain.instance.UpdateRoomConveyorSpeed(GeneratorIndex, speedNTotal, onStart);
    }

    //Controla la actualización cuando el numero de vendedores es igual para todos los tipos
    public static void CheckAllAchievements(bool onStart = false)
    {
        // Unlocks all-generator achievements whose sellerNumber every generator has reached: with
        // TotalUpgrades 30, 120 and 80, a threshold of 25 unlocks and 100 stops the loop because
        // one generator is still at 30.
        bool unlockAchievement = false;
        Sprite aSprite = null;
        string aStrText = string.Empty;
        // Needs a -1 group in DicArrAchievement, so the XML must hold at least one achievement
        // with generatorIndex -1; otherwise the lookup throws.
        ListIndex = (List<int>)instance.DicArrAchievement[-1];
        for (int i = 0, max1 = ListIndex.Count; i < max1; i++)
        {
            if (NewLevelController.instance.ArrAchievements[ListIndex[i]].generatorIndex == -1 && !NewLevelController.instance.ArrAchievements[ListIndex[i]].Active)
            {
                bool isOK = true;
                for (int j = 0; j < instance.ArrGenerators.Length; j++)
                {
                    if (instance.ArrGenerators[j].TotalUpgrades < NewLevelController.instance.ArrAchievements[ListIndex[i]].sellerNumber)
                        isOK = false;
                }
                if (isOK)
                {
                    unlockAchievement = true;
                    instance.ArrAchievements[ListIndex[i]].Active = true;
                    // These thresholds also unlock the matching platform achievement unless the
                    // player data already marks it; ArrMPlatformAchievements must hold each of
                    // these keys, or the lookup throws.
                    if (instance.ArrAchievements[ListIndex[i]].sellerNumber == 100 || instance.ArrAchievements[ListIndex[i]].sellerNumber == 300 || instance.ArrAchievements[ListIndex[i]].sellerNumber == 666 || instance.ArrAchievements[ListIndex[i]].sellerNumber == 1500 || instance.ArrAchievements[ListIndex[i]].sellerNumber == 2500)
                    {
                        switch (instance.ArrAchievements[ListIndex[i]].sellerNumber)
                        {
                            case 100:
                                if (!MainController.instance.PData.ArrMPlatformAchievements["YOUR_ACHIEVEMENT_ID_100"])
                                    MPlatform_Achievements.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_100");
                                break;
                            case 300:
                                if (!MainController.instance.PData.ArrMPlatformAchievements["YOUR_ACHIEVEMENT_ID_300"])
                                    MPlatform_Achievements.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_300");
                                break;
                            case 666:
                                if (!MainController.instance.PData.ArrMPlatformAchievements["YOUR_ACHIEVEMENT_ID_666"])
                                    MPlatform_Achievements.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_666");
                                break;
                            case 1500:
                                if (!MainController.instance.PData.ArrMPlatformAchievements["YOUR_ACHIEVEMENT_ID_1500"])
                                    MPlatform_Achievements.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_1500");
                                break;
                            case 2500:
                                if (!MainController.instance.PData.ArrMPlatformAchievements["YOUR_ACHIEVEMENT_ID_2500"])
                                    MPlatform_Achievements.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_2500");
                                break;
                        }
                    }

                    if (!onStart)
                    {
                        aStrText = instance.ArrAchievements[ListIndex[i]].Name;
                        if (instance.ArrAchievements[ListIndex[i]].generatorIndex == -1)
                        {
                            aSprite = ImageBank.Instance.GetBusinessCommonIcon("managers_generic_icon");
                        }
                        else
                            aSprite = ImageBankEvent.Instance.GetBusinessIcon(instance.ArrAchievements[ListIndex[i]].generatorIndex);
                    }
                }
                else
                {
                    break;
                }
            }
        }
        // Outside onStart, new unlocks raise an alert and recalculate benefits and work cycles for
        // every generator.
        if (!onStart && unlockAchievement)
        {
            CSMain.instance.AchievementAlert(aSprite, aStrText); //Getting Achievement
            CSMain.instance.CalcGeneratorsBenefit();
            CSMain.instance.CalcGeneratorsWorkCycle();
        }
    }

    /// <summary>
    /// Only clears the flags; Reset recalculates afterwards through Initialization.
    /// </summary>
    public void DisableAllAchievements()
    {
        for (int i = 0; i < ArrAchievements.Length; i++)
            ArrAchievements[i].Active = false;
    }
    #endregion

    #region Benefit calcs
    /// <summary>
    /// Multiplies the base benefit by the ad multiplier, the level boosters and the achievement
    /// cash values, each only when nonzero, then by every active CASH upgrade and bond upgrade for
    /// this generator and for the all-generator bucket 10. Example: base 10, AdMultiplier 2,
    /// boosters 0, achievements 1.5 and one cash upgrade of 3 give 90.
    /// </summary>
    public static double GetCurrentBenefit(int gIndex, double gCurrentBenefit)
    {
        cbMultiplier = 1;
        achievementMultiplier = getAllAchievementsValues(Achievement.TargetType.CASH, gIndex);
        if (AdMultiplier != 0)
        {
            cbMultiplier *= NewLevelController.AdMultiplier;
        }
        if (MainController.instance.PData.EventLevels[MainController.instance.levelID].Boosters != 0)
        {
            cbMultiplier *= MainController.instance.PData.EventLevels[MainController.instance.levelID].Boosters;
        }

        if (achievementMultiplier != 0)
        {
            cbMultiplier *= achievementMultiplier;
        }
        if (instance.ArrUpgrades.Count > 0)
        {
            // gIndex indexes the bucket array directly, so it must be 0 to 10.
            for (int i = 0, max = instance.DicArrUpgrades[gIndex].Count; i < max; i++)
            {
                if (instance.ArrUpgrades[instance.DicArrUpgrades[gIndex][i]].Active && instance.ArrUpgrades[instance.DicArrUpgrades[gIndex][i]].Target == Buyable.TargetType.CASH)
                {
                    cbMultiplier *= (float)instance.ArrUpgrades[instance.DicArrUpgrades[gIndex][i]].Multiplier;
                }
            }
            for (int i = 0, max = instance.DicArrUpgrades[10].Count; i < max; i++)
            {
                if (instance.ArrUpgrades[instance.DicArrUpgrades[10][i]].Active && instance.ArrUpgrades[instance.DicArrUpgrades[10][i]].Target == Buyable.TargetType.CASH)
                {
                    cbMultiplier *= (float)instance.ArrUpgrades[instance.DicArrUpgrades[10][i]].Multiplier;
                }
            }
        }

        if (instance.ArrUpgradesBonds.Count > 0)
        {
            for (int i = 0, max = instance.DicArrUpgradesBonds[gIndex].Count; i < max; i++)
            {
                if (instance.ArrUpgradesBonds[instance.DicArrUpgradesBonds[gIndex][i]].Active && instance.ArrUpgradesBonds[instance.DicArrUpgradesBonds[gIndex][i]].Target == Buyable.TargetType.CASH)
                {
                    cbMultiplier *= (float)instance.ArrUpgradesBonds[instance.DicArrUpgradesBonds[gIndex][i]].Multiplier;
                }
            }
            for (int i = 0, max = instance.DicArrUpgradesBonds[10].Count; i < max; i++)
            {
                if (instance.ArrUpgradesBonds[instance.DicArrUpgradesBonds[10][i]].Active && instance.ArrUpgradesBonds[instance.DicArrUpgradesBonds[10][i]].Target == Buyable.TargetType.CASH)
                {
                    cbMultiplier *= (float)instance.ArrUpgradesBonds[instance.DicArrUpgradesBonds[10][i]].Multiplier;
                }
            }
        }
        cbTotal = cbMultiplier * gCurrentBenefit;

        //El calculo de cbTotal esta hecho con los valores originales que hay en la XML si no tuviera porcentajes estaria muy grande...
        
        if (MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed > 0)
        {
            // Each claimed bond adds one CalcClientRatio share of the total: 4 bonds at ratio 0.05
            // add 18 to 90, giving 108.
            cbTotal += MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed * CalcClientRatio() * cbTotal;
        }

        return cbTotal;
    }

    /// <summary>
    /// Applies each active PRICE upgrade for this generator as a percentage discount on the running
    /// cost, bonds first and then cash, so discounts compound: 1000 with a bond discount of 10
    /// becomes 900, and a cash discount of 20 then gives 720, not 700.
    /// </summary>
    public double CalcSellerIndividualCost(double gCurrentCost, int gIndex)
    {
        csCurrentCost = gCurrentCost;

        // Only the generator's own bucket is read, so upgrades in bucket 10 never change a price
        // here.
        if (DicArrUpgradesBonds[gIndex].Count > 0)
        {
            for (int i = 0, max = DicArrUpgradesBonds[gIndex].Count; i < max; i++)
            {
                if (ArrUpgradesBonds[DicArrUpgradesBonds[gIndex][i]].Active && ArrUpgradesBonds[DicArrUpgradesBonds[gIndex][i]].Target == Buyable.TargetType.PRICE)
                {
                    csCurrentCost -= ArrUpgradesBonds[DicArrUpgradesBonds[gIndex][i]].Multiplier * csCurrentCost / 100;
                }
            }
        }

        if (DicArrUpgrades[gIndex].Count > 0)
        {
            for (int i = 0, max = DicArrUpgrades[gIndex].Count; i < max; i++)
            {
                if (ArrUpgrades[DicArrUpgrades[gIndex][i]].Active && ArrUpgrades[DicArrUpgrades[gIndex][i]].Target == Buyable.TargetType.PRICE)
                {
                    csCurrentCost -= ArrUpgrades[DicArrUpgrades[gIndex][i]].Multiplier / 100 * csCurrentCost;
                }
            }
        }

        return csCurrentCost;
    }

    /// <summary>
    /// Starts from the event's sellEmpireBondRatio and adds Multiplier/100 for each active CLIENTS
    /// upgrade in both dictionaries: 0.02 plus upgrades of 5 and 3 gives 0.1.
    /// </summary>
    public static float CalcClientRatio()
    {
        float result = EventController.instance.currentLevelsEvent[MainController.instance.levelID].sellEmpireBondRatio;
        foreach (var item in instance.ArrUpgrades)
        {
            if (item.Value.Active && item.Value.Target == Buyable.TargetType.CLIENTS)
                result += (float)(item.Value.Multiplier / 100);
        }
        foreach (var item in instance.ArrUpgradesBonds)
        {
            if (item.Value.Active && item.Value.Target == Buyable.TargetType.CLIENTS)
                result += (float)(item.Value.Multiplier / 100);
        }
        return result;
    }
    #endregion

    #region UpgradeMenu functions
    /// <summary>
    /// Marks the cash upgrade as bought, then applies its side effect: STANDS adds Multiplier free
    /// units to the generator's count and its display, PRICE recomputes that generator's seller
    /// cost.
    /// </summary>
    public static void SetActiveUpgrade(int id)
    {
        instance.ArrUpgrades[id].Active = true;
        instance.ArrUpgrades[id].isBuyable = false;

        if (instance.ArrUpgrades[id].Target == Buyable.TargetType.STANDS)
        {
            // Multiplier is truncated to whole units, so 2.7 adds 2.
            MainController.instance.PData.EventLevels[MainController.instance.levelID].nBuyedUpgradesNoCost[instance.ArrUpgrades[id].GeneratorIndex] += (int)instance.ArrUpgrades[id].Multiplier;
            CSMain.instance.GeneratorAdUpgrade(instance.ArrUpgrades[id].GeneratorIndex, (int)instance.ArrUpgrades[id].Multiplier);
        }
        else if (instance.ArrUpgrades[id].Target == Buyable.TargetType.PRICE)
            CSMain.instance.ArrGeneratorsScript[instance.ArrUpgrades[id].GeneratorIndex].CalcSellerIndividualCost();

        // Benefit is recalculated for that generator alone, or for all generators when the upgrade
        // applies to every one, before the upgrade list is reordered.
        if (instance.ArrUpgrades[id].GeneratorIndex != -1)
        {
            CSMain.instance.CalcSingleGeneratorBenefit(instance.ArrUpgrades[id].GeneratorIndex);
        }
        else
        {
            CSMain.instance.CalcGeneratorsBenefit();
        }

        CSCashUpgrades.instance.NextUpgradesCashOrder();
    }

    /// <summary>
    /// Same steps as SetActiveUpgrade for bond upgrades, except every generator's benefit is
    /// recalculated, which also covers CLIENTS upgrades, as they change the ratio every generator's
    /// benefit uses.
    /// </summary>
    public static void SetActiveUpgradeBond(int id)
    {
        instance.ArrUpgradesBonds[id].Active = true;
        instance.ArrUpgradesBonds[id].isBuyable = false;

        if (instance.ArrUpgradesBonds[id].Target == Buyable.TargetType.STANDS)
        {
            MainController.instance.PData.EventLevels[MainController.instance.levelID].nBuyedUpgradesNoCost[instance.ArrUpgradesBonds[id].GeneratorIndex] += (int)instance.ArrUpgradesBonds[id].Multiplier;
            CSMain.instance.GeneratorAdUpgrade(instance.ArrUpgradesBonds[id].GeneratorIndex, (int)instance.ArrUpgradesBonds[id].Multiplier);
        }
        else if (instance.ArrUpgradesBonds[id].Target == Buyable.TargetType.PRICE)
            CSMain.instance.ArrGeneratorsScript[instance.ArrUpgradesBonds[id].GeneratorIndex].CalcSellerIndividualCost();
        CSMain.instance.CalcGeneratorsBenefit();

        CSCashUpgrades.instance.NextUpgradesBondsOrder();
    }
    #endregion
    #region Debug
    /// <summary>
    /// Builds the hierarchy path from the element up to the root joined with &lt;: Button under
    /// Panel under Canvas gives Button&lt;Panel&lt;Canvas.
    /// </summary>
    string getPath(Transform element)
    {
        string result = element.name;
        if (element.transform.parent != null)
        {
            result = result + "<" + getPath(element.transform.parent);
        }
        return result;
    }
    #endregion
    #region Alerts
    /// <summary>
    /// Raises OnNewMenuAlert with false, and only when a handler is subscribed.
    /// </summary>
    public void CheckonNewMenuAlert()
    {
        if (OnNewMenuAlert != null)
            OnNewMenuAlert(false);
    }
    #endregion
    #region Time on Pause
    /// <summary>
    /// Reads the pause time saved as a string by WriteTimeOnPause; with nothing saved it returns 0,
    /// so TimePassed becomes the whole clock value, which CheckTime resets to 0 when it is above
    /// 3000000.
    /// </summary>
    private double ReadTimeOnPause()
    {
        return double.Parse(PlayerPrefs.GetString("TimeOnPauseEventLevel", "0"));
    }

    /// <summary>
    /// The time is stored as a string, so the full double is kept rather than a PlayerPrefs float.
    /// </summary>
    private void WriteTimeOnPause()
    {
        PlayerPrefs.SetString("TimeOnPauseEventLevel", Renmera_script.GetSecondsNow().ToString());
    }  

    #endregion 

    #endregion
}

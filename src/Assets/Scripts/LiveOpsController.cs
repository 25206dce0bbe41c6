/*
 * Chooses, times and stores limited-time shop offers ("live ops") for the main game and for event
 * levels, using offers fetched from the back end. The back-end offer list is read on every pass
 * and never modified here; the active offer's ID, type, timer and shown/viewed flags live in the
 * player data, either profile-wide for the main game or per event-level key. UpdateLiveOpsUserData
 * refreshes the play-day counters and counts down the active timer, and AllLiveOpsGetted restores
 * the active offer and starts CheckLiveOps polling every 10 seconds. When a timer reaches zero,
 * CheckLiveOps clears the stored offer and StartLiveOps picks the first eligible offer whose
 * conditions all hold. Start must run before any condition check, because it builds the weekday
 * table and caches the main controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RalreTro.ClientModels;

public class LiveOpsController : MonoBehaviour {

    /// <summary>
    /// Condition type keys; the ones handled in CheckLiveOpConditions are compared there with each
    /// condition's type string, so they must match the back-end spelling exactly.
    /// </summary>
    public const string LIVEOP_COND_SPENDER = "spender";
    public const string LIVEOP_COND_HOWMUCH_INIT = "how_much_init";
    public const string LIVEOP_COND_HOWMUCH_END = "how_much_end";
    public const string LIVEOP_COND_DAYS_PLAYED = "days_played";
    public const string LIVEOP_COND_DAYS_CONSECUTIVE = "days_consecutive";
    public const string LIVEOP_COND_DAYS_INACTIVE = "days_inactive";
    public const string LIVEOP_COND_NUM_ADS_VIEWED = "num_ads_viewed";
    public const string LIVEOP_COND_SECONDS_AFTER_SPENT_INIT = "seconds_after_spent_init";
    public const string LIVEOP_COND_SECONDS_AFTER_SPENT_END = "seconds_after_spent_end";
    public const string LIVEOP_COND_NUMBER_BONDS = "num_bonds";
    public const string LIVEOP_COND_DATE_DAY = "date_day";
    public const string LIVEOP_COND_DATE_MONTH = "date_month";
    public const string LIVEOP_COND_DATE_HOUR_INIT = "date_hour_init";
    public const string LIVEOP_COND_DATE_HOUR_END = "date_hour_end";
    public const string LIVEOP_COND_DATE_DAY_OF_THE_WEEK = "date_day_of_the_week";
    public const string LIVEOP_COND_ID = "for_ids";
    public const string LIVEOP_COND_CURRENT_LEVEL = "current_level";
    public const string LIVEOP_COND_CURRENT_BUSINESS_LEVEL = "current_business_level";
    public const string LIVEOP_COND_CURRENT_BUSINESS_LEVEL_EVENT = "current_business_level_event";
    public const string LIVEOP_COND_HOURS_EVENT_STARTED = "hours_event_started";
    public const string LIVEOP_COND_HOWMUCH = "how_much";

    public const string LIVEOP_TYPE_INVESTMENT = "investment";
    public const string LIVEOP_TYPE_SHOP = "shop";

    public const string LIVEOP_REWARD_DIAMONDS = "DIAMONDS";
    public const string LIVEOP_REWARD_CHIPS = "CHIPS";
    public const string LIVEOP_REWARD_MULTIPLIER = "MULTIPLIER";
    public const string LIVEOP_REWARD_HOURS_FUTURE = "HOURS_FUTURE";
    public const string LIVEOP_REWARD_NO_RESTART = "NO_RESTART";
    public const string LIVEOP_REWARD_HOURS_AD = "HOURS_AD";

    public const string LIVEOP_PRICES_TIER = "tier";
    public const string LIVEOP_PRICES_DIAMONDS = "diamonds";

    /// <summary>
    /// Discount thresholds for the visual tier: below 70 is red, 70 to 85 inclusive is orange,
    /// above 85 is gold.
    /// </summary>
    private const int MIN_PERCENT = 70;
    private const int MID_PERCENT = 85;

    /// <summary>
    /// Single shared instance, set by the first object to wake.
    /// </summary>
    public static LiveOpsController instance;

    [HideInInspector]
    public LiveOp currentLiveOp;
    /// <summary>
    /// Cleared by both reset methods, so the main-game and event resets share this one flag.
    /// </summary>
    private bool _liveOPReady;
    public bool boolLiveOpReady { get { return _liveOPReady; } set { _liveOPReady = value; } }

    /// <summary>
    /// Maps DayOfWeek names to 1–7 starting on Monday, so Sunday is 7 here rather than 0 as in the
    /// DayOfWeek enum.
    /// </summary>
    private Dictionary<string, int> _weekDay;
    MainController _MainController;

    void Awake()
    {
        // A later instance never replaces the first one.
        if (instance == null)
            instance = this;
    }
    

    // Use this for initialization
    void Start () 
    {
        currentLiveOp = new LiveOp();
        _liveOPReady = false;
        _weekDay = new Dictionary<string, int>();
        _weekDay["Monday"] = 1;
        _weekDay["Tuesday"] = 2;
        _weekDay["Wednesday"] = 3;
        _weekDay["Thursday"] = 4;
        _weekDay["Friday"] = 5;
        _weekDay["Saturday"] = 6;
        _weekDay["Sunday"] = 7;

        // The main controller is cached here, so any method that uses it depends on Start having
        // run first.
        _MainController = MainController.instance;
    }

    public void UpdateLiveOpsUserData()
    { 
        // Updates the play-day counters from the last recorded play time, counts down the active
        // offer timer for the current scene, then asks the back end for offers again.
        DateTime today = Renmera_script.GetDateNow();
        DateTime aux;

        // Days player to increment
        if (_MainController.PData.Profile.userdata.liveop_lasplay <= DateTime.MinValue)
            _MainController.PData.Profile.userdata.liveop_lasplay = today;

        // The first call only moves the counter from 0 to 1; later calls add a day only when today
        // is strictly later than the stored last-play value.
        if (_MainController.PData.Profile.userdata.liveop_daysplayer == 0)
            _MainController.PData.Profile.userdata.liveop_daysplayer++;  
        else
        { 
            aux = Convert.ToDateTime(_MainController.PData.Profile.userdata.liveop_lasplay);
            if (today.CompareTo(aux) == 1)
                _MainController.PData.Profile.userdata.liveop_daysplayer++;
        }

        // Days Consecutive and days inactive
        if (_MainController.PData.Profile.userdata.liveop_lasplay <= DateTime.MinValue)
            _MainController.PData.Profile.userdata.liveop_lasplay = today;

        aux = Convert.ToDateTime(_MainController.PData.Profile.userdata.liveop_lasplay);
        // The streak grows only when today equals exactly one day after the last play, and resets
        // to 0 when the date differs in any other way; the same date leaves it unchanged.
        if (today.CompareTo(aux.AddDays(1)) == 0)
        {
            _MainController.PData.Profile.userdata.liveop_consecutivedays++;
        }
        else
            if (today.CompareTo(aux) != 0)
            {
                _MainController.PData.Profile.userdata.liveop_consecutivedays = 0;
            }

        // Inactivity is counted only when the streak was just reset. Example: last play 4.5 days
        // before today gives TotalDays 4.5, which the cast truncates to 4.
        if (today.CompareTo(aux) != 0 && _MainController.PData.Profile.userdata.liveop_consecutivedays == 0)
            _MainController.PData.Profile.userdata.liveop_daysinactive = (int)today.Subtract(aux).TotalDays;            
        else
            _MainController.PData.Profile.userdata.liveop_daysinactive = 0;
        
        // Stored only after every comparison above, which all need the previous value.
        _MainController.PData.Profile.userdata.liveop_lasplay = today;


        // Current LiveOps timer
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
        {
            if (_MainController.PData.LiveOpCurrentShow)
            {
                // The elapsed time comes from the account manager's TimePassed on the home scene
                // and from NewLevelController.TimePassed in event levels; the timer is clamped at
                // 0.
                _MainController.PData.LiveOpCurrentTime -= AccountManager_Script.TimePassed;
                if (_MainController.PData.LiveOpCurrentTime < 0)
                {
                    _MainController.PData.LiveOpCurrentTime = 0;
                }
            }
        }
        else
        {
            // In event levels the timer is kept per event, looked up by the current level ID.
            if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentShow)
            {
                _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime -= NewLevelController.TimePassed;
                if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime < 0)
                {
                    _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime = 0;
                }
            }
        }
        // Polling stops while offers are fetched again; AllLiveOpsGetted is the method here that
        // starts it again.
        if (_MainController.PData.Profile.beuid != string.Empty && _MainController.BackEnd.availableLiveOps != null)
        {
            CancelInvoke("CheckLiveOps");
            _MainController.BackEnd.GetLiveOps();
        }
    }

    /// <summary>
    /// Run every 10 seconds through InvokeRepeating. Only when the stored timer has run out is the
    /// old offer cleared and a new one looked for, so an active offer is never replaced early.
    /// </summary>
    void CheckLiveOps()
    {
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
        {
            if (_MainController.PData.LiveOpCurrentTime <= 0)
            {
                ResetPDataLiveOp();
                StartLiveOps();
            }
        }
        else
        {
            if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime <= 0)
            {
                ResetPDataLiveOp(_MainController.levelID);
                StartLiveOps(_MainController.levelID);
            }
        }
    }

     /// <summary>
     /// Scans the offers in list order and starts only the first eligible one whose conditions all
     /// pass. An offer is skipped if it is not for "MAIN", is already in the done list, or has a
     /// non-empty onlyforids string that does not contain the player's beuid; Contains is a
     /// substring test on that string.
     /// </summary>
     void StartLiveOps()
    {
        if (_MainController.BackEnd.availableLiveOps == null) { return; }
        for (int i=0;i < _MainController.BackEnd.availableLiveOps.Count;++i)
        { 
            if (_MainController.BackEnd.availableLiveOps[i].level != "MAIN" 
                || (_MainController.PData.LiveOpsDone != null && _MainController.PData.LiveOpsDone.Exists(x => x == _MainController.BackEnd.availableLiveOps[i].liveop_id))
                || (!String.IsNullOrEmpty( _MainController.BackEnd.availableLiveOps[i].onlyforids) && !_MainController.BackEnd.availableLiveOps[i].onlyforids.Contains(_MainController.PData.Profile.beuid)))
                continue;
            if (CheckLiveOpConditions(_MainController.BackEnd.availableLiveOps[i]))
            {
                if (_MainController.DEBUGLOG)
                    Debug.Log(string.Format("[LOPS] [StartLiveOP]<color='white'>==== FOUND LIVE OP: {0}, TYPE: {1}</color>", _MainController.BackEnd.availableLiveOps[i].liveop_id, _MainController.BackEnd.availableLiveOps[i].type));
                // Uses
                if (_MainController.BackEnd.availableLiveOps[i].uses == 1)
                    _MainController.PData.LiveOpsDone.Add(_MainController.BackEnd.availableLiveOps[i].liveop_id);

                // Shop Prepare
                currentLiveOp = _MainController.BackEnd.availableLiveOps[i];
                // Player data is filled before the shop is prepared, so PrepareLiveOp sees the new
                // ID and timer.
                FillPDataLiveOp("MAIN", currentLiveOp);                
                CanvasScreenShop_script.Instance.PrepareLiveOp();
                ShowAlerts();
                // Analytics
                AnalyticController.instance.liveOpsLaunched(currentLiveOp.liveop_id);
                break;
            }
        }
    }
    
    /// <summary>
    /// All conditions must pass, as each failing check returns false at once. Unknown types are
    /// ignored, and an empty condition list always passes. INIT and END pairs form half-open
    /// ranges: how_much_init 10 with how_much_end 50 accepts 10 to 49.
    /// </summary>
    bool CheckLiveOpConditions(LiveOp liveop)
    {
        int compare;

        for (int i=0;i<liveop.conditions.Count;++i)
        {
            compare = liveop.conditions[i].pivot.value;
            switch(liveop.conditions[i].type)
            {
                case LIVEOP_COND_SPENDER:
                    if (compare != _MainController.PData.Profile.userdata.liveop_spender)
                        return false;
                    break;
                case LIVEOP_COND_HOWMUCH_INIT:
                    if (_MainController.PData.Profile.userdata.liveop_howmuch < compare)
                        return false;
                    break;
                case LIVEOP_COND_HOWMUCH_END:
                    if (_MainController.PData.Profile.userdata.liveop_howmuch >= compare)
                        return false;
                    break;
                case LIVEOP_COND_DAYS_PLAYED:
                    if (liveop.level == "MAIN")
                    {
                        // Main offers compare with the profile's play-day count; event offers use
                        // the current event level's DaysPlayed instead.
                        if (compare > _MainController.PData.Profile.userdata.liveop_daysplayer)
                            return false;
                    }
                    else
                    {
                        if (compare > _MainController.PData.EventLevels[_MainController.levelID].DaysPlayed())
                            return false;
                    }
                    break;
                case LIVEOP_COND_DAYS_CONSECUTIVE:
                    if (compare != _MainController.PData.Profile.userdata.liveop_consecutivedays)
                        return false;
                    break;
                case LIVEOP_COND_DAYS_INACTIVE:
                    if (compare > _MainController.PData.Profile.userdata.liveop_daysinactive)
                        return false;
                    break;
                case LIVEOP_COND_NUM_ADS_VIEWED:
                    if (compare > _MainController.PData.Profile.userdata.liveop_numads)
                        return false;
                    break;
                case LIVEOP_COND_SECONDS_AFTER_SPENT_INIT:
                    // Passes when at least compare seconds have gone by since the last spend
                    // recorded in liveop_whenspent.
                    if ((Renmera_script.GetSecondsNow() - _MainController.PData.Profile.userdata.liveop_whenspent) < compare)
                        return false;
                    break;
                case LIVEOP_COND_SECONDS_AFTER_SPENT_END:
                    if ((Renmera_script.GetSecondsNow() - _MainController.PData.Profile.userdata.liveop_whenspent) >= compare)
                        return false;
                    break;
                case LIVEOP_COND_NUMBER_BONDS:
                    if (AccountManager_Script.AvailableClients < compare)
                        return false;
                    break;
                case LIVEOP_COND_DATE_MONTH:
                    if (Renmera_script.GetDateNow().Month != compare)
                        return false;
                    break;
                case LIVEOP_COND_DATE_DAY:
                    if (Renmera_script.GetDateNow().Day != compare)
                        return false;
                    break;
                case LIVEOP_COND_DATE_HOUR_INIT:
                    // Hours use UnbiasedTime rather than GetDateNow; an init of 9 with an end of
                    // 18 accepts 9:00 through 17:59.
                    if (UnbiasedTime.Instance.Now().Hour < compare)
                        return false;
                    break;
                case LIVEOP_COND_DATE_HOUR_END:
                    if (UnbiasedTime.Instance.Now().Hour >= compare)
                        return false;
                    break;
                case LIVEOP_COND_DATE_DAY_OF_THE_WEEK:
                    // Uses the Monday-first table, so a pivot value of 7 means Sunday.
                    if (_weekDay[Renmera_script.GetDateNow().DayOfWeek.ToString()] != compare)
                        return false;
                    break;
                case LIVEOP_COND_CURRENT_LEVEL:
                    // BusinessLevel is compared plus one, so a pivot value of 1 matches a
                    // BusinessLevel of 0.
                    if (compare != _MainController.PData.BusinessLevel + 1)
                        return false;
                    break;
                case LIVEOP_COND_CURRENT_BUSINESS_LEVEL:
                    // The pivot value is 1-based; a pivot of 3 checks generator index 2.
                    if (AccountManager_Script.instance.ArrGenerators[compare - 1].Active == false)
                        return false;
                    break;
                case LIVEOP_COND_CURRENT_BUSINESS_LEVEL_EVENT:
                    // Passes only inside an event scene whose generator at the 1-based pivot index
                    // is active.
                    if (_MainController.currentScene != Renmera_script.LEVELS.EVENT 
                        || CSMain.instance.ArrGeneratorsScript[compare - 1].IsActive() == false)
                        return false;
                    break;
                case LIVEOP_COND_HOURS_EVENT_STARTED:
                     // The pivot is in hours; 2 requires at least 7200 seconds since the event
                     // level was first played, measured with server time.
                     if (_MainController.currentScene != Renmera_script.LEVELS.EVENT
                        || Renmera_script.GetSecondsNowFromServer() - _MainController.PData.EventLevels[_MainController.levelID].TimeFirstPlay < compare * 60 * 60)
                        return false;
                    break;

            }
        }
        return true;
    }

    /// <summary>
    /// Called once the offers are available. It cancels polling, restores the active offer by its
    /// stored ID if the timer is still running, clears the stored data if that ID is no longer
    /// offered, then polls every 10 seconds with the first check run at once.
    /// </summary>
    public void AllLiveOpsGetted()
    {
        CancelInvoke("CheckLiveOps");
        if (_MainController != null && _MainController.PData != null)
        {
            if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
            {
                if (_MainController.PData.LiveOpCurrentTime > 0)
                {
                    GetCurrentLiveOP();
                    // GetCurrentLiveOP sets currentLiveOp to null through Find when no offer has
                    // the stored ID, which leads to the reset branch.
                    if (currentLiveOp != null && string.IsNullOrEmpty(currentLiveOp.liveop_id) == false)
                    {
                        CanvasScreenShop_script.Instance.PrepareLiveOp();
                    }
                    else
                    {
                        ResetPDataLiveOp();
                    }
                }
            }
            else
            {
                if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime > 0)
                {
                    GetCurrentLiveOP();
                    if (currentLiveOp != null && string.IsNullOrEmpty(currentLiveOp.liveop_id) == false)
                        CSShop.Instance.PrepareLiveOp();
                    else
                        ResetPDataLiveOp(_MainController.levelID);

                }
            }
            InvokeRepeating("CheckLiveOps", 0, 10);
        }
    }

    /// <summary>
    /// Clears the main-game offer state and hides the offer in the main shop; the timer at 0 lets
    /// the next CheckLiveOps start a new offer.
    /// </summary>
    public void ResetPDataLiveOp()
    {
        _MainController.PData.LiveOpCurrentShow = false;
        _MainController.PData.LiveOpCurrentViewed = false;
        _MainController.PData.LiveOpCurrentTime = 0;
        _MainController.PData.LiveOpCurrentID = String.Empty;
		CanvasScreenShop_script.Instance.HideLiveOpOffer ();
        _MainController.PData.LiveOpCurrentType = String.Empty;
        _liveOPReady = false;

    }

    /// <summary>
    /// Total duration is seconds plus minutes times 60 plus hours times 3600; 30 s, 5 min and 1 h
    /// give 30 + 300 + 3600 = 3930. "MAIN" writes the profile-wide fields and any other value is
    /// used as an event-level key.
    /// </summary>
    void FillPDataLiveOp(string level, LiveOp liveop)
    {
        if (level == "MAIN")
        {
                // Each new offer starts unbought and shown.
                _MainController.PData.LiveOpCurrentBuyed = false;
                _MainController.PData.LiveOpCurrentShow = true;                
                _MainController.PData.LiveOpCurrentTime = liveop.duration_seconds;
                _MainController.PData.LiveOpCurrentTime += liveop.duration_minutes * 60;
                _MainController.PData.LiveOpCurrentTime += liveop.duration_hours * 60 * 60;
                _MainController.PData.LiveOpCurrentID = liveop.liveop_id;                
                _MainController.PData.LiveOpCurrentType = liveop.type;
        }
        else
        {
                _MainController.PData.EventLevels[level].LiveOpCurrentBuyed = false;
                _MainController.PData.EventLevels[level].LiveOpCurrentShow = true;
				_MainController.PData.EventLevels [level].LiveOpCurrentTime = liveop.duration_seconds;
				_MainController.PData.EventLevels [level].LiveOpCurrentTime += liveop.duration_minutes * 60;
				_MainController.PData.EventLevels [level].LiveOpCurrentTime += liveop.duration_hours * 60 * 60;
				_MainController.PData.EventLevels [level].LiveOpCurrentID = liveop.liveop_id;
				_MainController.PData.EventLevels [level].LiveOpCurrentType = liveop.type;
        }

    }

    void ShowAlerts() 
    {
        // Marks the new offer as not yet seen by the player.
        _MainController.PData.LiveOpCurrentViewed = false;                
    }

    /// <summary>
    /// Leaves currentLiveOp unchanged when the offer list is null; otherwise Find sets it to the
    /// matching offer or to null.
    /// </summary>
    void GetCurrentLiveOP()
    {
        if (_MainController.BackEnd.availableLiveOps != null)
        {
            if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
                currentLiveOp = _MainController.BackEnd.availableLiveOps.Find(item => item.liveop_id == _MainController.PData.LiveOpCurrentID);
            else
				currentLiveOp = _MainController.BackEnd.availableLiveOps.Find(item => item.liveop_id == _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentID);
        }
    }

    public Sprite[] GetLiveOpImages(RalreTro.ClientModels.LiveOp liveop)
    {
        // Chooses the sprite pair by discount tier: 69 gives red, 85 gives orange, 86 gives gold.
        if (liveop.price.discount_number < MIN_PERCENT)
            return new Sprite[] { ImageBank.Instance.LiveOpRedScarf, ImageBank.Instance.LiveOpRedRobot };
        if (liveop.price.discount_number >= MIN_PERCENT && liveop.price.discount_number <= MID_PERCENT)
            return new Sprite[] { ImageBank.Instance.LiveOpOrangeScarf, ImageBank.Instance.LiveOpOrangeRobot };
        return new Sprite[] { ImageBank.Instance.LiveOpGoldScarf, ImageBank.Instance.LiveOpGoldRobot };
    }

    public Color32[] GetLiveOpColor(RalreTro.ClientModels.LiveOp liveop)
    {
        // Same tiers as GetLiveOpImages; index 0 is a translucent version (alpha 122) and index 1
        // an opaque version of the same tint.
        Color32[] colors = new Color32[2];
        if (liveop.price.discount_number < MIN_PERCENT)
        {
            colors[0] = new Color32(255, 100, 147, 122);
            colors[1] = new Color32(255, 100, 147, 255);
        }
        else if (liveop.price.discount_number >= MIN_PERCENT && liveop.price.discount_number <= MID_PERCENT)
        {
            colors[0] = new Color32(255, 144, 100, 122);
            colors[1] = new Color32(255, 144, 100, 255);
        }
        else
        {
            colors[0] = new Color32(255, 230, 100, 122);
            colors[1] = new Color32(255, 230, 100, 255);
        }
        return colors;
    }

    /// <summary>
    /// The event-level version of StartLiveOps: it takes only "EVENT" offers, checks that level's
    /// own done list, and prepares the event shop. It is called from CheckLiveOps with levelID, so
    /// the key used for ShowAlerts matches eventLevel.
    /// </summary>
    void StartLiveOps(string eventLevel)
    {
        if (_MainController.BackEnd.availableLiveOps == null) { return; }
        for (int i = 0; i < _MainController.BackEnd.availableLiveOps.Count; ++i)
        {
            if (_MainController.BackEnd.availableLiveOps[i].level != "EVENT"
                || (_MainController.PData.EventLevels[eventLevel].LiveOpsDone != null && _MainController.PData.EventLevels[eventLevel].LiveOpsDone.Exists(x => x == _MainController.BackEnd.availableLiveOps[i].liveop_id))
                || (!String.IsNullOrEmpty(_MainController.BackEnd.availableLiveOps[i].onlyforids) && !_MainController.BackEnd.availableLiveOps[i].onlyforids.Contains(_MainController.PData.Profile.beuid)))
                continue;	

            if (CheckLiveOpConditions(_MainController.BackEnd.availableLiveOps[i]))
            {
                if (_MainController.DEBUGLOG)
                    Debug.Log(string.Format("[LOPS] [StartLiveOps]<color='white'>==== FOUND LIVE OP: {0}, TYPE: {1}</color>", _MainController.BackEnd.availableLiveOps[i].liveop_id, _MainController.BackEnd.availableLiveOps[i].type));
                // Uses
                if (_MainController.BackEnd.availableLiveOps[i].uses == 1)
                    _MainController.PData.EventLevels[eventLevel].LiveOpsDone.Add(_MainController.BackEnd.availableLiveOps[i].liveop_id);

                // Shop Prepare
                currentLiveOp = _MainController.BackEnd.availableLiveOps[i];
                FillPDataLiveOp(eventLevel, currentLiveOp);
                CSShop.Instance.PrepareLiveOp();
                ShowAlerts(_MainController.levelID);
                // Analytics
                AnalyticController.instance.liveOpsLaunched(currentLiveOp.liveop_id);
                break;
            }
        }
    }

    /// <summary>
    /// Clears one event level's offer state and hides the offer in the event shop.
    /// </summary>
    public void ResetPDataLiveOp(string level)
    {
        _MainController.PData.EventLevels[level].LiveOpCurrentShow = false;
        _MainController.PData.EventLevels[level].LiveOpCurrentViewed = false;
        _MainController.PData.EventLevels[level].LiveOpCurrentTime = 0;
        _MainController.PData.EventLevels[level].LiveOpCurrentID = String.Empty;
        CSShop.Instance.HideLiveOpOffer();
        _MainController.PData.EventLevels[level].LiveOpCurrentType = String.Empty;
        _liveOPReady = false;

    }

    void ShowAlerts(string level)
    {
        // Marks the event level's new offer as not yet seen.
        _MainController.PData.EventLevels[level].LiveOpCurrentViewed = false;
    }
}

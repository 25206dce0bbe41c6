/*
 * Tracks timed level events for the player and keeps the event records in
 * MainController.PData.EventLevels in step with the event list sent by the backend. PrepareEvents
 * builds one EventLevelController per event id, covering both the listed events and any stored
 * records. CheckEvents then drops rewarded records and starts a repeating check. While the HOME
 * scene is shown, that check asks each level controller about its status, requests ranking totals,
 * and looks for events that are starting or coming soon. When a started event's end date passes, a
 * coroutine polls the backend until the event is finished. Ranking results arrive through a
 * BackEndManager callback that hands them to the level's controller.
 */
using System.Collections;
using System.Collections.Generic;
using RalreTro.ClientModels;
using SimpleJSON;
using UnityEngine;

public class EventController : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance that wakes; later instances still initialise their own dictionaries
    /// but do not replace it.
    /// </summary>
    public static EventController instance;

    public enum EventType
    {
        LEVEL,
        SEASON,
        GAME
    }
    
    /// <summary>
    /// Event list from the backend. PrepareEvents reads only the first _numLevelEvents entries,
    /// while CheckForNewEvent walks the whole array.
    /// </summary>
    public EventModel[] levelEvents;
    private int _numLevelEvents;
    /// <summary>
    /// One controller per level event id. The keys cover listed events and stored PData records, so
    /// old records can still finish and be rewarded.
    /// </summary>
    private Dictionary<string, EventLevelController> _myEventLevelsController;

    [HideInInspector]
    public Dictionary<string, double> comingSoonLevelEventTimeStamp;
    [HideInInspector]
    public Dictionary<string, EventModel> currentLevelsEvent;
    private List<string> _levelsToRemove;
    private MainController _MainController;
    /// <summary>
    /// Countdown used to request ranking totals on every third check only. It starts at 0, so the
    /// first check always requests them.
    /// </summary>
    private int _intCheckNumberOfPlayers;
    private bool _subscribedEvents;
    
    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        // MainController.instance is read once here, so _MainController stays null if that
        // singleton is not yet set. Calling InitilizeCurrentLevelEvent again refreshes it but also
        // clears the three dictionaries.
        InitilizeCurrentLevelEvent();
        _intCheckNumberOfPlayers = 0;
        _subscribedEvents = false;
    }

    public void InitilizeCurrentLevelEvent()
    {
        currentLevelsEvent = new Dictionary<string, EventModel>();
        _myEventLevelsController = new Dictionary<string, EventLevelController>();
        comingSoonLevelEventTimeStamp = new Dictionary<string, double>();
        _MainController = MainController.instance;
    }

    public void SetNumEvents(int num)
    {
        _numLevelEvents = num;
    }

    /// <summary>
    /// Callers must pass an array with at least numEvents entries, because entries are indexed up
    /// to numEvents - 1 without a bounds check. The controller map is rebuilt each time, but
    /// existing PData records are kept and only missing ones are added.
    /// </summary>
    public void PrepareEvents(int numEvents, EventModel[] events)
    {
        _myEventLevelsController = new Dictionary<string, EventLevelController>();
        _numLevelEvents = numEvents;
        levelEvents = events;
        if (_numLevelEvents > 0)
        {
            for (int i = 0; i < _numLevelEvents; i++)
            {
                if (!_myEventLevelsController.ContainsKey(levelEvents[i].EventData.eventid))
                {
                    _myEventLevelsController.Add(levelEvents[i].EventData.eventid, new EventLevelController(levelEvents[i].EventData.eventid, levelEvents[i].EventData.jsonid));
                }
                if (!_MainController.PData.EventLevels.ContainsKey(levelEvents[i].EventData.eventid))
                {
                    _MainController.PData.EventLevels.Add(levelEvents[i].EventData.eventid, new PDataEventLevelModel());
                }
            }
        }
        else
        {
            CanvasScreenEvents_script.Instance.SetNoEventsText();
        }
        // Stored records that are no longer in the backend list still get a controller, built from
        // the stored ThemeID, so they take part in status and reward checks.
        foreach(KeyValuePair<string, PDataEventLevelModel> item in _MainController.PData.EventLevels)
        {
            if (!_myEventLevelsController.ContainsKey(item.Key))
            {
                _myEventLevelsController.Add(item.Key, new EventLevelController(item.Key, item.Value.ThemeID));
            }
        }
        // Removing the handler before adding it keeps a single subscription when PrepareEvents
        // runs more than once.
        BackEndManager.onPlayerRankingEventLevel -= OnEventFinished;
        BackEndManager.onPlayerRankingEventLevel += OnEventFinished;
        _subscribedEvents = true;
        CheckEvents();
    }

    public void CheckEvents()
    {
        // Cancelling first keeps repeated calls from stacking several schedules of the same
        // repeating check.
        CancelInvoke("CheckCurrentEvents");
        _levelsToRemove = new List<string>();
        // Rewarded ids are gathered here and removed afterwards, because removing entries from the
        // dictionary while it is being enumerated would throw.
        foreach(KeyValuePair<string, PDataEventLevelModel> item in _MainController.PData.EventLevels)
        {
            if (item.Value.EventRewarded)
            {
                _levelsToRemove.Add(item.Key);
            }
            else if (_myEventLevelsController.ContainsKey(item.Key))
            {
                _myEventLevelsController[item.Key].CheckCurrentLevel();
            }
        }
        for(int i = 0, j = _levelsToRemove.Count; i < j; i++)
        {
            if(_MainController.DEBUGLOG)
                Debug.Log("[CheckEvents] REMOVING!!: " + _levelsToRemove[i]);
            _MainController.PData.EventLevels.Remove(_levelsToRemove[i]);
            _myEventLevelsController.Remove(_levelsToRemove[i]);
            CanvasScreenEvents_script.Instance.RemoveLevel(_levelsToRemove[i]);
        }
        // The first check runs after 5 seconds, then every 15 seconds until cancelled.
        InvokeRepeating("CheckCurrentEvents", 5f, 15f);
    }

    void CheckCurrentEvents()
    {
        // The counter only moves while HOME is shown. Decrementing from 0 gives -1 on the first
        // check, which triggers requests and resets the counter to 3. After that, checks 2 and 3
        // skip the requests and check 4 makes them again.
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
        {
            _intCheckNumberOfPlayers--;
            foreach (KeyValuePair<string, EventLevelController> item in _myEventLevelsController)
            {
                _myEventLevelsController[item.Key].CheckEventStatus();
                if(_intCheckNumberOfPlayers <= 0)
                    _MainController.BackEnd.GetRankingTotalPlayers(item.Key);
            }
            if(_intCheckNumberOfPlayers <= 0)
                _intCheckNumberOfPlayers = 3;
            CheckForNewEvent();
        }
    }

    public void UpdateEvents()
    {
        foreach (KeyValuePair<string, PDataEventLevelModel> item in _MainController.PData.EventLevels)
        {
            // Remaining seconds are the stored end date minus the server's current seconds,
            // clamped at 0. For example, an end 100 seconds ago gives -100, which is stored as 0.
            _MainController.PData.EventLevels[item.Key].CurrentTime = Renmera_script.DateToTimestamp(_MainController.PData.EventLevels[item.Key].DateEnd) - Renmera_script.GetSecondsNowFromServer();
            if (_MainController.PData.EventLevels[item.Key].CurrentTime < 0d)
                _MainController.PData.EventLevels[item.Key].CurrentTime = 0f;
        }
    }

    public void CheckIfCurrentEventIsDone()
    {
        if (_MainController.BackEnd.currentEvent != null)
        {
            if(_MainController.BackEnd.currentEvent.EventData.type == EventModel.EventType.LEVEL.ToString())
            {
                // Throws KeyNotFoundException if the backend's current event id has no controller,
                // so PrepareEvents must have run for it.
                _myEventLevelsController[_MainController.BackEnd.currentEvent.EventData.eventid].CheckIfLevelIsDone();
            }
        }
    }

    public void CheckForNewEvent()
    {
        System.DateTime dateTime = Renmera_script.GetServerDateTime();

        if (_numLevelEvents > 0)
        {
            // A default DateTime means the server time is not known, so no event is started or
            // scheduled.
            if (dateTime != default(System.DateTime))
            {
                for (int i = 0, j = levelEvents.Length; i < j; i++)
                {
                    // Only a stored level whose previous end date has passed, that was never
                    // started or played, and that is not rewarded can take a new event. This is
                    // the case that CheckEventStatus does not handle.
                    if (_MainController.PData.EventLevels.ContainsKey(levelEvents[i].EventData.eventid) && 
                        (Renmera_script.DateToTimestamp(_MainController.PData.EventLevels[levelEvents[i].EventData.eventid].DateEnd) - Renmera_script.GetSecondsNowFromServer()) <= 0d && 
                        !_MainController.PData.EventLevels[levelEvents[i].EventData.eventid].EventStarted &&
                        _MainController.PData.EventLevels[levelEvents[i].EventData.eventid].TimeFirstPlay == 0 &&
                        !_MainController.PData.EventLevels[levelEvents[i].EventData.eventid].EventRewarded)
                    {
                        // The window includes its start and excludes its end. At exactly dateinit
                        // the event starts; at exactly dateend it matches neither branch.
                        if (dateTime >= levelEvents[i].EventData.dateinit && dateTime < levelEvents[i].EventData.dateend)
                        {
                            if (_MainController.DEBUGLOG)
                                Debug.Log("[CheckForNewEvent] *** EVENT FOUND: " + levelEvents[i].EventData.eventid + " - " + levelEvents[i].EventData.eventid);
                            if (!currentLevelsEvent.ContainsKey(levelEvents[i].EventData.eventid))
                            {
                                currentLevelsEvent.Add(levelEvents[i].EventData.eventid, levelEvents[i]);
                            }
                            else
                            {
                                currentLevelsEvent[levelEvents[i].EventData.eventid] = levelEvents[i];
                            }
                            // Zeroing the coming-soon countdown and clearing the notified flag
                            // mark the level as active. The download then fills in its
                            // configuration through EventLevelController.
                            _MainController.PData.EventLevels[levelEvents[i].EventData.eventid].ComingSoonNextLevelTime = 0;
                            _myEventLevelsController[levelEvents[i].EventData.eventid].DownloadEvent();
                            _MainController.PData.EventLevels[levelEvents[i].EventData.eventid].isUserNotified = false;
                        }
                        else if (dateTime < levelEvents[i].EventData.dateinit)
                        {
                            if (_MainController.DEBUGLOG)
                                Debug.Log("[CheckForNewEvent] *** COMING SOON: " + levelEvents[i].EventData.eventid + " - " + levelEvents[i].EventData.dateinit);
                            if (comingSoonLevelEventTimeStamp.ContainsKey(levelEvents[i].EventData.eventid))
                            {
                                comingSoonLevelEventTimeStamp[levelEvents[i].EventData.eventid] = Renmera_script.DateToTimestamp(levelEvents[i].EventData.dateinit);
                            }
                            else
                            {
                                comingSoonLevelEventTimeStamp.Add(levelEvents[i].EventData.eventid, Renmera_script.DateToTimestamp(levelEvents[i].EventData.dateinit));
                            }
                            // For example, a start timestamp of 1000 with server seconds at 400
                            // stores a countdown of 600.
                            _MainController.PData.EventLevels[levelEvents[i].EventData.eventid].ComingSoonNextLevelTime = comingSoonLevelEventTimeStamp[levelEvents[i].EventData.eventid] - Renmera_script.GetSecondsNowFromServer();
                            _MainController.PData.EventLevels[levelEvents[i].EventData.eventid].ThemeID = levelEvents[i].EventData.jsonid;
                            CanvasScreenEvents_script.Instance.PrepareLevelEvent(levelEvents[i].EventData.eventid, false);
                        }
                    }
                }
            }
        }
    }

    public void SetEventLevelEnd(string _eventID)
    {
        // Both calls build a fresh iterator for _eventID, and the final call starts polling.
        StopCoroutine(EndingLevelEvent(_eventID));
        StartCoroutine(EndingLevelEvent(_eventID));
    }

    /// <summary>
    /// Polls the event status after each wait until GetEventStatus marks the record finished. The
    /// response comes back asynchronously, so the flag is read on the next loop. Afterwards the
    /// handler is removed and the last ranking position is requested.
    /// </summary>
    IEnumerator EndingLevelEvent(string _eventID)
    {
        BackEndManager.onGettingEventStatus += GetEventStatus;
        do
        {
            yield return Renmera_script.Wait3Secs;
            MainController.instance.BackEnd.GetEventStatus(_eventID);
        }
        while (!_MainController.PData.EventLevels[_eventID].EventFinished);
        BackEndManager.onGettingEventStatus -= GetEventStatus;
        _MainController.BackEnd.GetLastPosition(_eventID);
    }

    /// <summary>
    /// Status 0 is the only value that ends the polling loop for that event id. Other values leave
    /// the flag unchanged.
    /// </summary>
    private void GetEventStatus(int status, string eventID)
    {
        if (status == 0)
        {
            _MainController.PData.EventLevels[eventID].EventFinished = true;
        }
    }

    /// <summary>
    /// Refreshes every record's remaining time first, because the level controller's reward logic
    /// requires CurrentTime to be at most 0.
    /// </summary>
    private void OnEventFinished(string eventID)
    {
        if (_myEventLevelsController.ContainsKey(eventID))
        {
            UpdateEvents();
            _myEventLevelsController[eventID].OnEventFinished();
        }
    }

    /// <summary>
    /// Requires currentLevelsEvent to contain eventID, and each challenge and reward type string to
    /// match an enum name. Enum.Parse throws otherwise.
    /// </summary>
    public void PrepareChallenges(JSONArray achvArray, string eventID)
    {
        EventChallengeModel[] challenges = new EventChallengeModel[achvArray.Count];
        EventChallengeModel eventChallengeModel;

        EventChallengeModel.ChallengeType type = EventChallengeModel.ChallengeType.EMPIRE;
        int totalNumber = 0;
        currentLevelsEvent[eventID].challengesNumber = new Dictionary<EventChallengeModel.ChallengeType, int>();

        for(int i = 0, j = achvArray.Count; i < j; i++)
        {
            eventChallengeModel = new EventChallengeModel();
            eventChallengeModel.ID = achvArray[i]["ID"].Value;
            eventChallengeModel.eventID = currentLevelsEvent[eventID].EventData.eventid;
            eventChallengeModel.eventTheme = currentLevelsEvent[eventID].EventData.jsonid;
            eventChallengeModel.type = (EventChallengeModel.ChallengeType)System.Enum.Parse(typeof(EventChallengeModel.ChallengeType), achvArray[i]["type"].Value);
            // The count resets to 1 whenever the type differs from the previous entry, so
            // challengesNumber holds the length of the latest run of that type. With types EMPIRE,
            // EMPIRE, then another type, EMPIRE gets 2 and the other type gets 1. The initial
            // EMPIRE and 0 make a leading EMPIRE count as 1.
            if(type != eventChallengeModel.type)
            {
                totalNumber = 1;
            }
            else
            {
                totalNumber++;
            }
            eventChallengeModel.titleID = achvArray[i]["titleID"].Value;
            eventChallengeModel.rewards = PrepareRewards(achvArray[i]["rewards"].AsArray, eventChallengeModel.ID);
            eventChallengeModel.priority = achvArray[i]["priority"].AsInt;
            eventChallengeModel.value = achvArray[i]["value"].AsDouble;
            currentLevelsEvent[eventID].challengesNumber[eventChallengeModel.type] = totalNumber;
            type = eventChallengeModel.type;
            challenges[i] = eventChallengeModel;
        }
        currentLevelsEvent[eventID].challenges = challenges;
    }

    /// <summary>
    /// Each reward is tagged with its challenge id. Its value is read as an integer.
    /// </summary>
    private EventRewardModel[] PrepareRewards(JSONArray rewardsArray, string challengeID)
    {
        EventRewardModel[] rewards = new EventRewardModel[rewardsArray.Count];
        EventRewardModel eventRewardModel;
        for (int i = 0, j= rewardsArray.Count; i < j; i++)
        {
            eventRewardModel = new EventRewardModel();
            eventRewardModel.challengeID = challengeID;
            eventRewardModel.type = (EventRewardModel.RewardType)System.Enum.Parse(typeof(EventRewardModel.RewardType), rewardsArray[i]["type"].Value);
            eventRewardModel.value = rewardsArray[i]["value"].AsInt;
            rewards[i] = eventRewardModel;
        }
        return rewards;
    }

    void OnDestroy()
    {
        // Only unsubscribes if PrepareEvents ever subscribed. The status handler added by
        // EndingLevelEvent is removed only when that coroutine completes.
        if(_subscribedEvents)
            BackEndManager.onPlayerRankingEventLevel -= OnEventFinished;
    }
}

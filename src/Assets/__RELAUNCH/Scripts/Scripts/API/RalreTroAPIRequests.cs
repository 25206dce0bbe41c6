/*
 * Queues back-end API calls and runs them one at a time from a single coroutine on a scene-wide
 * singleton. AddAPICall writes each call into a reusable slot of _requestLine, where an ID of -1
 * marks a slot as free. It takes the first free slot, a new slot at the end, or, for priority
 * calls, the slot just after the one in flight. APICaller walks the slots in index order, waits
 * for connectivity and a logged-in client, marks the slot PROCESSING and has ProcessCurrentRequest
 * dispatch it to the matching client API method. The success or error handler then frees the slot
 * and sets DONE or ERROR, which releases the coroutine to the next slot; failed calls are first
 * retried up to three times. All of these methods share _currentRequestIndex, which must keep
 * pointing at the in-flight slot until its handler runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalreTro;
using RalreTro.ClientModels;
using RalreTro.Internal;
using System;

/// <summary>
/// Singleton component that owns the request queue, its driving coroutine and the retry and failure
/// counters; other code reaches it through the static instance field.
/// </summary>
public class RalreTroAPIRequests : MonoBehaviour
{
    /// <summary>
    /// Static event raised from Start so listeners know the queue can accept calls; it stays
    /// subscribed across instances because it is static.
    /// </summary>
    public static event APIReady onAPIReady;

    public delegate void APIReady();

    /// <summary>
    /// Each value selects one case in ProcessCurrentRequest. Some values share one client method:
    /// GET_RANKING and GET_RANKING_GLOBAL both call GetRanking, and the three event values all call
    /// GetEventInfo.
    /// </summary>
    public enum CallFunctions
    {
        GET_RANKING,
        GET_RANKING_GLOBAL,
        GET_LAST_POSITION,
        GET_FRIENDS_RANKING,
        GET_FRIENDS_IDS,
        GET_POSITION,
        GET_POSITION_GLOBAL,
        GET_CURRENT_EVENT,
        GET_TOURNAMENT_INFO,
        GET_EVENT_INFO,
        GET_EVENT_STATUS,
        GET_USER_CHALLENGES,
        GET_SERVER_TIME,
        GET_PLAYER_DATA,
        INIT_PRIORITY,
        PROFILE_PUT,
        PROFILE_GET,
        UPDATE_USER_SCORE,
        UPDATE_USER_CHALLENGE,
        UPDATE_USER_DATA,
        UPDATE_USER_FB_LOGOUT,
        REPORT_ERROR,
        CHIPS_DELETE_ALL,
        CHIPS_SEND,
        CHIPS_SEND_MULTIPLE,
        CHIPS_COLLECT,
        CHIPS_GET,
        REQUEST_SEND,
        REQUEST_UPDATE,
        REQUEST_GET,
        LIVEOPS_GET,
        LIVEOP_BUY,
        FRIEND_INFO,
        ADD_IAP_RECEIPT,
        SEARCH_NAME,
        GET_DEALS,
        SEARCH_DUPLICATES,
        DELETE_USER,
        UPDATE_DEVICE,
        UPDATE_FIRSTPLAY,
        VALIDATE_RECEIPT,
        GET_APP_CONF,
        GET_APP_XML,
        GET_EVENT_CONF,
        GET_RANKING_TOTAL_PLAYERS,
        SHOPINVESTMENTS_GET,
        SET_ACTION_LOG
    };

    /// <summary>
    /// READY is set on enqueue and PROCESSING while a call is in flight; the handlers set DONE or
    /// ERROR. APICaller only waits for the status to leave PROCESSING, so DONE and ERROR act the
    /// same for the queue.
    /// </summary>
    public enum CallStatus
    {
        READY,
        PROCESSING,
        DONE,
        ERROR
    };

    /// <summary>
    /// One queue slot. Slots are reused rather than removed, so a default-constructed instance,
    /// with ID -1, is an empty slot.
    /// </summary>
    public class ServerRequest
    {
        /// <summary>
        /// -1 means free. The handlers reset it to -1 once a call finishes or finally fails, and
        /// APICaller skips any slot holding -1.
        /// </summary>
        public int ID = -1;
        public CallFunctions functionName;
        public string groupName;
        public object requestObject;
        public System.Action<ServerResult> resultCallback;
        public System.Action<BackEndError> errorCallback;
        public CallStatus status;
        /// <summary>
        /// Retries already made for this call; it is reset to 0 on enqueue and compared with
        /// _NUMTRIESBEFOREERROR in the error handler.
        /// </summary>
        public int numAttempts;
    }

    /// <summary>
    /// Wraps the raw response object from the client API; the result callback has to cast it to the
    /// type its function returns.
    /// </summary>
    public class ServerResult
    {
        public object result;
    }

    /// <summary>
    /// Grows by one for each enqueued call and is reset only by Initialize. IDs are used here only
    /// to tell occupied slots from free ones.
    /// </summary>
    int _callIDCounter;
    /// <summary>
    /// Number of empty slots Initialize preallocates, so the first 16 queued calls need no list
    /// growth.
    /// </summary>
    int InitialBufferSize = 16;
    /// <summary>
    /// Index of the slot APICaller is working on. The response handlers read it to find their
    /// request, so it must not move while a call is PROCESSING.
    /// </summary>
    int _currentRequestIndex;
    /// <summary>
    /// Kept equal to _requestLine.Count: Initialize sets it, the priority insert copies Count and
    /// the append path adds one.
    /// </summary>
    int _totalReservedPositions;

    /// <summary>
    /// True from the moment AddAPICall starts the coroutine until APICaller finishes its last pass;
    /// it prevents a second coroutine from starting.
    /// </summary>
    bool _flag_IsRunning;
    /// <summary>
    /// Set by every accepted AddAPICall and cleared at the start of each pass, so a call added
    /// during a pass forces APICaller to scan again from slot 0.
    /// </summary>
    bool _flag_CallsRemaining;
    List<ServerRequest> _requestLine;


    public static RalreTroAPIRequests instance;
    /// <summary>
    /// Time.time when the current call was dispatched; the delay checks in APICaller measure
    /// against it.
    /// </summary>
    float _currentStartTime;
    /// <summary>
    /// Set when waiting for connectivity or for a response has taken longer than _AVGPROCESSTIME,
    /// and cleared again before the next slot.
    /// </summary>
    bool _flag_currentCallDelay;
    /// <summary>
    /// Retries allowed after the first attempt, so a call that keeps failing is dispatched four
    /// times in total before its error callback runs.
    /// </summary>
    const int _NUMTRIESBEFOREERROR = 3;
    /// <summary>
    /// Threshold in seconds for the delay flag in APICaller.
    /// </summary>
    const float _AVGPROCESSTIME = 2.5f;

    const int _COROUTINERESPONSETIME = 6; 
     
    private void Awake()
    {
        
        // The first instance to wake claims the static reference; a later duplicate removes only
        // this component, not its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        // Runs in both branches; the queue list must exist before AddAPICall indexes into it.
        Initialize();

    }

    private void Start()
    {
        // Raised only when there are listeners, since invoking an event with no subscribers would
        // throw.
        if (onAPIReady != null)
        {
            onAPIReady();
        }
    }

    /// <summary>
    /// Adds an API request to the queue and starts the caller if it's not running
    /// </summary>
    /// <param name="function">Function type to process</param>
    /// <param name="request">Object with the info to process (only if function needs it)</param>
    public void AddAPICall(CallFunctions function, object request, Action<ServerResult> result = null, Action<BackEndError> error = null, bool hasPriority = false)
    {

        // Calls made while offline or while the queue is locked are dropped without calling either
        // callback, so callers get no signal.
        if (MainController.instance.InternetAvailable && !_queueIsLocked)
        {
            
            // Reset on each call because the non-priority scan below uses this field as its loop
            // counter.
            _newRequestIndex = 0;
            
            if (hasPriority)//needed to run before the call prior if this call is required sooner (at least best chance to happen this way)
            {

                // While a call is in flight, the priority call goes right after it so it runs
                // next. Otherwise it goes to slot 0, which a new pass reaches first. Example: 16
                // slots with index 5 running gives position 6; with index 15 running, 16 is not
                // below 16, so position 0 is used.
                if (_flag_IsRunning && _currentRequestIndex + 1 < _totalReservedPositions)
                {
                    _priorityPosition = _currentRequestIndex + 1;
                }
                else
                {
                    _priorityPosition = 0;
                }
                
                // A free slot at the target position is reused in place, so the list does not
                // grow.
                if (_requestLine[_priorityPosition].ID == -1)
                {
                    _requestLine[_priorityPosition].ID = _callIDCounter++;
                    _requestLine[_priorityPosition].functionName = function;
                    _requestLine[_priorityPosition].requestObject = request;
                    _requestLine[_priorityPosition].resultCallback = result;
                    _requestLine[_priorityPosition].errorCallback = error;
                    _requestLine[_priorityPosition].status = CallStatus.READY;
                    _requestLine[_priorityPosition].numAttempts = 0;
                }
                else
                {
                    // An occupied target slot is pushed back by inserting a new slot, so the
                    // existing call still runs, just one place later.
                    _requestLine.Insert(_priorityPosition, new ServerRequest
                    {
                        ID = _callIDCounter++,
                        functionName = function,
                        requestObject = request,
                        resultCallback = result,
                        errorCallback = error,
                        status = CallStatus.READY,
                        numAttempts = 0
                    });

                    // Keeps the slot count in step with the list after the insert.
                    _totalReservedPositions = _requestLine.Count;

                    // Inserting at or before the running slot shifts it up by one, so the index
                    // follows it and the response handlers still find the right request. Example:
                    // index 15 running, insert at 0, index becomes 16.
                    if (_flag_IsRunning && _priorityPosition <= _currentRequestIndex)
                    {
                        _currentRequestIndex++;
                    }
                }

            }
            else
            {
                //looking for any free position at the list
                while (_newRequestIndex < _totalReservedPositions)
                {
                    // First-fit scan from slot 0. A free slot below the running index is only
                    // reached on the next pass, which the _flag_CallsRemaining set below
                    // guarantees.
                    if (_requestLine[_newRequestIndex].ID == -1)
                    {
                        _requestLine[_newRequestIndex].ID = _callIDCounter++;
                        _requestLine[_newRequestIndex].functionName = function;
                        _requestLine[_newRequestIndex].requestObject = request;
                        _requestLine[_newRequestIndex].resultCallback = result;
                        _requestLine[_newRequestIndex].errorCallback = error;
                        _requestLine[_newRequestIndex].status = CallStatus.READY;
                        _requestLine[_newRequestIndex].numAttempts = 0;
                        break;
                    }
                    _newRequestIndex++;
                }

                //Did not find any free position, creating column for it at the list
                if (_newRequestIndex == _totalReservedPositions)
                {
                    _requestLine.Add(new ServerRequest
                    {
                        ID = _callIDCounter++,
                        functionName = function,
                        requestObject = request,
                        resultCallback = result,
                        errorCallback = error,
                        status = CallStatus.READY,
                        numAttempts = 0
                    });

                    _totalReservedPositions++;
                }
            }
            
            // Makes sure APICaller does another full pass even if its current pass has already
            // gone past the slot just filled.
            _flag_CallsRemaining = true;

            // Only one coroutine ever drains the queue; if it is already running, it will pick up
            // the new slot on its own.
            if (!_flag_IsRunning)
            {
                _flag_IsRunning = true;
                StartCoroutine(APICaller());
            }

        }
    }

    /// <summary>
    /// Drops every queued call without calling its callbacks. It works differently depending on
    /// whether a call is in flight.
    /// </summary>
    public void EmptyQueue()
    {

        // A call in flight cannot be cancelled because its handler will still write to
        // _requestLine[_currentRequestIndex], so that slot is left untouched.
        if (_requestLine[_currentRequestIndex].status == CallStatus.PROCESSING)
        {
            for (int i = 0; i < _totalReservedPositions; i++)
            {
                // Replacing the other slots with fresh empty requests lets the running coroutine
                // finish the current call and then find nothing else to do. The list length and
                // _callIDCounter stay unchanged.
                if(i != _currentRequestIndex)
                    _requestLine[i] = new ServerRequest(); //clear current list, but keep the ID sequence 
            }
        }
        else
        {
            // With nothing in flight, the coroutine is stopped and all state is rebuilt, which
            // also clears _flag_IsRunning so the next AddAPICall starts a new coroutine.
            StopAllCoroutines();
            Initialize();
        }
        
    }

    /// <summary>
    /// While true, AddAPICall ignores new calls; calls already queued still run. Initialize sets it
    /// back to false.
    /// </summary>
    public bool QueueIsLocked
    {
        set 
        {
            _queueIsLocked = value;
        }

        get
        {
            return _queueIsLocked;
        }
    }
    bool _queueIsLocked;
    int _newRequestIndex;
    int _priorityPosition;

    /// <summary>
    /// Initializes the queue for the calls and other references
    /// </summary>
    private void Initialize()
    {
        // Also clears the consecutive-failure count that decides when the HTTP object is killed.
        _intTotalErrors = 0;
        _queueIsLocked = false;
        _currentRequestIndex = 0;
        // A new list replaces the old one, so any slot objects still held elsewhere no longer
        // belong to the queue.
        _requestLine = new List<ServerRequest>(InitialBufferSize);
        _totalReservedPositions = InitialBufferSize;        
        // Fills every reserved position with an empty slot (ID -1), so indexes below
        // _totalReservedPositions are always valid.
        for (int i = 0; i < _totalReservedPositions; i++)
        {
            _requestLine.Add(new ServerRequest());
        }

        _callIDCounter = 0;
        _flag_IsRunning = false;
        _flag_CallsRemaining = false;

    }

    /// <summary>
    /// Selects the next API call from the queue
    /// </summary>
    private IEnumerator APICaller()
    {
        

        // Each pass scans every slot once, in index order. Passes repeat until one runs with no
        // new calls added, then the coroutine ends.
        do
        {
            // Cleared before the scan so only calls added during this pass trigger another one.
            _flag_CallsRemaining = false;
            _currentRequestIndex = 0;

            while (_currentRequestIndex < _totalReservedPositions)
            {
                // Occupied slots only; a slot that finished with DONE or ERROR already has ID -1
                // and is skipped.
                if (_requestLine[_currentRequestIndex].ID != -1)
                {                    
                    _flag_currentCallDelay = false;
                    
                    // Waits frame by frame, without a timeout, until the device is online and the
                    // client reports a logged-in connection; queued calls keep their order
                    // meanwhile.
                    while (!MainController.instance.InternetAvailable || BackEndHTTP.IsClientLoggedIn() != BackEndHTTP.ConnectionCallStatus.AVAILABLE)
                    {
                        // Notes that the wait has run longer than _AVGPROCESSTIME since the last
                        // dispatch; the flag is set only once per wait.
                        if (Time.time - _currentStartTime > _AVGPROCESSTIME && !_flag_currentCallDelay)
                        {
                            _flag_currentCallDelay = true;
                        }

                        yield return null;
                    }

                    // Marks the dispatch time for the response wait below.
                    _currentStartTime = Time.time;

                    if (_flag_currentCallDelay)
                    {
                        _currentStartTime = Time.time;
                        _flag_currentCallDelay = false;
                    }

                    // Must be set before dispatch because the do-while below keeps waiting only
                    // while the status is PROCESSING.
                    _requestLine[_currentRequestIndex].status = CallStatus.PROCESSING;

                    // The client call may answer within this call or on a later frame; either way
                    // its handler changes the status.
                    ProcessCurrentRequest();                    

                    // Always yields at least once, even if the handler already ran inside
                    // ProcessCurrentRequest. Retries keep the status PROCESSING, so the wait
                    // covers every attempt.
                    do
                    {
                        if (Time.time - _currentStartTime > _AVGPROCESSTIME && !_flag_currentCallDelay)
                        {
                            _flag_currentCallDelay = true;
                        }
                            
                        yield return null;
                    }
                    while (_requestLine[_currentRequestIndex].status == CallStatus.PROCESSING);
                    
                    if (_flag_currentCallDelay)
                    {
                        _flag_currentCallDelay = false;
                    }
                }

                // Moves on whether the slot was skipped, succeeded or failed; a call that finally
                // fails is not queued again.
                _currentRequestIndex++;

            }

            // Leaves the index at 0 between passes and after the last one, which EmptyQueue reads.
            _currentRequestIndex = 0;

        
            

        } while (_flag_CallsRemaining);

        // Lets the next AddAPICall start a new coroutine.
        _flag_IsRunning = false;

    }

    /// <summary>
    /// Process the request using a the function class and a generic object
    /// </summary>
    private void ProcessCurrentRequest()
    {

        // Optional action log of each dispatch, including each retry, since the error handler
        // calls this method again.
        if (Renmera_script.SAVE_LOG_ACTIONS)
        {
            Renmera_script.SaveActionLog(_requestLine[_currentRequestIndex].functionName.ToString(), "RALRETRO");
        }

        // Each case casts requestObject to the request type its client method expects; a call
        // queued with the wrong object type makes the cast throw an InvalidCastException.
        switch (_requestLine[_currentRequestIndex].functionName)
        {
            case (CallFunctions.GET_RANKING):
                        case (CallFunctions.GET_RANKING_GLOBAL):
                            // Both ranking values share one method; the request object itself
                            // carries whatever tells them apart.
                            MagnateClientAPI.GetRanking((RankingRequest)_requestLine[_currentRequestIndex].requestObject,
                                (RankingResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.GET_LAST_POSITION):
                            MagnateClientAPI.GetLastRankingPosition((RankingPositionRequest)_requestLine[_currentRequestIndex].requestObject,
                                (RankingPositionResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.GET_FRIENDS_RANKING):
                            MagnateClientAPI.GetRankingFriends((RankingFriends)_requestLine[_currentRequestIndex].requestObject,
                                (RankingResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;
            case (CallFunctions.GET_POSITION):
                case (CallFunctions.GET_POSITION_GLOBAL):
                    MagnateClientAPI.GetPosition((RankingPositionRequest)_requestLine[_currentRequestIndex].requestObject,
                        (RankingPositionResult response) => ProcessRequestResponse(response),
                        (BackEndError error) => ProcessRequestErrorResponse(error));
                    break;

                case (CallFunctions.UPDATE_USER_SCORE):
                    MagnateClientAPI.UpdateUserScore((UpdateScore)_requestLine[_currentRequestIndex].requestObject,
                        (UpdateScoreResult response) => ProcessRequestResponse(response),
                        (BackEndError error) => ProcessRequestErrorResponse(error));
                    break;

                        case (CallFunctions.GET_CURRENT_EVENT):
                        case (CallFunctions.GET_TOURNAMENT_INFO):
                        case (CallFunctions.GET_EVENT_INFO):
                            // Three enum values share GetEventInfo with the same request type.
                            MagnateClientAPI.GetEventInfo((EventRequest)_requestLine[_currentRequestIndex].requestObject,
                                (EventResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.GET_EVENT_STATUS):
                            MagnateClientAPI.GetEventStatus((EventRequest)_requestLine[_currentRequestIndex].requestObject,
                                (EventStatusResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;
                        case (CallFunctions.GET_USER_CHALLENGES):
                            MagnateClientAPI.GetUserChallenges((ChallengeRequest)_requestLine[_currentRequestIndex].requestObject,
                                (ChallengeResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.UPDATE_USER_CHALLENGE):
                            MagnateClientAPI.UpdateUserChallenge((UpdateChallengeRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.REPORT_ERROR):
                            MagnateClientAPI.ReportError((ErrorReportRequest)_requestLine[_currentRequestIndex].requestObject,
                                (ErrorReportResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.GET_SERVER_TIME):
                            // The only case sent through BackEndClientAPI; like the other cases
                            // that take no request, it ignores requestObject, so null may be
                            // queued for it.
                            BackEndClientAPI.GetServerTime(
                                (GetServerTimeResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => { ProcessRequestErrorResponse(error); });
                            break;

                        case (CallFunctions.PROFILE_PUT):
                            MagnateClientAPI.ProfilePut((ProfilePutRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.PROFILE_GET):
                            MagnateClientAPI.ProfileGet((ProfileGetRequest)_requestLine[_currentRequestIndex].requestObject,
                                (ProfileGetResponse response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.GET_PLAYER_DATA):
                            // The calls with no request argument use only the callbacks, so the
                            // object passed to AddAPICall is ignored for them.
                            MagnateClientAPI.GetPlayerData(
                                (PlayerDataResponse response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.CHIPS_DELETE_ALL):
                            MagnateClientAPI.DeleteAllChips(
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.CHIPS_SEND):
                            MagnateClientAPI.SendChip((Chip)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.CHIPS_SEND_MULTIPLE):
                            MagnateClientAPI.SendMultipleChips((MultipleChipsRequest)_requestLine[_currentRequestIndex].requestObject,
                                (MultipleChipsResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.CHIPS_COLLECT):
                            MagnateClientAPI.CollectChip((CollectChipRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.REQUEST_SEND):
                            MagnateClientAPI.SendFriendRequest((SendRequestFriendRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.REQUEST_UPDATE):
                            MagnateClientAPI.UpdateFriendRequest((UpdateRequestFriendRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.REQUEST_GET):
                            MagnateClientAPI.GetFriendRequest((RalreTro.SharedModels.BackEndRequestCommon)_requestLine[_currentRequestIndex].requestObject,
                                (GetRequestFriendResponse response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.FRIEND_INFO):
                            MagnateClientAPI.FriendInfoRequest((FriendsInfoRequest)_requestLine[_currentRequestIndex].requestObject,
                                (FriendsInfoResponse response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.ADD_IAP_RECEIPT):
                            MagnateClientAPI.AddIAPReceipt((AddIAPReceiptRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.UPDATE_USER_DATA):
                            MagnateClientAPI.UpdatePlayerData((PlayerDataRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.CHIPS_GET):
                            MagnateClientAPI.GetChips(
                                (GetChips response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.LIVEOPS_GET):
                            MagnateClientAPI.GetLiveOps(
                                (LiveOpsResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.GET_FRIENDS_IDS):
                            MagnateClientAPI.GetFriendsID((GetFriendsIDRequest)_requestLine[_currentRequestIndex].requestObject,
                                (GetFriendsIDResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.SEARCH_NAME):
                            MagnateClientAPI.SearchName((SearchNameRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.GET_DEALS):
                            MagnateClientAPI.GetDeals((GetDealsRequest)_requestLine[_currentRequestIndex].requestObject,
                                (GetDealsResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.LIVEOP_BUY):
                            MagnateClientAPI.BuyLiveOp((LiveOpBDId)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.SEARCH_DUPLICATES):
                            MagnateClientAPI.SearchDuplicated((SearchDuplicateRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.DELETE_USER):
                            MagnateClientAPI.DeleteUser((DeleteUserRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.UPDATE_DEVICE):
                            MagnateClientAPI.UpdateDevice((UpdateDeviceRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.UPDATE_FIRSTPLAY):
                            MagnateClientAPI.UpdateFirstPlay((UpdateFirstPlay)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.INIT_PRIORITY):
                            MagnateClientAPI.InitPriority(
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;

                        case (CallFunctions.VALIDATE_RECEIPT):
                            MagnateClientAPI.ValidateReceipt((ValidateReceiptRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;


                        case (CallFunctions.GET_APP_CONF):
                            MagnateClientAPI.GetAppConf(
                                (AppConfiguration response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;
                        case (CallFunctions.GET_APP_XML):
                            MagnateClientAPI.GetAppXML((GameConfRequest)_requestLine[_currentRequestIndex].requestObject,
                                (CommonResult response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;


                        case (CallFunctions.GET_EVENT_CONF):
                            MagnateClientAPI.GetEventConf((GameConfRequest)_requestLine[_currentRequestIndex].requestObject,
                                (EventConfResponse response) => ProcessRequestResponse(response),
                                (BackEndError error) => ProcessRequestErrorResponse(error));
                            break;



            case (CallFunctions.GET_RANKING_TOTAL_PLAYERS):
                MagnateClientAPI.GetRankingTotalPlayers((GetTotalPlayersRequest)_requestLine[_currentRequestIndex].requestObject,
                        (GetTotalPlayersResult response) => ProcessRequestResponse(response),
                        (BackEndError error) => ProcessRequestErrorResponse(error));
                break;

            case (CallFunctions.SHOPINVESTMENTS_GET):
                MagnateClientAPI.GetShopInvestments(
                    (ShopInvestmentsResult response) => ProcessRequestResponse(response),
                    (BackEndError error) => ProcessRequestErrorResponse(error));
                break;

            case(CallFunctions.SET_ACTION_LOG):
                MagnateClientAPI.SaveActionLog((ActionLogSaveRequest)_requestLine[_currentRequestIndex].requestObject,
                    (CommonResult response) => ProcessRequestResponse(response),
                    (BackEndError error) => ProcessRequestErrorResponse(error));
                break;

            case(CallFunctions.UPDATE_USER_FB_LOGOUT):
                MagnateClientAPI.UpdateFBLogout((CommonResult response) => ProcessRequestResponse(response),
                    (BackEndError error) => ProcessRequestErrorResponse(error));
                break;

                        // Every value declared in CallFunctions has its own case above, so this
                        // branch is reached only by an integer cast into the enum outside that
                        // list.
                        default:
                            break;
                    }

    }

    /// <summary>
    /// Processes the default request response from the Server
    /// </summary>
    /// <param name="serverResponse">Object containing the response data</param>
    private void ProcessRequestResponse(object serverResponse)
    {
        // Any success resets the run of consecutive final failures that the error handler counts
        // toward MAX_ERRORS_ALLOWED.
        _intTotalErrors = 0;
        
        // The slot is freed before the result callback runs, so a non-priority AddAPICall made
        // inside the callback can reuse this very slot; AddAPICall then sets _flag_CallsRemaining,
        // so the next pass picks it up.
        _requestLine[_currentRequestIndex].ID = -1;
        // Setting DONE releases the wait in APICaller on its next frame.
        _requestLine[_currentRequestIndex].status = CallStatus.DONE;

        if (Renmera_script.SAVE_LOG_ACTIONS)
        {
            Renmera_script.SaveActionLog(string.Format("{0} - OK", _requestLine[_currentRequestIndex].functionName), "RALRETRO");
        }

        // The raw response is wrapped in a ServerResult; callers that passed no callback simply
        // get nothing back.
        if (_requestLine[_currentRequestIndex].resultCallback != null)
        {
            _requestLine[_currentRequestIndex].resultCallback(new ServerResult
            {
                result = serverResponse
            });
        }
    }

    /// <summary>
    /// Count of calls in a row that exhausted all their retries; only a success or Initialize
    /// resets it.
    /// </summary>
    int _intTotalErrors;
    /// <summary>
    /// Once this many calls in a row have failed for good, the HTTP object is killed, and every
    /// further final failure kills it again until a call succeeds.
    /// </summary>
    const int MAX_ERRORS_ALLOWED = 2;
    private void ProcessRequestErrorResponse(BackEndError serverErrorResponse)
    {
        bool flag_tryAgain = false;

        // numAttempts starts at 0, so failures at 0, 1 and 2 retry and the failure seen at 3 is
        // final: four dispatches in total.
        if (_requestLine[_currentRequestIndex].numAttempts < _NUMTRIESBEFOREERROR)
        {
            flag_tryAgain = true;
        }

        if (flag_tryAgain)
        {
            // Counted before the retry, so the log below shows the attempt now being made.
            _requestLine[_currentRequestIndex].numAttempts += 1;

            if (MainController.instance.DEBUGLOG)
            {
                Debug.Log("TRY AGAIN " + _requestLine[_currentRequestIndex].functionName + "(attempt " + _requestLine[_currentRequestIndex].numAttempts);
            }
            // Keeps APICaller waiting on this slot; the retry is sent immediately, with no delay
            // and without checking connectivity again.
            _requestLine[_currentRequestIndex].status = CallStatus.PROCESSING;

            ProcessCurrentRequest();
        }
        else
        {
            // The error callback runs while the slot still has its ID and PROCESSING status, so a
            // non-priority call added from the callback cannot take this slot.
            if (_requestLine[_currentRequestIndex].errorCallback != null)
            {
                _requestLine[_currentRequestIndex].errorCallback.Invoke(serverErrorResponse);
            }

            if (Renmera_script.SAVE_LOG_ACTIONS)
            {
                Renmera_script.SaveActionLog(string.Format("{0} - FAILED", _requestLine[_currentRequestIndex].functionName), "RALRETRO");
            }
            
            // Frees the slot, and ERROR ends the wait in APICaller; the call is not retried on
            // later passes.
            _requestLine[_currentRequestIndex].ID = -1;
            _requestLine[_currentRequestIndex].status = CallStatus.ERROR;

            // Example: two different calls fail for good back to back with no success between
            // them; the count reaches 2 and the HTTP object is killed.
            _intTotalErrors++; 
            if (_intTotalErrors >= MAX_ERRORS_ALLOWED)
            {
                BackEndHTTP.KillHttpObject();
            }

            if (MainController.instance.DEBUGLOG)
            {
               // The log includes ErrorMessage from the last error received for this call.
               Debug.LogError("CALL FAILED <" + _requestLine[_currentRequestIndex].functionName + ">: "+serverErrorResponse.ErrorMessage);
            }            
        }        
    }
}

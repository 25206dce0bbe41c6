using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using RalreTro;
using RalreTro.ClientModels;
using Facebook.Unity;

/// <summary>
/// The game's backend facade (MainController.BackEnd): every call goes through the RalreTroAPIRequests queue,
/// its answers fill the lists the screens read, and the static events tell them.
/// </summary>
public class BackEndManager : MonoBehaviour
{
	public static int MAX_NUM_FRIENDS = 50;

	/// <summary>
	/// The event id of the weekly tournament and the global ranking, as opposed to an event level's
	/// id.
	/// </summary>
	private const string GLOBAL_ID = "global";
	private const int NUM_RANKING_RESULTS = 100;
	/// <summary>
	/// Seconds between the posts of the home score (UpdateGlobalRanking).
	/// </summary>
	private const float TIME_UPDATE_GLOBAL_RANKING = 60f;
	/// <summary>
	/// Compared with the result word after ToUpperInvariant, so it must stay upper case.
	/// </summary>
	private const string RESULT_OK = "OK";

	#region Events
	public static event Action onRequestLoaded;
	public static event Action onChipsLoaded;
	public static event Action onNewRankingAlert;
	public static event Action onGetWeeklyInfo;
	public static event Action<int, string> onGettingEventStatus;
	public static event Action<string> onPlayerRankingEventLevel;
	public static event Action<string> onGetRankTotalPlayers;
	#endregion

	#region Lists
	// Friends (the seven bots join the list when the player accepts them)
	[HideInInspector] public List<Friend> players_friendsList = new List<Friend>();
	[HideInInspector] public Dictionary<string, Sprite> players_pictures = new Dictionary<string, Sprite>();
	[HideInInspector] public Sprite player_photo;

	/// <summary>
	/// The bots have negative ids, which is how BotById and IsBot tell them apart.
	/// GetFriendsRanking sends only positive ids, so no bot reaches the server.
	/// </summary>
	[HideInInspector] public Friend Squirrel = new Friend { id = -1, beuid = "BOT_SQUIRREL", name = "Squirrel", fbid = string.Empty, gpuid = string.Empty };
	[HideInInspector] public Friend Magnatus = new Friend { id = -2, beuid = "BOT_MAGNATUS", name = "Magnatus", fbid = string.Empty, gpuid = string.Empty };
	[HideInInspector] public Friend BillRates = new Friend { id = -3, beuid = "BOT_BILLRATES", name = "Bill Rates", fbid = string.Empty, gpuid = string.Empty };
	[HideInInspector] public Friend MarkZuckthebill = new Friend { id = -4, beuid = "BOT_MARKZUCKTHEBILL", name = "Mark Zuckthebill", fbid = string.Empty, gpuid = string.Empty };
	[HideInInspector] public Friend SteveBots = new Friend { id = -5, beuid = "BOT_STEVEBOTS", name = "Steve Bots", fbid = string.Empty, gpuid = string.Empty };
	[HideInInspector] public Friend QueenIsabot = new Friend { id = -6, beuid = "BOT_QUEENISABOT", name = "Queen Isabot", fbid = string.Empty, gpuid = string.Empty };
	[HideInInspector] public Friend Robofeller = new Friend { id = -7, beuid = "BOT_ROBOFELLER", name = "Robofeller", fbid = string.Empty, gpuid = string.Empty };

	// Rankings
	[HideInInspector] public List<RankingItemResult> GlobalRankList = new List<RankingItemResult>();
	[HideInInspector] public List<RankingItemResult> FriendsRankList = new List<RankingItemResult>();
	[HideInInspector] public List<RankingItemResult> WeeklyRankList = new List<RankingItemResult>();
	[HideInInspector] public List<RankingItemResult> Top100RankEventLevelList = new List<RankingItemResult>();
	[HideInInspector] public List<RankingItemResult> FriendsRankEventLevelList = new List<RankingItemResult>();

	// Challenges and weekly tournament
	[HideInInspector] public List<Challenge> MainUserChallengesList = new List<Challenge>();
	[HideInInspector] public List<EventRewardItem> WeeklyRewardsList = new List<EventRewardItem>();

	// Chips and friend requests
	[HideInInspector] public List<Chip> SentChips = new List<Chip>();
	[HideInInspector] public List<Chip> ReceivedChips = new List<Chip>();
	[HideInInspector] public List<Request> requestListSent = new List<Request>();
	[HideInInspector] public List<Request> requestListReceived = new List<Request>();

	// Deals, live ops and the current event
	[HideInInspector] public List<Deal> availableDealList = new List<Deal>();
	[HideInInspector] public List<LiveOp> availableLiveOps = new List<LiveOp>();
	[HideInInspector] public EventModel currentEvent;
	#endregion

	private MainController _MainController;
	private Dictionary<string, int> _eventGroups = new Dictionary<string, int>();

	/// <summary>
	/// Lets NaN and Infinity amounts in the profile be written as named literals; without this,
	/// Serialize throws on them.
	/// </summary>
	private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
	{
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
	};

	void Awake()
	{
		_MainController = GetComponent<MainController>();
		// Removing before adding keeps a second Awake from subscribing twice to the static event.
		RalreTroController.onLoginDone -= OnLoginDone;
		RalreTroController.onLoginDone += OnLoginDone;
	}

	void Start()
	{
		// Shows the saved friends, with the bots' chip waits, before GetFriendsRequest replaces
		// the list.
		LoadLocalFriends();
	}

	void OnDestroy()
	{
		RalreTroController.onLoginDone -= OnLoginDone;
	}

	#region Queue helpers
	// Adds the call to the queue; false (and the error callback) when it can't be queued (no internet or no queue), as the queue drops it then.
	private bool AddCall(RalreTroAPIRequests.CallFunctions function, object request, Action<object> result, Action<BackEndError> error = null, bool hasPriority = false)
	{
		// When the call can't be queued, the error callback gets null rather than a BackEndError,
		// so every error handler must accept null. The false return lets callers keep local
		// priority.
		if (!_MainController.InternetAvailable || RalreTroAPIRequests.instance == null || RalreTroAPIRequests.instance.QueueIsLocked)
		{
			if (error != null) error(null);
			return false;
		}
		RalreTroAPIRequests.instance.AddAPICall(function, request, (RalreTroAPIRequests.ServerResult serverResult) =>
		{
			try
			{
				// A null server result reaches the callback as null. The callers cast with "as"
				// and treat null as no answer.
				result(serverResult != null ? serverResult.result : null);
			}
			catch (Exception ex)
			{
				// A throwing callback is logged here and goes no further into the request queue.
				_MainController.ConsoleOutPut("[" + function + "] " + ex.Message + "\n" + ex.StackTrace, true, "BackEndManager", function.ToString());
			}
		}, (BackEndError backEndError) =>
		{
			if (error != null)
			{
				try
				{
					error(backEndError);
				}
				catch (Exception ex)
				{
					_MainController.ConsoleOutPut("[" + function + "] " + ex.Message + "\n" + ex.StackTrace, true, "BackEndManager", function.ToString());
				}
			}
		}, hasPriority);
		return true;
	}

	private static bool IsOK(object result)
	{
		return ResultWord(result) == RESULT_OK;
	}

	private static string ResultWord(object result)
	{
		CommonResult common = result as CommonResult;
		// A null result, or one that isn't a CommonResult, gives an empty string, which matches no
		// word.
		return common != null && common.result != null ? common.result.ToUpperInvariant() : string.Empty;
	}

	/// <summary>
	/// The profile's beuid, or before the profile has one, the login id.
	/// </summary>
	private string MyBeuid
	{
		get
		{
			if (!string.IsNullOrEmpty(_MainController.PData.Profile.beuid))
				return _MainController.PData.Profile.beuid;
			return RalreTroController.LOGIN_ID;
		}
	}

	/// <summary>
	/// Group 0 until UpdateUserScore has had an answer for that event.
	/// </summary>
	private int EventGroup(string eventId)
	{
		int group;
		return _eventGroups.TryGetValue(eventId, out group) ? group : 0;
	}
	#endregion

	#region Login and user data
	// Logged in: the server's clock, then the player's data and everything the screens show.
	private void OnLoginDone(int user_id)
	{
		// Unity's == makes a destroyed component equal null. The static event can still call the
		// handler of a destroyed manager, so that handler unsubscribes and stops.
		if (this == null)
		{
			// The BackEndManager of a start of the game that has ended.
			RalreTroController.onLoginDone -= OnLoginDone;
			return;
		}
		_MainController.PData.Profile.id = user_id;
		_MainController.PData.ID = user_id;
		if (!string.IsNullOrEmpty(RalreTroController.LOGIN_ID))
		{
			_MainController.PData.Profile.beuid = RalreTroController.LOGIN_ID;
			_MainController.PData.BEuid = RalreTroController.LOGIN_ID;
		}
		if (_MainController.DEBUGLOG)
			Debug.Log("[BackEndManager] Logged in: " + user_id + " " + _MainController.PData.Profile.beuid);

		// The server clock is asked for first, with priority, so the refresh that follows uses it.
		// RefreshAll still runs when the call fails.
		AddCall(RalreTroAPIRequests.CallFunctions.GET_SERVER_TIME, null, (object result) =>
		{
			GetServerTimeResult time = result as GetServerTimeResult;
			if (time != null && time.timestamp > 0)
				Renmera_script.SetServerTime(time.timestamp);
			RefreshAll();
		}, (BackEndError error) => RefreshAll(), true);
	}

	/// <summary>
	/// Called after every login, so each fetch here can run more than once per session.
	/// </summary>
	private void RefreshAll()
	{
		GetUserData(null);
		GetCurrentEvent();
		GetUserChallenges(GLOBAL_ID);
		GetFriendsRequest(null);
		GetUserChips(null);
		GetDeals();
		GetLiveOps();
		// Cancelling first keeps a second login from starting a second repeat. The score is first
		// posted after 1 s, then every 60 s.
		CancelInvoke("UpdateGlobalRanking");
		InvokeRepeating("UpdateGlobalRanking", 1f, TIME_UPDATE_GLOBAL_RANKING);
	}

	// The home level's score in the weekly tournament and the global ranking.
	void UpdateGlobalRanking()
	{
		if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
			UpdateUserScore(GLOBAL_ID);
	}

	/// <summary>
	/// The player's data on the server (profile, diamonds, chips, multipliers). Offline changes (LocalHasPriority)
	/// go up to the server instead.
	/// </summary>
	public void GetUserData(Action<bool> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_PLAYER_DATA, null, (object result) =>
		{
			PlayerDataResponse response = result as PlayerDataResponse;
			if (response == null)
			{
				if (callback != null) callback(false);
				return;
			}
			ImportPlayerData(response);
			if (callback != null) callback(true);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(false);
		});
	}

	private void ImportPlayerData(PlayerDataResponse response)
	{
		PlayerData pData = _MainController.PData;
		// The server's data counts only when its userdata has a multiplier above 0; otherwise it
		// is treated as empty and the local data is sent up.
		bool serverHasData = response.userdata != null && response.userdata.multiplier > 0;

		if (response.id != 0)
		{
			pData.Profile.id = response.id;
			pData.ID = response.id;
		}
		if (!string.IsNullOrEmpty(response.beuid))
		{
			pData.Profile.beuid = response.beuid;
			pData.BEuid = response.beuid;
		}
		// Receipts and live ops are always taken from the server, even when the local data wins.
		pData.Profile.iapreceipts = response.iapreceipts;
		pData.Profile.liveops = response.liveops;
		if (!string.IsNullOrEmpty(response.deviceid)) pData.Profile.deviceid = response.deviceid;
		if (!string.IsNullOrEmpty(response.userAB)) pData.Profile.userAB = response.userAB;

		if (pData.LocalHasPriority || !serverHasData)
		{
			// The local data wins: the server gets it.
			if (string.IsNullOrEmpty(pData.Profile.name) && !string.IsNullOrEmpty(response.name))
				pData.Profile.name = response.name;
			UpdateUserProfileDB(true);
			// The flag is cleared only when INIT_PRIORITY answers. If that call can't be queued or
			// fails, the flag stays set for the next login.
			if (pData.LocalHasPriority)
			{
				AddCall(RalreTroAPIRequests.CallFunctions.INIT_PRIORITY, null, (object result) =>
				{
					pData.LocalHasPriority = false;
				});
			}
		}
		else
		{
			if (!string.IsNullOrEmpty(response.name)) pData.Profile.name = response.name;
			if (response.fbid != null) pData.Profile.fbid = response.fbid;
			if (response.gcuid != null) pData.Profile.gcuid = response.gcuid;
			if (response.gpuid != null) pData.Profile.gpuid = response.gpuid;
			if (!string.IsNullOrEmpty(response.email)) pData.Profile.email = response.email;
			pData.Profile.userdata = response.userdata;
		}

		// Read from Profile whichever side won, so PData's fields match what the server has or is
		// about to get.
		pData.Name = pData.Profile.name;
		pData.Diamonds = pData.Profile.userdata.diamonds;
		pData.Chips = pData.Profile.userdata.chips;
		pData.Multiplier = pData.Profile.userdata.multiplier;
		pData.AdMultiplier = pData.Profile.userdata.admultiplier;
		pData.FBuid = pData.Profile.fbid;

		if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
		{
			if (CanvasScreenCanvas_script.Instance != null)
				CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
		}
		else if (CSMain.instance != null)
		{
			CSMain.instance.RefreshDiamondsAndBoosters();
		}
	}

	/// <summary>
	/// Sends the player's data (profile and userdata) to the server; offline it is kept with local priority.
	/// </summary>
	public void UpdateUserProfileDB(bool b)
	{
		PlayerData pData = _MainController.PData;
		PlayerDataRequest request = new PlayerDataRequest
		{
			name = pData.Profile.name,
			fbid = pData.Profile.fbid,
			gcuid = pData.Profile.gcuid,
			gpuid = pData.Profile.gpuid,
			userdata = pData.Profile.userdata
		};
		// b gives the call priority in the queue. A call that can't be queued is left to
		// CheckLocalHasPriority.
		if (!AddCall(RalreTroAPIRequests.CallFunctions.UPDATE_USER_DATA, request, (object result) => { }, null, b))
			pData.CheckLocalHasPriority();
	}

	/// <summary>
	/// Whether another player has the name already: 0 free, 1 taken, -1 it could not be checked.
	/// </summary>
	public void SearchDuplicates(string name, Action<int> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.SEARCH_DUPLICATES, new SearchDuplicateRequest { name = name }, (object result) =>
		{
			string word = ResultWord(result);
			// "TRUE" means taken (1) and "FALSE" free (0). Any other word, or an error, gives -1.
			callback(word == "TRUE" ? 1 : word == "FALSE" ? 0 : -1);
		}, (BackEndError error) => callback(-1));
	}

	/// <summary>
	/// Keeps the whole player data (as JSON) on the server.
	/// </summary>
	public void UpdateUserProfileJSON()
	{
		// Serialized with _jsonOptions so that NaN or infinite amounts don't throw.
		string profile = JsonSerializer.Serialize(_MainController.PData.ExportToDictionaryRalreTro(false), _jsonOptions);
		AddCall(RalreTroAPIRequests.CallFunctions.PROFILE_PUT, new ProfilePutRequest { beuid = MyBeuid, profile = profile }, (object result) => { });
	}

	public bool IsUserFBLogged()
	{
		// A Facebook session alone is not enough: the profile must also hold a fbid.
		return FB.IsInitialized && FB.IsLoggedIn && !string.IsNullOrEmpty(_MainController.PData.Profile.fbid);
	}
	#endregion

	#region Rankings
	/// <summary>
	/// Posts the player's score: the event's earnings per second, or for "global" the home level's (weekly tournament).
	/// The answer says the player's group; for "global" the tournament and its rankings follow.
	/// </summary>
	public void UpdateUserScore(string levelID, Action<bool> callback = null)
	{
		UpdateScore request = new UpdateScore
		{
			beuid = MyBeuid,
			username = _MainController.PData.Profile.name,
			eventid = levelID,
			amount = ScoreOf(levelID),
			badge = _MainController.PData.TournamentStats.ContainsKey("BADGE") ? _MainController.PData.TournamentStats["BADGE"] : 0
		};
		AddCall(RalreTroAPIRequests.CallFunctions.UPDATE_USER_SCORE, request, (object result) =>
		{
			UpdateScoreResult response = result as UpdateScoreResult;
			// Kept per event and used by the later ranking and position calls of that event.
			if (response != null)
				_eventGroups[levelID] = response.eventgroup;
			// The rankings are asked for only after the score is posted and the group is known, so
			// the weekly ranking uses the right group.
			if (levelID == GLOBAL_ID)
			{
				GetTournamentInfo();
				GetRanking(GLOBAL_ID);
				GetFriendsRanking(GLOBAL_ID);
				GetPosition(GLOBAL_ID);
			}
			// True only when the answer was an UpdateScoreResult.
			if (callback != null) callback(response != null);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(false);
		});
	}

	// Earnings per second: the event level's while it is played, else the saved ones; "global" is the home level.
	private double ScoreOf(string levelID)
	{
		PlayerData pData = _MainController.PData;
		double now = Renmera_script.GetSecondsNowFromServer();
		if (levelID == GLOBAL_ID)
		{
			double total = pData.TotalAmount;
			// The live total only while the home level has finished loading; otherwise the saved
			// one.
			if (_MainController.currentScene == Renmera_script.LEVELS.HOME && AccountManager_Script.instance != null && AccountManager_Script.FinishFirstLoading)
				total = AccountManager_Script.TotalAmount;
			double seconds = now - pData.TimeFirstPlay;
			// For example, 7200 earned over 3600 s gives 2 per second. When TimeFirstPlay is unset
			// or under 1 s ago, the rate is 0. The rate is also written back into PData.
			pData.TotalAmountSecond = pData.TimeFirstPlay > 0 && seconds >= 1 ? total / seconds : 0;
			return SafeAmount(pData.TotalAmountSecond);
		}
		if (!pData.EventLevels.ContainsKey(levelID))
			return 0;
		PDataEventLevelModel level = pData.EventLevels[levelID];
		double eventTotal = level.TotalAmount;
		if (_MainController.currentScene == Renmera_script.LEVELS.EVENT && _MainController.levelID == levelID && NewLevelController.FinishFirstLoading)
			eventTotal = NewLevelController.TotalAmount;
		double eventSeconds = now - level.TimeFirstPlay;
		level.TotalAmountSecond = level.TimeFirstPlay > 0 && eventSeconds >= 1 ? eventTotal / eventSeconds : 0;
		return SafeAmount(level.TotalAmountSecond);
	}

	private static double SafeAmount(double amount)
	{
		// NaN, infinite or negative rates are sent as 0.
		return double.IsNaN(amount) || double.IsInfinity(amount) || amount < 0 ? 0 : amount;
	}

	/// <summary>
	/// The top 100: of the event level, or for "global" the weekly tournament of the player's group and the global one.
	/// </summary>
	public void GetRanking(string eventId)
	{
		if (eventId == GLOBAL_ID)
		{
			// The weekly list uses the player's group; the global one always uses group 0.
			GetLeaderboard(RalreTroAPIRequests.CallFunctions.GET_RANKING, GLOBAL_ID, EventGroup(GLOBAL_ID), (List<RankingItemResult> list) => WeeklyRankList = list);
			GetLeaderboard(RalreTroAPIRequests.CallFunctions.GET_RANKING_GLOBAL, GLOBAL_ID, 0, (List<RankingItemResult> list) => GlobalRankList = list);
		}
		else
		{
			GetLeaderboard(RalreTroAPIRequests.CallFunctions.GET_RANKING, eventId, EventGroup(eventId), (List<RankingItemResult> list) => Top100RankEventLevelList = list);
		}
	}

	private void GetLeaderboard(RalreTroAPIRequests.CallFunctions function, string eventId, int eventGroup, Action<List<RankingItemResult>> keep)
	{
		AddCall(function, new RankingRequest { eventid = eventId, eventgroup = eventGroup, numresults = NUM_RANKING_RESULTS }, (object result) =>
		{
			RankingResult response = result as RankingResult;
			// A missing leaderboard keeps the previous list.
			if (response != null && response.leaderboard != null)
				keep(response.leaderboard);
		});
	}

	/// <summary>
	/// The ranking among the player and the friends.
	/// </summary>
	public void GetFriendsRanking(string eventId)
	{
		// The player first (once there is an id), then the friends with positive ids, without
		// duplicates. The bots are left out.
		List<int> ids = new List<int>();
		if (_MainController.PData.Profile.id != 0)
			ids.Add(_MainController.PData.Profile.id);
		for (int i = 0; i < players_friendsList.Count; i++)
		{
			if (players_friendsList[i].id > 0 && !ids.Contains(players_friendsList[i].id))
				ids.Add(players_friendsList[i].id);
		}
		// The friends ranking of "global" always uses group 0.
		AddCall(RalreTroAPIRequests.CallFunctions.GET_FRIENDS_RANKING, new RankingFriends { eventid = eventId, eventgroup = eventId == GLOBAL_ID ? 0 : EventGroup(eventId), ids = ids.ToArray() }, (object result) =>
		{
			RankingResult response = result as RankingResult;
			if (response == null || response.leaderboard == null)
				return;
			if (eventId == GLOBAL_ID)
				FriendsRankList = response.leaderboard;
			else
				FriendsRankEventLevelList = response.leaderboard;
		});
	}

	/// <summary>
	/// The player's current position: in the event level, or for "global" in the weekly tournament and the global ranking.
	/// A new position raises onNewRankingAlert.
	/// </summary>
	public void GetPosition(string eventId)
	{
		if (eventId == GLOBAL_ID)
		{
			AddCall(RalreTroAPIRequests.CallFunctions.GET_POSITION, new RankingPositionRequest { beuid = MyBeuid, eventid = GLOBAL_ID, eventgroup = EventGroup(GLOBAL_ID) }, (object result) =>
			{
				RankingPositionResult response = result as RankingPositionResult;
				// A position of 0 or less means none, and the last known one is kept.
				if (response == null || response.position <= 0)
					return;
				// The alert is raised only on a change. After a new tournament has reset the
				// position to 0, the first fetch always alerts.
				bool changed = response.position != _MainController.PData.LastRankingWeeklyPosition;
				_MainController.PData.LastRankingWeeklyPosition = response.position;
				if (changed && onNewRankingAlert != null)
					onNewRankingAlert();
			});
			AddCall(RalreTroAPIRequests.CallFunctions.GET_POSITION_GLOBAL, new RankingPositionRequest { beuid = MyBeuid, eventid = GLOBAL_ID, eventgroup = 0 }, (object result) =>
			{
				RankingPositionResult response = result as RankingPositionResult;
				if (response != null && response.position > 0)
					_MainController.PData.LastRankingGlobalPosition = response.position;
			});
		}
		else
		{
			AddCall(RalreTroAPIRequests.CallFunctions.GET_POSITION, new RankingPositionRequest { beuid = MyBeuid, eventid = eventId, eventgroup = EventGroup(eventId) }, (object result) =>
			{
				RankingPositionResult response = result as RankingPositionResult;
				if (response == null || response.position <= 0 || !_MainController.PData.EventLevels.ContainsKey(eventId))
					return;
				bool changed = response.position != _MainController.PData.EventLevels[eventId].RankingPosition;
				_MainController.PData.EventLevels[eventId].RankingPosition = response.position;
				if (changed && onNewRankingAlert != null)
					onNewRankingAlert();
			});
		}
	}

	/// <summary>
	/// The final position of a finished event level (onPlayerRankingEventLevel), or of the last weekly tournament
	/// (the tournament end popup).
	/// </summary>
	public void GetLastPosition(string eventId)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_LAST_POSITION, new RankingPositionRequest { beuid = MyBeuid, eventid = eventId, eventgroup = EventGroup(eventId) }, (object result) =>
		{
			RankingPositionResult response = result as RankingPositionResult;
			int position = response != null ? response.position : 0;
			if (eventId == GLOBAL_ID)
			{
				// Without an answer, the popup falls back to LastRankingPosition, then to
				// LastRankingWeeklyPosition. When both are 0, no popup is shown.
				if (position <= 0)
					position = _MainController.PData.LastRankingPosition > 0 ? _MainController.PData.LastRankingPosition : _MainController.PData.LastRankingWeeklyPosition;
				if (position > 0 && CanvasScreenPopUpTournamentEnd.Instance != null)
					CanvasScreenPopUpTournamentEnd.Instance.PrepareInfo(position);
			}
			else
			{
				if (_MainController.PData.EventLevels.ContainsKey(eventId) && position > 0)
					_MainController.PData.EventLevels[eventId].RankingPosition = position;
				// Raised even when no position came, so listeners always hear back.
				if (onPlayerRankingEventLevel != null)
					onPlayerRankingEventLevel(eventId);
			}
		});
	}

	/// <summary>
	/// How many players play the event (PData.EventLevels[id].TotalPlayers, onGetRankTotalPlayers).
	/// </summary>
	public void GetRankingTotalPlayers(string eventId)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_RANKING_TOTAL_PLAYERS, new GetTotalPlayersRequest { eventid = eventId }, (object result) =>
		{
			GetTotalPlayersResult response = result as GetTotalPlayersResult;
			if (response == null)
				return;
			if (_MainController.PData.EventLevels.ContainsKey(eventId))
				_MainController.PData.EventLevels[eventId].TotalPlayers = response.totalplayers;
			// Raised even when the event level is not in the save.
			if (onGetRankTotalPlayers != null)
				onGetRankTotalPlayers(eventId);
		});
	}
	#endregion

	#region Events and tournament
	/// <summary>
	/// The events on the server: in HOME they make the events screen (EventController.PrepareEvents); in an event
	/// level, the event played becomes currentEvent and its end date is checked.
	/// </summary>
	public void GetCurrentEvent()
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_CURRENT_EVENT, new EventRequest { eventid = string.Empty, type = EventModel.EventType.LEVEL.ToString() }, (object result) =>
		{
			EventResult response = result as EventResult;
			if (response == null || response.events == null)
				return;

			List<EventModel> levels = new List<EventModel>();
			for (int i = 0; i < response.events.Count; i++)
			{
				EventItem item = response.events[i];
				if (item == null || string.IsNullOrEmpty(item.eventid))
					continue;
				// Events with an empty type count as levels; any other type is skipped.
				if (!string.IsNullOrEmpty(item.type) && item.type != EventModel.EventType.LEVEL.ToString())
					continue;
				// From here on an event's rewards list is never null.
				if (item.rewards == null)
					item.rewards = new List<EventRewardItem>();
				levels.Add(new EventModel { EventData = item });
			}

			// Cleared first so an event no longer sent doesn't stay current.
			currentEvent = null;
			for (int i = 0; i < levels.Count; i++)
			{
				if (levels[i].EventData.eventid == _MainController.levelID)
				{
					currentEvent = levels[i];
					break;
				}
			}
			// In HOME, with no level being played, the first event stands as current.
			if (currentEvent == null && levels.Count > 0 && _MainController.currentScene == Renmera_script.LEVELS.HOME)
				currentEvent = levels[0];

			// currentEvent is already set; only the screen updates need the EventController.
			if (EventController.instance == null)
				return;
			if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
			{
				// The events screen is prepared only when it exists.
				if (CanvasScreenEvents_script.Instance != null)
					EventController.instance.PrepareEvents(levels.Count, levels.ToArray());
			}
			else if (currentEvent != null && EventController.instance.currentLevelsEvent.ContainsKey(currentEvent.EventData.eventid))
			{
				EventController.instance.CheckIfCurrentEventIsDone();
			}
		});
	}

	// The weekly tournament ("global"): its prizes, its end and its id; a new tournament leaves the last result to show.
	private void GetTournamentInfo()
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_TOURNAMENT_INFO, new EventRequest { eventid = GLOBAL_ID, type = string.Empty }, (object result) =>
		{
			EventResult response = result as EventResult;
			if (response == null || response.events == null)
				return;
			// The event with id "global" first; otherwise the first one whose type is not LEVEL
			// (an empty type included).
			EventItem tournament = response.events.Find((EventItem item) => item != null && item.eventid == GLOBAL_ID);
			if (tournament == null)
				tournament = response.events.Find((EventItem item) => item != null && item.type != EventModel.EventType.LEVEL.ToString());
			if (tournament == null)
				return;

			PlayerData pData = _MainController.PData;
			// A WeeklyID of -1 means no tournament seen yet, and a last position of 0 means the
			// player wasn't ranked. Either way no stats are counted.
			if (pData.WeeklyID != tournament.id)
			{
				if (pData.WeeklyID != -1 && pData.LastRankingWeeklyPosition > 0)
				{
					// A new tournament: the last one counts in the player's stats and its result is shown on the rankings screen.
					int lastPosition = pData.LastRankingWeeklyPosition;
					AddStat("PLAYED");
					if (lastPosition == 1)
						AddStat("WON");
					// Position 1 adds to PLAYED, WON and TOP25; position 30 adds only to PLAYED.
					if (lastPosition <= 25)
						AddStat("TOP25");
					// The rankings screen will show the last result. The position resets so the
					// next GetPosition counts as new.
					pData.WeeklyLasPositionShown = false;
					pData.LastRankingWeeklyPosition = 0;
				}
				pData.WeeklyID = tournament.id;
			}
			pData.WeeklyDateEnd = tournament.dateend;
			// Seconds left by the server clock, negative once the end has passed.
			pData.WeeklyCurrentTime = Renmera_script.DateToTimestamp(tournament.dateend) - Renmera_script.GetSecondsNowFromServer();
			WeeklyRewardsList = tournament.rewards != null ? tournament.rewards : new List<EventRewardItem>();

			if (CanvasScreenRankings_script.Instance != null)
				CanvasScreenRankings_script.Instance.PrepareWeeklyRewards();
			if (onGetWeeklyInfo != null)
				onGetWeeklyInfo();
		});
	}

	private void AddStat(string key)
	{
		Dictionary<string, int> stats = _MainController.PData.TournamentStats;
		// A stat not yet kept starts at 1.
		stats[key] = stats.ContainsKey(key) ? stats[key] + 1 : 1;
	}

	/// <summary>
	/// The event's status (1 running, 0 finished), told through onGettingEventStatus.
	/// </summary>
	public void GetEventStatus(string eventId)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_EVENT_STATUS, new EventRequest { eventid = eventId, type = string.Empty }, (object result) =>
		{
			EventStatusResult response = result as EventStatusResult;
			if (response != null && onGettingEventStatus != null)
				onGettingEventStatus(response.status, eventId);
		});
	}

	/// <summary>
	/// The configuration of an event theme (JSON and XML in Base64); null when it can't be had.
	/// </summary>
	public void GetEventConf(string jsonId, Action<EventConfResponse> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_EVENT_CONF, new GameConfRequest { jsonid = jsonId }, (object result) =>
		{
			EventConfResponse response = result as EventConfResponse;
			// A configuration missing either its JSON or its XML counts as none, and the callback
			// gets null.
			if (response != null && (string.IsNullOrEmpty(response.json) || string.IsNullOrEmpty(response.xml)))
				response = null;
			if (callback != null) callback(response);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(null);
		});
	}
	#endregion

	#region Challenges
	/// <summary>
	/// The player's challenges of the tournament ("global") from the server.
	/// </summary>
	public void GetUserChallenges(string eventId)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.GET_USER_CHALLENGES, new ChallengeRequest { beuid = MyBeuid, eventid = eventId }, (object result) =>
		{
			ChallengeResult response = result as ChallengeResult;
			if (response == null || response.challenges == null)
				return;
			// Challenges without rewards are dropped, and the rest are sorted by ascending
			// priority. List.Sort is unstable, so equal priorities may come in any order.
			response.challenges.RemoveAll((Challenge c) => c == null || c.rewards == null || c.rewards.Count == 0);
			response.challenges.Sort((Challenge a, Challenge b) => a.priority.CompareTo(b.priority));
			MainUserChallengesList = response.challenges;
		});
	}

	/// <summary>
	/// The progress of a challenge, kept here and sent to the server.
	/// </summary>
	public void UpdateChallenge(string eventId, string challengeId, int value)
	{
		// The local value changes even when the challenge's call can't be queued, and the call is
		// sent even for a challenge not in the list.
		Challenge challenge = MainUserChallengesList.Find((Challenge c) => c.challengeid == challengeId);
		if (challenge != null)
			challenge.currentvalue = value;
		AddCall(RalreTroAPIRequests.CallFunctions.UPDATE_USER_CHALLENGE, new UpdateChallengeRequest { beuid = MyBeuid, eventid = eventId, challengeid = challengeId, value = value }, (object result) => { });
	}
	#endregion

	#region Chips
	/// <summary>
	/// The chips sent to the player and the last one the player sent each friend (onChipsLoaded).
	/// </summary>
	public void GetUserChips(Action<bool> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.CHIPS_GET, null, (object result) =>
		{
			GetChips response = result as GetChips;
			if (response == null)
			{
				if (callback != null) callback(false);
				return;
			}
			ReceivedChips = response.received != null ? response.received : new List<Chip>();
			// Taken before SentChips is replaced; afterwards they would be lost.
			List<Chip> botChips = SentChips.FindAll((Chip c) => IsBot(c.destiny_id)); // the bots are not on the server: their chips stay
			SentChips = response.sent != null ? response.sent : new List<Chip>();
			SentChips.AddRange(botChips);
			if (onChipsLoaded != null)
				onChipsLoaded();
			if (callback != null) callback(true);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(false);
		});
	}

	/// <summary>
	/// Sends a chip to a friend: 1 sent, 0 the friend is not a player (any more), -1 it failed.
	/// </summary>
	public void SendChip(Chip chip, Action<int> callback)
	{
		if (IsBot(chip.destiny_id))
		{
			// The bots are not on the server: their chip is sent at once.
			KeepSentChip(chip);
			StartBotChips(chip.destiny_id);
			if (callback != null) callback(1);
			return;
		}
		// Only chips to real players carry the sender's id.
		chip.sender_id = _MainController.PData.Profile.id;
		AddCall(RalreTroAPIRequests.CallFunctions.CHIPS_SEND, chip, (object result) =>
		{
			string word = ResultWord(result);
			if (word == RESULT_OK)
			{
				KeepSentChip(chip);
				if (callback != null) callback(1);
			}
			else if (word == "NOT_FOUND")
			{
				if (callback != null) callback(0);
			}
			else if (callback != null)
			{
				callback(-1);
			}
		}, (BackEndError error) =>
		{
			if (callback != null) callback(-1);
		});
	}

	// A bot answers the first chip the player sends it with a chip to collect (PData.NextBotChip*, 0 until then);
	// after each collect, the social screen sets its next one a day later.
	private void StartBotChips(int botId)
	{
		PlayerData pData = _MainController.PData;
		double now = Renmera_script.GetSecondsNowFromServer();
		if (botId == Magnatus.id && pData.NextBotChipMagnatus == 0) pData.NextBotChipMagnatus = now;
		else if (botId == BillRates.id && pData.NextBotChipBillRates == 0) pData.NextBotChipBillRates = now;
		else if (botId == MarkZuckthebill.id && pData.NextBotChipMarkZuckthebill == 0) pData.NextBotChipMarkZuckthebill = now;
		else if (botId == SteveBots.id && pData.NextBotChipSteveBots == 0) pData.NextBotChipSteveBots = now;
		else if (botId == QueenIsabot.id && pData.NextBotChipQueenIsabot == 0) pData.NextBotChipQueenIsabot = now;
		else if (botId == Robofeller.id && pData.NextBotChipRobofeller == 0) pData.NextBotChipRobofeller = now;
		else if (botId == Squirrel.id && pData.NextBotChipSquirrel == 0) pData.NextBotChipSquirrel = now;
	}

	private void KeepSentChip(Chip chip)
	{
		// One chip per friend: a new one replaces the last.
		SentChips.RemoveAll((Chip c) => c.destiny_id == chip.destiny_id);
		SentChips.Add(chip);
	}

	/// <summary>
	/// Sends a chip to each of the friends; the callback gets how many were sent.
	/// </summary>
	public void SendMultipleChip(List<int> ids, Action<int> callback)
	{
		double now = Renmera_script.GetSecondsNowFromServer();
		List<int> playerIds = new List<int>();
		int botChips = 0;
		for (int i = 0; ids != null && i < ids.Count; i++)
		{
			if (IsBot(ids[i]))
			{
				// A bot's chip is made here with the same reward and expiry times the server
				// request uses.
				KeepSentChip(new Chip { destiny_id = ids[i], sender_id = _MainController.PData.Profile.id, numchips = CanvasScreenSocial_script.CHIPS_SEND_REWARD, status = (int)Renmera_script.CHIP_STATUS.WAIT_COLLECT, time_expires = now + Renmera_script.TIME_NEXT_CHIP, time_collect_expires = now + Renmera_script.TIME_EXPIRE_COLLECT });
				StartBotChips(ids[i]);
				botChips++;
			}
			else
			{
				playerIds.Add(ids[i]);
			}
		}
		// Only bots: nothing goes to the server.
		if (playerIds.Count == 0)
		{
			if (callback != null) callback(botChips);
			return;
		}
		MultipleChipsRequest request = new MultipleChipsRequest
		{
			ids = playerIds,
			numchips = CanvasScreenSocial_script.CHIPS_SEND_REWARD,
			time_expires = now + Renmera_script.TIME_NEXT_CHIP,
			time_collect_expires = now + Renmera_script.TIME_EXPIRE_COLLECT
		};
		AddCall(RalreTroAPIRequests.CallFunctions.CHIPS_SEND_MULTIPLE, request, (object result) =>
		{
			MultipleChipsResult response = result as MultipleChipsResult;
			int sent = response != null ? response.numsent : 0;
			if (response != null && response.chips != null)
			{
				for (int i = 0; i < response.chips.Count; i++)
					KeepSentChip(response.chips[i]);
			}
			// The server's count plus the bots'. On failure only the bots count.
			if (callback != null) callback(sent + botChips);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(botChips);
		});
	}

	/// <summary>
	/// Collects a chip that a friend sent.
	/// </summary>
	public void CollectChip(int chipId, Action<bool> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.CHIPS_COLLECT, new CollectChipRequest { id = chipId }, (object result) =>
		{
			bool ok = IsOK(result);
			if (ok)
			{
				// The local chip is marked collected only on "OK".
				Chip chip = ReceivedChips.Find((Chip c) => c.id == chipId);
				if (chip != null)
					chip.status = (int)Renmera_script.CHIP_STATUS.COLLECTED;
			}
			if (callback != null) callback(ok);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(false);
		});
	}
	#endregion

	#region Friends and requests
	private bool IsBot(int id)
	{
		return BotById(id) != null;
	}

	/// <summary>
	/// The friend requests sent and received and the friends list (onRequestLoaded); the bots the player accepted stay.
	/// </summary>
	public void GetFriendsRequest(Action<bool> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.REQUEST_GET, new RalreTro.SharedModels.BackEndRequestCommon(), (object result) =>
		{
			GetRequestFriendResponse response = result as GetRequestFriendResponse;
			if (response == null)
			{
				if (callback != null) callback(false);
				return;
			}
			// Only requests with status 0 and a known other player are kept.
			requestListSent = response.sent != null ? response.sent.FindAll((Request r) => r != null && r.receiver != null && r.status == 0) : new List<Request>();
			requestListReceived = response.received != null ? response.received.FindAll((Request r) => r != null && r.sender != null && r.status == 0) : new List<Request>();
			if (response.friends != null)
				SetFriends(response.friends);
			if (onRequestLoaded != null)
				onRequestLoaded();
			if (callback != null) callback(true);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(false);
		});
	}

	// The friends of the server, plus the bots already in the list.
	private void SetFriends(List<Friend> friends)
	{
		// The bots come first, then the server's friends without the player and without
		// duplicates. Friends the server no longer sends are dropped.
		List<Friend> list = new List<Friend>();
		for (int i = 0; i < players_friendsList.Count; i++)
		{
			if (IsBot(players_friendsList[i].id))
				list.Add(players_friendsList[i]);
		}
		for (int i = 0; i < friends.Count; i++)
		{
			if (friends[i] != null && friends[i].id != _MainController.PData.Profile.id && !list.Exists((Friend f) => f.id == friends[i].id))
				list.Add(friends[i]);
		}
		players_friendsList = list;
	}

	/// <summary>
	/// A friend request to the player of that name: 0 sent, 1 no such player, 2 already pending (or friends), -1 failed.
	/// </summary>
	public void SaveRequestToServer(string username, Action<int> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.REQUEST_SEND, new SendRequestFriendRequest { name = username }, (object result) =>
		{
			string word = ResultWord(result);
			int code = -1;
			if (word == RESULT_OK) code = 0;
			else if (word == "NOT_FOUND") code = 1;
			else if (word == "PENDING") code = 2;
			if (callback != null) callback(code);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(-1);
		});
	}

	/// <summary>
	/// Accepts a friend request: the sender becomes a friend.
	/// </summary>
	public void AcceptRequest(int requestId, string friendBeuid, Action<bool> callback)
	{
		UpdateRequest(requestId, friendBeuid, true, callback);
	}

	/// <summary>
	/// Deletes a friend request.
	/// </summary>
	public void DeleteRequest(int requestId, string friendBeuid, Action<bool> callback)
	{
		UpdateRequest(requestId, friendBeuid, false, callback);
	}

	private void UpdateRequest(int requestId, string friendBeuid, bool accept, Action<bool> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.REQUEST_UPDATE, new UpdateRequestFriendRequest { id = requestId, beuid = friendBeuid, accept = accept }, (object result) =>
		{
			bool ok = IsOK(result);
			if (ok)
			{
				// Found before the lists are cleared, to know who becomes the friend.
				Request request = requestListReceived.Find((Request r) => r.id == requestId);
				if (request == null)
					request = requestListSent.Find((Request r) => r.id == requestId);
				requestListReceived.RemoveAll((Request r) => r.id == requestId);
				requestListSent.RemoveAll((Request r) => r.id == requestId);
				if (accept && request != null)
				{
					// The friend is the side that isn't the player: the sender, unless the player
					// sent the request.
					Friend friend = request.sender != null && request.sender.id != _MainController.PData.Profile.id ? request.sender : request.receiver;
					if (friend != null && !players_friendsList.Exists((Friend f) => f.id == friend.id))
						players_friendsList.Add(friend);
				}
				// After an accept, the lists are fetched again from the server.
				if (accept)
					GetFriendsRequest(null);
			}
			if (callback != null) callback(ok);
		}, (BackEndError error) =>
		{
			if (callback != null) callback(false);
		});
	}

	/// <summary>
	/// Invites Facebook friends to the game (needs a Facebook login).
	/// </summary>
	public IEnumerator SendFBRequest(Action<bool> callback)
	{
		if (!IsUserFBLogged())
		{
			if (callback != null) callback(false);
			yield break;
		}
		// The coroutine waits frame by frame until the Facebook callback sets done.
		bool done = false;
		bool success = false;
		FB.AppRequest(Language.GetText("FB_INVITE_MESSAGE"), null, null, null, null, string.Empty, Language.GetText("APP_NAME"), (IAppRequestResult result) =>
		{
			// An error or a cancel counts as a failure.
			success = result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
			done = true;
		});
		while (!done)
			yield return null;
		if (callback != null) callback(success);
	}

	// The friends kept in the save (PData.ArrFriends), the bots among them with the time their last chip waits for: what the
	// list shows before the server answers.
	private void LoadLocalFriends()
	{
		if (_MainController.PData.ArrFriends == null)
			return;
		List<Friend> list = new List<Friend>();
		for (int i = 0; i < _MainController.PData.ArrFriends.Length; i++)
		{
			if (_MainController.PData.ArrFriends[i] == null)
				continue;
			Friend friend = new Friend();
			friend.ImportFromDat(_MainController.PData.ArrFriends[i]);
			Friend bot = BotById(friend.id);
			// A saved bot is swapped for the bot object itself, so the list holds the same
			// instances as the bot fields.
			list.Add(bot != null ? bot : friend);
			if (bot != null && _MainController.PData.ArrFriends[i].ContainsKey("chip_expires"))
				KeepSentChip(new Chip { destiny_id = bot.id, time_expires = Convert.ToDouble(_MainController.PData.ArrFriends[i]["chip_expires"]) });
		}
		players_friendsList = list;
	}

	private Friend BotById(int id)
	{
		Friend[] bots = { Squirrel, Magnatus, BillRates, MarkZuckthebill, SteveBots, QueenIsabot, Robofeller };
		for (int i = 0; i < bots.Length; i++)
		{
			if (bots[i].id == id)
				return bots[i];
		}
		return null;
	}

	/// <summary>The friends list as the save keeps it (PData.ArrFriends), a bot's with the wait of the chip sent to it.</summary>
	internal Dictionary<string, object>[] ExportFriends()
	{
		Dictionary<string, object>[] friends = new Dictionary<string, object>[players_friendsList.Count];
		for (int i = 0; i < players_friendsList.Count; i++)
		{
			friends[i] = players_friendsList[i].ExportToDictionary();
			// Only bots get "chip_expires", the value LoadLocalFriends reads back.
			Chip chip = IsBot(players_friendsList[i].id) ? SentChips.Find((Chip c) => c.destiny_id == players_friendsList[i].id) : null;
			if (chip != null)
				friends[i]["chip_expires"] = chip.time_expires;
		}
		return friends;
	}
	#endregion

	#region Deals and live ops
	// The deals of the player's business level.
	private void GetDeals()
	{
		// A missing deals list keeps the previous one. The social screen reloads only when it
		// exists.
		AddCall(RalreTroAPIRequests.CallFunctions.GET_DEALS, new GetDealsRequest { businesslevel = _MainController.PData.BusinessLevel }, (object result) =>
		{
			GetDealsResult response = result as GetDealsResult;
			if (response != null && response.deals != null)
			{
				availableDealList = response.deals;
				if (CanvasScreenSocial_script.instance != null)
					CanvasScreenSocial_script.instance.LoadDeals();
			}
		});
	}

	/// <summary>
	/// The live ops offered now (LiveOpsController picks the player's).
	/// </summary>
	public void GetLiveOps()
	{
		AddCall(RalreTroAPIRequests.CallFunctions.LIVEOPS_GET, null, (object result) =>
		{
			LiveOpsResult response = result as LiveOpsResult;
			if (response == null)
				return;
			availableLiveOps = response.liveops != null ? response.liveops : new List<LiveOp>();
			// The store products are fetched after every answer, even an empty list.
			// InAppPurchasesUnity.instance must exist.
			InAppPurchasesUnity.instance.FetchLiveOpProducts();
			if (LiveOpsController.instance != null)
				LiveOpsController.instance.AllLiveOpsGetted();
		});
	}

	/// <summary>
	/// Asks the server to validate a purchase's receipt: true accepted, false refused, null when it can't answer now.
	/// </summary>
	public void ValidateReceipt(string productId, string transactionId, string receipt, Action<bool?> callback)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.VALIDATE_RECEIPT, new ValidateReceiptRequest { productid = productId, transactionid = transactionId, receipt = receipt }, (object result) =>
		{
			// "OK" gives true and any other word false. An answer that isn't a CommonResult, or an
			// error, gives null, meaning ask again later.
			callback(result is CommonResult ? IsOK(result) : (bool?)null);
		}, (BackEndError error) => callback(null));
	}

	/// <summary>
	/// Records a validated purchase with the player's receipts.
	/// </summary>
	public void AddIAPReceipt(string productId, string transactionId, string receipt, double price, string currency)
	{
		AddCall(RalreTroAPIRequests.CallFunctions.ADD_IAP_RECEIPT, new AddIAPReceiptRequest { productid = productId, transactionid = transactionId, receipt = receipt, price = price, currency = currency }, (object result) => { });
	}

	/// <summary>
	/// Tells the server the player bought the live op.
	/// </summary>
	public void BuyLiveOp(string liveOpId)
	{
		// A purchase that can't be queued is left to CheckLocalHasPriority, like the profile
		// updates.
		if (!AddCall(RalreTroAPIRequests.CallFunctions.LIVEOP_BUY, new LiveOpBDId { id = liveOpId }, (object result) => { }))
			_MainController.PData.CheckLocalHasPriority();
	}
	#endregion
}

/*
 * Holds one player's saved game state as public fields alongside a Profile model that mirrors the
 * name, currencies, multipliers and account ids. ExportToDictionary flattens the state into a
 * string-keyed dictionary, with times cast to long and large amounts turned into zero-padded digit
 * strings. ImportFromDat reads that shape back, mostly with direct casts.
 * ExportToDictionaryRalreTro writes raw doubles plus BEuid, and ImportFromDictionary accepts
 * loosely typed values (boxed numbers, text, List<object>, Dictionary<string, object>) by
 * converting them through ToString and Parse. The exports read name, currencies, multipliers and
 * ids from Profile while the imports fill the plain fields, so RecoverLocalProfile must run after
 * an import before those values (BEuid aside) reach the next export. SaveProfileInLocal copies the
 * other way, and CheckLocalHasPriority calls it when offline and sets LocalHasPriority.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[ System.Serializable ]
public class PlayerData {

	/// <summary>
	/// Both exports write name, userdata currencies and multipliers, and the account ids from this
	/// model rather than from the plain fields below. The imports fill the plain fields instead,
	/// and RecoverLocalProfile and SaveProfileInLocal copy values between the two sides.
	/// </summary>
	public RalreTro.ClientModels.PlayerDataResponse Profile;

	/// <summary>
	/// CheckLocalHasPriority sets this to true when there is no connection, and
	/// RecoverLocalProfile(true) clears it. Both exports include it, and both imports restore it
	/// with Convert.ToBoolean.
	/// </summary>
	public bool LocalHasPriority = false;

	/// <summary>
	/// Zero means no id has been assigned. Both exports leave the ID key out when it is 0 or when
	/// newElement is true.
	/// </summary>
	public int ID = 0;
	public string Name = "Guest";
	public int Diamonds = 0;
	public int Chips = 0;
	/// <summary>
	/// Starts at 0 here, but the constructor sets 1. RecoverLocalProfile treats 0 or below as unset
	/// and writes 1 or 4 into the profile, depending on Team.
	/// </summary>
	public int Multiplier = 0; 	// disparos por click
	/// <summary>
	/// The constructor sets 2, and RecoverLocalProfile also puts 2 into the profile when this is 0
	/// or below.
	/// </summary>
	public int AdMultiplier = 0; 	// disparos por click

	/// <summary>
	/// Only ExportToDictionaryRalreTro writes BEuid, taking it from Profile.beuid, while both
	/// imports read it into this field. RecoverLocalProfile and SaveProfileInLocal do not copy it.
	/// </summary>
	public string BEuid = string.Empty;
	public string FBuid = string.Empty;
	public string GCuid = string.Empty;
	public string GPuid = string.Empty;

	/// <summary>
	/// Serializers that honour NonSerialized skip this field, yet both exports write it and both
	/// imports read it. It therefore survives the dictionary round trip but not serialization of
	/// the object itself.
	/// </summary>
	[System.NonSerialized] public int BusinessLevel = 0;
	/// <summary>
	/// Time fields in this class are doubles. ExportToDictionary casts them to long, while
	/// ExportToDictionaryRalreTro writes them unchanged.
	/// </summary>
	public double TimeOnPause = 0;
	/// <summary>
	/// Like the other large amounts, ExportToDictionary writes this as a zero-padded whole-number
	/// string rather than a number, and ImportFromDat parses it back with double.Parse.
	/// </summary>
	public double CurrentAmount = 0;
	public double CurrentClientsReclaimed = 0;	// Clientes actuales, para power up
    public double TotalLifeTimeClients = 0;	    // Clientes acumulados en total
	/// <summary>
	/// These dictionary arrays stay null until an import fills them. The exports place the array
	/// reference itself in the output, null included, and ImportFromDat takes the cast reference
	/// from the input without copying it.
	/// </summary>
	public Dictionary<string, object>[] ArrGenerators = null;
	public Dictionary<string, object>[] ArrUpgrades = null;
	public Dictionary<string, object>[] ArrUpgradeClients = null;   // To support event upgrades
	public Dictionary<string, object>[] ArrFriends = null;
	public Dictionary<string, object>[] ArrDeals = null;
	public double TotalAmount = 0;
	public double TimeFinishAdBooster = 0;
	public int NumAskNextAdVideos = 0;
	public double TimeNextAdVideos = 0;
	public int CurrentTutorialStep = 0;
	public bool SoundEnabled = true;
	public bool EnableAvatar = false;
	public double TimeFirstPlay = 0;
	/// <summary>
	/// Each export recomputes this as TotalAmount divided by the gap between
	/// Renmera_script.GetSecondsNow() and TimeFirstPlay. For example, TotalAmount 3600,
	/// TimeFirstPlay 1000 and a current value of 1360 give 10. When the two times are equal, the
	/// double division does not throw but yields infinity or NaN.
	/// </summary>
	public double TotalAmountSecond = 0;
	public double TimeSellEmpireAvailable = 0;
	public double TimeSinceLastDailyDouble = 0;
	public double NextTimeClientClaim = 0;
	/// <summary>
	/// ImportFromDictionary rebuilds this array from a List&lt;object&gt; whose elements must be
	/// boxed bools, while ImportFromDat takes a bool[] as it is.
	/// </summary>
	public bool[] ArrBoostersEnabled = null;
	public bool[] ArrTutorialSteps = null;
	public int LastRankingPosition = 0;
	public int LastRankingWeeklyPosition = 0;
	public int LastRankingGlobalPosition = 0;
	/// <summary>
	/// All seven of these timestamps are handled the same way. They are written as long by
	/// ExportToDictionary and as raw double by ExportToDictionaryRalreTro, and read back through a
	/// long unbox or Double.Parse.
	/// </summary>
	public double NextBotChipSquirrel = 0;
	public double NextBotChipMagnatus = 0;
	public double NextBotChipBillRates = 0;
	public double NextBotChipMarkZuckthebill = 0;
	public double NextBotChipSteveBots = 0;
	public double NextBotChipQueenIsabot = 0;
	public double NextBotChipRobofeller = 0;
	public bool ShowSellEmpire = false;
	public bool FirstMiniGamePlayed = false;
	/// <summary>
	/// An int, unlike the double time fields. The constructor starts it at
	/// Renmera_script.TIME_TO_SHOW_MINIGAME_BUTTON rather than 0.
	/// </summary>
	public int TimeNextShowMinigame = 0;
	public int BoxesWonInMiniGame = 0;
	/// <summary>
	/// Exported as the enum name. The imports recognise only the texts BUSINESS and MAFIA:
	/// ImportFromDictionary resets to NONE first, while ImportFromDat keeps the current value for
	/// any other text.
	/// </summary>
	public Renmera_script.TEAM Team = Renmera_script.TEAM.NONE;
	public int[] PushNotificationIDs = null;
	/// <summary>
	/// Preset with a fixed set of ids, each false. ImportFromDat replaces the whole dictionary with
	/// the input's. ImportFromDictionary merges key by key, so preset ids absent from the input
	/// keep their current value and new ids are added.
	/// </summary>
	public Dictionary<string, bool> ArrMPlatformAchievements = new Dictionary<string, bool>() {
		{ "<ACHIEVEMENT_ID_01>", false },
		{ "<ACHIEVEMENT_ID_02>", false },
		{ "<ACHIEVEMENT_ID_03>", false },
		{ "<ACHIEVEMENT_ID_04>", false },
		{ "<ACHIEVEMENT_ID_05>", false },
		{ "<ACHIEVEMENT_ID_06>", false },
		{ "<ACHIEVEMENT_ID_07>", false },
		{ "<ACHIEVEMENT_ID_08>", false },
		{ "<ACHIEVEMENT_ID_09>", false },
		{ "<ACHIEVEMENT_ID_10>", false },
		{ "<ACHIEVEMENT_ID_11>", false },
		{ "<ACHIEVEMENT_ID_12>", false },
		{ "<ACHIEVEMENT_ID_13>", false },
		{ "<ACHIEVEMENT_ID_14>", false },
		{ "<ACHIEVEMENT_ID_15>", false },
		{ "<ACHIEVEMENT_ID_16>", false },
		{ "<ACHIEVEMENT_ID_17>", false },
		{ "<ACHIEVEMENT_ID_18>", false },
		{ "<ACHIEVEMENT_ID_19>", false },
		{ "<ACHIEVEMENT_ID_20>", false },
		{ "<ACHIEVEMENT_ID_21>", false },
		{ "<ACHIEVEMENT_ID_22>", false },
		{ "<ACHIEVEMENT_ID_23>", false },
		{ "<ACHIEVEMENT_ID_24>", false },
		{ "<ACHIEVEMENT_ID_25>", false },
		{ "<ACHIEVEMENT_ID_26>", false },
		{ "<ACHIEVEMENT_ID_27>", false },
		{ "<ACHIEVEMENT_ID_28>", false },
		{ "<ACHIEVEMENT_ID_29>", false },
		{ "YOUR_ACHIEVEMENT_ID_100", false }, { "YOUR_ACHIEVEMENT_ID_300", false }, { "YOUR_ACHIEVEMENT_ID_666", false },
		{ "YOUR_ACHIEVEMENT_ID_1500", false }, { "YOUR_ACHIEVEMENT_ID_2500", false },
		{ "CgkIkO6h7_wcEAIQEw", false }, { "CgkIkO6h7_wcEAIQGw", false }
	};
	public bool MinigameSelector = true;
	/// <summary>
	/// State of the current live-op. LiveOpCurrentTime has its own failure handling in both imports
	/// and falls back to 0 instead of stopping the import.
	/// </summary>
	public string LiveOpCurrentID = string.Empty;
	public double LiveOpCurrentTime = 0;
	public bool LiveOpCurrentShow = false;
	public bool LiveOpCurrentViewed = false;
	public bool LiveOpCurrentBuyed = false;
	public string LiveOpCurrentType = string.Empty;
	/// <summary>
	/// ImportFromDat replaces this list and substitutes an empty one for null. ImportFromDictionary
	/// appends the input's entries to the existing list without clearing it, so importing the same
	/// data twice into one object repeats the entries.
	/// </summary>
	public List<string> LiveOpsDone = new List<string>();
	public bool IsAppRated = false;
	public double NextAppRateRemind = 0;
	public double NextAskForPush = 0;
	public bool SendPushNotifications = false;
	/// <summary>
	/// Event level models keyed by string. Each export converts every model through the model's own
	/// export method. Each import builds fresh models, replacing entries whose keys appear in the
	/// input and keeping the rest.
	/// </summary>
	public Dictionary<string, PDataEventLevelModel> EventLevels = new Dictionary<string, PDataEventLevelModel>();
	/// <summary>
	/// Scratch map that both exports and ImportFromDat reassign. After an export it holds the
	/// exported event dictionaries; after ImportFromDat it holds the input's map.
	/// </summary>
	private Dictionary< string , Dictionary<string,object> > _events;
	/// <summary>
	/// Scratch model used by the ImportFromDat loop. After the loop it refers to the last model
	/// stored in EventLevels.
	/// </summary>
	private PDataEventLevelModel _pDataEventLevelModel;

	// Daily Reward rotating reward
	public int DailyReward_consecutiveDays = 0;
	/// <summary>
	/// Eight flags, all true at the start. ImportFromDat swaps in the input array whatever its
	/// length. ImportFromDictionary instead overwrites the current array in place by index, so a
	/// longer input throws at the first index past the end; the exception is caught and logged,
	/// leaving the earlier indices already updated.
	/// </summary>
	public bool[] DailyReward_rewardsPending = new bool[] { true, true, true, true, true, true, true, true };
	/// <summary>
	/// Kept as text. Both exports and both imports pass it through as a string; nothing in this
	/// class parses it as a date.
	/// </summary>
	public string DailyReward_lastPlayDate = "01/01/2017";
	/// <summary>
	/// Each entry maps a string key to a pair of strings. ImportFromDictionary allocates exactly
	/// two slots per entry.
	/// </summary>
	public Dictionary<string, string[]> CurrentMainChallenges = new Dictionary<string, string[]> () ;

	// Weekly challenges
	public int WeeklyID;
	/// <summary>
	/// Exported with DateTime.ToString() and read back with DateTime.TryParse, both using the
	/// current culture. A failed parse sets it to DateTime.MinValue, the same value the
	/// constructor's new DateTime() gives.
	/// </summary>
	public DateTime WeeklyDateEnd;
	public double WeeklyCurrentTime = 0;
	/// <summary>
	/// ImportFromDat reads this with a direct bool unbox rather than the Convert.ToBoolean used for
	/// other flags. ImportFromDictionary uses bool.Parse, which accepts only the texts true and
	/// false, in any letter case.
	/// </summary>
	public bool WeeklyLasPositionShown = true;
	// Tournament Rewards
	public Dictionary<string, int> TournamentStats = new Dictionary<string, int> () {
		{"BADGE", 0},
		{"PLAYED", 0},
		{"WON", 0},
		{"TOP25", 0}
	} ;
	/// <summary>
	/// The constructor fills ten zeroed slots. ImportFromDictionary replaces the array with one
	/// sized to the input list, so after an import its length need not be ten.
	/// </summary>
	public int[] nBuyedUpgradesNoCost;
	/// <summary>
	/// ImportFromDat needs a boxed int here, while ImportFromDictionary parses the value's text.
	/// </summary>
	public int modifiedLevelCompatibility;

	// Pending transactions list
	public Dictionary <string , string> pendingIAP;

	/// <summary>
	/// Builds a default guest: a fresh Profile with empty account ids, a new UserData and
	/// created_at set to the current local time, with most plain fields back at their defaults.
	/// Multiplier and AdMultiplier are set to 1 and 2 here but are not copied into
	/// Profile.userdata; RecoverLocalProfile does that copy. ArrGenerators, PushNotificationIDs and
	/// the achievement map are left as their field initializers set them.
	/// </summary>
	public PlayerData() {
		Profile = new RalreTro.ClientModels.PlayerDataResponse();
		ID = 0;
		// The chained assignment gives Profile.name and Name the same default, and the id lines
		// below do the same for each pair.
		Profile.name = Name = "Guest";
		Profile.email = string.Empty;
		Profile.beuid = BEuid = string.Empty;
		Profile.fbid = FBuid = string.Empty;
		Profile.gcuid = GCuid = string.Empty;
		Profile.gpuid = GPuid = string.Empty;
		Profile.ddnaid = string.Empty;
		Profile.created_at = DateTime.Now;
		Profile.userAB = string.Empty;
		Profile.userdata = new RalreTro.ClientModels.UserData();
		Diamonds = 0;
		Chips = 0;
		Multiplier = 1;
		AdMultiplier = 2;
		BusinessLevel = 0;
		TimeOnPause = 0;
		CurrentAmount = 0;
		CurrentClientsReclaimed = 0;
        TotalLifeTimeClients = 0;
		TotalAmount = 0;
		TotalAmountSecond = 0;
		TimeFinishAdBooster = 0;
		TimeFirstPlay = 0;
		TimeSellEmpireAvailable = 0;
		TimeSinceLastDailyDouble = 0;
		NextTimeClientClaim = 0;
		NumAskNextAdVideos = 0;
		TimeNextAdVideos = 0;
		CurrentTutorialStep = 0;
		SoundEnabled = true;
		EnableAvatar = false;
		LastRankingPosition = 0;
        LastRankingGlobalPosition = 0;
        LastRankingWeeklyPosition = 0;
		NextBotChipSquirrel = 0;
		NextBotChipMagnatus = 0;
		NextBotChipBillRates = 0;
		NextBotChipMarkZuckthebill = 0;
		NextBotChipSteveBots = 0;
		NextBotChipQueenIsabot = 0;
		NextBotChipRobofeller = 0;
		ShowSellEmpire = false;
		Team = Renmera_script.TEAM.NONE;
		FirstMiniGamePlayed = false;
		TimeNextShowMinigame = Renmera_script.TIME_TO_SHOW_MINIGAME_BUTTON;
		BoxesWonInMiniGame = 0;
		MinigameSelector = true;
		LiveOpCurrentID = string.Empty;
		LiveOpCurrentTime = 0;
		LiveOpCurrentShow = false;
		LiveOpCurrentViewed = false;
		LiveOpCurrentBuyed = false;
		LiveOpCurrentType = string.Empty;
		// Collections are created again here, so each instance works on its own empty list and
		// maps.
		LiveOpsDone = new List<string>();
		IsAppRated = false;
		NextAppRateRemind = 0;
		NextAskForPush = 0;
		SendPushNotifications = false;

		// Daily Reward rotating reward
		DailyReward_consecutiveDays = 0;
		DailyReward_rewardsPending = new bool[] { true, true, true, true, true, true, true, true };
		DailyReward_lastPlayDate = "01/01/2017";
		CurrentMainChallenges = new Dictionary<string, string[]> ();
		EventLevels = new Dictionary<string, PDataEventLevelModel> ();
		// Four counters start at zero. ImportFromDictionary later overwrites only the keys present
		// in its input.
		TournamentStats = new Dictionary<string, int> () {
			{"BADGE", 0},
			{"PLAYED", 0},
			{"WON", 0},
			{"TOP25", 0}
		};
		WeeklyID = -1; // No challenge available at beginnig
		// new DateTime() is DateTime.MinValue, the same value a failed TryParse in the imports
		// leaves.
		WeeklyDateEnd = new DateTime();
		WeeklyCurrentTime = 0;
		WeeklyLasPositionShown = true;
		nBuyedUpgradesNoCost = new int[10]; //Clean array
		modifiedLevelCompatibility = 0;

		// Starts empty. ImportFromDictionary adds or overwrites entries by key, while
		// ImportFromDat replaces the map with the input's.
		pendingIAP = new Dictionary <string, string>();		
	}

	// This method exports all the PlayerData object properties to a IDictionary
	public Dictionary<string, object> ExportToDictionary(bool newElement = false) {
		// Builds a new dictionary on each call, with one key per field it saves. Name, currencies,
		// multipliers and ids come from Profile, times are cast to long, large amounts become
		// digit strings, and collections are added by reference. Event levels go through
		// PDataEventLevelModel.ExportToDictionary. The call also rewrites TotalAmountSecond and
		// _events.
		Dictionary<string, object> PlayerDataDictionary = new Dictionary<string, object>();
		// When newElement is true or ID is 0, the key is left out entirely, so the receiver sees
		// no ID.
		if(!newElement && ID != 0){
			PlayerDataDictionary.Add("ID", ID);
		}
		PlayerDataDictionary.Add("LocalHasPriority", LocalHasPriority);
		PlayerDataDictionary.Add("Name", Profile.name);
		PlayerDataDictionary.Add("Diamonds", Profile.userdata.diamonds);
		PlayerDataDictionary.Add("Chips", Profile.userdata.chips);
		PlayerDataDictionary.Add("Multiplier", Profile.userdata.multiplier);
		PlayerDataDictionary.Add("AdMultiplier", Profile.userdata.admultiplier);
		PlayerDataDictionary.Add("FBuid", Profile.fbid);
		PlayerDataDictionary.Add("GCuid", Profile.gcuid);
		PlayerDataDictionary.Add("GPuid", Profile.gpuid);
		PlayerDataDictionary.Add("BusinessLevel", BusinessLevel);
		// The cast to long truncates toward zero, so 59.99 is written as 59.
		PlayerDataDictionary.Add("TimeOnPause", (long)TimeOnPause);
		// ToString("N0") rounds to a whole number using the current culture's group separators;
		// the commas are then removed and the text is left-padded with zeros to
		// Renmera_script.HighNumberTDigits characters. In a comma-grouping culture with a width of
		// 10, 1234567.6 becomes 1,234,568, then 1234568, then 0001234568. Only commas are removed,
		// and PadLeft never shortens a longer result.
		PlayerDataDictionary.Add("TotalAmount", TotalAmount.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
		PlayerDataDictionary.Add("CurrentAmount", CurrentAmount.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
		PlayerDataDictionary.Add("CurrentClientsReclaimed", CurrentClientsReclaimed.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
        PlayerDataDictionary.Add("TotalLifeTimeClients", TotalLifeTimeClients.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
		// The value is written to the field before being exported, so calling an export changes
		// TotalAmountSecond.
		TotalAmountSecond = TotalAmount / (Renmera_script.GetSecondsNow() - TimeFirstPlay);
		PlayerDataDictionary.Add("TotalAmountSecond", TotalAmountSecond.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
		// Arrays and collections are stored by reference, so later changes to them show up in the
		// returned dictionary.
		PlayerDataDictionary.Add("ArrGenerators", ArrGenerators);
		PlayerDataDictionary.Add("ArrUpgrades", ArrUpgrades);
		PlayerDataDictionary.Add("ArrUpgradeClients", ArrUpgradeClients);
		PlayerDataDictionary.Add("ArrFriends", ArrFriends);
		PlayerDataDictionary.Add("ArrDeals", ArrDeals);
		PlayerDataDictionary.Add("TimeFinishAdBooster", (long)TimeFinishAdBooster);
		PlayerDataDictionary.Add("NextTimeClientClaim", (long)NextTimeClientClaim);
		PlayerDataDictionary.Add("NumAskNextAdVideos", NumAskNextAdVideos);
		PlayerDataDictionary.Add("TimeNextAdVideos", (long)TimeNextAdVideos);
		PlayerDataDictionary.Add("TimeFirstPlay", (long)TimeFirstPlay);
		PlayerDataDictionary.Add("TimeSellEmpireAvailable", (long)TimeSellEmpireAvailable);
		PlayerDataDictionary.Add("TimeSinceLastDailyDouble", (long)TimeSinceLastDailyDouble);
		PlayerDataDictionary.Add("CurrentTutorialStep", CurrentTutorialStep);
		PlayerDataDictionary.Add("SoundEnabled", SoundEnabled);
		PlayerDataDictionary.Add("EnableAvatar", EnableAvatar);
		PlayerDataDictionary.Add("ArrBoostersEnabled", ArrBoostersEnabled);
		PlayerDataDictionary.Add("ArrTutorialSteps", ArrTutorialSteps);
		PlayerDataDictionary.Add("LastRankingPosition", LastRankingPosition);
		PlayerDataDictionary.Add("LastRankingGlobalPosition", LastRankingGlobalPosition);
		PlayerDataDictionary.Add("LastRankingWeeklyPosition", LastRankingWeeklyPosition);
		PlayerDataDictionary.Add("NextBotChipSquirrel", (long)NextBotChipSquirrel);
		PlayerDataDictionary.Add("NextBotChipMagnatus", (long)NextBotChipMagnatus);
		PlayerDataDictionary.Add("NextBotChipBillRates", (long)NextBotChipBillRates);
		PlayerDataDictionary.Add("NextBotChipMarkZuckthebill", (long)NextBotChipMarkZuckthebill);
		PlayerDataDictionary.Add("NextBotChipSteveBots", (long)NextBotChipSteveBots);
		PlayerDataDictionary.Add("NextBotChipQueenIsabot", (long)NextBotChipQueenIsabot);
		PlayerDataDictionary.Add("NextBotChipRobofeller", (long)NextBotChipRobofeller);
		PlayerDataDictionary.Add("ShowSellEmpire", ShowSellEmpire);
		// Stored as the enum name text, for example NONE, BUSINESS or MAFIA.
		PlayerDataDictionary.Add("Team", Team.ToString());
		PlayerDataDictionary.Add("FirstMiniGamePlayed", FirstMiniGamePlayed);
		PlayerDataDictionary.Add("TimeNextShowMinigame", TimeNextShowMinigame);
		PlayerDataDictionary.Add("BoxesWonInMiniGame", BoxesWonInMiniGame);
		PlayerDataDictionary.Add("PushNotificationIDs", PushNotificationIDs);
		PlayerDataDictionary.Add("ArrMPlatformAchievements", ArrMPlatformAchievements);
		PlayerDataDictionary.Add("LiveOpCurrentID", LiveOpCurrentID);
		PlayerDataDictionary.Add("LiveOpCurrentTime", (long)LiveOpCurrentTime);
		PlayerDataDictionary.Add("LiveOpCurrentShow", LiveOpCurrentShow);
		PlayerDataDictionary.Add("LiveOpCurrentViewed", LiveOpCurrentViewed);
		PlayerDataDictionary.Add("LiveOpCurrentBuyed", LiveOpCurrentBuyed);
		PlayerDataDictionary.Add("LiveOpCurrentType", LiveOpCurrentType);
		PlayerDataDictionary.Add("LiveOpsDone", LiveOpsDone);
		PlayerDataDictionary.Add("MinigameSelector", MinigameSelector);
		PlayerDataDictionary.Add("IsAppRated", IsAppRated);
		PlayerDataDictionary.Add("NextAppRateRemind", (long)NextAppRateRemind);
		PlayerDataDictionary.Add("NextAskForPush", (long)NextAskForPush);
		PlayerDataDictionary.Add("SendPushNotifications", SendPushNotifications);

		// Rebuilt on each export and sized to the number of event levels, so entries from an
		// earlier call do not linger.
		this._events = new Dictionary<string, Dictionary<string,object>>(this.EventLevels.Count);
		foreach(KeyValuePair<string, PDataEventLevelModel> entry in this.EventLevels)
		{
			// The lookup by entry.Key returns the same model as entry.Value.
			this._events[entry.Key] = this.EventLevels[entry.Key].ExportToDictionary(); 
		}
		PlayerDataDictionary.Add("EventLevels", this._events);

		// Daily Reward rotating reward
		PlayerDataDictionary.Add("DailyReward_consecutiveDays", DailyReward_consecutiveDays);
		PlayerDataDictionary.Add("DailyReward_rewardsPending", DailyReward_rewardsPending);
		PlayerDataDictionary.Add("DailyReward_lastPlayDate", DailyReward_lastPlayDate);
		PlayerDataDictionary.Add("CurrentMainChallenges", this.CurrentMainChallenges);
		PlayerDataDictionary.Add("TournamentStats", this.TournamentStats);

		// Weekly Challenges
		PlayerDataDictionary.Add("WeeklyID", WeeklyID);
		// Culture-dependent text, read back by the TryParse in both imports; text written under
		// one culture may not parse under another.
		PlayerDataDictionary.Add("WeeklyDateEnd", WeeklyDateEnd.ToString());
		PlayerDataDictionary.Add("WeeklyCurrentTime", (long)WeeklyCurrentTime);
		PlayerDataDictionary.Add("WeeklyLasPositionShown", WeeklyLasPositionShown);
		// Destroy starting buyed
		PlayerDataDictionary.Add("nBuyedUpgradesNoCost", nBuyedUpgradesNoCost);
		PlayerDataDictionary.Add("modifiedLevelCompatibility", modifiedLevelCompatibility);

		// Pending transactions list
		PlayerDataDictionary.Add("pendingIAP", pendingIAP);

		return PlayerDataDictionary;
	}

	/// <summary>
	/// Writes the same keys as ExportToDictionary plus BEuid, but numbers keep their native types:
	/// doubles are neither truncated nor turned into padded strings. Event levels go through
	/// PDataEventLevelModel.ExportToDictionaryRalreTro. ImportFromDat's long and string casts throw
	/// on this shape, while ImportFromDictionary's text-based parsing reads its scalar values.
	/// </summary>
	public Dictionary<string, object> ExportToDictionaryRalreTro(bool newElement = false) {
		Dictionary<string, object> PlayerDataDictionary = new Dictionary<string, object>();
		if(!newElement && ID != 0){
			PlayerDataDictionary.Add("ID", ID);
		}
		PlayerDataDictionary.Add("LocalHasPriority", LocalHasPriority);
		PlayerDataDictionary.Add("Name", Profile.name);
		PlayerDataDictionary.Add("Diamonds", Profile.userdata.diamonds);
		PlayerDataDictionary.Add("Chips", Profile.userdata.chips);
		PlayerDataDictionary.Add("Multiplier", Profile.userdata.multiplier);
		PlayerDataDictionary.Add("AdMultiplier", Profile.userdata.admultiplier);
		// Only this export writes BEuid, taking it from Profile.beuid, which RecoverLocalProfile
		// does not set.
		PlayerDataDictionary.Add("BEuid", Profile.beuid);
		PlayerDataDictionary.Add("FBuid", Profile.fbid);
		PlayerDataDictionary.Add("GCuid", Profile.gcuid);
		PlayerDataDictionary.Add("GPuid", Profile.gpuid);
		PlayerDataDictionary.Add("BusinessLevel", BusinessLevel);
		// A raw double, unlike the long cast in ExportToDictionary.
		PlayerDataDictionary.Add("TimeOnPause", TimeOnPause);
		// A plain double rather than a padded digit string.
		PlayerDataDictionary.Add("TotalAmount", TotalAmount);
		PlayerDataDictionary.Add("CurrentAmount", CurrentAmount);
		PlayerDataDictionary.Add("CurrentClientsReclaimed", CurrentClientsReclaimed);
        PlayerDataDictionary.Add("TotalLifeTimeClients", TotalLifeTimeClients);
		TotalAmountSecond = TotalAmount / (Renmera_script.GetSecondsNow() - TimeFirstPlay);
		PlayerDataDictionary.Add("TotalAmountSecond", TotalAmountSecond);
		PlayerDataDictionary.Add("ArrGenerators", ArrGenerators);
		PlayerDataDictionary.Add("ArrUpgrades", ArrUpgrades);
		PlayerDataDictionary.Add("ArrUpgradeClients", ArrUpgradeClients);
		PlayerDataDictionary.Add("ArrFriends", ArrFriends);
		PlayerDataDictionary.Add("ArrDeals", ArrDeals);
		PlayerDataDictionary.Add("TimeFinishAdBooster", TimeFinishAdBooster);
		PlayerDataDictionary.Add("NextTimeClientClaim", NextTimeClientClaim);
		PlayerDataDictionary.Add("NumAskNextAdVideos", NumAskNextAdVideos);
		PlayerDataDictionary.Add("TimeNextAdVideos", TimeNextAdVideos);
		PlayerDataDictionary.Add("TimeFirstPlay", TimeFirstPlay);
		PlayerDataDictionary.Add("TimeSellEmpireAvailable", TimeSellEmpireAvailable);
		PlayerDataDictionary.Add("TimeSinceLastDailyDouble", TimeSinceLastDailyDouble);
		PlayerDataDictionary.Add("CurrentTutorialStep", CurrentTutorialStep);
		PlayerDataDictionary.Add("SoundEnabled", SoundEnabled);
		PlayerDataDictionary.Add("EnableAvatar", EnableAvatar);
		PlayerDataDictionary.Add("ArrBoostersEnabled", ArrBoostersEnabled);
		PlayerDataDictionary.Add("ArrTutorialSteps", ArrTutorialSteps);
		PlayerDataDictionary.Add("LastRankingPosition", LastRankingPosition);
		PlayerDataDictionary.Add("LastRankingGlobalPosition", LastRankingGlobalPosition);
		PlayerDataDictionary.Add("LastRankingWeeklyPosition", LastRankingWeeklyPosition);
		PlayerDataDictionary.Add("NextBotChipSquirrel", NextBotChipSquirrel);
		PlayerDataDictionary.Add("NextBotChipMagnatus", NextBotChipMagnatus);
		PlayerDataDictionary.Add("NextBotChipBillRates", NextBotChipBillRates);
		PlayerDataDictionary.Add("NextBotChipMarkZuckthebill", NextBotChipMarkZuckthebill);
		PlayerDataDictionary.Add("NextBotChipSteveBots", NextBotChipSteveBots);
		PlayerDataDictionary.Add("NextBotChipQueenIsabot", NextBotChipQueenIsabot);
		PlayerDataDictionary.Add("NextBotChipRobofeller", NextBotChipRobofeller);
		PlayerDataDictionary.Add("ShowSellEmpire", ShowSellEmpire);
		PlayerDataDictionary.Add("Team", Team.ToString());
		PlayerDataDictionary.Add("FirstMiniGamePlayed", FirstMiniGamePlayed);
		PlayerDataDictionary.Add("TimeNextShowMinigame", TimeNextShowMinigame);
		PlayerDataDictionary.Add("BoxesWonInMiniGame", BoxesWonInMiniGame);
		PlayerDataDictionary.Add("PushNotificationIDs", PushNotificationIDs);
		PlayerDataDictionary.Add("ArrMPlatformAchievements", ArrMPlatformAchievements);
		PlayerDataDictionary.Add("LiveOpCurrentID", LiveOpCurrentID);
		PlayerDataDictionary.Add("LiveOpCurrentTime", LiveOpCurrentTime);
		PlayerDataDictionary.Add("LiveOpCurrentShow", LiveOpCurrentShow);
		PlayerDataDictionary.Add("LiveOpCurrentViewed", LiveOpCurrentViewed);
		PlayerDataDictionary.Add("LiveOpCurrentBuyed", LiveOpCurrentBuyed);
		PlayerDataDictionary.Add("LiveOpCurrentType", LiveOpCurrentType);
		PlayerDataDictionary.Add("LiveOpsDone", LiveOpsDone);
		PlayerDataDictionary.Add("MinigameSelector", MinigameSelector);
		PlayerDataDictionary.Add("IsAppRated", IsAppRated);
		PlayerDataDictionary.Add("NextAppRateRemind", NextAppRateRemind);
		PlayerDataDictionary.Add("NextAskForPush", NextAskForPush);
		PlayerDataDictionary.Add("SendPushNotifications", SendPushNotifications);

		this._events = new Dictionary<string, Dictionary<string,object>>(this.EventLevels.Count);
		foreach(KeyValuePair<string, PDataEventLevelModel> entry in this.EventLevels)
		{
			// Each event model is exported with its ExportToDictionaryRalreTro counterpart.
			this._events[entry.Key] = this.EventLevels[entry.Key].ExportToDictionaryRalreTro(); 
		}
		PlayerDataDictionary.Add("EventLevels", this._events);

		// Daily Reward rotating reward
		PlayerDataDictionary.Add("DailyReward_consecutiveDays", DailyReward_consecutiveDays);
		PlayerDataDictionary.Add("DailyReward_rewardsPending", DailyReward_rewardsPending);
		PlayerDataDictionary.Add("DailyReward_lastPlayDate", DailyReward_lastPlayDate); 
		PlayerDataDictionary.Add ("CurrentMainChallenges", this.CurrentMainChallenges);
		PlayerDataDictionary.Add("TournamentStats", this.TournamentStats);

		// Weekly Challenges
		PlayerDataDictionary.Add("WeeklyID", WeeklyID);
		PlayerDataDictionary.Add("WeeklyDateEnd", WeeklyDateEnd.ToString());
		PlayerDataDictionary.Add("WeeklyCurrentTime", WeeklyCurrentTime);
		PlayerDataDictionary.Add("WeeklyLasPositionShown", WeeklyLasPositionShown);
		// Destroy starting buyed
		PlayerDataDictionary.Add("nBuyedUpgradesNoCost", nBuyedUpgradesNoCost);
		PlayerDataDictionary.Add("modifiedLevelCompatibility", modifiedLevelCompatibility);

		// Pending transactions list
		PlayerDataDictionary.Add("pendingIAP", pendingIAP);
		return PlayerDataDictionary;
	}

	
	/// <summary>
	/// Restores state from a dictionary whose values already have the CLR types that
	/// ExportToDictionary writes: boxed int and long, text for large amounts and dates, typed
	/// arrays and typed dictionaries. Missing keys keep their current value. Unboxing needs the
	/// exact type, so an int where a long is expected throws InvalidCastException. Only
	/// LiveOpCurrentTime is guarded, so the first mismatch stops the import with earlier fields
	/// already changed.
	/// </summary>
	public void ImportFromDat(Dictionary<string, object> d) {
		if(d.ContainsKey("ID")) {
			// A direct unbox, so a boxed long or a numeric string here throws instead of being
			// converted.
			ID = (int) d["ID"];
		}
		if(d.ContainsKey("LocalHasPriority")) {
			// Convert.ToBoolean accepts a bool, a number (nonzero is true) or the text true or
			// false, so flags tolerate more input than the int casts.
			LocalHasPriority = Convert.ToBoolean(d["LocalHasPriority"]);
		}
		if(d.ContainsKey("Name")) {
			// A reference cast, so a stored null gives a null Name.
			Name = (string) d["Name"];
		}
		if(d.ContainsKey("Diamonds")) {
			Diamonds = (int) d["Diamonds"];
		}
		if(d.ContainsKey("Chips")) {
			Chips = (int) d["Chips"];
		}
		if(d.ContainsKey("Multiplier")) {
			Multiplier = (int) d["Multiplier"];
		}
		if(d.ContainsKey("AdMultiplier")) {
			AdMultiplier = (int) d["AdMultiplier"];
		}
		if(d.ContainsKey("BEuid")) {
			BEuid = (string) d["BEuid"];
		}
		if(d.ContainsKey("FBuid")) {
			FBuid = (string) d["FBuid"];
		}
		if(d.ContainsKey("GCuid")) {
			GCuid = (string) d["GCuid"];
		}
		if(d.ContainsKey("GPuid")) {
			GPuid = (string) d["GPuid"];
		}
		if(d.ContainsKey("BusinessLevel")) {
			BusinessLevel = (int) d["BusinessLevel"];
		}
		if(d.ContainsKey("TimeOnPause")) {
			// Unboxes as long and then widens to double, reversing the long cast in
			// ExportToDictionary.
			TimeOnPause = Convert.ToDouble((long) d["TimeOnPause"]);
		}
		if(d.ContainsKey("TotalAmount")) {
			// Parses the zero-padded digit string from ExportToDictionary; leading zeros are
			// ignored, so 0001234568 gives 1234568. A value stored as a number rather than text
			// fails the cast.
			TotalAmount = double.Parse((string)d["TotalAmount"]);
		}
		if(d.ContainsKey("CurrentAmount")) {
			CurrentAmount = double.Parse((string)d["CurrentAmount"]);
		}
		if(d.ContainsKey("CurrentClientsReclaimed")) {
			CurrentClientsReclaimed = double.Parse((string)d["CurrentClientsReclaimed"]);
		}
        if (d.ContainsKey("TotalLifeTimeClients")) {
            TotalLifeTimeClients = double.Parse((string)d["TotalLifeTimeClients"]);
        }
		if(d.ContainsKey("ArrGenerators")) {
			// Takes the stored array itself; the cast neither copies it nor checks the elements.
			ArrGenerators = (Dictionary<string, object>[]) d["ArrGenerators"];
		}
		if(d.ContainsKey("ArrUpgrades")) {
			ArrUpgrades = (Dictionary<string, object>[]) d["ArrUpgrades"];
		}
		if(d.ContainsKey("ArrUpgradeClients")) {
			ArrUpgradeClients = (Dictionary<string, object>[]) d["ArrUpgradeClients"];
		}
		if(d.ContainsKey("ArrFriends")) {
			ArrFriends = (Dictionary<string, object>[]) d["ArrFriends"];
		}
		if(d.ContainsKey("ArrDeals")) {
			ArrDeals = (Dictionary<string, object>[]) d["ArrDeals"];
		}
		if(d.ContainsKey("TimeFinishAdBooster")) {
			TimeFinishAdBooster = Convert.ToDouble((long) d["TimeFinishAdBooster"]);
		}
		if(d.ContainsKey("NextTimeClientClaim")) {
			NextTimeClientClaim = Convert.ToDouble((long) d["NextTimeClientClaim"]);
		}
		if(d.ContainsKey("NumAskNextAdVideos")) {
			NumAskNextAdVideos = (int) d["NumAskNextAdVideos"];
		}
		if(d.ContainsKey("TimeNextAdVideos")) {
			TimeNextAdVideos = Convert.ToDouble((long) d["TimeNextAdVideos"]);
		}
		if(d.ContainsKey("CurrentTutorialStep")) {
			CurrentTutorialStep = (int) d["CurrentTutorialStep"];
		}
		if(d.ContainsKey("SoundEnabled")) {
			SoundEnabled = Convert.ToBoolean(d["SoundEnabled"]);
		}
		if(d.ContainsKey("EnableAvatar")) {
			EnableAvatar = Convert.ToBoolean(d["EnableAvatar"]);
		}
		if(d.ContainsKey("TimeFirstPlay")) {
			TimeFirstPlay = Convert.ToDouble((long) d["TimeFirstPlay"]);
		}
		if(d.ContainsKey("TimeSellEmpireAvailable")) {
			TimeSellEmpireAvailable = Convert.ToDouble((long) d["TimeSellEmpireAvailable"]);
		}
		if(d.ContainsKey("TimeSinceLastDailyDouble")) {
			TimeSinceLastDailyDouble = Convert.ToDouble((long) d["TimeSinceLastDailyDouble"]);
		}
		if(d.ContainsKey("ArrBoostersEnabled")) {
			ArrBoostersEnabled = (bool[]) d["ArrBoostersEnabled"];
		}
		if(d.ContainsKey("ArrTutorialSteps")) {
			ArrTutorialSteps = (bool[]) d["ArrTutorialSteps"];
		}
		if(d.ContainsKey("LastRankingPosition")) {
			LastRankingPosition = (int) d["LastRankingPosition"];
		}
		if(d.ContainsKey("LastRankingGlobalPosition")) {
			LastRankingGlobalPosition = (int) d["LastRankingGlobalPosition"];
		}
		if(d.ContainsKey("LastRankingWeeklyPosition")) {
			LastRankingWeeklyPosition = (int) d["LastRankingWeeklyPosition"];
		}
		if(d.ContainsKey("NextBotChipSquirrel")) {
			NextBotChipSquirrel = Convert.ToDouble((long) d["NextBotChipSquirrel"]);
		}
		if(d.ContainsKey("NextBotChipMagnatus")) {
			NextBotChipMagnatus = Convert.ToDouble((long) d["NextBotChipMagnatus"]);
		}
		if(d.ContainsKey("NextBotChipBillRates")) {
			NextBotChipBillRates = Convert.ToDouble((long) d["NextBotChipBillRates"]);
		}
		if(d.ContainsKey("NextBotChipMarkZuckthebill")) {
			NextBotChipMarkZuckthebill = Convert.ToDouble((long) d["NextBotChipMarkZuckthebill"]);
		}
		if(d.ContainsKey("NextBotChipSteveBots")) {
			NextBotChipSteveBots = Convert.ToDouble((long) d["NextBotChipSteveBots"]);
		}
		if(d.ContainsKey("NextBotChipQueenIsabot")) {
			NextBotChipQueenIsabot = Convert.ToDouble((long) d["NextBotChipQueenIsabot"]);
		}
		if(d.ContainsKey("NextBotChipRobofeller")) {
			NextBotChipRobofeller = Convert.ToDouble((long) d["NextBotChipRobofeller"]);
		}
		if(d.ContainsKey("ShowSellEmpire")) {
			ShowSellEmpire = Convert.ToBoolean(d["ShowSellEmpire"]);
		}
		if(d.ContainsKey("Team")) {
			// Matched on the stored text. Any other text keeps the current Team rather than
			// falling back to NONE.
			if(d["Team"].ToString() == "BUSINESS") {
				Team = Renmera_script.TEAM.BUSINESS;
			}
			else if(d["Team"].ToString() == "MAFIA") {
				Team = Renmera_script.TEAM.MAFIA;
			}
		}
		if(d.ContainsKey("FirstMiniGamePlayed")) {
			FirstMiniGamePlayed = Convert.ToBoolean(d["FirstMiniGamePlayed"]);
		}
		if(d.ContainsKey("TimeNextShowMinigame")) {
			TimeNextShowMinigame = (int) d["TimeNextShowMinigame"];
		}
		if(d.ContainsKey("BoxesWonInMiniGame")) {
			BoxesWonInMiniGame = (int) d["BoxesWonInMiniGame"];
		}
		if(d.ContainsKey("PushNotificationIDs")) {
			PushNotificationIDs = (int[]) d["PushNotificationIDs"];
		}
		if(d.ContainsKey("ArrMPlatformAchievements")) {
			// Replaces the whole map, so preset ids missing from the input disappear from this
			// object.
			ArrMPlatformAchievements = (Dictionary<string, bool>) d["ArrMPlatformAchievements"];
		}
		if(d.ContainsKey("LiveOpCurrentID")) {
			LiveOpCurrentID = (string) d["LiveOpCurrentID"];
		}
		if(d.ContainsKey("LiveOpCurrentTime")) {
			// The only guarded cast in this method: a value of the wrong boxed type is logged and
			// gives 0, and the remaining fields are still read.
			try
			{
				LiveOpCurrentTime = Convert.ToDouble((long) d["LiveOpCurrentTime"]);
			}
			catch
			{
				Debug.Log("Avoiding player data reset #2");
				LiveOpCurrentTime = 0f;
			}
		}
		if(d.ContainsKey("LiveOpCurrentShow")) {
			LiveOpCurrentShow = Convert.ToBoolean(d["LiveOpCurrentShow"]);
		}
		if(d.ContainsKey("LiveOpCurrentViewed")) {
			LiveOpCurrentViewed = Convert.ToBoolean(d["LiveOpCurrentViewed"]);
		}
		if(d.ContainsKey("LiveOpCurrentBuyed")) {
			LiveOpCurrentBuyed = Convert.ToBoolean(d["LiveOpCurrentBuyed"]);
		}
		if(d.ContainsKey("LiveOpCurrentType")) {
			LiveOpCurrentType = (string) d["LiveOpCurrentType"];
		}
		if(d.ContainsKey("LiveOpsDone")) {
			// A null stored value casts to null and is then replaced by an empty list, so later
			// Add calls have a list to work on.
			LiveOpsDone = (List<string>) d["LiveOpsDone"];
			if(LiveOpsDone == null)
				LiveOpsDone = new List<string>();
		}
		if(d.ContainsKey("MinigameSelector")) {
			MinigameSelector = Convert.ToBoolean(d["MinigameSelector"]);
		}
		if(d.ContainsKey("IsAppRated")) {
			IsAppRated = Convert.ToBoolean(d["IsAppRated"]);
		}
		if(d.ContainsKey("NextAppRateRemind")) {
			NextAppRateRemind = Convert.ToDouble((long) d["NextAppRateRemind"]);
		}
		if(d.ContainsKey("SendPushNotifications")) {
			SendPushNotifications = Convert.ToBoolean(d["SendPushNotifications"]);
		}
		if (d.ContainsKey("NextAskForPush")) {
			NextAskForPush = Convert.ToDouble((long)d["NextAskForPush"]);
		}

		// Daily Reward rotating reward
		if(d.ContainsKey("DailyReward_consecutiveDays")) {
			DailyReward_consecutiveDays = (int) d["DailyReward_consecutiveDays"];
		}
		if(d.ContainsKey("DailyReward_rewardsPending")) {
			// Replaces the array outright, so its length follows the input rather than staying at
			// eight.
			DailyReward_rewardsPending = (bool[]) d["DailyReward_rewardsPending"];
		}
		if(d.ContainsKey("DailyReward_lastPlayDate")) {
			DailyReward_lastPlayDate = (string) d["DailyReward_lastPlayDate"];
		}
		if (d.ContainsKey ("CurrentMainChallenges")) {
			this.CurrentMainChallenges = (Dictionary<string, string[]>)d ["CurrentMainChallenges"];
		} 

		if(d.ContainsKey("EventLevels")) {
			// Keeps a reference to the input map in _events. Each inner dictionary becomes a new
			// model through its ImportFromDat, and EventLevels keys absent from the input are left
			// as they are.
			this._events = (Dictionary<string, Dictionary<string, object>>) d["EventLevels"];
			foreach(KeyValuePair<string, Dictionary<string, object>> entry2 in this._events) {
				this._pDataEventLevelModel = new PDataEventLevelModel();
				this._pDataEventLevelModel.ImportFromDat(entry2.Value);
				this.EventLevels[entry2.Key] = this._pDataEventLevelModel;
			}
		}
		// Tournament Rewards
		if (d.ContainsKey ("TournamentStats")) {
			// Replaces the counter map, so counters missing from the input are dropped rather than
			// kept at zero.
			this.TournamentStats = (Dictionary<string, int>)d ["TournamentStats"];
		}
		// Weekly Challenges
		if(d.ContainsKey("WeeklyID")) {
			WeeklyID = (int) d["WeeklyID"];
		}
		if(d.ContainsKey("WeeklyCurrentTime")) {
			WeeklyCurrentTime = Convert.ToDouble((long) d["WeeklyCurrentTime"]);
		}
		if(d.ContainsKey("WeeklyDateEnd") && d["WeeklyDateEnd"] != null ) {
			// Writes straight into the field. Text that does not parse leaves it at
			// DateTime.MinValue, with no log.
			DateTime.TryParse((string) d["WeeklyDateEnd"], out WeeklyDateEnd);
		}
		if(d.ContainsKey("WeeklyLasPositionShown")) {
			// A direct unbox, so unlike the other flags this one must be stored as a real bool.
			WeeklyLasPositionShown = (bool) d["WeeklyLasPositionShown"];
		}
		// Destroy starting buyed
		if (d.ContainsKey ("nBuyedUpgradesNoCost")) {
			// Takes the input array as it is, whatever its length.
			nBuyedUpgradesNoCost = (int[])d ["nBuyedUpgradesNoCost"];
		}
		// Modified level correcion
		if (d.ContainsKey ("modifiedLevelCompatibility")) {
			modifiedLevelCompatibility = (int)d ["modifiedLevelCompatibility"];
		}

		// Pending transactions list
		if (d.ContainsKey ("pendingIAP")) {
			// Replaces the pending map with the input's.
			pendingIAP = (Dictionary <string, string>)d ["pendingIAP"];
		}

	}

	/// <summary>
	/// Restores state from loosely typed data, where numbers may be boxed as any numeric type or as
	/// text and collections arrive as List&lt;object&gt; and Dictionary&lt;string, object&gt;.
	/// Scalars go through ToString and then Int32.Parse, Double.Parse or Convert.ToBoolean, and for
	/// most keys a null value is skipped like a missing key. Most scalar parses are unguarded, so a
	/// bad scalar throws out of the method and leaves later fields unread. Collection blocks catch
	/// the exception, log it through MainController.instance.ConsoleOutPut and carry on.
	/// </summary>
	public void ImportFromDictionary(Dictionary<string, object> d) {
		object obj;
		if(d.TryGetValue("ID", out obj) && d["ID"] != null) {
			// Goes through text, so a boxed long 42 and the string 42 both give 42, while 42.5 or
			// an out-of-range value throws FormatException or OverflowException.
			ID = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("LocalHasPriority", out obj) && d["LocalHasPriority"] != null) {
			LocalHasPriority = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("Name", out obj) && d["Name"] != null) {
			Name = obj.ToString();
		}
		if(d.TryGetValue("Diamonds", out obj) && d["Diamonds"] != null) {
			Diamonds = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("Chips", out obj) && d["Chips"] != null) {
			Chips = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("Multiplier", out obj) && d["Multiplier"] != null) {
			Multiplier = System.Int32.Parse(obj.ToString());
		}
		if (d.TryGetValue ("AdMultiplier", out obj) && d ["AdMultiplier"] != null) {
			AdMultiplier = System.Int32.Parse (obj.ToString ());
		}
		if(d.TryGetValue("BEuid", out obj) && d["BEuid"] != null) {
			BEuid = obj.ToString();
		}
		if(d.TryGetValue("FBuid", out obj) && d["FBuid"] != null) {
			FBuid = obj.ToString();
		}
		if(d.TryGetValue("GCuid", out obj) && d["GCuid"] != null) {
			GCuid = obj.ToString();
		}
		if(d.TryGetValue("GPuid", out obj) && d["GPuid"] != null) {
			GPuid = obj.ToString();
		}
		if(d.TryGetValue("BusinessLevel", out obj) && d["BusinessLevel"] != null) {
			BusinessLevel = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("TimeOnPause", out obj) && d["TimeOnPause"] != null) {
			// Double.Parse uses the current culture, so decimal text written with a different
			// separator may be rejected or read as another number.
			TimeOnPause = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("TotalAmount", out obj) && d["TotalAmount"] != null) {
			// Accepts both the padded digit string from ExportToDictionary and a plain number from
			// ExportToDictionaryRalreTro, since both become parseable text.
			TotalAmount = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("CurrentAmount", out obj) && d["CurrentAmount"] != null) {
			CurrentAmount = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("CurrentClientsReclaimed", out obj) && d["CurrentClientsReclaimed"] != null) {
			CurrentClientsReclaimed = System.Double.Parse(obj.ToString());
		}
        if (d.TryGetValue("TotalLifeTimeClients", out obj) && d["TotalLifeTimeClients"] != null) {
            TotalLifeTimeClients = System.Double.Parse(obj.ToString());
        }

		// Scratch list and count shared by the collection blocks below.
		List<object> list;
		int i;

		if(d.TryGetValue("ArrGenerators", out obj) && d["ArrGenerators"] != null) {
			// The new array is assigned to the field before the loop. If an element is not a
			// Dictionary<string, object>, the catch leaves a partly filled array with null in the
			// remaining slots; the blocks for the other dictionary arrays behave the same way.
			try {
				list = (List<object>) obj;
				i = list.Count;
				ArrGenerators = new Dictionary<string,object>[i];
				for(int x=0;x<i;x++){
					ArrGenerators[x] = (Dictionary<string, object>) list[x];
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrGenerators "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("ArrUpgrades", out obj) && d["ArrUpgrades"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				ArrUpgrades = new Dictionary<string,object>[i];
				for(int x=0;x<i;x++){
					ArrUpgrades[x] = (Dictionary<string, object>) list[x];
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrUpgrades "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("ArrUpgradeClients", out obj) && d["ArrUpgradeClients"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				ArrUpgradeClients = new Dictionary<string,object>[i];
				for(int x=0;x<i;x++){
					ArrUpgradeClients[x] = (Dictionary<string, object>) list[x];
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrUpgradeClients "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("ArrFriends", out obj) && d["ArrFriends"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				ArrFriends = new Dictionary<string,object>[i];
				for(int x=0;x<i;x++){
					ArrFriends[x] = (Dictionary<string, object>) list[x];
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrFriends "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("ArrDeals", out obj) && d["ArrDeals"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				ArrDeals = new Dictionary<string,object>[i];
				for(int x=0;x<i;x++){
					ArrDeals[x] = (Dictionary<string, object>) list[x];
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrDeals "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		
		if(d.TryGetValue("TimeFinishAdBooster", out obj) && d["TimeFinishAdBooster"] != null) {
			TimeFinishAdBooster = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("TimeFirstPlay", out obj) && d["TimeFirstPlay"] != null) {
			TimeFirstPlay = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("TimeSellEmpireAvailable", out obj) && d["TimeSellEmpireAvailable"] != null) {
			TimeSellEmpireAvailable = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("TimeSinceLastDailyDouble", out obj) && d["TimeSinceLastDailyDouble"] != null) {
			TimeSinceLastDailyDouble = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("NumAskNextAdVideos", out obj) && d["NumAskNextAdVideos"] != null) {
			NumAskNextAdVideos = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("TimeNextAdVideos", out obj) && d["TimeNextAdVideos"] != null) {
			TimeNextAdVideos = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("CurrentTutorialStep", out obj) && d["CurrentTutorialStep"] != null) {
			CurrentTutorialStep = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("SoundEnabled", out obj) && d["SoundEnabled"] != null) {
			SoundEnabled = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("EnableAvatar", out obj) && d["EnableAvatar"] != null) {
			EnableAvatar = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("NextTimeClientClaim", out obj) && d["NextTimeClientClaim"] != null) {
			NextTimeClientClaim = System.Double.Parse(obj.ToString());
		}
		// Elements must be boxed bools. A number or text element throws, is logged, and leaves the
		// rest of the new array false.
		if(d.TryGetValue("ArrBoostersEnabled", out obj) && d["ArrBoostersEnabled"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				ArrBoostersEnabled = new bool[i];
				for(int x=0;x<i;x++){
					ArrBoostersEnabled[x] = (bool) list[x];
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrBoostersEnabled "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("ArrTutorialSteps", out obj) && d["ArrTutorialSteps"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				ArrTutorialSteps = new bool[i];
				for(int x=0;x<i;x++){
					ArrTutorialSteps[x] = (bool) list[x];
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrTutorialSteps "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("LastRankingPosition", out obj) && d["LastRankingPosition"] != null) {
			LastRankingPosition = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("LastRankingGlobalPosition", out obj) && d["LastRankingGlobalPosition"] != null) {
			LastRankingGlobalPosition = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("LastRankingWeeklyPosition", out obj) && d["LastRankingWeeklyPosition"] != null) {
			LastRankingWeeklyPosition = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("NextBotChipSquirrel", out obj) && d["NextBotChipSquirrel"] != null) {
			NextBotChipSquirrel = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("NextBotChipMagnatus", out obj) && d["NextBotChipMagnatus"] != null) {
			NextBotChipMagnatus = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("NextBotChipBillRates", out obj) && d["NextBotChipBillRates"] != null) {
			NextBotChipBillRates = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("NextBotChipMarkZuckthebill", out obj) && d["NextBotChipMarkZuckthebill"] != null) {
			NextBotChipMarkZuckthebill = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("NextBotChipSteveBots", out obj) && d["NextBotChipSteveBots"] != null) {
			NextBotChipSteveBots = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("NextBotChipQueenIsabot", out obj) && d["NextBotChipQueenIsabot"] != null) {
			NextBotChipQueenIsabot = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("NextBotChipRobofeller", out obj) && d["NextBotChipRobofeller"] != null) {
			NextBotChipRobofeller = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("ShowSellEmpire", out obj) && d["ShowSellEmpire"] != null) {
			ShowSellEmpire = Convert.ToBoolean(obj);
		}
		// Reset before the check, so a missing or unrecognised Team ends as NONE, unlike in
		// ImportFromDat. A Team key present with a null value throws on ToString.
		Team = Renmera_script.TEAM.NONE;
		if(d.ContainsKey("Team")) {
			if(d["Team"].ToString() == "BUSINESS") {
				Team = Renmera_script.TEAM.BUSINESS;
			}
			else if(d["Team"].ToString() == "MAFIA") {
				Team = Renmera_script.TEAM.MAFIA;
			}
		}
		if(d.TryGetValue("FirstMiniGamePlayed", out obj) && d["FirstMiniGamePlayed"] != null) {
			FirstMiniGamePlayed = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("TimeNextShowMinigame", out obj) && d["TimeNextShowMinigame"] != null) {
			TimeNextShowMinigame = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("BoxesWonInMiniGame", out obj) && d["BoxesWonInMiniGame"] != null) {
			BoxesWonInMiniGame = System.Int32.Parse(obj.ToString());
		}
		// Merges by key into the existing map. A value that is not a boxed bool stops the merge at
		// that key, with earlier keys already written.
		if(d.TryGetValue("ArrMPlatformAchievements", out obj) && d["ArrMPlatformAchievements"] != null) {
			try {
				Dictionary<string, object> di = (Dictionary<string, object>) obj;
				foreach(KeyValuePair<string, object> entry in di) {
					ArrMPlatformAchievements[entry.Key] = (bool) entry.Value;
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: ArrMPlatformAchievements "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("LiveOpCurrentID", out obj) && d["LiveOpCurrentID"] != null) {
			LiveOpCurrentID = obj.ToString();
		}
		if(d.TryGetValue("LiveOpCurrentTime", out obj) && d["LiveOpCurrentTime"] != null) {
			// TryParse writes the field directly, so text that does not parse sets
			// LiveOpCurrentTime to 0 without throwing or logging.
			Double.TryParse(obj.ToString(), out LiveOpCurrentTime);
		}
		if(d.TryGetValue("LiveOpCurrentShow", out obj) && d["LiveOpCurrentShow"] != null) {
			LiveOpCurrentShow = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("LiveOpCurrentViewed", out obj) && d["LiveOpCurrentViewed"] != null) {
			LiveOpCurrentViewed = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("LiveOpCurrentBuyed", out obj) && d["LiveOpCurrentBuyed"] != null) {
			LiveOpCurrentBuyed = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("LiveOpCurrentType", out obj) && d["LiveOpCurrentType"] != null) {
			LiveOpCurrentType = obj.ToString();
		}
		// Appends to the current list without clearing it, so ids already present are added again.
		if(d.TryGetValue("LiveOpsDone", out obj) && d["LiveOpsDone"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				for(int x=0;x<i;x++){
					LiveOpsDone.Add(list[x].ToString());
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: LiveOpsDone "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		if(d.TryGetValue("MinigameSelector", out obj) && d["MinigameSelector"] != null) {
			MinigameSelector = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("IsAppRated", out obj) && d["IsAppRated"] != null) {
			IsAppRated = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("NextAppRateRemind", out obj) && d["NextAppRateRemind"] != null) {
			NextAppRateRemind = System.Double.Parse(obj.ToString());
		}
		if(d.TryGetValue("SendPushNotifications", out obj) && d["SendPushNotifications"] != null) {
			SendPushNotifications = Convert.ToBoolean(obj);
		}
		if(d.TryGetValue("NextAskForPush", out obj) && d["NextAskForPush"] != null) {
			NextAskForPush = System.Double.Parse(obj.ToString());
		}

		// Daily Reward rotating reward
		if(d.TryGetValue("DailyReward_consecutiveDays", out obj) && d["DailyReward_consecutiveDays"] != null) {
			DailyReward_consecutiveDays = System.Int32.Parse(obj.ToString());
		}
		// Writes into the existing array by index and does not resize it.
		if(d.TryGetValue("DailyReward_rewardsPending", out obj) && d["DailyReward_rewardsPending"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				for(int x=0;x<i;x++){
					DailyReward_rewardsPending[x] = (bool) list[x];
				}
			} catch( Exception e ) {
				MainController.instance.ConsoleOutPut( "[ImportFromDictionary] DailyReward_rewardsPending "+e.StackTrace, true , "PlayerData", "ImportFromDictionary" );
			}
		}
		if(d.TryGetValue("DailyReward_lastPlayDate", out obj) && d["DailyReward_lastPlayDate"] != null) {
			DailyReward_lastPlayDate = obj.ToString();
		}
		if(d.TryGetValue("CurrentMainChallenges", out obj) && d["CurrentMainChallenges"] != null) {
			try {				
				Dictionary<string, object> di = (Dictionary<string, object>) obj;
				foreach(KeyValuePair<string, object> entry in di) {
					list = (List<object>) entry.Value;					
					// Two slots per challenge: a one-item list leaves values[1] null, and a
					// three-item list throws at index 2, with the catch keeping the entries stored
					// before it.
					string[] values = new string[2];
					i = list.Count;
					for(int x=0;x<i;x++){
						values[x] = list[x].ToString();
					}
					this.CurrentMainChallenges [entry.Key] = values;					
				}
			} catch( Exception e ) {
				MainController.instance.ConsoleOutPut( "[ImportFromDictionary] CurrentMainChallenges "+e.StackTrace, true , "PlayerData", "ImportFromDictionary" );
			}
		} 

		// Each inner map becomes a new model through ImportEventsDataFromDictionary. Keys missing
		// from the input keep their current models, and a value that is not a dictionary stops the
		// loop at that key.
		if(d.TryGetValue("EventLevels", out obj) && d["EventLevels"] != null) {
			try {
				Dictionary<string, object> di = (Dictionary<string, object>) obj;
				Dictionary<string, object> di2;
				PDataEventLevelModel _pDataEventLevelModel2;
				foreach(KeyValuePair<string, object> entry in di) {
					di2 = (Dictionary<string, object>) entry.Value;
					_pDataEventLevelModel2 = new PDataEventLevelModel();
					_pDataEventLevelModel2.ImportEventsDataFromDictionary(di2);					
					EventLevels[entry.Key] = _pDataEventLevelModel2; 
				}
			} catch( Exception e ) {
				MainController.instance.ConsoleOutPut( "[ImportFromDictionary] CustomException: EventLevels "+e.StackTrace, true , "PlayerData", "ImportFromDictionary" );
			}
		}

		// Tournament Rewards
		if (d.TryGetValue ("TournamentStats", out obj) && d ["TournamentStats"] != null) {
			try {				
				Dictionary<string, object> di = (Dictionary<string, object>) obj;
				foreach(KeyValuePair<string, object> entry in di) {
					TournamentStats[entry.Key] = Int32.Parse( entry.Value.ToString() );
				}
			} catch( Exception e ) {
				MainController.instance.ConsoleOutPut( "[ImportFromDictionary] CustomException: TournamentStats "+e.StackTrace, true , "PlayerData", "ImportFromDictionary" );
			}
		}

		// Weekly Challenges
		if(d.TryGetValue("WeeklyID", out obj) && d["WeeklyID"] != null) {
			WeeklyID = System.Int32.Parse(obj.ToString());
		}
		if(d.TryGetValue("WeeklyCurrentTime", out obj) && d["WeeklyCurrentTime"] != null) {
			WeeklyCurrentTime = System.Double.Parse(obj.ToString());
		}
		if (d.TryGetValue("WeeklyDateEnd", out obj) && d["WeeklyDateEnd"] != null) {
			// Unlike in ImportFromDat, a failed parse is logged; the field is still left at
			// DateTime.MinValue.
			if(!DateTime.TryParse( obj.ToString(), out WeeklyDateEnd)) {
				MainController.instance.ConsoleOutPut( "WeeklyDateEnd format exception", true , "PlayerData", "ImportFromDictionary" );
			}
		}
		if(d.TryGetValue("WeeklyLasPositionShown", out obj) && d["WeeklyLasPositionShown"] != null) {
			// bool.Parse accepts true or false in any case; any other text throws out of the
			// method.
			WeeklyLasPositionShown = bool.Parse(obj.ToString());
		}
		// Destroy starting buyed
		if (d.TryGetValue ("nBuyedUpgradesNoCost", out obj) && d ["nBuyedUpgradesNoCost"] != null) {
			try {
				list = (List<object>) obj;
				i = list.Count;
				nBuyedUpgradesNoCost = new int[i];
				for(int x=0;x<i;x++){
					nBuyedUpgradesNoCost[x] = int.Parse( list[x].ToString());
				}
			} catch(Exception e){
				MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: nBuyedUpgradesNoCost "+e.StackTrace,true,"PlayerData","ImportFromDictionary");
			}
		}
		// Modified level compatibility
		if(d.TryGetValue("modifiedLevelCompatibility", out obj) && d["modifiedLevelCompatibility"] != null) {
			// Parsed from text like the other ints, so a non-integer value throws out of the
			// method.
			modifiedLevelCompatibility = int.Parse(obj.ToString());
		}

		// Pending transactions list
		if(d.TryGetValue("pendingIAP", out obj) && d["pendingIAP"] != null) {
			try {
				Dictionary<string, object> di = (Dictionary<string, object>) obj;
				foreach(KeyValuePair<string, object> entry in di) {
					pendingIAP[entry.Key] = entry.Value.ToString();
				}
			} catch( Exception e ) {
				MainController.instance.ConsoleOutPut( "[ImportFromDictionary] CustomException: pendingIAP "+e.StackTrace, true , "PlayerData", "ImportFromDictionary" );
			}
		}
	}

	/// <summary>
	/// Copies name, currencies, multipliers and the fb, gc and gp ids from the plain fields into
	/// Profile, so the exports, which read Profile, see them. Multipliers of 0 or below are
	/// replaced rather than copied: Multiplier 0 with Team NONE gives 1, with any other team it
	/// gives 4, and AdMultiplier 0 gives 2. BEuid is not copied.
	/// </summary>
	public void RecoverLocalProfile(bool recovered = false) {
		Profile.name = Name;
		Profile.userdata.diamonds = Diamonds;
		Profile.userdata.chips = Chips;
		if(Multiplier <= 0) {
			if(Team == Renmera_script.TEAM.NONE) {
				Profile.userdata.multiplier = 1;
			}
			else {
				Profile.userdata.multiplier = 4;
			}
		}
		else {
			Profile.userdata.multiplier = Multiplier;
		}
		if(AdMultiplier <= 0) {
			Profile.userdata.admultiplier = 2;
		}
		else {
			Profile.userdata.admultiplier = AdMultiplier;
		}
		Profile.fbid = FBuid;
		Profile.gcuid = GCuid;
		Profile.gpuid = GPuid;

		// Stamps liveop_lasplay with the current local time on every call, whether or not any
		// value changed.
		Profile.userdata.liveop_lasplay = System.DateTime.Now;
		// Also refreshes the diamonds and boosters display, so the copy has a visible effect
		// beyond Profile.
		CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();

		// Passing true clears LocalHasPriority; the default false leaves the flag as it was.
		if(recovered)
			LocalHasPriority = false;
	}

	/// <summary>
	/// The reverse of RecoverLocalProfile, without its fallbacks: Profile values, including a
	/// multiplier of 0, are copied as they are, and BEuid is not copied.
	/// </summary>
	private void SaveProfileInLocal() {
		Name = Profile.name;
		Diamonds = Profile.userdata.diamonds;
		Chips = Profile.userdata.chips;
		Multiplier = Profile.userdata.multiplier;
		AdMultiplier = Profile.userdata.admultiplier;
		FBuid = Profile.fbid;
		GCuid = Profile.gcuid;
		GPuid = Profile.gpuid;
	}

	/// <summary>
	/// When MainController reports no internet, copies Profile into the plain fields and sets
	/// LocalHasPriority. When online it does nothing, and it does not clear the flag.
	/// </summary>
	public void CheckLocalHasPriority() {
		if(!MainController.instance.InternetAvailable) {
			SaveProfileInLocal();
			LocalHasPriority = true;
		}
	}
}

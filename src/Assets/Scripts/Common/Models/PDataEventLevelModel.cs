/*
 * Holds one player's progress in a timed event level and converts it to and from
 * Dictionary<string, object> form. The constructor fills defaults, SetInitialValues copies the
 * event identity from an EventItem, and other code changes the public fields directly.
 * ExportToDictionary writes times as long and large amounts as zero-padded integer strings, and
 * ImportFromDat reads back exactly those boxed types, while ExportToDictionaryRalreTro writes the
 * raw doubles. ImportEventsDataFromDictionary parses values through ToString, so it accepts
 * loosely typed input, and it logs a failure in one collection without stopping the rest. Both
 * imports only touch keys that are present and leave constructor defaults for the others.
 */
using RalreTro.ClientModels;
using System;
using System.Collections.Generic;

[Serializable]
public class PDataEventLevelModel
{
    // Last infor sent from server
    public string CurrentEventID;
    public string ThemeID;
    public int CurrentEventJsonVersion;
    public double CurrentTime;
    /// <summary>
    /// Both dates are exported with DateTime.ToString() and read back with DateTime.TryParse, so
    /// both directions use the current culture's format.
    /// </summary>
    public DateTime DateInit;
    public DateTime DateEnd;

    // Time the next level is unlocked and when coming soon dialogue is showned
    public double ComingSoonNextLevelTime;

    /// <summary>
    /// These time values are doubles in memory, but ExportToDictionary casts them to long, which
    /// drops any fraction. For example, 1234.9 is saved as 1234.
    /// </summary>
    public double TimeOnPause;
    public double TimeFirstPlay;
    /// <summary>
    /// Amounts are saved by ExportToDictionary as zero-padded integer strings and parsed back with
    /// double.Parse in ImportFromDat.
    /// </summary>
    public double CurrentAmount;
    public double TotalAmount;
    public double TimeFinishAdBooster;
    /// <summary>
    /// Recalculated on every export as TotalAmount divided by the time since TimeFirstPlay. Neither
    /// import method reads it back.
    /// </summary>
    public double TotalAmountSecond;

    /// <summary>
    /// Stays null until an import sets it. In that case both exports write a null value under this
    /// key.
    /// </summary>
    public Dictionary<string, object>[] ArrGenerators;
    public Dictionary<string, object>[] ArrUpgrades;
    public Dictionary<string, object>[] ArrUpgradesBonds;
    /// <summary>
    /// Only ImportFromDat reads this back. ImportEventsDataFromDictionary leaves it unchanged.
    /// </summary>
    public int[] PushNotificationIDs;

    /// <summary>
    /// ImportEventsDataFromDictionary merges into this dictionary key by key, while ImportFromDat
    /// replaces the whole dictionary.
    /// </summary>
    public Dictionary<string, int> ArrChallengesCurrent;
    /// <summary>
    /// ImportEventsDataFromDictionary appends to this list, while ImportFromDat replaces it and
    /// uses an empty list instead of null.
    /// </summary>
    public List<string> ArrChallengesDone;

    public int Boosters;
    public int adBoosterLength;

    public int numSellEmpire;
    public double timeLastSellEmpire;
    public double AmountLastSellEmpire;

    /// <summary>
    /// Starts with seven entries and only the first set to true. ImportEventsDataFromDictionary
    /// replaces it with an array the length of the incoming list.
    /// </summary>
    public bool[] InvestmentsEnabled;

    public bool isUserNotified;

    /// <summary>
    /// Starts with two entries. ImportEventsDataFromDictionary writes into this existing array by
    /// index, so its length limits how many incoming steps can be stored.
    /// </summary>
    public bool[] ArrTutorialSteps;

    /// <summary>
    /// In ImportFromDat, a value that is negative or cannot be parsed becomes Int64.MaxValue
    /// instead.
    /// </summary>
    public double BondsClaimed;
    public double BondsClaimedLifeTime;
    public int ExtraMultiplierAdBooster;
    public bool PremiumPaid;

    public int TimeNextShowMinigame;
    public bool MinigameSelector;

    /// <summary>
    /// Keyed by the same string keys that appear under "Claims" in the exported and imported
    /// dictionaries. Imports overwrite matching keys and keep the other entries.
    /// </summary>
    public Dictionary<string, PDataClaimModel> Claims;
    /// <summary>
    /// Working field reused by both exports and by ImportFromDat. Each export assigns a new
    /// dictionary here before filling it.
    /// </summary>
    private Dictionary<string, Dictionary<string, object>> _claims;
    /// <summary>
    /// Working field for ImportFromDat. Each loop pass gives it a new instance, so every stored
    /// claim is a separate object.
    /// </summary>
    private PDataClaimModel _pDataClaimModel;

    public bool NewClaims;
    public bool EventFinished;
    public bool EventStarted;
    public bool EventRewarded;

    /// <summary>
    /// Starts at -1, while the other counters start at 0.
    /// </summary>
    public int RankingPosition;
    public int[] RankingPrizes;
    public int TotalPlayers;

    // Live Operations
    public string LiveOpCurrentID;
    public double LiveOpCurrentTime;
    public bool LiveOpCurrentShow;
    public bool LiveOpCurrentViewed;
    public bool LiveOpCurrentBuyed;
    public string LiveOpCurrentType;
    public List<string> LiveOpsDone;

    /// <summary>
    /// Shared output field. Each export assigns a fresh dictionary here and returns that same
    /// instance, so a later export does not change a dictionary already returned.
    /// </summary>
    Dictionary<string, object> d;

    /// <summary>
    /// ImportEventsDataFromDictionary replaces this with an array the length of the incoming list,
    /// so its length can differ from the 10 set in the constructor.
    /// </summary>
    public int[] nBuyedUpgradesNoCost;

    /// <summary>
    /// Sets every field to a usable default. The import methods leave absent keys alone, so these
    /// defaults remain for any key that is missing.
    /// </summary>
    public PDataEventLevelModel()
    {
        this.CurrentEventID = string.Empty;
        this.ThemeID = string.Empty;
        this.CurrentEventJsonVersion = 0;
        this.DateInit = new DateTime();
        this.DateEnd = new DateTime();
        this.CurrentTime = 0;
        this.ComingSoonNextLevelTime = 0;
        this.TimeOnPause = 0;
        this.TimeFirstPlay = 0;
        this.CurrentAmount = 0;
        this.BondsClaimedLifeTime = 0;
        this.TotalAmount = 0;
        this.TimeFinishAdBooster = 0;
        this.TotalAmountSecond = 0;

        this.Boosters = 1;
        this.adBoosterLength = 4;
        this.numSellEmpire = 0;
        this.timeLastSellEmpire = 0;
        this.ArrChallengesCurrent = new Dictionary<string, int>();
        this.AmountLastSellEmpire = 0;

        this.InvestmentsEnabled = new bool[] { true, false, false, false, false, false, false };

        this.isUserNotified = false;
        this.ExtraMultiplierAdBooster = 2;
        this.PremiumPaid = false;
        // The starting countdown comes from a constant on Renmera_script instead of being set
        // here.
        this.TimeNextShowMinigame = Renmera_script.TIME_TO_SHOW_MINIGAME_BUTTON;
        this.MinigameSelector = true;
        this.ArrChallengesDone = new List<string>();

        this.Claims = new Dictionary<string, PDataClaimModel>();
        this.NewClaims = false;
        this.EventFinished = false;
        this.EventStarted = false;
        this.EventRewarded = false;
        this.ArrTutorialSteps = new bool[2];
        this.BondsClaimed = 0;
        this.RankingPosition = -1;
        this.TotalPlayers = 0;
        // Filled with zeros, so each counter starts at 0.
        this.nBuyedUpgradesNoCost = new int[10]; // Size based on number of CANON UPGRADES (because they need statitistic counter in this local model)

        this.LiveOpCurrentID = string.Empty;
        this.LiveOpCurrentTime = 0;
        this.LiveOpCurrentShow = false;
        this.LiveOpCurrentViewed = false;
        this.LiveOpCurrentBuyed = false;
        this.LiveOpCurrentType = string.Empty;
        this.LiveOpsDone = new List<string>();
    }

    // Use new user request to add initial values based on current newEvent (backEndModel)
    public void SetInitialValues(EventItem newEvent )
    {
        // Only these five identity fields change. Progress, claims and live-op fields keep their
        // current values.
        this.CurrentEventID = newEvent.eventid;
        this.ThemeID = newEvent.jsonid;
        this.CurrentEventJsonVersion = newEvent.jsonversion;
        this.DateInit = newEvent.dateinit;
        this.DateEnd = newEvent.dateend;
    }

    /// <summary>
    /// Create and return dictionary
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, object> ExportToDictionary()
    {
        // Writes the same keys that ImportFromDat reads, boxed as the types its casts expect: long
        // for times, string for large amounts and int for counters.
        d = new Dictionary<string, object>();

        d.Add("CurrentEventID", CurrentEventID);
        d.Add("ThemeID", ThemeID);
        d.Add("CurrentEventJsonVersion", CurrentEventJsonVersion);
        // The cast truncates toward zero. ImportFromDat unboxes this value with (long), so the
        // boxed type must stay long.
        d.Add("CurrentTime", (long)CurrentTime);
        d.Add("DateInit", DateInit.ToString());
        d.Add("DateEnd", DateEnd.ToString()); 
        d.Add("ComingSoonNextLevelTime", (long)ComingSoonNextLevelTime);

        d.Add("TimeOnPause", (long)TimeOnPause);
        d.Add("TimeFirstPlay", (long)TimeFirstPlay);
        // "N0" rounds to a whole number with group separators, the commas are removed, and the
        // result is left-padded with '0' to Renmera_script.HighNumberTDigits characters. For
        // example, 1234567.8 becomes "1,234,568", then "1234568", then that number with leading
        // zeros. double.Parse in ImportFromDat accepts the leading zeros.
        d.Add("CurrentAmount", CurrentAmount.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
        d.Add("BondsClaimedLifeTime", BondsClaimedLifeTime.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
        d.Add("BondsClaimed", BondsClaimed.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
        d.Add("TotalAmount", TotalAmount.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));        
        d.Add("TimeFinishAdBooster", (long)TimeFinishAdBooster);
        // This also updates the field as a side effect. If TimeFirstPlay is still 0, the divisor
        // is the full value returned by GetSecondsNowFromServer(). If the difference is 0, double
        // division gives Infinity or NaN and does not throw.
        TotalAmountSecond = TotalAmount / (Renmera_script.GetSecondsNowFromServer() - TimeFirstPlay);
        d.Add("TotalAmountSecond", TotalAmountSecond.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));

        ////Colección de cubos
        d.Add("ArrGenerators", ArrGenerators);


        ////Colección Upgrades
        d.Add("ArrUpgrades", ArrUpgrades);
        d.Add("ArrUpgradesBonds", ArrUpgradesBonds);


        d.Add("PushNotificationIDs", PushNotificationIDs);

        d.Add("Boosters", Boosters);
        d.Add("adBoosterLength", adBoosterLength);
        d.Add("TimeNextShowMinigame", TimeNextShowMinigame);
        d.Add("MinigameSelector", MinigameSelector);

        // Gifts
        _claims = new Dictionary<string, Dictionary<string, object>>(Claims.Count);
        foreach (KeyValuePair<string, PDataClaimModel> item in Claims)
        {
            _claims[item.Key] = Claims[item.Key].ExportToDictionary();
        }
        d.Add("Claims", _claims);

        d.Add("numSellEmpire", numSellEmpire);
        d.Add("timeLastSellEmpire", (long)timeLastSellEmpire);
        // Stored as the live Dictionary<string, int>, which ImportFromDat casts back to that exact
        // type.
        d.Add("ArrChallengesCurrent", ArrChallengesCurrent);
        d.Add("AmountLastSellEmpire", AmountLastSellEmpire.ToString("N0").Replace(",", string.Empty).PadLeft(Renmera_script.HighNumberTDigits, '0'));
        d.Add("ArrChallengesDone", ArrChallengesDone);

        d.Add("InvestmentsEnabled", InvestmentsEnabled);

        d.Add("isUserNotified", isUserNotified);
        d.Add("ArrTutorialSteps", ArrTutorialSteps);

        d.Add("NewClaims", NewClaims);
        d.Add("EventFinished", EventFinished);
        d.Add("EventStarted", EventStarted);
        d.Add("EventRewarded", EventRewarded);

        // RankingPrizes may still be null, because the constructor never assigns it.
        d.Add("RankingPrizes", RankingPrizes);
        d.Add("RankingPosition", RankingPosition);
        d.Add("TotalPlayers", TotalPlayers);
        d.Add("ExtraMultiplierAdBooster", ExtraMultiplierAdBooster);
        d.Add("PremiumPaid", PremiumPaid);
        d.Add("nBuyedUpgradesNoCost", nBuyedUpgradesNoCost);

        d.Add("LiveOpCurrentID", LiveOpCurrentID);
        d.Add("LiveOpCurrentTime", (long)LiveOpCurrentTime);
        d.Add("LiveOpCurrentShow", LiveOpCurrentShow);
        d.Add("LiveOpCurrentViewed", LiveOpCurrentViewed);
        d.Add("LiveOpCurrentBuyed", LiveOpCurrentBuyed);
        d.Add("LiveOpCurrentType", LiveOpCurrentType);
        d.Add("LiveOpsDone", LiveOpsDone);

        // The caller gets the same instance that is held in the field d.
        return d;
    }

    /// <summary>
    /// Create and return dictionary for RalreTro
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, object> ExportToDictionaryRalreTro()
    {
        // Holds the same data as ExportToDictionary, but times and amounts stay as doubles instead
        // of long values and padded strings. ImportFromDat casts with (long) and (string) and
        // cannot read that output, while ImportEventsDataFromDictionary parses through ToString
        // and accepts both forms.
        d = new Dictionary<string, object>();

        d.Add("CurrentEventID", CurrentEventID);
        d.Add("ThemeID", ThemeID);
        d.Add("CurrentEventJsonVersion", CurrentEventJsonVersion);
        d.Add("CurrentTime", CurrentTime);
        d.Add("DateInit", DateInit.ToString());
        d.Add("DateEnd", DateEnd.ToString());
        d.Add("ComingSoonNextLevelTime", ComingSoonNextLevelTime);

        d.Add("TimeOnPause", TimeOnPause);
        d.Add("TimeFirstPlay", TimeFirstPlay);
        d.Add("CurrentAmount", CurrentAmount);
        d.Add("BondsClaimedLifeTime", BondsClaimedLifeTime);
        d.Add("TotalAmount", TotalAmount);
        d.Add("TimeFinishAdBooster", TimeFinishAdBooster);
        // Same calculation and side effect as in ExportToDictionary, here kept as a raw double.
        TotalAmountSecond = TotalAmount / (Renmera_script.GetSecondsNowFromServer() - TimeFirstPlay);
        d.Add("TotalAmountSecond", TotalAmountSecond);

        ////Colección de cubos
        d.Add("ArrGenerators", ArrGenerators);


        ////Colección Upgrades
        d.Add("ArrUpgrades", ArrUpgrades);
        d.Add("ArrUpgradesBonds", ArrUpgradesBonds);

        d.Add("PushNotificationIDs", PushNotificationIDs);

        d.Add("Boosters", Boosters);
        d.Add("adBoosterLength", adBoosterLength);
        d.Add("TimeNextShowMinigame", TimeNextShowMinigame);
        d.Add("MinigameSelector", MinigameSelector);

        // Gifts
        _claims = new Dictionary<string, Dictionary<string, object>>(Claims.Count);
        foreach (KeyValuePair<string, PDataClaimModel> item in Claims)
        {
            // Claims are nested using the claim's own ExportToDictionary, the same as in the other
            // export.
            _claims[item.Key] = Claims[item.Key].ExportToDictionary();
        }
        d.Add("Claims", _claims);


        d.Add("numSellEmpire", numSellEmpire);
        d.Add("timeLastSellEmpire", timeLastSellEmpire);
        d.Add("ArrChallengesCurrent", ArrChallengesCurrent);
        d.Add("AmountLastSellEmpire", AmountLastSellEmpire);
        d.Add("ArrChallengesDone", ArrChallengesDone);

        d.Add("InvestmentsEnabled", InvestmentsEnabled);

        d.Add("isUserNotified", isUserNotified);
        d.Add("ArrTutorialSteps", ArrTutorialSteps);

        d.Add("NewClaims", NewClaims);
        d.Add("EventFinished", EventFinished);
        d.Add("EventStarted", EventStarted);
        d.Add("EventRewarded", EventRewarded);	

		// Written here as a raw double, where ExportToDictionary writes a padded string.
		d.Add("BondsClaimed", BondsClaimed);
        d.Add("RankingPrizes", RankingPrizes);
        d.Add("RankingPosition", RankingPosition);
        d.Add("TotalPlayers", TotalPlayers);
        d.Add("ExtraMultiplierAdBooster", ExtraMultiplierAdBooster);
        d.Add("PremiumPaid", PremiumPaid);
        d.Add("nBuyedUpgradesNoCost", nBuyedUpgradesNoCost);

        d.Add("LiveOpCurrentID", LiveOpCurrentID);
        d.Add("LiveOpCurrentTime", LiveOpCurrentTime);
        d.Add("LiveOpCurrentShow", LiveOpCurrentShow);
        d.Add("LiveOpCurrentViewed", LiveOpCurrentViewed);
        d.Add("LiveOpCurrentBuyed", LiveOpCurrentBuyed);
        d.Add("LiveOpCurrentType", LiveOpCurrentType);
        d.Add("LiveOpsDone", LiveOpsDone);

        return d;
    }

    /// <summary>
    /// Import data from dictionary loaded from disk (avoid Event* values)
    /// </summary>
    /// <param name="d"></param>
    public void ImportFromDat(Dictionary<string, object> d)
    {
        // Each value is unboxed or cast to the exact type that ExportToDictionary stored. A value
        // boxed as another type, such as an int where a long is expected, throws
        // InvalidCastException and stops the rest of the import.
        if (d.ContainsKey("CurrentEventID")) { this.CurrentEventID = (string)d["CurrentEventID"]; }
        if (d.ContainsKey("ThemeID")) { this.ThemeID = (string)d["ThemeID"]; }
        // Counters are unboxed with (int), so the dictionary must contain boxed ints for these
        // keys.
        if (d.ContainsKey("CurrentEventJsonVersion")) { this.CurrentEventJsonVersion = (int)d["CurrentEventJsonVersion"]; }
        // The boxed long written by ExportToDictionary is converted back to a double. Any fraction
        // was already dropped on export.
        if (d.ContainsKey("CurrentTime")) { this.CurrentTime = Convert.ToDouble((long)d["CurrentTime"]); }
        if (d.ContainsKey("ComingSoonNextLevelTime")) { this.ComingSoonNextLevelTime = Convert.ToDouble((long)d["ComingSoonNextLevelTime"]); }
        if (d.ContainsKey("TimeOnPause")) this.TimeOnPause = Convert.ToDouble((long)d["TimeOnPause"]);
        if (d.ContainsKey("TimeFirstPlay")) this.TimeFirstPlay = Convert.ToDouble((long)d["TimeFirstPlay"]);
        // Parses the zero-padded integer string written by ExportToDictionary.
        if (d.ContainsKey("CurrentAmount")) { this.CurrentAmount = double.Parse((string)d["CurrentAmount"]); }
        if (d.ContainsKey("BondsClaimedLifeTime")) { this.BondsClaimedLifeTime = double.Parse((string)d["BondsClaimedLifeTime"]); }
        if (d.ContainsKey("TotalAmount")) { this.TotalAmount = double.Parse((string)d["TotalAmount"]); }
        if (d.ContainsKey("TimeFinishAdBooster")) { this.TimeFinishAdBooster = Convert.ToDouble((long)d["TimeFinishAdBooster"]); }

        ////Colección de cubos
        if (d.ContainsKey("ArrGenerators")) { this.ArrGenerators = (Dictionary<string, object>[])d["ArrGenerators"]; }


        ////Colección Upgrades
        if (d.ContainsKey("ArrUpgrades")) { this.ArrUpgrades = (Dictionary<string, object>[])d["ArrUpgrades"]; }
        if (d.ContainsKey("ArrUpgradesBonds")) { this.ArrUpgradesBonds = (Dictionary<string, object>[])d["ArrUpgradesBonds"]; }

        if (d.ContainsKey("PushNotificationIDs")) { PushNotificationIDs = (int[])d["PushNotificationIDs"]; }
        if (d.ContainsKey("Boosters")) { this.Boosters = (int)d["Boosters"]; }
        if (d.ContainsKey("adBoosterLength")) { this.adBoosterLength = (int)d["adBoosterLength"]; }
        if (d.ContainsKey("TimeNextShowMinigame")) { this.TimeNextShowMinigame = (int)d["TimeNextShowMinigame"]; }
        // Convert.ToBoolean accepts a boxed bool or the strings "True" and "False".
        if (d.ContainsKey("MinigameSelector")) { this.MinigameSelector = Convert.ToBoolean(d["MinigameSelector"]); }

        if (d.ContainsKey("ArrChallengesDone"))
        {
            // The cast can give null when the stored value is null. The check below replaces that
            // with an empty list.
            this.ArrChallengesDone = (List<string>)d["ArrChallengesDone"];
            if (this.ArrChallengesDone == null)
            {
                this.ArrChallengesDone = new List<string>();
            }
        }

        // Gifts
        if (d.ContainsKey("Claims"))
        {
            // Existing entries with the same key are overwritten, and claims not in the saved data
            // stay in Claims.
            _claims = (Dictionary<string, Dictionary<string, object>>)d["Claims"];
            foreach (KeyValuePair<string, Dictionary<string, object>> item in _claims)
            {
                _pDataClaimModel = new PDataClaimModel();
                _pDataClaimModel.ImportFromDat(item.Value);
                Claims[item.Key] = _pDataClaimModel; 
            }
        }

        if (d.ContainsKey("numSellEmpire")) { this.numSellEmpire = (int)d["numSellEmpire"]; }
        if (d.ContainsKey("timeLastSellEmpire")) { this.timeLastSellEmpire = Convert.ToDouble((long)d["timeLastSellEmpire"]); }
        if (d.ContainsKey("ArrChallengesCurrent")) { this.ArrChallengesCurrent = (Dictionary<string, int>)d["ArrChallengesCurrent"]; }
        if (d.ContainsKey("AmountLastSellEmpire")) { this.AmountLastSellEmpire = double.Parse((string)d["AmountLastSellEmpire"]); }

        if (d.ContainsKey("InvestmentsEnabled")) { this.InvestmentsEnabled = (bool[])d["InvestmentsEnabled"]; }

        if (d.ContainsKey("isUserNotified")) { this.isUserNotified = Convert.ToBoolean(d["isUserNotified"]); }
        if (d.ContainsKey("NewClaims")) { this.NewClaims = Convert.ToBoolean(d["NewClaims"]); }
        if (d.ContainsKey("EventFinished")) { this.EventFinished = Convert.ToBoolean(d["EventFinished"]); }
        if (d.ContainsKey("EventStarted")) { this.EventStarted = Convert.ToBoolean(d["EventStarted"]); }
        if (d.ContainsKey("EventRewarded")) { this.EventRewarded = Convert.ToBoolean(d["EventRewarded"]); }
        if (d.ContainsKey("ArrTutorialSteps")) { this.ArrTutorialSteps = (bool[])d["ArrTutorialSteps"]; }
        // On a failed parse, TryParse sets the field to default(DateTime) and does not throw. The
        // null check comes before the string cast.
        if (d.ContainsKey("DateEnd") && d["DateEnd"] != null) { DateTime.TryParse((string)d["DateEnd"], out this.DateEnd); }
        if (d.ContainsKey("DateInit") && d["DateInit"] != null) { DateTime.TryParse((string)d["DateInit"], out this.DateInit); }

        if (d.ContainsKey("BondsClaimed"))
        {
            // ToString is used instead of a cast because ExportToDictionary saves a padded string
            // here and ExportToDictionaryRalreTro saves a double.
            string d_BondsClaimedString = d["BondsClaimed"].ToString();
            try
            {
                BondsClaimed = double.Parse(d_BondsClaimedString);

                // A negative parsed value is replaced with Int64.MaxValue, the same value used
                // when parsing fails.
                if (BondsClaimed < 0)
                {
                    BondsClaimed = Int64.MaxValue;
                }
            }
            catch
            {
                BondsClaimed = Int64.MaxValue;
            }
        }

        if (d.ContainsKey("RankingPrizes")) { this.RankingPrizes = (int[])d["RankingPrizes"]; }
        if (d.ContainsKey("RankingPosition")) { this.RankingPosition = (int)d["RankingPosition"]; }
        if (d.ContainsKey("TotalPlayers")) { this.TotalPlayers = (int)d["TotalPlayers"]; }
        if (d.ContainsKey("ExtraMultiplierAdBooster")) { this.ExtraMultiplierAdBooster = (int)d["ExtraMultiplierAdBooster"]; }
        if (d.ContainsKey("PremiumPaid")) { this.PremiumPaid = Convert.ToBoolean(d["PremiumPaid"]); }

        if (d.ContainsKey("nBuyedUpgradesNoCost")) { this.nBuyedUpgradesNoCost = (int[])d["nBuyedUpgradesNoCost"]; }

        if (d.ContainsKey("LiveOpCurrentID")) { this.LiveOpCurrentID = (string)d["LiveOpCurrentID"]; }
        if (d.ContainsKey("LiveOpCurrentTime"))
        {
            try
            {
                // Any value not boxed as a long is caught here and sets LiveOpCurrentTime to 0. An
                // invalid value here therefore does not stop the import, unlike the keys above.
                this.LiveOpCurrentTime = Convert.ToDouble((long)d["LiveOpCurrentTime"]);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Avoiding player data reset #2");
                this.LiveOpCurrentTime = 0;
            }
        }
        if (d.ContainsKey("LiveOpCurrentShow")) { this.LiveOpCurrentShow = Convert.ToBoolean(d["LiveOpCurrentShow"]); }
        if (d.ContainsKey("LiveOpCurrentViewed")) { this.LiveOpCurrentViewed = Convert.ToBoolean(d["LiveOpCurrentViewed"]); }
        if (d.ContainsKey("LiveOpCurrentBuyed")) { this.LiveOpCurrentBuyed = Convert.ToBoolean(d["LiveOpCurrentBuyed"]); }
        if (d.ContainsKey("LiveOpCurrentType")) { this.LiveOpCurrentType = (string)d["LiveOpCurrentType"]; }
        if (d.ContainsKey("LiveOpsDone"))
        {
            // As with ArrChallengesDone, a null list is replaced with an empty one.
            this.LiveOpsDone = (List<string>)d["LiveOpsDone"];
            if (this.LiveOpsDone == null)
            {
                this.LiveOpsDone = new List<string>();
            }
        }
    }

    /// <summary>
    /// Imports loosely typed data. Numbers are read with Parse(output.ToString()), so a boxed int,
    /// long, double or numeric string all work. Collections must arrive as List&lt;object&gt; or
    /// Dictionary&lt;string, object&gt;. A key that is missing or null leaves the field unchanged.
    /// Scalar parse failures are not caught and stop the method, with earlier fields already set.
    /// </summary>
    public void ImportEventsDataFromDictionary(Dictionary<string, object> d)
    {
        // The second lookup repeats the null check on the value already in output, so a key that
        // is present but null is skipped.
        if (d.TryGetValue("CurrentEventID", out object output)) { if (d["CurrentEventID"] != null) { this.CurrentEventID = output.ToString(); } }
        if (d.TryGetValue("ThemeID", out output)) { if (d["ThemeID"] != null) { this.ThemeID = output.ToString(); } }
        if (d.TryGetValue("CurrentEventJsonVersion", out output)) { if (d["CurrentEventJsonVersion"] != null) { this.CurrentEventJsonVersion = int.Parse(output.ToString()); } }
        if (d.TryGetValue("CurrentTime", out output)) { if (d["CurrentTime"] != null) { this.CurrentTime = double.Parse(output.ToString()); } }
        if (d.TryGetValue("ComingSoonNextLevelTime", out output)) { if (d["ComingSoonNextLevelTime"] != null) { this.ComingSoonNextLevelTime = double.Parse(output.ToString()); } }
        if (d.TryGetValue("TimeOnPause", out output)) { if (d["TimeOnPause"] != null) { this.TimeOnPause = double.Parse(output.ToString()); } }
        if (d.TryGetValue("TimeFirstPlay", out output)) { if (d["TimeFirstPlay"] != null) { this.TimeFirstPlay = double.Parse(output.ToString()); } }
        if (d.TryGetValue("CurrentAmount", out output)) { if (d["CurrentAmount"] != null) { this.CurrentAmount = double.Parse(output.ToString()); } }
        if (d.TryGetValue("BondsClaimedLifeTime", out output)) { if (d["BondsClaimedLifeTime"] != null) { this.BondsClaimedLifeTime = double.Parse(output.ToString()); } }
        if (d.TryGetValue("TotalAmount", out output)) { if (d["TotalAmount"] != null) { this.TotalAmount = double.Parse(output.ToString()); } }
        if (d.TryGetValue("TimeFinishAdBooster", out output)) { if (d["TimeFinishAdBooster"] != null) { this.TimeFinishAdBooster = double.Parse(output.ToString()); } }

        ////Colección de cubos
        if (d.TryGetValue("ArrGenerators", out output)) {
            if (d["ArrGenerators"] != null) {

                try
                {
                    // A cast failure anywhere in this block is caught and logged. Because
                    // ArrGenerators is assigned before the loop, a failure partway leaves an array
                    // with some entries filled and the rest null.
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;
                    ArrGenerators = new Dictionary<string, object>[oListLength];

                    for (int i = 0; i < oListLength; i++)
                    {
                        ArrGenerators[i] = (Dictionary<string, object>)oList[i];
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] ArrGenerators " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }   
        }

        ////Colección Upgrades
        if (d.TryGetValue("ArrUpgrades", out output)) {
            if (d["ArrUpgrades"] != null) {
                try
                {
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;
                    ArrUpgrades = new Dictionary<string, object>[oListLength];

                    for (int i = 0; i < oListLength; i++)
                    {
                        ArrUpgrades[i] = (Dictionary<string, object>)oList[i];
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] ArrUpgrades " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }   
        }


        if (d.TryGetValue("ArrUpgradesBonds", out output)) {
            if (d["ArrUpgradesBonds"] != null) {
                try
                {
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;
                    ArrUpgradesBonds = new Dictionary<string, object>[oListLength];

                    for (int i = 0; i < oListLength; i++)
                    {
                        ArrUpgradesBonds[i] = (Dictionary<string, object>)oList[i];
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] ArrUpgradesBonds " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }    
        }

        if (d.TryGetValue("Boosters", out output)) { if (d["Boosters"] != null) { this.Boosters = int.Parse(output.ToString()); } }
        if (d.TryGetValue("adBoosterLength", out output)) { if (d["adBoosterLength"] != null) { this.adBoosterLength = int.Parse(output.ToString()); } }
        if (d.TryGetValue("TimeNextShowMinigame", out output)) { if (d["TimeNextShowMinigame"] != null) { this.TimeNextShowMinigame = int.Parse(output.ToString()); } }
        // Convert.ToBoolean accepts a bool or its string form. Other strings throw out of the
        // method here, because this line is outside any try.
        if (d.TryGetValue("MinigameSelector", out output)) { if (d["MinigameSelector"] != null) { this.MinigameSelector = Convert.ToBoolean(output); } }

        // Gifts
        if (d.TryGetValue("Claims", out output)) {
            if (d["Claims"] != null) {
                try
                {
                    // Each inner value must be a Dictionary<string, object>. Claims already stored
                    // before a failing entry stay in Claims.
                    Dictionary<string, object> oDict = (Dictionary<string, object>)output;

                    PDataClaimModel pDataClaimModel;
                    Dictionary<string, object> oDictItem;

                    foreach (KeyValuePair<string, object> item in oDict)
                    {
                        oDictItem = (Dictionary<string, object>)item.Value;

                        pDataClaimModel = new PDataClaimModel();
                        // Uses the claim's dictionary import, not ImportFromDat, to match this
                        // method's loose input types.
                        pDataClaimModel.ImportClaimsDataFromDictionary(oDictItem);

                        Claims[item.Key] = pDataClaimModel;
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: Claims " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }   
        }

        if (d.TryGetValue("numSellEmpire", out output)) { if (d["numSellEmpire"] != null) { this.numSellEmpire = int.Parse(output.ToString()); } }
        if (d.TryGetValue("timeLastSellEmpire", out output)) { if (d["timeLastSellEmpire"] != null) { this.timeLastSellEmpire = double.Parse(output.ToString()); } }
        if (d.TryGetValue("AmountLastSellEmpire", out output)) { if (d["AmountLastSellEmpire"] != null) { this.AmountLastSellEmpire = double.Parse(output.ToString()); } }

        if (d.TryGetValue("ArrChallengesDone", out output))
        {
            if (d["ArrChallengesDone"] != null) {
                try
                {
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;

                    for (int i = 0; i < oListLength; i++)
                    {
                        // Entries are appended without clearing or checking for duplicates, so
                        // importing the same data twice adds each id twice.
                        this.ArrChallengesDone.Add(oList[i].ToString());
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] ArrChallengesDone " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }   
        }

        if (d.TryGetValue("ArrChallengesCurrent", out output)) {
            if (d["ArrChallengesCurrent"] != null) {

                try
                {
                    Dictionary<string, object> oDict = (Dictionary<string, object>)output;

                    foreach (KeyValuePair<string, object> item in oDict)
                    {
                        // Merges key by key. For example, an existing entry "a" = 1 with incoming
                        // "a" = "3" becomes 3, and keys not in the input keep their values.
                        ArrChallengesCurrent[item.Key] = int.Parse(item.Value.ToString());
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] ArrChallengesCurrent " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }   
        }

         if (d.TryGetValue("InvestmentsEnabled", out output))
         {
            if (d["InvestmentsEnabled"] != null) {

                try
                {
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;

                    // The array is replaced before the loop, so a non-bool element partway through
                    // leaves later slots false.
                    this.InvestmentsEnabled = new bool[oListLength];

                    for (int i = 0; i < oListLength; i++)
                    {
                        // Unboxes with (bool), so string values such as "true" throw and are
                        // logged by the catch.
                        this.InvestmentsEnabled[i] = (bool)oList[i];
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] InvestmentsEnabled " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }
        }

        if (d.TryGetValue("isUserNotified", out output)) { if (d["isUserNotified"] != null) { this.isUserNotified = Convert.ToBoolean(output); } }
        if (d.TryGetValue("PremiumPaid", out output)) { if (d["PremiumPaid"] != null) { this.PremiumPaid = Convert.ToBoolean(output); } }

        if (d.TryGetValue("NewClaims", out output)) { if (d["NewClaims"] != null) { this.NewClaims = Convert.ToBoolean(output); } }
        if (d.TryGetValue("EventFinished", out output)) { if (d["EventFinished"] != null) { this.EventFinished = Convert.ToBoolean(output); } }
        if (d.TryGetValue("EventStarted", out output)) { if (d["EventStarted"] != null) { this.EventStarted = Convert.ToBoolean(output); } }
        if (d.TryGetValue("EventRewarded", out output)) { if (d["EventRewarded"] != null) { this.EventRewarded = Convert.ToBoolean(output); } }

        if (d.TryGetValue("ArrTutorialSteps", out output))
        {
            if (d["ArrTutorialSteps"] != null) {

                try
                {
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;

                    for (int i = 0; i < oListLength; i++)
                    {
                        // Writes into the existing array. An incoming list longer than the array
                        // throws IndexOutOfRangeException once the end is passed, and the catch
                        // logs it, keeping the steps already written.
                        this.ArrTutorialSteps[i] = (bool)oList[i];
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] ArrTutorialSteps " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }
        }

        if (d.TryGetValue("DateEnd", out output))
        {
            // On a failed parse, TryParse sets DateEnd to default(DateTime) before the log line
            // runs.
            if (d["DateEnd"] != null && DateTime.TryParse(output.ToString(), out this.DateEnd) == false)
            {
                MainController.instance.ConsoleOutPut("DateEnd format exception", true, "PlayerData", "ImportFromDictionary");
            }
        }

        if (d.TryGetValue("DateInit", out output))
        {
            if (d["DateInit"] != null && DateTime.TryParse(output.ToString(), out this.DateInit) == false)
            {
                MainController.instance.ConsoleOutPut("DateInit format exception", true, "PlayerData", "ImportFromDictionary");
            }
        }

        if (d.TryGetValue("BondsClaimed", out output))
        {
            if (d["BondsClaimed"] != null)
            {
                // Unlike ImportFromDat, negative values are kept and a parse failure is not
                // caught.
                this.BondsClaimed = double.Parse(output.ToString());
            }
        }

        if (d.TryGetValue("RankingPosition", out output)) { if (d["RankingPosition"] != null) { this.RankingPosition = int.Parse(output.ToString()); } }
        if (d.TryGetValue("TotalPlayers", out output)) { if (d["TotalPlayers"] != null) { this.TotalPlayers = int.Parse(output.ToString()); } }
        if (d.TryGetValue("ExtraMultiplierAdBooster", out output)) { if (d["ExtraMultiplierAdBooster"] != null) { this.ExtraMultiplierAdBooster = int.Parse(output.ToString()); } }

        if (d.TryGetValue("nBuyedUpgradesNoCost", out output))
        {
            if (d["nBuyedUpgradesNoCost"] != null) {

                try
                {
                    // If parsing fails partway, the array has already been replaced and keeps
                    // zeros in the slots not yet filled.
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;

                    this.nBuyedUpgradesNoCost = new int[oListLength];

                    for (int i = 0; i < oListLength; i++)
                    {
                        this.nBuyedUpgradesNoCost[i] = int.Parse(oList[i].ToString());
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: nBuyedUpgradesNoCost " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }
        }

        if (d.TryGetValue("LiveOpCurrentID", out output)) { if (d["LiveOpCurrentID"] != null) { this.LiveOpCurrentID = output.ToString(); } }
        // TryParse sets LiveOpCurrentTime to 0 when the text is not a number, so a bad value does
        // not stop the import.
        if (d.TryGetValue("LiveOpCurrentTime", out output)) { if (d["LiveOpCurrentTime"] != null) { double.TryParse(output.ToString(), out this.LiveOpCurrentTime); } }
        if (d.TryGetValue("LiveOpCurrentShow", out output)) { if (d["LiveOpCurrentShow"] != null) { this.LiveOpCurrentShow = Convert.ToBoolean(output); } }
        if (d.TryGetValue("LiveOpCurrentViewed", out output)) { if (d["LiveOpCurrentViewed"] != null) { this.LiveOpCurrentViewed = Convert.ToBoolean(output); } }
        if (d.TryGetValue("LiveOpCurrentBuyed", out output)) { if (d["LiveOpCurrentBuyed"] != null) { this.LiveOpCurrentBuyed = Convert.ToBoolean(output); } }
        if (d.TryGetValue("LiveOpCurrentType", out output)) { if (d["LiveOpCurrentType"] != null) { this.LiveOpCurrentType = output.ToString(); } }
        if (d.TryGetValue("LiveOpsDone", out output))
        {
            if (d["LiveOpsDone"] != null)
            {
                try
                {
                    List<object> oList = (List<object>)output;
                    int oListLength = oList.Count;

                    for (int i = 0; i < oListLength; i++)
                    {
                        // Appended the same way as ArrChallengesDone, so entries already in the
                        // list remain and repeated imports can create duplicates.
                        this.LiveOpsDone.Add(oList[i].ToString());
                    }
                }
                catch (Exception e)
                {
                    MainController.instance.ConsoleOutPut("[ImportFromDictionary] CustomException: LiveOpsDone " + e.StackTrace, true, "PlayerData", "ImportFromDictionary");
                }
            }
        }
    }

    /// <summary>
    /// Returns whole and fractional days since TimeFirstPlay, taking the difference as seconds. For
    /// example, a difference of 129600 gives 129600 / 60 / 60 / 24 = 1.5.
    /// </summary>
    public float DaysPlayed()
    {
        // A value of 0 or less, including the constructor default of 0, gives 0 days instead of
        // dividing the full current timestamp.
        if (TimeFirstPlay > 0)
        {
            // The cast applies to the difference, so the three divisions are done in float.
            return (float)(Renmera_script.GetSecondsNowFromServer() - TimeFirstPlay) / 60 / 60 / 24;
        }
        else
        {
            return 0;
        }
    }
}

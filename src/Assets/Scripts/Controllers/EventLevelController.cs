/*
 * Keeps one level-bound event in sync across four places: the server event list, the shared
 * EventController.instance.currentLevelsEvent entry for _levelID, the player's saved data in
 * PData.EventLevels, and a JSON config file stored on the device. While the saved end date is
 * still ahead of server time, CheckCurrentLevel chooses between rebuilding from saved data when
 * offline, reusing the stored file, or downloading a fresh config. Downloaded text passes through
 * GetJSONData and PrepareEventFile into the file and _myJSONString. PrepareEvent then parses it,
 * fills the event model, copies event fields back into PData and marks the level loaded. Separate
 * methods handle expiry and the end-of-event ranking reward.
 */
using System;
using System.IO;
using RalreTro.ClientModels;
using SimpleJSON;
using UnityEngine;

public class EventLevelController
{
    /// <summary>
    /// The constructor appends themeID to this base, so each theme keeps its config in its own
    /// "enc&lt;themeID&gt;.dat" file under persistentDataPath.
    /// </summary>
    string EVENT_FILE_NAME = "enc";

    /// <summary>
    /// Raw JSON config text, filled by LoadEventJsonData or PrepareEventFile; PrepareEvent does
    /// nothing while it is null or empty.
    /// </summary>
    private string _myJSONString;
    /// <summary>
    /// Server event whose eventid equals _levelID, found by GetCurrentEvent; null when no such
    /// event exists.
    /// </summary>
    private EventModel _tempEventModel;
    /// <summary>
    /// Key into both PData.EventLevels and currentLevelsEvent, so both dictionaries need an entry
    /// for it before most methods run.
    /// </summary>
    private string _levelID;
    private MainController _MainController;

    public EventLevelController(string id, string themeID)
    {

        EVENT_FILE_NAME += themeID;
        _levelID = id;
        _myJSONString = string.Empty;
        _MainController = MainController.instance;
    }

    /// <summary>
    /// Acts only while the saved DateEnd is after server time. Offline, it restores the model from
    /// PData and loads the stored file. Online, it downloads when the saved json version or end
    /// date differs from the server event, or when a fresh entry has no saved event id. Otherwise
    /// it loads the stored file and falls back to a download if the file is missing.
    /// </summary>
    public void CheckCurrentLevel()
    {
        // Example: a DateEnd timestamp 1000 seconds after server now gives 1000 > 0 and continues;
        // zero or negative does nothing here and is left to CheckEventStatus.
        if (Renmera_script.DateToTimestamp(_MainController.PData.EventLevels[_levelID].DateEnd) - Renmera_script.GetSecondsNowFromServer() > 0d)
        {
            if (!_MainController.InternetAvailable)
            {
                // The model fields must be restored from saved data before the cached file is
                // parsed, because PrepareEvent copies them back into PData.
                UpdateCEventWithPData();
                if (LoadEventJsonData())
                {
                    PrepareEvent();
                }
            }
            else
            {
                GetCurrentEvent();
                // Nothing is loaded unless the server list holds an event for this level with a
                // non-empty eventid.
                if (_tempEventModel != null && !string.IsNullOrEmpty(_tempEventModel.EventData.eventid))
                {
                    if (!EventController.instance.currentLevelsEvent.ContainsKey(_levelID) ||
                        string.IsNullOrEmpty(EventController.instance.currentLevelsEvent[_levelID].EventData.eventid))
                    {
                        // An empty saved id means the level was never set up; a version or
                        // end-date mismatch means the cached file is stale.
                        if (string.IsNullOrEmpty(_MainController.PData.EventLevels[_levelID].CurrentEventID) ||
                            _MainController.PData.EventLevels[_levelID].CurrentEventJsonVersion != _tempEventModel.EventData.jsonversion ||
                            _MainController.PData.EventLevels[_levelID].DateEnd != _tempEventModel.EventData.dateend)
                        {
                            EventController.instance.currentLevelsEvent[_levelID] = _tempEventModel;
                            DownloadEvent();
                        }
                        else
                        {
                            EventController.instance.currentLevelsEvent[_levelID] = _tempEventModel;
                            if (LoadEventJsonData())
                            {
                                PrepareEvent();
                            }
                            else
                            {
                                DownloadEvent();
                            }
                        }
                    }
                    else
                    {
                        // The in-memory entry already exists, so on a match it is kept as is
                        // rather than replaced by _tempEventModel.
                        if (_MainController.PData.EventLevels[_levelID].CurrentEventJsonVersion != _tempEventModel.EventData.jsonversion ||
                            _MainController.PData.EventLevels[_levelID].DateEnd != _tempEventModel.EventData.dateend)
                        {
                            EventController.instance.currentLevelsEvent[_levelID] = _tempEventModel;
                            DownloadEvent();
                        }
                        else
                        {
                            if (LoadEventJsonData())
                            {
                                PrepareEvent();
                            }
                            else
                            {
                                DownloadEvent();
                            }
                        }
                    }
                }
            }
        }
    }

    public void CheckEventStatus()
    {
        // Fires the end signal only when time is up, the event was started, TimeFirstPlay is
        // non-zero and no reward has been given yet.
        if ((Renmera_script.DateToTimestamp(_MainController.PData.EventLevels[_levelID].DateEnd) - Renmera_script.GetSecondsNowFromServer()) <= 0d && _MainController.PData.EventLevels[_levelID].EventStarted && _MainController.PData.EventLevels[_levelID].TimeFirstPlay != 0 && !_MainController.PData.EventLevels[_levelID].EventRewarded)
        {
            EventController.instance.SetEventLevelEnd(_levelID);
        }
    }

    public void CheckIfLevelIsDone()
    {
        // Compares against BackEnd.currentEvent; on a different end date it adopts that date and
        // rewrites PData, which also recomputes the timestamps and CurrentTime.
        if (EventController.instance.currentLevelsEvent[_levelID].EventData.dateend != _MainController.BackEnd.currentEvent.EventData.dateend)
        {
            EventController.instance.currentLevelsEvent[_levelID].EventData.dateend = _MainController.BackEnd.currentEvent.EventData.dateend;
            UpdatePDataWithCEvent();
        }
    }

    public void DownloadEvent()
    {
        // The level reads as not ready until PrepareEvent sets isLoaded back to true after a
        // successful response.
        EventController.instance.currentLevelsEvent[_levelID].isLoaded = false;
        // Handled in a callback: the json and xml fields are Base64-decoded to UTF-8 text, and the
        // xml is saved as "<jsonid>.xml" before the JSON is passed on.
        _MainController.BackEnd.GetEventConf(EventController.instance.currentLevelsEvent[_levelID].EventData.jsonid, (EventConfResponse response)=> {
                if(response != null)
                {
                    byte[] decompressedBytes = Convert.FromBase64String(response.json);
                    byte[] xmlBytes = Convert.FromBase64String(response.xml);
                    Renmera_script.SaveFileToPersistentData(EventController.instance.currentLevelsEvent[_levelID].EventData.jsonid + ".xml", System.Text.Encoding.UTF8.GetString(xmlBytes));
                    GetJSONData(true, System.Text.Encoding.UTF8.GetString(decompressedBytes));
                }
                else
                {
                    // A null response counts as failure with empty text, which only logs.
                    GetJSONData(false, string.Empty);
                }
        });  
    }

    public void GetJSONData(bool success, string jsonData)
    {
        if (success)
        {
            // The file step runs first so that _myJSONString holds the text before PrepareEvent
            // parses it.
            PrepareEventFile(jsonData);
            PrepareEvent();
        }
        else
        {
            _MainController.ConsoleOutPut("[GetLevelEvent] " + jsonData, true, "GetJSON", "GetJSONData");
        }
    }

    /// <summary>
    /// Creates the dictionary entry if it is missing, copies the parsed fields, syncs PData, builds
    /// challenges, then sets isLoaded and notifies the event screen.
    /// </summary>
    private void PrepareEvent()
    {
        if (!string.IsNullOrEmpty(_myJSONString))
        {
            var item = JSON.Parse(_myJSONString);
            if (!EventController.instance.currentLevelsEvent.ContainsKey(_levelID))
            {
                EventController.instance.currentLevelsEvent.Add(_levelID, new EventModel());
            }


            EventController.instance.currentLevelsEvent[_levelID].EventData.jsonid = item["jsonID"].Value;
            EventController.instance.currentLevelsEvent[_levelID].sellEmpireInitialBonds = item["sellEmpireInitialBonds"].AsInt;
            EventController.instance.currentLevelsEvent[_levelID].sellEmpireMultiplierBonds = item["sellEmpireMultiplierBonds"].AsInt;
            EventController.instance.currentLevelsEvent[_levelID].sellEmpireThieveTime = item["sellEmpireThiefTime"].AsInt;
            EventController.instance.currentLevelsEvent[_levelID].sellEmpireBondRatio = item["sellEmpireBondRatio"].AsFloat;
            // Runs after jsonid is set, so PData.ThemeID receives the parsed jsonID.
            UpdatePDataWithCEvent();
            EventController.instance.PrepareChallenges(item["challenges"].AsArray, _levelID);
            EventController.instance.currentLevelsEvent[_levelID].isLoaded = true;
            CanvasScreenEvents_script.Instance.PrepareLevelEvent(_levelID, true);
        }
    }

    /// <summary>
    /// Copies the model into PData. RankingPrizes is rebuilt at the rewards count, so rewards
    /// valued 500, 200 and 50 give {500, 200, 50}; OnEventFinished reads indexes 0 to 2.
    /// </summary>
    private void UpdatePDataWithCEvent()
    {
        _MainController.PData.EventLevels[_levelID].CurrentEventID = EventController.instance.currentLevelsEvent[_levelID].EventData.eventid;
        _MainController.PData.EventLevels[_levelID].CurrentEventJsonVersion = EventController.instance.currentLevelsEvent[_levelID].EventData.jsonversion;
        // ThemeID stores the jsonid, and UpdateCEventWithPData reads it back into jsonid.
        _MainController.PData.EventLevels[_levelID].ThemeID = EventController.instance.currentLevelsEvent[_levelID].EventData.jsonid;
        int rankingSize = EventController.instance.currentLevelsEvent[_levelID].EventData.rewards.Count;
        _MainController.PData.EventLevels[_levelID].RankingPrizes = new int[rankingSize];
        for (int i = 0; i < rankingSize; i++)
        {
            _MainController.PData.EventLevels[_levelID].RankingPrizes[i] = EventController.instance.currentLevelsEvent[_levelID].EventData.rewards[i].value;
        }
        EventController.instance.currentLevelsEvent[_levelID].dateInitTimeStamp = Renmera_script.DateToTimestamp(EventController.instance.currentLevelsEvent[_levelID].EventData.dateinit);
        EventController.instance.currentLevelsEvent[_levelID].dateEndTimeStamp = Renmera_script.DateToTimestamp(EventController.instance.currentLevelsEvent[_levelID].EventData.dateend);
        // Remaining seconds: an end timestamp of 10000 with server now at 9400 gives 600; the
        // value turns negative once the end has passed.
        _MainController.PData.EventLevels[_levelID].CurrentTime = EventController.instance.currentLevelsEvent[_levelID].dateEndTimeStamp - Renmera_script.GetSecondsNowFromServer();
        _MainController.PData.EventLevels[_levelID].DateInit = EventController.instance.currentLevelsEvent[_levelID].EventData.dateinit;
        _MainController.PData.EventLevels[_levelID].DateEnd = EventController.instance.currentLevelsEvent[_levelID].EventData.dateend;
    }

    /// <summary>
    /// The reverse of UpdatePDataWithCEvent, used offline; it indexes currentLevelsEvent directly,
    /// so the entry for _levelID must already exist. The type is always set to LEVEL.
    /// </summary>
    private void UpdateCEventWithPData()
    {
        EventController.instance.currentLevelsEvent[_levelID].EventData.eventid = _MainController.PData.EventLevels[_levelID].CurrentEventID;
        EventController.instance.currentLevelsEvent[_levelID].EventData.jsonid = _MainController.PData.EventLevels[_levelID].ThemeID;
        EventController.instance.currentLevelsEvent[_levelID].EventData.jsonversion = _MainController.PData.EventLevels[_levelID].CurrentEventJsonVersion;
        EventController.instance.currentLevelsEvent[_levelID].EventData.dateinit = _MainController.PData.EventLevels[_levelID].DateInit;
        EventController.instance.currentLevelsEvent[_levelID].EventData.dateend = _MainController.PData.EventLevels[_levelID].DateEnd;
        EventController.instance.currentLevelsEvent[_levelID].EventData.type = EventModel.EventType.LEVEL.ToString();
    }

    /// <summary>
    /// If either list is null, _tempEventModel keeps its previous value; Array.Find yields null
    /// when no eventid equals _levelID.
    /// </summary>
    private void GetCurrentEvent()
    {
        if (EventController.instance.levelEvents != null && _MainController.PData.EventLevels != null)
        {
            _tempEventModel = new EventModel();
            _tempEventModel = Array.Find(EventController.instance.levelEvents, item => item.EventData.eventid == _levelID);
        }
    }

    /// <summary>
    /// Acts only when CurrentTime is at or below zero, the event is finished and no reward has been
    /// given.
    /// </summary>
    public void OnEventFinished()
    {
        if (_MainController.DEBUGLOG)
            Debug.Log("[OnEventFinished]  --- LEVEL FINISHED: " + _levelID + ", position: " + _MainController.PData.EventLevels[_levelID].RankingPosition);
        if (_MainController.PData.EventLevels[_levelID].CurrentTime <= 0 && _MainController.PData.EventLevels[_levelID].EventFinished && !_MainController.PData.EventLevels[_levelID].EventRewarded)
        {
            // A position of 0 counts as unranked and becomes a random value from 110 to 399, since
            // the int Range excludes its upper bound; that is always above 100, so the prize is 0.
            if (_MainController.PData.EventLevels[_levelID].RankingPosition == 0)
            {
                _MainController.PData.EventLevels[_levelID].RankingPosition = UnityEngine.Random.Range(110, 400);
            }

            // Tiers: 1 uses RankingPrizes[0], 2–10 uses [1], 11–100 uses [2]; for example position
            // 7 pays RankingPrizes[1]. Positions below 1 make no call.
            if (_MainController.PData.EventLevels[_levelID].RankingPosition <= 100)
            {
                if (_MainController.PData.EventLevels[_levelID].RankingPosition == 1)
                {
                    CanvasScreenEndEvent.Instance.SetRankingValues(_MainController.PData.EventLevels[_levelID].RankingPrizes[0], _levelID);
                }
                if(_MainController.PData.EventLevels[_levelID].RankingPosition >= 2 && _MainController.PData.EventLevels[_levelID].RankingPosition <= 10)
                {
                    CanvasScreenEndEvent.Instance.SetRankingValues(_MainController.PData.EventLevels[_levelID].RankingPrizes[1], _levelID);
                }
                if(_MainController.PData.EventLevels[_levelID].RankingPosition >= 11 && _MainController.PData.EventLevels[_levelID].RankingPosition <= 100)
                {
                    CanvasScreenEndEvent.Instance.SetRankingValues(_MainController.PData.EventLevels[_levelID].RankingPrizes[2], _levelID);
                }
            }
            else
            {
                CanvasScreenEndEvent.Instance.SetRankingValues(0, _levelID);
            }
        }
    }

    /// <summary>
    /// If saving succeeds, the new text becomes current and the saved version is updated; if saving
    /// fails, the older file on disk is loaded instead, so _myJSONString may hold the previous
    /// config.
    /// </summary>
    private void PrepareEventFile(string jsonData)
    {
        if (SaveNewVersion(jsonData))
        {
            _myJSONString = jsonData;
            _MainController.PData.EventLevels[_levelID].CurrentEventJsonVersion = EventController.instance.currentLevelsEvent[_levelID].EventData.jsonversion;
        }
        else
        {
            if (!LoadEventJsonData())
            {
                _MainController.ConsoleOutPut("[LoadEventJsonData] Error getting the json file from device", true, "Event", "LoadEventJsonData");
            }
        }
    }

    /// <summary>
    /// Returns false only when the file is missing; the content is passed through
    /// decryptWithSignature, and an empty result makes PrepareEvent do nothing.
    /// </summary>
    private bool LoadEventJsonData()
    {
        if (File.Exists(Application.persistentDataPath + "/" + EVENT_FILE_NAME + ".dat"))
        {
            _myJSONString = Renmera_script.decryptWithSignature(File.ReadAllText(Application.persistentDataPath + "/" + EVENT_FILE_NAME + ".dat"));
        }
        else
        {
            _MainController.ConsoleOutPut("[LoadEventJsonData] Error getting the json file from device", true, "Event", "LoadEventJsonData");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Any exception during the write is logged and reported as false.
    /// </summary>
    private bool SaveNewVersion(string jsonText)
    {
        try
        {
            File.WriteAllText(Application.persistentDataPath + "/" + EVENT_FILE_NAME + ".dat", Renmera_script.encryptWithSignature(jsonText));
        }
        catch
        {
            _MainController.ConsoleOutPut("[SaveNewVersion] Error saving the json file into device", true, "Event", "SaveNewVersion");
            return false;
        }
        return true;
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using RalreTro.ClientModels;
using Fabric.Crashlytics;

/// <summary>
/// The persistent singleton of both scenes (HOME and EVENT): the player's data (PData, kept in encPlayerInfo.dat),
/// the scene switch (LoadLevel), the connection state and the backend facade (BackEnd).
/// It hosts on its own object the pieces that must live through both scenes: the backend facade, the API queue,
/// the events controller and the live-ops controller.
/// </summary>
public class MainController : MonoBehaviour
{
	public static MainController instance = null;

	private const string SAVE_FILE = "encPlayerInfo.dat";
	private const string SAVE_FILE_AUX = "encPlayerInfo_aux.dat";
	private const float TIME_CHECK_CONNECTION = 3f;	// past RalreTroController.CheckConnection's 2 s answer kept, so that each call checks
	private const float TIME_FIRST_ANSWER = 0.5f;

	[Header("Debug")]
	public bool DEBUGLOG = false;
	public bool DEBUGGAME = false;

	[HideInInspector]
	public PlayerData PData;
	[HideInInspector]
	public BackEndManager BackEnd;

	[HideInInspector]
	public string levelID = string.Empty;
	[HideInInspector]
	public Renmera_script.LEVELS currentScene = Renmera_script.LEVELS.HOME;
	[HideInInspector]
	public Renmera_script.LEVELS lastScene = Renmera_script.LEVELS.HOME;

	[HideInInspector]
	public bool InternetAvailable = false;
	[HideInInspector]
	public string CurrentAspectRatio = "169";

	[HideInInspector]
	public bool doingAd = false;
	[HideInInspector]
	public bool doingIAP = false;

	private int _lastEventLevelPosition = 0;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			// The HOME scene is loaded again: the first MainController goes on.
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		CurrentAspectRatio = Renmera_script.GetAspectRatio();

		// Loaded before the components are added: AddComponent runs their Awake at once, so any of
		// them that reads PData in Awake finds it set.
		LoadDatFileContent();

		// The pieces of both scenes that live on this object.
		BackEnd = GetOrAdd<BackEndManager>();
		GetOrAdd<RalreTroAPIRequests>();
		GetOrAdd<EventController>();
		GetOrAdd<LiveOpsController>();
	}

	void Start()
	{
		// A first start has no login id: it plays as a guest with the id of this device.
		if (string.IsNullOrEmpty(RalreTroController.LOGIN_ID))
		{
			RalreTroController.LOGIN_ID = SystemInfo.deviceUniqueIdentifier;
		}
		CheckConnection();
		// the health check answers later: a look within RalreTroController's 2 s takes the first answer
		InvokeRepeating("CheckConnection", TIME_FIRST_ANSWER, TIME_CHECK_CONNECTION);
	}

	/// <summary>
	/// Reuses a component already placed on this object, so each piece exists once.
	/// </summary>
	T GetOrAdd<T>() where T : Component
	{
		T component = gameObject.GetComponent<T>();
		if (component == null)
			component = gameObject.AddComponent<T>();
		return component;
	}

	void CheckConnection()
	{
		// With no RalreTroController the game counts as offline.
		bool available = RalreTroController.instance != null && RalreTroController.CheckConnection();
		// Acts only on a change, so going offline calls CheckLocalHasPriority once per drop, not
		// on every check.
		if (available != InternetAvailable)
		{
			if (DEBUGLOG)
				Debug.Log("[MainController] Internet available: " + available);
			InternetAvailable = available;
			if (!InternetAvailable && PData != null)
				PData.CheckLocalHasPriority();
		}
	}

	#region Levels
	/// <summary>
	/// Changes the scene: the loading splash of the level, then the HOME or EVENT scene.
	/// </summary>
	public void LoadLevel(Renmera_script.LEVELS level, string levelId = "")
	{
		if (DEBUGLOG)
			Debug.Log("[MainController] LoadLevel " + level + " " + levelId);

		// Leaving an event level: keep it saved.
		if (currentScene == Renmera_script.LEVELS.EVENT && NewLevelController.instance != null)
		{
			// Saved before LoadScene, while the level objects still exist.
			NewLevelController.instance.Save();
		}

		if (level == Renmera_script.LEVELS.HOME)
			UnsubscribeNewLevelSceneEvents();

		lastScene = currentScene;
		currentScene = level;
		// An empty levelId keeps the previous levelID, so entering EVENT without an id reopens the
		// last level.
		if (!string.IsNullOrEmpty(levelId))
			levelID = levelId;
		// The event level's art follows the theme of the event entered.
		if (level == Renmera_script.LEVELS.EVENT && ImageBankEvent.Instance != null && PData.EventLevels.ContainsKey(levelID))
			ImageBankEvent.Instance.GetCurrentLevel();

		if (CanvasScreenSceneSplash.Instance != null)
			CanvasScreenSceneSplash.Instance.LoadSceneBackground(level);

		SceneManager.LoadScene(level.ToString());

		if (level == Renmera_script.LEVELS.HOME)
		{
			// The events screen of the new HOME scene is filled from the events list.
			CancelInvoke("RefreshHomeLevel");
			Invoke("RefreshHomeLevel", 1f);
		}
	}

	void RefreshHomeLevel()
	{
		// A second LoadLevel within the second may already have left HOME.
		if (currentScene == Renmera_script.LEVELS.HOME)
		{
			BackEnd.GetCurrentEvent();
		}
	}

	/// <summary>
	/// Called by the event level when it starts: MainController follows its ranking.
	/// </summary>
	public void SubscribeForNewLevelSceneEvents()
	{
		currentScene = Renmera_script.LEVELS.EVENT;
		_lastEventLevelPosition = 0;
		if (PData.EventLevels.ContainsKey(levelID))
			_lastEventLevelPosition = PData.EventLevels[levelID].RankingPosition;

		// Removing before adding keeps a single subscription when the level starts again.
		BackEndManager.onNewRankingAlert -= OnNewRankingEventLevel;
		BackEndManager.onNewRankingAlert += OnNewRankingEventLevel;
	}

	void UnsubscribeNewLevelSceneEvents()
	{
		BackEndManager.onNewRankingAlert -= OnNewRankingEventLevel;
	}

	// The player's position in the event ranking changed: the arrow of the ranking button shows where to.
	void OnNewRankingEventLevel()
	{
		if (currentScene != Renmera_script.LEVELS.EVENT || CSMain.instance == null || !PData.EventLevels.ContainsKey(levelID))
			return;

		int position = PData.EventLevels[levelID].RankingPosition;
		// A position of 0 means unknown, so the arrow is cleared. From 12th to 9th the indicator
		// gets 12 - 9 = 3.
		if (_lastEventLevelPosition == 0 || position == 0)
			CSMain.instance.SetRankingIndicator(0);
		else
			CSMain.instance.SetRankingIndicator(_lastEventLevelPosition - position);
		_lastEventLevelPosition = position;
	}
	#endregion

	#region PlayerData
	/// <summary>
	/// Writes PData to encPlayerInfo.dat, as NewLevelController.Save does (the event level fills its part first).
	/// </summary>
	public void SaveDatFileContent()
	{
		try
		{
			// FillPlayerData runs only once the level has built its arrays and has its entry in
			// EventLevels.
			if (currentScene == Renmera_script.LEVELS.EVENT && NewLevelController.instance != null
				&& NewLevelController.instance.ArrGenerators != null && NewLevelController.instance.ArrUpgrades != null
				&& NewLevelController.instance.ArrUpgradesBonds != null && PData.EventLevels.ContainsKey(levelID))
			{
				NewLevelController.instance.FillPlayerData();
			}
			PData.ArrFriends = BackEnd.ExportFriends();

			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream())
			{
				formatter.Serialize(stream, PData.ExportToDictionary(false));
				// The aux file is written first and then copied over the main one. A failed write
				// leaves the main file as it was, and a stop between the delete and the copy
				// leaves aux, which LoadDatFileContent reads when the main file is missing.
				File.WriteAllText(Application.persistentDataPath + "/" + SAVE_FILE_AUX, Renmera_script.encryptData(Convert.ToBase64String(stream.ToArray())));
			}

			if (File.Exists(Application.persistentDataPath + "/" + SAVE_FILE))
			{
				File.Delete(Application.persistentDataPath + "/" + SAVE_FILE);
			}
			File.Copy(Application.persistentDataPath + "/" + SAVE_FILE_AUX, Application.persistentDataPath + "/" + SAVE_FILE);
		}
		catch (Exception ex)
		{
			ConsoleOutPut($"[SaveDatFileContent] {ex.StackTrace}, {ex.Message}", true, "MainController", "SaveDatFileContent");
		}
	}

	/// <summary>
	/// PData: the save that NewLevelController.Save (or SaveDatFileContent) wrote, else a new player.
	/// </summary>
	void LoadDatFileContent()
	{
		PData = null;
		Dictionary<string, object> d = ReadDatFile(SAVE_FILE);
		// The aux file is the fallback when the main file is missing or cannot be read.
		if (d == null)
			d = ReadDatFile(SAVE_FILE_AUX);

		if (d != null)
		{
			try
			{
				PlayerData loaded = new PlayerData();
				loaded.ImportFromDat(d);
				PData = loaded;
				RecoverProfile();
				if (DEBUGLOG)
					Debug.Log("[MainController] Player data loaded");
			}
			catch (Exception ex)
			{
				ConsoleOutPut($"[LoadDatFileContent] {ex.StackTrace}, {ex.Message}", true, "MainController", "LoadDatFileContent");
				PData = null;
			}
		}

		if (PData == null)
		{
			if (DEBUGLOG)
				Debug.Log("[MainController] New player");
			PData = new PlayerData();
			RecoverProfile();
		}
	}

	Dictionary<string, object> ReadDatFile(string fileName)
	{
		string path = Application.persistentDataPath + "/" + fileName;
		if (!File.Exists(path))
			return null;
		try
		{
			string base64 = Renmera_script.decryptData(File.ReadAllText(path));
			if (string.IsNullOrEmpty(base64))
				return null;
			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64)))
			{
				// Content of any other type gives null, which loads as a new player.
				return formatter.Deserialize(stream) as Dictionary<string, object>;
			}
		}
		catch (Exception ex)
		{
			ConsoleOutPut($"[ReadDatFile] {fileName}: {ex.Message}", true, "MainController", "ReadDatFile");
			return null;
		}
	}

	// The save keeps the profile in PlayerData's own fields (ImportFromDat): they go back to the profile,
	// as PlayerData.RecoverLocalProfile does (without the HOME canvas, which is not there yet).
	void RecoverProfile()
	{
		PData.Profile.name = PData.Name;
		PData.Profile.userdata.diamonds = PData.Diamonds;
		PData.Profile.userdata.chips = PData.Chips;
		// No stored multiplier: 1 without a team, 4 with one.
		if (PData.Multiplier <= 0)
			PData.Profile.userdata.multiplier = PData.Team == Renmera_script.TEAM.NONE ? 1 : 4;
		else
			PData.Profile.userdata.multiplier = PData.Multiplier;
		// No stored ad multiplier: 2.
		PData.Profile.userdata.admultiplier = PData.AdMultiplier <= 0 ? 2 : PData.AdMultiplier;
		PData.Profile.fbid = PData.FBuid;
		PData.Profile.gcuid = PData.GCuid;
		PData.Profile.gpuid = PData.GPuid;
		PData.Profile.id = PData.ID;
		// An empty BEuid keeps the profile's own beuid.
		if (!string.IsNullOrEmpty(PData.BEuid))
			PData.Profile.beuid = PData.BEuid;
	}
	#endregion

	/// <summary>
	/// The game's log: shown when DEBUGLOG is on; errors (enableFirebaseCrashlytics) always, and kept for Crashlytics.
	/// </summary>
	public void ConsoleOutPut(string message, bool enableFirebaseCrashlytics = false, string className = "", string methodName = "")
	{
		// With both names: "[MainController.ReadDatFile] msg"; with a class only:
		// "[MainController] msg"; with no class: the message alone.
		string text = string.IsNullOrEmpty(className) ? message : "[" + className + (string.IsNullOrEmpty(methodName) ? "" : "." + methodName) + "] " + message;
		if (enableFirebaseCrashlytics)
		{
			Debug.LogWarning(text);
			Crashlytics.Log(text);
			if (Renmera_script.SAVE_LOG_ACTIONS)
				Renmera_script.SaveActionLog(text, "ERROR");
		}
		else if (DEBUGLOG)
		{
			Debug.Log(text);
		}
	}

	void OnDestroy()
	{
		// A duplicate destroyed in Awake also gets here; only the kept instance unsubscribes.
		if (instance == this)
		{
			UnsubscribeNewLevelSceneEvents();
		}
	}
}

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using EasyMobile;
using RalreTro.ClientModels;

/// <summary>
/// Renmera's toolbox: the constants, enums and static helpers shared by both scenes (HOME and EVENT).
/// Every member is static; the class is a MonoBehaviour by name only and is never instantiated.
/// </summary>
public class Renmera_script : MonoBehaviour
{
	// ENUMS **********************************
	public enum TEAM
	{
		NONE,
		BUSINESS,
		MAFIA
	}

	public enum LEVELS
	{
		HOME,
		EVENT
	}

	// Chip (gift) states, as the server keeps them in Chip.status (int): 0 waiting for its receiver to collect it,
	// 1 collected (ChipsGUI.CollectChip sets 1 on success and 0 when the chip stays to collect), 2 not sent yet
	// (a friend's empty send row), 3 expired uncollected
	public enum CHIP_STATUS
	{
		WAIT_COLLECT = 0,
		COLLECTED = 1,
		PRE_SEND = 2,
		EXPIRED = 3
	}

	// APP ***************************************
	public const string APP_VERSION = "1.0.0";
	// Environment of the build: "production", "preproduction" or anything else for development.
	public const string ENVIRONMENT = "development";
	// No store pays here: purchases are never reported as real revenue.
	public static bool MG_APP_IS_SANDBOX = true;
	public static string FB_GRAPH_URL = "https://graph.facebook.com/";
	public static string FB_SHARE_URL = "https://www.facebook.com/sharer/sharer.php?u=";
	public static string STORE_URL = "market://details?id=com.example.game";

	// TIMES (seconds) ***************************
	public static double TIME_NEXT_CHIP = 60 * 60 * 24;          // a friend can get a new chip once a day
	public static double TIME_EXPIRE_COLLECT = 60 * 60 * 24 * 2; // a sent chip can be collected for two days
	public static float TIME_NEXT_PUTPROFILE = 300f;             // CustomUpdate ticks (1 s) between profile uploads
	public static int TIME_TO_SHOW_MINIGAME_BUTTON = 60 * 10;    // countdown until the minigame button shows
	public static int TIME_TO_KEEP_MINIGAME_BUTTON = 30;         // how long the minigame button stays
	public static double[] NEXT_PUSH_ASK = new double[] { 60 * 60 * 24, 60 * 60 * 24 * 3, 60 * 60 * 24 * 7, 60 * 60 * 24 * 30 };
	public static int NUM_ADS_ASK = 3;

	// Width of the zero-padded big numbers in the save dictionary
	public static int HighNumberTDigits = 64;

	public static readonly WaitForSeconds Wait0_5Secs = new WaitForSeconds(0.5f);
	public static readonly WaitForSeconds Wait1Secs = new WaitForSeconds(1f);
	public static readonly WaitForSeconds Wait2Secs = new WaitForSeconds(2f);
	public static readonly WaitForSeconds Wait3Secs = new WaitForSeconds(3f);

	// ANIMATOR PARAMETERS ***********************
	public static readonly int anim_show = Animator.StringToHash("Show");
	public static readonly int anim_hide = Animator.StringToHash("Hide");
	public static readonly int anim_launch = Animator.StringToHash("Launch");
	public static readonly int anim_play = Animator.StringToHash("Play");
	public static readonly int anim_playanim = Animator.StringToHash("PlayAnim");
	public static readonly int anim_flyin0 = Animator.StringToHash("FlyIn0");
	public static readonly int anim_flyin1 = Animator.StringToHash("FlyIn1");
	public static readonly int anim_flyout0 = Animator.StringToHash("FlyOut0");
	public static readonly int anim_flyout1 = Animator.StringToHash("FlyOut1");

	// COLORS ************************************
	public static Color COLOR_ROOM_INACTIVE = new Color(0.45f, 0.45f, 0.45f, 1f);
	public static Color PlayerNameColor = new Color(1f, 0.84f, 0f, 1f);
	public static Color SilverColor = new Color(0.75f, 0.75f, 0.78f, 1f);
	public static Color SilverNameColor = new Color(0.25f, 0.25f, 0.3f, 1f);
	public static Color BronzeColor = new Color(0.8f, 0.5f, 0.2f, 1f);
	public static Color BronzeNameColor = new Color(0.35f, 0.18f, 0.05f, 1f);
	public static Color NormalColor = new Color(1f, 1f, 1f, 1f);
	public static Color NormalNameColor = new Color(0.2f, 0.2f, 0.2f, 1f);

	// EVENTS ************************************
	public static Dictionary<string, Color> EVENTS_COLORS = new Dictionary<string, Color> {
		{ "LEVEL_PIRATES", new Color(0.13f, 0.35f, 0.55f, 1f) },
		{ "LEVEL_HALLOWEEN", new Color(0.93f, 0.47f, 0.1f, 1f) },
		{ "LEVEL_MEDIEVAL", new Color(0.45f, 0.3f, 0.6f, 1f) },
		{ "LEVEL_RAINBOW", new Color(0.95f, 0.4f, 0.7f, 1f) },
		{ "LEVEL_CHRISTMAS", new Color(0.8f, 0.1f, 0.15f, 1f) },
		{ "LEVEL_ANNIVERSARY", new Color(0.95f, 0.75f, 0.1f, 1f) },
		{ "LEVEL_MIX", new Color(0.2f, 0.7f, 0.45f, 1f) }
	};

	public static Dictionary<string, string> EVENTS_EMOJI = new Dictionary<string, string> {
		{ "LEVEL_PIRATES", "\U0001F3F4\u200D\u2620\uFE0F" },
		{ "LEVEL_HALLOWEEN", "\U0001F383" },
		{ "LEVEL_MEDIEVAL", "\U0001F3F0" },
		{ "LEVEL_RAINBOW", "\U0001F308" },
		{ "LEVEL_CHRISTMAS", "\U0001F384" },
		{ "LEVEL_ANNIVERSARY", "\U0001F382" },
		{ "LEVEL_MIX", "\U0001F389" }
	};

	// The businesses of the mixed event, borrowed from the other themes (Language keys)
	public static string[] EventMixBusinessNames = new string[] {
		"LVL_LEVEL_PIRATES_0", "LVL_LEVEL_HALLOWEEN_1", "LVL_LEVEL_MEDIEVAL_2", "LVL_LEVEL_RAINBOW_3", "LVL_LEVEL_CHRISTMAS_4",
		"LVL_LEVEL_ANNIVERSARY_5", "LVL_LEVEL_PIRATES_6", "LVL_LEVEL_HALLOWEEN_7", "LVL_LEVEL_MEDIEVAL_8", "LVL_LEVEL_RAINBOW_9"
	};

	// ANALYTICS FIRST STEPS *********************
	public static string FIRST_STEP_START_GAME = "start_game";
	public static string FIRST_STEP_FB_BUTTON = "splash_fb_button";
	public static string FIRST_STEP_PLAY_BUTTON = "splash_play_button";
	public static string FIRST_STEP_COMIC_START = "comic_start";
	public static string FIRST_STEP_COMIC_NEXT = "comic_next";
	public static string FIRST_STEP_COMIC_SKIP = "comic_skip";
	public static string FIRST_STEP_COMIC_SKIP2 = "comic_skip2";

	// ACTION LOG ********************************
	public static bool SAVE_LOG_ACTIONS = !IsProduction();
	public const string ACTION_LOG_FILE = "actionLog.txt";
	private static List<string> _actionLog = new List<string>();
	private static bool _sendActionLog;

	// NUMBERS ***********************************
	// Language keys of the big-number names, one per power of 1000 from 10^3 up (as the levels' <prefixe> lists).
	// setPrefixes replaces them with the level's own (already translated) names.
	private static readonly string[] _DEFAULT_PREFIX_KEYS = new string[] {
		"PREFIX_THOUSAND", "PREFIX_MILLION", "PREFIX_BILLION", "PREFIX_TRILLION", "PREFIX_QUADRILLION", "PREFIX_QUINTILLION",
		"PREFIX_SEXTILLION", "PREFIX_SEPTILLION", "PREFIX_OCTILLION", "PREFIX_NONILLION", "PREFIX_DECILLION"
	};
	private static string[] _prefixes;
	private static readonly CultureInfo _numberCulture = CultureInfo.InvariantCulture;

	// TIME **************************************
	private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	private static double _serverTimeOffset;
	private static bool _serverTimeKnown;

	// CRYPTO ************************************
	private const string _CRYPTO_KEY = "R3nm3r4-M4gn4t3-Sav3-K3y-2017!#";
	private const string _SIGNATURE_KEY = "R3nm3r4-M4gn4t3-S1gn4tur3-K3y!#";
	private const int _IV_SIZE = 16;
	private const int _SIGNATURE_SIZE = 32;

	// BAD WORDS *********************************
	private static readonly string[] _BAD_WORDS = new string[] {
		"fuck", "shit", "bitch", "cunt", "dick", "cock", "pussy", "asshole", "bastard", "whore",
		"slut", "nigger", "nigga", "fag", "retard", "puta", "puto", "mierda", "joder", "cabron",
		"polla", "coño", "gilipollas", "maricon", "zorra", "merde", "salope", "connard", "scheisse", "cazzo"
	};

	// NICE NUMBER *******************************

	/// <summary>The names of the powers of 1000 from 10^3 up (the level's translated &lt;prefixe&gt; list); numbers are named from a million up.</summary>
	public static void setPrefixes(string[] prefixes)
	{
		_prefixes = prefixes;
	}

	/// <summary>
	/// Formats an amount for the screen.
	/// showBonds: amounts of a million and more are written with their big-number name ("1.234 Million"; past the
	///            names that setPrefixes gave: "aa", "ab"...),
	///            else every digit is written ("1,234,567").
	/// noFraction: amounts under a million are written without decimals ("12", not "12.50").
	/// noCents: the big-number form keeps its significant decimals only ("1.5 Million", not "1.500 Million").
	/// postText: text written after the number ("%", "/s", " Bonds"...), a space is added before words.
	/// showPlusMinus: writes the minus sign of a negative amount; without it the size of the amount is written.
	/// _pointCommaInDual: the thousands separator is a point and the decimal one a comma ("1.234,5").
	/// _addGray: the decimals (and the big-number name) are grayed with rich text.
	/// </summary>
	public static string niceNumber(double num, bool showBonds = false, bool noFraction = false, bool noCents = false, string postText = "", bool showPlusMinus = false, bool _pointCommaInDual = false, bool _addGray = false)
	{
		if (double.IsNaN(num))
			num = 0;

		bool negative = num < 0;
		double value = Math.Abs(num);
		if (double.IsInfinity(value))
			value = double.MaxValue;
		string sign = string.Empty;
		if (showPlusMinus && negative && value > 0)
			sign = "-";

		string text;
		string integerPart;
		string decimalPart = string.Empty;
		string bigName = string.Empty;

		int group = 0;
		if (showBonds && value >= 1000000d)
		{
			group = (int)Math.Floor(Math.Log10(value) / 3d); // 2 = million, 3 = billion...
			double mantissa = value / Math.Pow(1000d, group);
			mantissa = Math.Floor(mantissa * 1000d + 1e-6) / 1000d; // never round up past what is owned
			if (mantissa >= 1000d)
			{
				group++;
				mantissa = Math.Floor(value / Math.Pow(1000d, group) * 1000d + 1e-6) / 1000d;
			}
			text = mantissa.ToString(noCents ? "0.###" : "0.000", _numberCulture);
			bigName = GetBigNumberName(group);
		}
		else
		{
			double shown = (noFraction || value >= 1e15) ? Math.Floor(value) : Math.Floor(value * 100d + 1e-6) / 100d;
			text = shown.ToString(noFraction ? "0" : "0.##", _numberCulture);
		}
		int point = text.IndexOf('.');
		if (point >= 0)
		{
			integerPart = text.Substring(0, point);
			decimalPart = text.Substring(point + 1);
		}
		else
		{
			integerPart = text;
		}
		integerPart = GroupThousands(integerPart, _pointCommaInDual);

		StringBuilder sb = new StringBuilder();
		sb.Append(sign).Append(integerPart);
		string decimals = string.Empty;
		if (decimalPart.Length > 0)
			decimals = (_pointCommaInDual ? "," : ".") + decimalPart;
		if (bigName.Length > 0)
			decimals += " " + bigName;
		if (decimals.Length > 0)
		{
			if (_addGray)
				sb.Append("<color=#808080>").Append(decimals).Append("</color>");
			else
				sb.Append(decimals);
		}
		if (!string.IsNullOrEmpty(postText))
		{
			if (char.IsLetter(postText[0]))
				sb.Append(' ');
			sb.Append(postText);
		}
		return sb.ToString();
	}

	// The name of 1000^group (prefixes[0] is 1000^1, so group 2 = million); past the level's names: aa, ab, ac...
	private static string GetBigNumberName(int group)
	{
		string[] names = GetPrefixes();
		int index = group - 1;
		if (index < names.Length)
			return names[index];
		index -= names.Length;
		return new string(new char[] { (char)('a' + (index / 26) % 26), (char)('a' + index % 26) });
	}

	private static string[] GetPrefixes()
	{
		if (_prefixes != null && _prefixes.Length > 0)
			return _prefixes;
		string[] names = new string[_DEFAULT_PREFIX_KEYS.Length];
		for (int i = 0; i < names.Length; i++)
			names[i] = Language.GetText(_DEFAULT_PREFIX_KEYS[i]);
		return names;
	}

	private static string GroupThousands(string digits, bool pointSeparator)
	{
		if (digits.Length <= 3)
			return digits;
		char separator = pointSeparator ? '.' : ',';
		StringBuilder sb = new StringBuilder();
		int first = digits.Length % 3;
		if (first > 0)
			sb.Append(digits, 0, first);
		for (int i = first; i < digits.Length; i += 3)
		{
			if (sb.Length > 0)
				sb.Append(separator);
			sb.Append(digits, i, 3);
		}
		return sb.ToString();
	}

	// TIME **************************************

	/// <summary>Local clock, in seconds since 1970-01-01 UTC.</summary>
	public static double GetSecondsNow()
	{
		return (DateTime.UtcNow - _epoch).TotalSeconds;
	}

	/// <summary>The server's clock (seconds since 1970-01-01 UTC), or the local one until the server time is known.</summary>
	public static double GetSecondsNowFromServer()
	{
		return GetSecondsNow() + _serverTimeOffset;
	}

	/// <summary>Keeps the server's time (seconds since 1970-01-01 UTC) as an offset from the local clock.</summary>
	public static void SetServerTime(double serverSeconds)
	{
		_serverTimeOffset = serverSeconds - GetSecondsNow();
		_serverTimeKnown = true;
	}

	/// <summary>The server's date and time (UTC); default(DateTime) while the server time is unknown.</summary>
	public static DateTime GetServerDateTime()
	{
		if (!_serverTimeKnown)
			return default(DateTime);
		return _epoch.AddSeconds(GetSecondsNowFromServer());
	}

	/// <summary>Today's date (no time of day): the daily-reward and live-op streaks compare it with a stored date plus one day.</summary>
	public static DateTime GetDateNow()
	{
		return DateTime.Today;
	}

	/// <summary>Seconds since 1970-01-01 UTC; a date of unspecified kind is taken as UTC.</summary>
	public static double DateToTimestamp(DateTime date)
	{
		if (date.Kind == DateTimeKind.Local)
			date = date.ToUniversalTime();
		else if (date.Kind == DateTimeKind.Unspecified)
			date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
		return (date - _epoch).TotalSeconds;
	}

	/// <summary>A countdown "HH:MM:SS" (hours are not capped at 24). Negative times show "00:00:00".</summary>
	public static string GetNiceTime(double seconds)
	{
		long total = ToWholeSeconds(seconds);
		long hours = total / 3600;
		long minutes = (total % 3600) / 60;
		long secs = total % 60;
		return string.Format(_numberCulture, "{0:00}:{1:00}:{2:00}", hours, minutes, secs);
	}

	/// <summary>A long countdown: "2d 03:04:05" when a day or more is left, else as GetNiceTime.</summary>
	public static string GetNiceTimeDays(double seconds)
	{
		long total = ToWholeSeconds(seconds);
		long days = total / 86400;
		if (days == 0)
			return GetNiceTime(total);
		return new StringBuilder().Append(days).Append(Language.GetText("ABREV_DAYS")).Append(' ').Append(GetNiceTime(total % 86400)).ToString();
	}

	/// <summary>An amount of hours for rewards: "12h", "2d", "1d 6h".</summary>
	public static string GetDaysFromHours(int hours)
	{
		if (hours < 0)
			hours = 0;
		if (hours < 24)
			return hours + Language.GetText("ABREV_HOURS");
		int days = hours / 24;
		int rest = hours % 24;
		StringBuilder sb = new StringBuilder().Append(days).Append(Language.GetText("ABREV_DAYS"));
		if (rest > 0)
			sb.Append(' ').Append(rest).Append(Language.GetText("ABREV_HOURS"));
		return sb.ToString();
	}

	private static long ToWholeSeconds(double seconds)
	{
		if (double.IsNaN(seconds) || seconds <= 0)
			return 0;
		if (seconds >= long.MaxValue / 2)
			return long.MaxValue / 2;
		return (long)Math.Floor(seconds);
	}

	// UI ****************************************

	public static void ScrollOnTop(ScrollRect scroll)
	{
		if (scroll == null)
			return;
		scroll.verticalNormalizedPosition = 1f;
	}

	public static void ActivateGO(GameObject go, bool active)
	{
		if (go == null)
			return;
		if (go.activeSelf != active)
			go.SetActive(active);
	}

	/// <summary>Shows the Language text of messageKey in the message popup of the scene that is running.</summary>
	public static void ShowMessage(string messageKey)
	{
		string message = Language.GetText(messageKey);
		if (MainController.instance.currentScene == LEVELS.EVENT)
			CSMessage.Instance.Show(message);
		else
			CanvasScreenMessage_script.Instance.Show(message);
	}

	/// <summary>The "loading" popup, kept across scenes.</summary>
	public static void ShowLoader(bool show)
	{
		if (LoadingPopUp.Instance != null)
			LoadingPopUp.Instance.ShowLoading(show);
	}

	/// <summary>Shows the message of messageKey, hides the loader, and logs the error.</summary>
	public static void PopupAndLogError(string messageKey, string extraInfo = null)
	{
		ShowLoader(false);
		ShowMessage(messageKey);

		string log = string.IsNullOrEmpty(extraInfo) ? messageKey : messageKey + " - " + extraInfo;
		MainController.instance.ConsoleOutPut("[PopupAndLogError] " + log, true, "Renmera_script", "PopupAndLogError");
	}

	/// <summary>Posts the game to Facebook (the share page of the store link).</summary>
	public static IEnumerator PostScreenshot()
	{
		yield return new WaitForEndOfFrame();
		Application.OpenURL(FB_SHARE_URL + WWW.EscapeURL(STORE_URL));
	}

	/// <summary>Width to height of the screen, as the layouts name it: "43", "32", "1610", "169", "200" (18:9) or "12" (longer).</summary>
	public static string GetAspectRatio()
	{
		float w = Screen.width;
		float h = Screen.height;
		if (w <= 0 || h <= 0)
			return "169";
		float ratio = Mathf.Max(w, h) / Mathf.Min(w, h);
		if (ratio < 1.42f)
			return "43";
		if (ratio < 1.55f)
			return "32";
		if (ratio < 1.7f)
			return "1610";
		if (ratio < 1.9f)
			return "169";
		if (ratio < 2.05f)
			return "200";
		return "12";
	}

	public static string GetAPPVersion()
	{
		return APP_VERSION;
	}

	public static bool IsProduction()
	{
		return ENVIRONMENT == "production";
	}

	public static bool IsPreproduction()
	{
		return ENVIRONMENT == "preproduction";
	}

	// TEXT **************************************

	public static bool ValidTextFormat(string text, string regex)
	{
		if (text == null)
			return false;
		return Regex.IsMatch(text, regex);
	}

	public static bool CheckBadWord(string text)
	{
		if (string.IsNullOrEmpty(text))
			return false;
		string lower = text.ToLowerInvariant().Replace(" ", string.Empty).Replace("_", string.Empty).Replace("-", string.Empty);
		for (int i = 0; i < _BAD_WORDS.Length; i++)
		{
			if (lower.Contains(_BAD_WORDS[i]))
				return true;
		}
		return false;
	}

	// FILES *************************************

	public static void SaveFileToPersistentData(string fileName, string content)
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), content);
	}

	/// <summary>The text of the file, or string.Empty when it is not there.</summary>
	public static string ReadFileFromPersistentData(string fileName)
	{
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (!File.Exists(path))
			return string.Empty;
		return File.ReadAllText(path);
	}

	// CRYPTO ************************************

	/// <summary>AES-256 (CBC) of the text with a fresh IV; base64 of IV + cipher.</summary>
	public static string encryptData(string text)
	{
		return Convert.ToBase64String(Encrypt(text ?? string.Empty));
	}

	/// <summary>The text that encryptData gave; string.Empty when the data can't be read.</summary>
	public static string decryptData(string text)
	{
		try
		{
			byte[] data = Convert.FromBase64String(text.Trim());
			return Decrypt(data, data.Length);
		}
		catch (Exception)
		{
			return string.Empty;
		}
	}

	/// <summary>As encryptData, followed by an HMAC-SHA256 of IV + cipher; base64 of the whole.</summary>
	public static string encryptWithSignature(string text)
	{
		byte[] cipher = Encrypt(text ?? string.Empty);
		byte[] signature;
		using (HMACSHA256 hmac = new HMACSHA256(DeriveKey(_SIGNATURE_KEY)))
		{
			signature = hmac.ComputeHash(cipher);
		}
		byte[] signed = new byte[cipher.Length + signature.Length];
		Buffer.BlockCopy(cipher, 0, signed, 0, cipher.Length);
		Buffer.BlockCopy(signature, 0, signed, cipher.Length, signature.Length);
		return Convert.ToBase64String(signed);
	}

	/// <summary>The text that encryptWithSignature gave; string.Empty when the signature does not match (tampered) or the data can't be read.</summary>
	public static string decryptWithSignature(string text)
	{
		try
		{
			byte[] signed = Convert.FromBase64String(text.Trim());
			if (signed.Length < _IV_SIZE + 16 + _SIGNATURE_SIZE)
				return string.Empty;
			int cipherLength = signed.Length - _SIGNATURE_SIZE;
			byte[] expected;
			using (HMACSHA256 hmac = new HMACSHA256(DeriveKey(_SIGNATURE_KEY)))
			{
				expected = hmac.ComputeHash(signed, 0, cipherLength);
			}
			byte[] signature = new byte[_SIGNATURE_SIZE];
			Buffer.BlockCopy(signed, cipherLength, signature, 0, _SIGNATURE_SIZE);
			if (!CryptographicOperations.FixedTimeEquals(expected, signature))
				return string.Empty;
			return Decrypt(signed, cipherLength);
		}
		catch (Exception)
		{
			return string.Empty;
		}
	}

	private static byte[] DeriveKey(string key)
	{
		return SHA256.HashData(Encoding.UTF8.GetBytes(key));
	}

	private static byte[] Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = DeriveKey(_CRYPTO_KEY);
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV, PaddingMode.PKCS7);
			byte[] data = new byte[_IV_SIZE + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, data, 0, _IV_SIZE);
			Buffer.BlockCopy(cipher, 0, data, _IV_SIZE, cipher.Length);
			return data;
		}
	}

	private static string Decrypt(byte[] data, int length)
	{
		if (length <= _IV_SIZE)
			throw new CryptographicException("No data");
		using (Aes aes = Aes.Create())
		{
			aes.Key = DeriveKey(_CRYPTO_KEY);
			byte[] iv = new byte[_IV_SIZE];
			Buffer.BlockCopy(data, 0, iv, 0, _IV_SIZE);
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, _IV_SIZE, length - _IV_SIZE), iv, PaddingMode.PKCS7);
			return Encoding.UTF8.GetString(plain);
		}
	}

	// ACTION LOG ********************************

	/// <summary>Keeps a line of what the player (or the API queue) did, in memory and in the persistent action log file.</summary>
	public static void SaveActionLog(string action, string category)
	{
		string line = string.Format(_numberCulture, "{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}", DateTime.UtcNow, category, action);
		_actionLog.Add(line);
		try
		{
			File.AppendAllText(Path.Combine(Application.persistentDataPath, ACTION_LOG_FILE), line + "\n");
		}
		catch (Exception ex)
		{
			Debug.LogWarning("[SaveActionLog] " + ex.Message);
		}
	}

	/// <summary>Marks the kept action log to be sent on the next SaveActionLogInServer.</summary>
	public static void SetSaveActionLogFlag(bool flag)
	{
		_sendActionLog = flag;
	}

	/// <summary>Sends the kept action log to the server (saveActionLog) when it was flagged and the game is online.</summary>
	public static void SaveActionLogInServer()
	{
		if (!_sendActionLog || _actionLog.Count == 0)
			return;
		if (MainController.instance == null || !MainController.instance.InternetAvailable || RalreTroAPIRequests.instance == null)
			return;

		string log = string.Join("\n", _actionLog.ToArray());
		int sentLines = _actionLog.Count;
		RalreTroAPIRequests.instance.AddAPICall(RalreTroAPIRequests.CallFunctions.SET_ACTION_LOG, new ActionLogSaveRequest { action = "SESSION", type = "CLIENT", log = log },
			(RalreTroAPIRequests.ServerResult result) => {
				// the lines written while it was sent stay for the next time
				_actionLog.RemoveRange(0, Math.Min(sentLines, _actionLog.Count));
				try
				{
					File.WriteAllLines(Path.Combine(Application.persistentDataPath, ACTION_LOG_FILE), _actionLog);
				}
				catch (Exception ex)
				{
					Debug.LogWarning("[SaveActionLogInServer] " + ex.Message);
				}
			});
		_sendActionLog = false;
	}

	// NOTIFICATIONS *****************************

	/// <summary>Schedules a local notification with the message at date (local time); returns its id.</summary>
	public static int ScheduleNotificationWithMessage(string message, DateTime date)
	{
		if (!Notifications.IsInitialized())
			Notifications.Init();

		NotificationContent content = new NotificationContent();
		content.title = Language.GetText("APP_NAME");
		content.body = message;
		if (date.Kind == DateTimeKind.Utc)
			date = date.ToLocalTime();
		return int.Parse(Notifications.ScheduleLocalNotification(date, content));
	}

	public static void DeleteAllNotifications()
	{
		Notifications.CancelAllPendingLocalNotifications();
		Notifications.ClearAllDeliveredNotifications();
	}
}

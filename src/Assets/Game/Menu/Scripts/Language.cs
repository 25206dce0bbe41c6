/*
 * Loads a localization table in Awake and serves it through static GetText overloads. LoadLanguage
 * maps the system language to a file code and loads "Lang/<code>" from Resources, falling back to
 * English. It parses each "KEY:text" line into a static dictionary, so GetText works only after an
 * instance has woken.
 */
using UnityEngine;
using System.Collections.Generic;

public class Language : MonoBehaviour
{

	/// <summary>
	/// Static and shared by all callers; every LoadLanguage call replaces it.
	/// </summary>
	private static Dictionary<string,string> _langStrings;

	void Awake()
	{
		DontDestroyOnLoad(this);

		LoadLanguage();
	}


	private void LoadLanguage()
	{
		string currentLangCode = "en";
		string[] data;
		string line;
		string[] parsedLine = new string[2];
		int position;

		if (Application.systemLanguage == SystemLanguage.English)
			currentLangCode = "en";
		else if (Application.systemLanguage == SystemLanguage.Spanish)
			currentLangCode = "es";
		else if (Application.systemLanguage == SystemLanguage.Catalan)
			currentLangCode = "ca";
		else if (Application.systemLanguage == SystemLanguage.French)
			currentLangCode = "fr";
		else if (Application.systemLanguage == SystemLanguage.German)
			currentLangCode = "de";
		else if (Application.systemLanguage == SystemLanguage.Italian)
			currentLangCode = "it";
		else if (Application.systemLanguage == SystemLanguage.Turkish)
			currentLangCode = "tr";
		else if (Application.systemLanguage == SystemLanguage.Russian)
			currentLangCode = "ru";
		else if (Application.systemLanguage == SystemLanguage.Portuguese)
			currentLangCode = "pt";

		_langStrings = new Dictionary<string, string>();

		TextAsset _langFile = Resources.Load("Lang/" + currentLangCode) as TextAsset;
		if (_langFile == null)
			_langFile = Resources.Load("Lang/en") as TextAsset;

		// Lines are trimmed of \r, tabs and spaces, and lines without ':' are skipped. Only the
		// first colon splits, so "A:b:c" gives key "A" with text "b:c".
		data = _langFile.text.Split('\n');
		for (int i = 0, length = data.Length; i < length; i++)
		{
			line = data[i].Trim('\r', '\t', ' ');
			position = line.IndexOf(':');
			if (position != -1)
			{
				parsedLine[0] = line.Substring(0, position);
				parsedLine[1] = line.Substring(position + 1);

				// Turns literally written \t, \n and \r in the file into real tab, newline and
				// carriage-return characters.
				parsedLine[1] = parsedLine[1].Replace ("\\t", "\t").Replace ("\\n", "\n").Replace ("\\r", "\r");

				// Dictionary.Add throws on a duplicate key, which stops the rest of the file from
				// loading.
				_langStrings.Add(parsedLine[0], parsedLine[1]);
			}
		}
	}

	/// <summary>
	/// A missing key or empty text returns the key itself, so untranslated entries show their code.
	/// </summary>
	public static string GetText(string code)
	{
		if (!_langStrings.ContainsKey(code))
			return code;
		if (_langStrings[code] == "")
			return code;

		return _langStrings[code];
	}

	/// <summary>
	/// Unlike the one-argument form, empty text is returned as is; "x{XXX}" with "5" becomes "x5".
	/// </summary>
	public static string GetText(string code, string replaceword)
	{
		if (!_langStrings.ContainsKey (code)) {
			return code;
		}

		if (replaceword == null) {
			return _langStrings [code];
		}

		return _langStrings[code].Replace("{XXX}", replaceword);
	}

	public static string GetText(string code, object[] replacewords)
	{
		// Only the first element is used and the rest are ignored.
		return GetText(code, replacewords[0].ToString());
	}

	public static string GetText(string code, string[] keys, string[] values){

		string retString = GetText (code);

		// values needs at least keys.Length entries; key "name" replaces every "{name}" in the
		// text.
		for (var i = 0; i < keys.Length; i++) {
			
			retString = retString.Replace ("{" + keys [i] + "}", values [i]);
		}

		return retString;
	}
}

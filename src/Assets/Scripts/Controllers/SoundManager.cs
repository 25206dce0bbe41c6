using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sounds of both scenes: the one-shot effects by name (Play), one looping effect (PlayLoop/StopPlayLoop)
/// and the background music of the home level (by business level) or of the event (by theme).
/// Kept across scenes; the player's choice (SoundEnabled) is kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	[Header("FX")]
	public AudioClip TapButton;
	public AudioClip TapButton2;
	public AudioClip TapButton3;
	public AudioClip TapBuyable;
	public AudioClip TapMultiplier;
	public AudioClip BuySupervisor;
	public AudioClip SellEmpireSuccess;
	public AudioClip LevelSuccess;
	public AudioClip SuccessAlert;
	public AudioClip QuestAchieved;
	public AudioClip PresentStars;
	public AudioClip PresentOpened;
	public AudioClip BillFlying;

	[Header("Music")]
	public AudioClip DefaultMusic;
	public AudioClip[] MainMusic;		// one per business level
	public string[] EventThemes;		// ThemeID of each EventMusic clip
	public AudioClip[] EventMusic;

	private const string _PREFS_SOUND = "SoundEnabled";

	private AudioSource _fxSource;
	private AudioSource _loopSource;
	private AudioSource _musicSource;
	private Dictionary<string, AudioClip> _clips;
	private AudioClip _currentMusic;
	private bool _musicPaused;
	private bool _soundEnabled = true;

	public bool SoundEnabled
	{
		get
		{
			return _soundEnabled;
		}
		set
		{
			_soundEnabled = value;
			PlayerPrefs.SetInt(_PREFS_SOUND, value ? 1 : 0);
			ApplyMute();
			if (!value)
			{
				StopPlayLoop();
			}
		}
	}

	void Awake()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		_fxSource = gameObject.AddComponent<AudioSource>();
		_loopSource = gameObject.AddComponent<AudioSource>();
		_loopSource.loop = true;
		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;

		_clips = new Dictionary<string, AudioClip>();
		AddClip("TapButton", TapButton);
		AddClip("TapButton2", TapButton2);
		AddClip("TapButton3", TapButton3);
		AddClip("TapBuyable", TapBuyable);
		AddClip("TapMultiplier", TapMultiplier);
		AddClip("BuySupervisor", BuySupervisor);
		AddClip("SellEmpireSuccess", SellEmpireSuccess);
		AddClip("LevelSuccess", LevelSuccess);
		AddClip("SuccessAlert", SuccessAlert);
		AddClip("QuestAchieved", QuestAchieved);
		AddClip("PresentStars", PresentStars);
		AddClip("PresentOpened", PresentOpened);
		AddClip("BillFlying", BillFlying);

		_soundEnabled = !PlayerPrefs.HasKey(_PREFS_SOUND) || PlayerPrefs.GetInt(_PREFS_SOUND) == 1;
		_currentMusic = DefaultMusic;
		ApplyMute();
	}

	void Start()
	{
		PlayBackgroundMusic();
	}

	private void AddClip(string soundName, AudioClip clip)
	{
		_clips[soundName] = clip;
	}

	private void ApplyMute()
	{
		_fxSource.mute = !_soundEnabled;
		_loopSource.mute = !_soundEnabled;
		_musicSource.mute = !_soundEnabled;
	}

	private AudioClip GetClip(string soundName)
	{
		AudioClip clip;
		if (soundName != null && _clips.TryGetValue(soundName, out clip))
			return clip;
		Debug.LogWarning("[SoundManager] unknown sound: " + soundName);
		return null;
	}

	public void Play(string soundName)
	{
		AudioClip clip = GetClip(soundName);
		if (clip == null || !_soundEnabled)
			return;
		_fxSource.PlayOneShot(clip);
	}

	public void PlayLoop(string soundName)
	{
		AudioClip clip = GetClip(soundName);
		if (clip == null || !_soundEnabled)
			return;
		_loopSource.clip = clip;
		_loopSource.Play();
	}

	public void StopPlayLoop()
	{
		if (_loopSource.isPlaying)
			_loopSource.Stop();
		_loopSource.clip = null;
	}

	/// <summary>Pauses (while an ad plays) or resumes the music and the running loop.</summary>
	public void PauseMusic(bool pause)
	{
		if (pause)
		{
			if (_musicPaused)
				return;
			_musicPaused = true;
			_musicSource.Pause();
			_loopSource.Pause();
		}
		else
		{
			if (!_musicPaused)
				return;
			_musicPaused = false;
			if (_soundEnabled && _musicSource.clip != null)
				_musicSource.Play();
			if (_soundEnabled && _loopSource.clip != null)
				_loopSource.Play();
		}
	}

	/// <summary>Plays the chosen music (home by business level, or event by theme), or stops it when the sound is off.</summary>
	public void PlayBackgroundMusic()
	{
		if (!_soundEnabled || _currentMusic == null)
		{
			_musicSource.Stop();
			return;
		}
		if (_musicSource.clip == _currentMusic && _musicSource.isPlaying)
			return;
		_musicSource.clip = _currentMusic;
		if (!_musicPaused)
			_musicSource.Play();
	}

	/// <summary>Chooses the home music of the business level.</summary>
	public void SetMainFX(int businessLevel)
	{
		AudioClip clip = DefaultMusic;
		if (MainMusic != null && MainMusic.Length > 0)
			clip = MainMusic[Mathf.Clamp(businessLevel, 0, MainMusic.Length - 1)];
		ChangeMusic(clip);
	}

	/// <summary>Chooses the music of the event theme (ThemeID, e.g. "LEVEL_PIRATES").</summary>
	public void SetEventFX(string themeId)
	{
		AudioClip clip = DefaultMusic;
		if (EventThemes != null && EventMusic != null)
		{
			for (int i = 0, count = Mathf.Min(EventThemes.Length, EventMusic.Length); i < count; i++)
			{
				if (EventThemes[i] == themeId)
				{
					clip = EventMusic[i];
					break;
				}
			}
		}
		ChangeMusic(clip);
	}

	private void ChangeMusic(AudioClip clip)
	{
		if (clip == _currentMusic)
			return;
		_currentMusic = clip;
		_musicSource.Stop();
		PlayBackgroundMusic();
	}
}

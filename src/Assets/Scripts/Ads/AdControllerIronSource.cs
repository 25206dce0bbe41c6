using UnityEngine;

// Rewarded videos through IronSource. The screens subscribe to IronSourceEvents.onRewardedVideoAdRewardedEvent
// and onRewardedVideoAdShowFailedEvent themselves, then call doAdReward(): one of the two events answers.
public class AdControllerIronSource : MonoBehaviour {

	public static AdControllerIronSource Instance;

	public string appKeyAndroid = "magnate_android";
	public string appKeyIOS = "magnate_ios";
	public string rewardedPlacement = "DefaultRewardedVideo";

	[HideInInspector]
	public bool rewardedVideoAvailable;
	[HideInInspector]
	public int rewardedVideosWatched;

	private bool _initialized;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		InitAds();
	}

	void OnDestroy() {
		if (Instance != this) {
			return;
		}
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChanged;
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoRewarded;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoShowFailed;
		Instance = null;
	}

	void OnApplicationPause(bool isPaused) {
		if (_initialized) {
			IronSource.Agent.onApplicationPause(isPaused);
		}
	}

	private void InitAds() {
		if (_initialized) {
			return;
		}
		_initialized = true;

		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChanged;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoRewarded;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoShowFailed;

		if (MainController.instance != null && MainController.instance.PData != null
			&& MainController.instance.PData.Profile != null && !string.IsNullOrEmpty(MainController.instance.PData.Profile.beuid)) {
			IronSource.Agent.setUserId(MainController.instance.PData.Profile.beuid);
		}
#if UNITY_IOS
		IronSource.Agent.init(appKeyIOS, IronSourceAdUnits.REWARDED_VIDEO);
#else
		IronSource.Agent.init(appKeyAndroid, IronSourceAdUnits.REWARDED_VIDEO);
#endif
		rewardedVideoAvailable = IronSource.Agent.isRewardedVideoAvailable();
	}

	/// <summary>Shows a rewarded video: the SDK answers with onRewardedVideoAdRewardedEvent when it has been
	/// watched, or with onRewardedVideoAdShowFailedEvent when there is none to show.</summary>
	public void doAdReward() {
		InitAds();
		ConsoleOutPut("[ADS] rewarded video requested (" + (IronSource.Agent.isRewardedVideoAvailable() ? "available" : "not available") + ")");
		IronSource.Agent.showRewardedVideo(rewardedPlacement);
	}

	private void RewardedVideoAvailabilityChanged(bool available) {
		rewardedVideoAvailable = available;
	}

	private void RewardedVideoRewarded(IronSourcePlacement placement) {
		rewardedVideosWatched++;
		ConsoleOutPut("[ADS] rewarded video watched: " + placement);
	}

	private void RewardedVideoShowFailed(IronSourceError error) {
		ConsoleOutPut("[ADS] rewarded video failed: " + error);
	}

	private void ConsoleOutPut(string message) {
		if (MainController.instance != null) {
			MainController.instance.ConsoleOutPut(message, false, "AdControllerIronSource");
		}
		else {
			Debug.Log(message);
		}
	}
}

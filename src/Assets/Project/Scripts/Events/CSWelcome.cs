/*
 * Shows the welcome-back popup with the money earned while away and offers a rewarded video that
 * doubles it. Awake caches children and tints the background with the current event's color; Start
 * fills fixed texts and sprites, then hides the popup. Show fills the earned amount, a doubled
 * preview and an elapsed-time clock. The watch button subscribes to IronSource rewarded-video
 * events and requests an ad. On reward, onAdFinished credits the bonus and runs the DoubleBonus
 * count-up; on failure, onAdFailed shows an error. Both callbacks unsubscribe, and
 * _totalCashInPause carries the amount from Show to them.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CSWelcome : MonoBehaviour
{
	public static CSWelcome Instance;

	private Transform _myTransform;
	private GameObject _myGO;

	private Text _textYouEarned;
	private Text _textMessage;
	private Text _adClock;
	private Text _txtMessageOffline;
	private Text _txtButtonClose;
	private Text _txtWelcomeBack;

	private GameObject _backGroundTimer;
	private GameObject _backGroundDouble;

	private Transform _bodyTR;

	private ParticleSystem _dailyDoubleBills;

	private Button _dailyDoubleButton;
	private Button _closeButton;

	private Text _txtDailyDoubleButton;
	private Text _txtYouWillEarn;
	private Text _txtMessageNumber;

	private Image _myEventBannerImage;
	private Image _myEventTopImage;
	private Image _myEventBottomImage;
	
	private Image _imgBGTopLeft;
	private Image _imgBGTopRight;
	private Image _imgBGBottomLeft;
	private Image _imgBGBottomRight;

	private const float _addScale = 0.1f;
	private const float _totalSteps = 20f;
	/// <summary>
	/// Amount passed to the most recent Show; both the credited bonus and the count-up start from
	/// it.
	/// </summary>
	private double _totalCashInPause;	
	/// <summary>
	/// Seven localized words filled in Start; Show picks one for the close button, so Start must
	/// have run before Show.
	/// </summary>
	private string[] RandomButtonWords;

	void Awake()
	{
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;
		_bodyTR = _myTransform.Find ("Body");
		
		_imgBGTopLeft = _myTransform.Find ("Background/BackgroundTopLeft").GetComponent<Image>();
		_imgBGTopRight = _myTransform.Find ("Background/BackgroundTopRight").GetComponent<Image>();
		_imgBGBottomLeft = _myTransform.Find ("Background/BackgroundBottomLeft").GetComponent<Image>();
		_imgBGBottomRight = _myTransform.Find ("Background/BackgroundBottomRight").GetComponent<Image>();
		
		// The color comes from the current level's event, and the other three corners copy it so
		// all four match.
		_imgBGTopLeft.color = ImageBankEvent.Instance.GetEventBgColor(EventController.instance.currentLevelsEvent[MainController.instance.levelID].EventData.jsonid);
		_imgBGTopRight.color = _imgBGTopLeft.color;
		_imgBGBottomLeft.color = _imgBGTopLeft.color;
		_imgBGBottomRight.color = _imgBGTopLeft.color;

		_textYouEarned = _myTransform.Find ("Body/BackGroundMessage/TextYouEarned").GetComponent<Text> ();
		_textMessage = _myTransform.Find ("Body/BackGroundMessage/TextMessage").GetComponent<Text> ();
		_dailyDoubleBills = _myTransform.Find ("Body/BackGroundMessage/DailyDoubleBills").GetComponent<ParticleSystem> ();

		_txtMessageOffline = _myTransform.Find ("BackGroundTimer/TextMessageOffline").GetComponent<Text> ();
		_txtWelcomeBack = _myTransform.Find ("Title/Text").GetComponent<Text> ();

		_backGroundTimer = _myTransform.Find ("BackGroundTimer").gameObject;
		_adClock = _backGroundTimer.transform.Find ("AdClock").GetComponent<Text> ();

		_backGroundDouble = _myTransform.Find ("Body/BackGroundDouble").gameObject;

		_dailyDoubleButton = _backGroundDouble.transform.Find ("ButtonWatch").GetComponent<Button> ();
		_txtDailyDoubleButton = _backGroundDouble.transform.Find ("ButtonWatch/Text").GetComponent<Text> ();
		_txtYouWillEarn = _backGroundDouble.transform.Find ("TextYouWillEarn").GetComponent<Text> ();
		_txtMessageNumber = _backGroundDouble.transform.Find ("TextMessage").GetComponent<Text> ();

		_closeButton = _myTransform.Find ("ButtonClose").GetComponent<Button> ();
		_txtButtonClose = _myTransform.Find ("ButtonClose/Text").GetComponent<Text> ();

		_myEventBannerImage = _myTransform.Find ("Body/EventBanner").GetComponent<Image>();
		_myEventTopImage = _myTransform.Find ("Body/EventBanner/EventTop").GetComponent<Image>();
		_myEventBottomImage = _myTransform.Find ("EventBottom").GetComponent<Image>();
	}

	// Use this for initialization
	void Start ()
	{
		_dailyDoubleButton.onClick.AddListener (delegate() { 
			ButtonDailyDouble();
		});
		
		_closeButton.onClick.AddListener (delegate() { 
			ButtonClose();
		});

		_txtMessageOffline.text = Language.GetText ("TEXTMESSAGEOFFLINE");
		_txtWelcomeBack.text = Language.GetText ("WELCOME_BACK");
		
		_txtYouWillEarn.text = Language.GetText ("DOUBLEBONUS_AD");
		_txtDailyDoubleButton.text = Language.GetText ("WATCH_IT");

		// Aspect ratio "43" shrinks the body to 80% on x and y.
		if (MainController.instance.CurrentAspectRatio == "43") {
			_bodyTR.localScale = new Vector3(0.8f, 0.8f, 0.0f);
		}

		RandomButtonWords = new string[7] {
			Language.GetText ("RAND_OKBUTTON_01"),
			Language.GetText ("RAND_OKBUTTON_02"),
			Language.GetText ("RAND_OKBUTTON_03"),
			Language.GetText ("RAND_OKBUTTON_04"),
			Language.GetText ("RAND_OKBUTTON_05"),
			Language.GetText ("RAND_OKBUTTON_06"),
			Language.GetText ("RAND_OKBUTTON_07")
		};

		_myEventBannerImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.Banner, null);
		_myEventBottomImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.KeyArtBottom, null);
		_myEventTopImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.KeyArtTop, null);
	
		// Start ends hidden; the popup appears only through Show.
		_myGO.SetActive (false);
	}

	private void ButtonClose ()
	{
		SoundManager.instance.Play ("TapButton");
		Hide ();
	}

	private void ButtonDailyDouble ()
	{
		SoundManager.instance.Play ("TapButton");

		if (MainController.instance.InternetAvailable) {
			SoundManager.instance.PauseMusic(true);

			MainController.instance.doingAd = true;
			// Removing before adding keeps at most one subscription per handler, so repeated taps
			// cannot make a reward credit the bonus more than once. doingAd stays set until
			// UnSubscribeEvents clears it.
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += onAdFailed;
			AdControllerIronSource.Instance.doAdReward ();
		
		} else {
			// Without internet no ad is requested and the music keeps playing.
			Renmera_script.PopupAndLogError ("no_internet", null);
		}
	}

	/// <summary>
	/// Counts the displayed amount up from the stored amount to twice that, in 20 equal increments,
	/// one per frame, while the text grows 0.005 per frame.
	/// </summary>
	private IEnumerator DoubleBonus ()
	{
		double currentTotal = _totalCashInPause;
		double finalTotal = currentTotal * 2.0f;
		double increment = (finalTotal - currentTotal) / _totalSteps;

		float scaleIncrement = 0.005f;

		SoundManager.instance.PlayLoop ("TapButton2");
		// Example: 100 gives a target of 200 and an increment of 5. The loop stops at 195 after 19
		// frames, because the remaining 5 is not more than 5. An amount of 0 runs one pass with a
		// zero increment.
		do {
			currentTotal += increment;
			_textMessage.text = Renmera_script.niceNumber(currentTotal, true, true, true, string.Empty, true);
			_textMessage.transform.localScale = new Vector3 (_textMessage.transform.localScale.x + scaleIncrement, _textMessage.transform.localScale.y + scaleIncrement, 1);

			yield return null;
		} while(finalTotal - currentTotal > increment);
		
		// Final scale and text are set outright, so the end result does not depend on how many
		// frames the loop ran.
		_textMessage.transform.localScale = new Vector3 (1.1f, 1.1f, 1);

		currentTotal = finalTotal;
		_textMessage.text = Renmera_script.niceNumber(currentTotal, true, true, true, string.Empty, true);
		SoundManager.instance.StopPlayLoop ();

		_dailyDoubleBills.Play ();
		SoundManager.instance.Play ("SellEmpireSuccess");
		// The timer panel returns after the count-up; the ad panel stays hidden.
		_backGroundTimer.SetActive (true);
	}

	/// <summary>
	/// Also clears doingAd, which ButtonDailyDouble set before requesting the ad.
	/// </summary>
	private void UnSubscribeEvents ()
	{
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
		MainController.instance.doingAd = false;
	}

	/// <summary>
	/// Adds _totalCashInPause to both NewLevelController.CurrentAmount and TotalAmount, then hides
	/// the ad panel and starts the count-up. The default parameter lets it also be called with no
	/// argument.
	/// </summary>
	private void onAdFinished (IronSourcePlacement placement = null)
	{		
		SoundManager.instance.PauseMusic(false);

		NewLevelController.CurrentAmount += _totalCashInPause;
		NewLevelController.TotalAmount += _totalCashInPause;

		AnalyticController.instance.SaveAdShow("WELCOME");

		_backGroundDouble.SetActive (false);
		StartCoroutine (DoubleBonus ());		
		UnSubscribeEvents ();
	}

	/// <summary>
	/// Failure shows a localized message and leaves the ad panel as it was.
	/// </summary>
	private void onAdFailed (IronSourceError error = null)
	{		
		SoundManager.instance.PauseMusic(false);

		UnSubscribeEvents ();
		CanvasScreenMessage_script.Instance.Show (Language.GetText ("ERROR_ADNOTAVAILABLE"), null);
	}

	/// <summary>
	/// The popup opens with the ad panel hidden and the timer shown; the ad panel's preview shows
	/// twice TotalAmountInPause.
	/// </summary>
	public void Show (double TimePassed, double TotalAmountInPause, bool ShowDailyDouble)
	{
		_backGroundDouble.SetActive (false);
		_backGroundTimer.SetActive (true);
		_totalCashInPause = TotalAmountInPause;

		_textYouEarned.text = Language.GetText ("TEXTYOUEARNED");
		_textMessage.text = Renmera_script.niceNumber(TotalAmountInPause, true, true, true, string.Empty, true);
		_txtMessageNumber.text = Renmera_script.niceNumber(TotalAmountInPause * 2, true, true, true, string.Empty, true);
		
		string timeAux = Renmera_script.GetNiceTime (TimePassed);
		// The time is left-padded with '0' to 14 characters, split on ':' and the first three
		// pieces are rejoined, so it needs at least two ':' and any further pieces are dropped.
		// Example: "1:02:03" becomes "00000001:02:03".
		timeAux = timeAux.PadLeft (14, '0');
		string[] timeAux2 = timeAux.Split (new string[] { ":" }, StringSplitOptions.None);
		
		_adClock.text = timeAux2 [0] + ":" + timeAux2 [1] + ":" + timeAux2 [2];
		// Random.Range with ints excludes the upper bound, so any of the seven words can be
		// picked; a '!' is appended.
		_txtButtonClose.text = new StringBuilder(RandomButtonWords[UnityEngine.Random.Range (0, RandomButtonWords.Length)]).Append("!").ToString();
		_myGO.SetActive (true);
	}

	public void Hide ()
	{
		_myGO.SetActive (false);
	}

	public bool IsActive ()
	{
		return _myGO.activeSelf;
	}
}

/*
 * Shows the welcome-back screen with the earnings made while the player was away. Show fills in
 * the amount, the elapsed-time clock and a character image, and optionally offers a rewarded ad
 * that doubles the amount. The ad button subscribes to the IronSource reward and failure events
 * and requests an ad. On reward, the paused amount is credited again and DoubleBonus animates the
 * shown figure up to twice its value. Both the reward and failure paths unsubscribe and clear
 * MainController's doingAd flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;

public class CanvasScreenWelcome_script : MonoBehaviour {

	public static CanvasScreenWelcome_script Instance;

	private Transform			_myTransform;
	private GameObject			_myGO;

	private Text				_textYouEarned;
	private Text				_textMessage;
	private Text				_adClock;
	private Text				_txtMessageOffline;
	private Text				_txtButtonClose;
	private Text				_txtWelcomeBack;
	private Text				_txtDailyDoubleButton;

	private GameObject			_backGroundTimer;
	private GameObject			_backGroundDouble;

	private Transform			_bodyTR;
	private ParticleSystem		_dailyDoubleBills;
	private Button				_dailyDoubleButton;
	private Button				_closeButton;
	private Text				_txtYouWillEarn;
	private Text				_txtMessageNumber;

	private Image				_myCharacterImage;

	/// <summary>
	/// _totalSteps sets how many increments the doubling animation is split into, and _addScale
	/// sets the final text scale offset.
	/// </summary>
	private const float			_addScale		= 0.1f,
								_totalSteps 	= 20f;

	private double				_totalCashInPause;

	private string[]			RandomButtonWords;

	void Awake(){

		Instance				= this;
		_myTransform			= transform;
		_myGO					= gameObject;

		_bodyTR					= _myTransform.Find("Body");
		_textYouEarned			= _myTransform.Find("Body/BackGroundMessage/TextYouEarned").GetComponent<Text>();
		_textMessage			= _myTransform.Find("Body/BackGroundMessage/TextMessage").GetComponent<Text>();
		_dailyDoubleBills		= _myTransform.Find("Body/BackGroundMessage/DailyDoubleBills").GetComponent<ParticleSystem>();

		_txtMessageOffline		= _myTransform.Find("BackGroundTimer/TextMessageOffline").GetComponent<Text>();
		_txtWelcomeBack			= _myTransform.Find("Title/Text").GetComponent<Text>();

		_backGroundTimer		= _myTransform.Find("BackGroundTimer").gameObject;
		_adClock				= _backGroundTimer.transform.Find("AdClock").GetComponent<Text>();

		_backGroundDouble		= _myTransform.Find("Body/BackGroundDouble").gameObject;
		_dailyDoubleButton		= _backGroundDouble.transform.Find("ButtonWatch").GetComponent<Button>();
		_txtDailyDoubleButton	= _backGroundDouble.transform.Find("ButtonWatch/Text").GetComponent<Text>();
		_txtYouWillEarn			= _backGroundDouble.transform.Find("TextYouWillEarn").GetComponent<Text>();

		_closeButton			= _myTransform.Find("ButtonClose").GetComponent<Button>();
		_txtButtonClose			= _myTransform.Find("ButtonClose/Text").GetComponent<Text>();

		_myCharacterImage		= _myTransform.Find("Body/ImageMessage").GetComponent<Image>();

	}//Awake

	void Start () {

		_dailyDoubleButton.onClick.AddListener(()=>{ ButtonDailyDouble(); });
		_closeButton.onClick.AddListener(()=>{ ButtonClose(); });
	
		_txtMessageOffline.text			= Language.GetText("TEXTMESSAGEOFFLINE");
		_txtWelcomeBack.text			= Language.GetText("WELCOME_BACK");
		_txtYouWillEarn.text			= Language.GetText("DOUBLEBONUS_AD");
		_txtDailyDoubleButton.text		= Language.GetText("WATCH_IT");

        // The 4:3 layout shrinks the body to 70 percent.
        if (MainController.instance.CurrentAspectRatio == "43") {
            _bodyTR.localScale = new Vector3(0.7f, 0.7f, 0f);
        }//if
	
		RandomButtonWords = new string[]
		{
			Language.GetText("RAND_OKBUTTON_01"),
			Language.GetText("RAND_OKBUTTON_02"),
			Language.GetText("RAND_OKBUTTON_03"),
			Language.GetText("RAND_OKBUTTON_04"),
			Language.GetText("RAND_OKBUTTON_05"),
			Language.GetText("RAND_OKBUTTON_06"),
			Language.GetText("RAND_OKBUTTON_07")
		};

		// The screen hides itself after setup and waits for Show.
		_myGO.SetActive(false);

	}//Start

    private void ButtonClose() {
        SoundManager.instance.Play("TapButton");
        Hide();
    }//ButtonClose

    private void ButtonDailyDouble() {

        SoundManager.instance.Play("TapButton");

        // Without internet, no events are subscribed and an error popup is shown instead.
        if (MainController.instance.InternetAvailable) {

            SoundManager.instance.PauseMusic(true);

            MainController.instance.doingAd = true;

            // Removing the handlers before adding them keeps a repeated tap from subscribing them
            // twice.
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += onAdFinished;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += onAdFailed;

            AdControllerIronSource.Instance.doAdReward();
        }
        else {

            Renmera_script.PopupAndLogError("no_internet");
            return;

        }//if

    }//ButtonDailyDouble

	//_________________________________
	IEnumerator DoubleBonus(){

		// For a paused amount of 1000, the target is 2000 and each step adds 50. The loop stops at
		// 1950, after 19 frames, because 50 remaining is not greater than the increment. The value
		// then snaps to 2000. A paused amount of 0 gives an increment of 0 and exactly one
		// iteration.
		double	currentTotal		= _totalCashInPause,
				finalTotal			= currentTotal * 2,
				increment			= (finalTotal - currentTotal) / _totalSteps;

		float	scaleIncrement 		= 0.005f;

        AccountManager_Script.instance.doDailyDouble();

        SoundManager.instance.PlayLoop("TapButton2");

		do{

			currentTotal += increment;
			_textMessage.text = Renmera_script.niceNumber(currentTotal, true, true, true);
            // The text grows by 0.005 per frame during the count-up, and its scale is then set to
            // 1 plus _addScale.
            _textMessage.transform.localScale = new Vector3(_textMessage.transform.localScale.x + scaleIncrement, _textMessage.transform.localScale.y + scaleIncrement, 1f);
            yield return null;
        }while(finalTotal - currentTotal > increment);


        _textMessage.transform.localScale	= new Vector3(1f + _addScale, 1f + _addScale, 1f);

		currentTotal		= finalTotal;
		_textMessage.text	= Renmera_script.niceNumber(currentTotal, true, true, true);

        SoundManager.instance.StopPlayLoop();
        _dailyDoubleBills.Play();
		SoundManager.instance.Play("SellEmpireSuccess");
		_backGroundTimer.SetActive(true);

	}//DoubleBonus

	//_____________________________
	void UnSubscribeEvents() {

		MainController.instance.doingAd = false;

        IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
    }//UnSubscribeEvents

    void onAdFinished(IronSourcePlacement placement=null) {

		SoundManager.instance.PauseMusic(false);

        // The paused amount is added to both current and total amounts, which matches the doubled
        // figure that DoubleBonus displays.
        AccountManager_Script.CurrentAmount += _totalCashInPause;
        AccountManager_Script.TotalAmount +=  _totalCashInPause;

        AnalyticController.instance.SaveAdShow("WELCOME");

		// Hiding the offer before the animation prevents a second claim from this screen.
		_backGroundDouble.SetActive(false);
		StartCoroutine(DoubleBonus());

        UnSubscribeEvents();
	}//onAdFinished

	//_____________________________
	void onAdFailed(IronSourceError error=null) {

		SoundManager.instance.PauseMusic(false);

		UnSubscribeEvents();
		CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_ADNOTAVAILABLE"));
	}//onAdFailed

	//____________________________________________________
	void SetCharacterImage(){
		// The character sprite is chosen by the business level index, so the sprite bank needs an
		// entry for every level.
		_myCharacterImage.sprite = ImageBank.Instance.WelcomeCharactersSprites[MainController.instance.PData.BusinessLevel];
	}//SetCharacterImage

	//_____________________________________________________________________________
	public void Show(double TimePassed, double TotalAmountInPause, bool ShowDailyDouble){

		// The offer is set first, so the close-button text is randomized only when no doubling
		// offer is shown.
		DailyDouble(ShowDailyDouble);
		SetCharacterImage();
		_backGroundTimer.SetActive(true);
		_totalCashInPause = TotalAmountInPause;

		_textYouEarned.text 	= Language.GetText("TEXTYOUEARNED");
		_textMessage.text 		= Renmera_script.niceNumber(TotalAmountInPause, true, true, true);

		_adClock.text 	= Renmera_script.GetNiceTime(TimePassed);
		// After left-padding with zeros to 14 characters, the text must contain at least two
		// colons, because three fields are read directly. Any part after a third colon is dropped.
		_adClock.text 	= _adClock.text.PadLeft(14,'0');
		string[] arrTime = _adClock.text.Split(new string[]{ ":" }, System.StringSplitOptions.None);
		_adClock.text 	= arrTime[0] +":"+ arrTime[1] +":"+arrTime[2];

		_myGO.SetActive(true);
	}//Show

	//__________________________________
	private void DailyDouble(bool active){
		_backGroundDouble.SetActive(active);

		if(!active){
			StringBuilder sb = new StringBuilder();
			// A random localized word plus "!" becomes the close label; Range excludes the upper
			// bound, so the index stays within the seven entries.
			sb.Append(RandomButtonWords[UnityEngine.Random.Range(0,RandomButtonWords.Length)]).Append("!");
			_txtButtonClose.text = sb.ToString();
		}//if

	}//DailyDouble

	//__________________________
	public void Hide(){
		_myGO.SetActive(false);
	}//Hide

	//___________________________________
	public bool IsActive(){
		return _myGO.activeSelf;
	}//IsActive

}//CanvasScreenWelcome_script

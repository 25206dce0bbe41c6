/*
 * Runs the defeat popup, which is shown and hidden by toggling its Canvas rather than deactivating
 * the object. Start fills the localized texts and the BigBadGuy image, wires the OK and avoid
 * buttons and hides the canvas. OK reports PlayerDefeated to the event progress panel and hides
 * the popup. Avoid plays a rewarded IronSource ad, and only when the reward event fires does it
 * call AvoidRobbery on that panel and hide the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CSMessageDefeat : MonoBehaviour 
{
	//INSTANCE
	public static CSMessageDefeat Instance;
	private const int AVOID_ROBBERY_PRICE = 10;

	private Transform _myTransform;

	private Canvas _myCanvas;

	private Text _myTitleText;
	private Text _myMessageText;

	private Image _myBadGuyImage;

	private Button _btnButtonOK;
	private Button _btnButtonBuy;
	private Text _txtButtonBuy;
	
	//AWAKE -------------------------------
	void Awake()
	{
		Instance = this;
		_myTransform = transform;

		_myCanvas = _myTransform.GetComponent<Canvas>();

		_myTitleText = _myTransform.Find("ImageMessage/TitleText").GetComponent<Text>();
		_myMessageText = _myTransform.Find("ImageMessage/TextMessage").GetComponent<Text>();
		_myBadGuyImage = _myTransform.Find("ImageMessage/BadGuy").GetComponent<Image>();

		_btnButtonOK = _myTransform.Find("ImageMessage/ButtonOK").GetComponent<Button>();
		_btnButtonBuy = _myTransform.Find("ImageMessage/ButtonBuy").GetComponent<Button>();
		_txtButtonBuy = _myTransform.Find("ImageMessage/ButtonBuy/txtButton").GetComponent<Text>();

	}
	void Start()
	{
		_myTitleText.text = Language.GetText("EVENT_POPUP_DEFEAT_TITLE").ToUpper();
		_myMessageText.text = Language.GetText("EVENT_POPUP_DEFEAT_MESSAGE");
		_txtButtonBuy.text = Language.GetText("WORD_AVOID");

		_myBadGuyImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BigBadGuy);

		_btnButtonOK.onClick.AddListener(() =>
		{
			ButtonOK();
		});
		_btnButtonBuy.onClick.AddListener(() =>
		{		
			AvoidRobbery();
		});

		Hide();
	}

	//SHOW ------------------------
	public void Show()
	{
		_myCanvas.enabled = true;
	}
	//HIDE-----------------
	public void Hide()
	{
		_myCanvas.enabled = false;
	}

	//BUY VIDEO --------------------
	private void AvoidRobbery()
	{
		if (MainController.instance.InternetAvailable)
		{
			SoundManager.instance.PauseMusic(true);
			// doingAd stays true and the music stays paused until one of the two ad handlers below
			// runs.
			MainController.instance.doingAd = true;

			// Handlers are removed before being added so repeated taps leave exactly one
			// subscription each; removing a handler that is not attached does nothing.
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += onAdFailed;

			AdControllerIronSource.Instance.doAdReward();
		}
		else
		{
			Renmera_script.PopupAndLogError("no_internet");
		}
	}
	private void onAdFinished(IronSourcePlacement placement = null)
	{
		// Counts the watched ad in the user profile before the reward is granted.
		MainController.instance.PData.Profile.userdata.liveop_numads++;

		SoundManager.instance.PauseMusic(false);
		MainController.instance.doingAd = false;


		IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;



		AnalyticController.instance.EventAction(AnalyticController.gameEventAction.VIDEO_ADS, 1, string.Empty );


		CSMain.instance.EventProgressGUI.AvoidRobbery();
		Hide();
	}
	/// <summary>
	/// On failure the popup stays open so the player can retry or press OK; only the music, the ad
	/// flag and the subscriptions are restored.
	/// </summary>
	private void onAdFailed(IronSourceError error = null)
	{
		SoundManager.instance.PauseMusic(false);
		MainController.instance.doingAd = false;
		
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;



		CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_ADNOTAVAILABLE"));
	}

	//BUTTON OK -------------------
	private void ButtonOK()
	{
		CSMain.instance.EventProgressGUI.PlayerDefeated();
		Hide();
	}

	/// <summary>
	/// Reads the Canvas state rather than activeSelf, because Hide only disables the canvas.
	/// </summary>
	public bool IsActive()
	{
		return _myCanvas.enabled;
	}
}

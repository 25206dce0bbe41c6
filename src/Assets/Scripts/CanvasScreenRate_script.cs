/*
 * Runs a rate-the-app popup with three choices, each of which updates the saved rating flags in
 * MainController.instance.PData, plays a tap sound, reports the answer to AnalyticController and
 * closes the popup. Awake caches the child widgets and sets the static Instance, and Start fills
 * in localized texts, wires the buttons and then deactivates the popup. Other code opens it
 * through Instance.Show.
 */
using UnityEngine;
using UnityEngine.UI;


public class CanvasScreenRate_script : MonoBehaviour {
	GameObject _myGO;

	Text _textMessage;
	Text _buttonYesText;
	Text _buttonNoText;
	Text _buttonRemindText;
	Button _buttonYes;
	Button _buttonNo;
	Button _buttonRemind;
	Transform _imageMessage;
	Animator _imageMessagePopupAnimator;
	
	public static CanvasScreenRate_script Instance;

	void Awake () {
		// Instance is set in Awake, before Start deactivates the object, so callers can reach Show
		// while the popup is hidden.
		Instance = this;
		_myGO = gameObject;
		_imageMessage = transform.Find ("ImageMessage");
		_textMessage = _imageMessage.Find ("TextMessage").gameObject.GetComponent<Text> ();
		_buttonYesText = _imageMessage.Find ("ButtonYes/Text").gameObject.GetComponent<Text> ();
		_buttonNoText = _imageMessage.Find ("ButtonNo/Text").gameObject.GetComponent<Text> ();
		_buttonRemindText = _imageMessage.Find ("ButtonRemind/Text").gameObject.GetComponent<Text> ();
		_buttonYes = _imageMessage.Find ("ButtonYes").gameObject.GetComponent<Button> ();
		_buttonNo = _imageMessage.Find ("ButtonNo").gameObject.GetComponent<Button> ();
		_buttonRemind = _imageMessage.Find ("ButtonRemind").gameObject.GetComponent<Button> ();
		_imageMessagePopupAnimator = _imageMessage.GetComponent<Animator> ();
	}
	void Start () {
		_buttonYesText.text = Language.GetText ("RATE_RATE");
		_buttonNoText.text = Language.GetText ("RATE_DECLINED");
		_buttonRemindText.text = Language.GetText ("RATE_REMIND");
		_textMessage.text = Language.GetText ("RATE_MESSAGE");

		_buttonYes.onClick.AddListener(delegate() {
			MainController.instance.PData.IsAppRated = true;
			SoundManager.instance.Play ("TapButton");
			AnalyticController.instance.PopUpResponses (AnalyticController.popUpType.REVIEW, AnalyticController.popUpResponse.YES);
			Application.OpenURL("market://details?id=com.example.game");
			Hide();
		}); 
		
		_buttonRemind.onClick.AddListener(delegate() {
			SoundManager.instance.Play ("TapButton");
			// Postpones the prompt by storing a remind time 259200 later than GetSecondsNow(),
			// without marking the app as rated.
			MainController.instance.PData.NextAppRateRemind = Renmera_script.GetSecondsNow()+259200d;
			AnalyticController.instance.PopUpResponses (AnalyticController.popUpType.REVIEW, AnalyticController.popUpResponse.LATER);
			Hide();
		});
		
		_buttonNo.onClick.AddListener(delegate() {
			// Declining also sets IsAppRated to true and clears the remind time, so saved data
			// treats it like a finished rating.
			MainController.instance.PData.IsAppRated = true;
			SoundManager.instance.Play ("TapButton");
			MainController.instance.PData.NextAppRateRemind = 0;
			AnalyticController.instance.PopUpResponses (AnalyticController.popUpType.REVIEW, AnalyticController.popUpResponse.NO);
			Hide();
		});

		// Deactivation comes after the listeners are added, so every reference cached in Awake is
		// already in place.
		_myGO.SetActive (false);
	}

	public void Show () {
		_myGO.SetActive (true);
		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_show);
	}
	
	public void Hide () {
		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_hide);
		_myGO.SetActive (false);
	}
	public bool IsActive(){
		return _myGO.activeSelf;
	}
}

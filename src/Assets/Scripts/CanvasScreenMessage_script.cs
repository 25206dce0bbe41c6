/*
 * Shows a shared message popup. Show sets the text and rebinds the OK button to run an optional
 * callback and then Hide. ShowNoButton hides the button, so it stays open until Hide is called
 * elsewhere. Both set the animator's show trigger after activating the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CanvasScreenMessage_script : MonoBehaviour {

	private GameObject 	_myGO;
	private Text 		_textMessage;
	private Button 		_buttonYes;
	private Text 		_textButtonYes;
	private Transform 	_imageMessage;
	private Animator 	_imageMessagePopupAnimator;

	public static CanvasScreenMessage_script Instance;

	void Awake () {
		Instance=this;
		_myGO=this.gameObject;
		_imageMessage=transform.Find("ImageMessage");
		_textMessage=_imageMessage.Find("TextMessage").gameObject.GetComponent<Text>();
		_buttonYes=_imageMessage.Find("ButtonYes").gameObject.GetComponent<Button>();
		_textButtonYes=_imageMessage.Find("ButtonYes/Text").gameObject.GetComponent<Text>();
		_imageMessagePopupAnimator=_imageMessage.GetComponent<Animator>();
	}

	void Start () {
		_textButtonYes.text=Language.GetText("BUTTON_OK");
		_myGO.SetActive(false);
	}

	public void Show (string message, Action callback = null) {
		_textMessage.text=message;
		_buttonYes.gameObject.SetActive(true);
		// Removing earlier listeners stops callbacks from previous messages from firing on this
		// press.
		_buttonYes.onClick.RemoveAllListeners();
		_buttonYes.onClick.AddListener(() => {
			if (callback != null) {
				callback();
			}
			Hide();

		});
		_myGO.SetActive(true);
		_imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_show);
	}

	public void ShowNoButton (string message) {
		_textMessage.text=message;
		_buttonYes.gameObject.SetActive(false);
		_myGO.SetActive(true);
		_imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_show);
	}

	public void Hide () {
		_buttonYes.onClick.RemoveAllListeners();
		_imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_hide);
		// Deactivation follows the hide trigger in the same call, so the object is already
		// inactive when that trigger is set.
		_myGO.SetActive(false);
	}

	public bool IsActive () {
		return _myGO.activeSelf;
	}
}

/*
 * Shows a one-button message popup with the given text and an optional callback, which runs when
 * the OK button is pressed, just before the popup hides. Show adds a click listener for that
 * callback, and Hide removes every listener, so each showing starts without leftover callbacks.
 */
using UnityEngine;
using UnityEngine.UI;


public class CanvasScreenSellEmpireCongratz_script : MonoBehaviour {
	GameObject _myGO;

	Text _textMessage;
	Button _buttonYes;
	Text _buttonYesText;
	Transform _imageMessage;
	Animator _imageMessagePopupAnimator;
	
	public static CanvasScreenSellEmpireCongratz_script Instance;

	void Awake () {
		Instance = this;
		_myGO = gameObject;
		_imageMessage = transform.Find ("ImageMessage");
		_textMessage = _imageMessage.Find ("TextMessage").gameObject.GetComponent<Text> ();
		_buttonYes = _imageMessage.Find ("ButtonYes").gameObject.GetComponent<Button> ();
		_buttonYesText = _imageMessage.Find ("ButtonYes/Text").gameObject.GetComponent<Text> ();
		_imageMessagePopupAnimator = _imageMessage.GetComponent<Animator> ();	
	}
	void Start () {
		_myGO.SetActive (false);
		_buttonYesText.text = Language.GetText ("BUTTON_OK");
	}

	public void Show (string message, System.Action callback = null) {
		_textMessage.text = message;
		
		// The listener captures this call's callback; it stays attached until Hide clears it.
		_buttonYes.onClick.AddListener(() => {
			if (callback != null) {
				callback();
			}
			Hide ();
		}); 

		_myGO.SetActive (true);
		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_show);
	}
	
	public void Hide () {
		// Listeners are removed before the popup hides, so a later Show does not also run an
		// earlier callback.
		_buttonYes.onClick.RemoveAllListeners();
		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_hide);
		_myGO.SetActive (false);
	}
}

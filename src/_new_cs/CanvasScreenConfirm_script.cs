/*
 * A generic confirm/cancel popup. Show records in hasCallback whether a cancel callback was given,
 * sets the message, attaches listeners and opens the popup. Each button plays a tap sound, closes
 * the popup and then invokes its optional callback with param. Hide removes all listeners, so
 * every Show starts with a clean set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CanvasScreenConfirm_script : MonoBehaviour {
	private GameObject _myGO;
	private Text _textMessage;
	private Text _buttonYesText;
	private Button _buttonYes;
	private Button _buttonNo;

	private Transform _imageMessage;
	private Animator _imageMessagePopupAnimator;

	[HideInInspector]
	public bool hasCallback;

	public static CanvasScreenConfirm_script Instance;
	
	void Awake () {
		Instance = this;
		
		_myGO = this.gameObject;

		_imageMessage = this.transform.Find ("ImageMessage");
		_textMessage = _imageMessage.Find ("TextMessage").gameObject.GetComponent<Text> ();
		_buttonYesText = _imageMessage.Find ("ButtonYes/Text").gameObject.GetComponent<Text> ();
		_buttonYes = _imageMessage.Find ("ButtonYes").gameObject.GetComponent<Button> ();
		_buttonNo = _imageMessage.Find ("ButtonNo").gameObject.GetComponent<Button> ();

		_imageMessagePopupAnimator = _imageMessage.GetComponent<Animator>();
	}
	
	void Start () {
		hasCallback = false;
		
		_buttonYesText.text = Language.GetText ("WORD_CONFIRM");
		
		_myGO.SetActive(false);
	}
	
	/// <summary>
	/// Every callback is optional; when confirmFunction is null, Yes just closes the popup.
	/// </summary>
	public void Show (string message, Action<System.Object> confirmFunction = null, System.Object param = null, Action<System.Object> cancelFunction = null) {
		if (cancelFunction != null) {
			hasCallback = true;
		}
		else {
			hasCallback = false;
		}
		
		_textMessage.text = message;
		
		_buttonYes.onClick.AddListener(delegate() {
			SoundManager.instance.Play ("TapButton");
			
			// Hiding first clears the listeners before the callback runs, so the callback can
			// safely call Show again.
			Hide ();
			
			if (confirmFunction != null) {
				confirmFunction.Invoke(param);
			}
		});
		
		_buttonNo.onClick.AddListener(delegate() {
			SoundManager.instance.Play ("TapButton");
			
			Hide ();
			
			if (cancelFunction != null) {
				cancelFunction.Invoke(param);
			}
		});
		
		_myGO.SetActive(true);
		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_show);
	}
	
	public void Hide () {
		_buttonYes.onClick.RemoveAllListeners();
		_buttonNo.onClick.RemoveAllListeners();

		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_hide);
		_myGO.SetActive(false);
	}
	
	public bool IsActive () {
		return _myGO.activeSelf;
	}
}

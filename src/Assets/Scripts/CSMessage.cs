/*
 * Shows a single-button popup with a localized OK label. Show sets the text, records whether a
 * callback was given, registers a click handler that runs the callback and then Hide, activates
 * the object and fires the show animation trigger. Hide clears every click listener, so each Show
 * starts with only its own handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CSMessage : MonoBehaviour
{
	private GameObject _myGO;
	private Text _textMessage;
	private Button _buttonYes;
	private Text _textButtonYes;
	private Transform _imageMessage;
	private Animator _imageMessagePopupAnimator;

	[HideInInspector]
	public bool hasCallback;

	//INSTANCE
	public static CSMessage Instance;

	//AWAKE ****************************
	void Awake()
	{
		Instance = this;

		_myGO = gameObject;
		_imageMessage = transform.Find("ImageMessage");
		_textMessage = _imageMessage.Find("TextMessage").gameObject.GetComponent<Text>();
		_buttonYes = _imageMessage.Find("ButtonYes").gameObject.GetComponent<Button>();
		_textButtonYes = _imageMessage.Find("ButtonYes/Text").gameObject.GetComponent<Text>();
		_imageMessagePopupAnimator = _imageMessage.GetComponent<Animator>();
	}

	//START **************************
	void Start()
	{
		_textButtonYes.text = Language.GetText("BUTTON_OK");

		_myGO.SetActive(false);
	}
	//SHOW ********************************
	public void Show(string message, Action callback = null)
	{
		if (callback != null)
		{
			// Public flag that tells whether the popup currently showing was given a callback.
			hasCallback = true;
		}
		else
		{
			hasCallback = false;
		}

		_textMessage.text = message;
		_buttonYes.onClick.AddListener(() =>
		{
			if (callback != null)
			{
				callback();
			}

			Hide();
		});
		_myGO.SetActive(true);

		_imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_show);
	}
	//HIDE ********************************
	public void Hide()
	{
		_buttonYes.onClick.RemoveAllListeners();

		_imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_hide);

		_myGO.SetActive(false);
	}
	public bool IsActive()
	{
		return _myGO.activeSelf;
	}
}

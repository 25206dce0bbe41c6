/*
 * Displays the win popup with localized message, OK and VS labels and small portraits from the
 * event image bank, and writes the passed number into the multiply value text. Show registers a
 * click handler that runs the optional callback and then hides the popup, sets the number, and
 * activates the object only if it is inactive. Hide removes every click listener before
 * deactivating.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CSMessageWin : MonoBehaviour 
{
	//INSTANCE
	public static CSMessageWin Instance;

	private Transform _myTransform;
	private GameObject _myGO;


	// UI
	private Text _myMessageText;
	private Text _myMultiplyText;
	private Text _myMultiplyValueText;

	private Image _myMagnatusImage;
	private Image _myBadGuyImage;

	private Button _myYesButton;
	private Text _myYesButtonText;

	private Text _myVSText;


	//AWAKE -------------------------------
	void Awake()
	{
		Instance = this;

		_myTransform = transform;
		_myGO = gameObject;

		_myMessageText = _myTransform.Find("ImageMessage/TextMessage").GetComponent<Text>();
		_myMultiplyValueText = _myTransform.Find("ImageMessage/MultiplyValue").GetComponent<Text>();
		_myMagnatusImage = _myTransform.Find("ImageMessage/Magnatus").GetComponent<Image>();
		_myBadGuyImage = _myTransform.Find("ImageMessage/BadGuy").GetComponent<Image>();
		_myYesButton = _myTransform.Find("ImageMessage/ButtonYes").GetComponent<Button>();
		_myYesButtonText = _myTransform.Find("ImageMessage/ButtonYes/Text").GetComponent<Text>();

		_myVSText = _myTransform.Find("ImageMessage/VSText").GetComponent<Text>();
	}
	void Start()
	{
		_myMessageText.text = Language.GetText("EVENT_POPUP_WIN_MESSAGE");

		_myYesButtonText.text = Language.GetText("BUTTON_OK");

		_myVSText.text = Language.GetText("WORD_VS");

		_myMultiplyValueText.text = String.Empty;

		_myMagnatusImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus);
		_myBadGuyImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallBadGuy);

		// Start hides the popup after filling its texts, so it stays hidden until Show is called.
		Hide();
	}
	//SHOW -----------------------------
	public void Show(string niceNumber, Action callback = null)
	{
		_myYesButton.onClick.AddListener(() =>
		{
			if (callback != null)
			{
				callback();
			}

			Hide();
		});

		_myMultiplyValueText.text = niceNumber;

		// This check lets Show update the number while the popup is already visible, without
		// toggling it.
		if (!_myGO.activeSelf)
		{
			_myGO.SetActive(true);
		}

	}
	//HIDE-----------------
	public void Hide()
	{
		_myYesButton.onClick.RemoveAllListeners();
		_myGO.SetActive(false);
	}
	public bool IsActive()
	{
		return _myGO.activeSelf;
	}
}

/*
 * Runs a help popup: on startup it fills its texts from Language keys and its two portraits from
 * ImageBankEvent, wires the yes button to close it, then hides itself until Show is called. Show,
 * Hide and IsActive all work through the GameObject's active flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CSEventHelp : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one kept.
	/// </summary>
	public static CSEventHelp Instance;

	Transform _myTransform;
	GameObject _myGO;
	Text _myMessageText, _myVSText;
	Image _myMagnatusImage, _myBadGuyImage;
	Button _myYesButton;
	Text _myYesButtonText;

	void Awake()
	{
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;
		// Children are found by path; if a child is missing or renamed, Find returns null and the
		// GetComponent call throws.
		_myMessageText = _myTransform.Find("ImageMessage/TextMessage").GetComponent<Text>();
		_myVSText = _myTransform.Find("ImageMessage/VSText").GetComponent<Text>();
		_myMagnatusImage = _myTransform.Find("ImageMessage/Magnatus").GetComponent<Image>();
		_myBadGuyImage = _myTransform.Find("ImageMessage/BadGuy").GetComponent<Image>();
		_myYesButton = _myTransform.Find("ImageMessage/ButtonYes").GetComponent<Button>();
		_myYesButtonText = _myTransform.Find("ImageMessage/ButtonYes/Text").GetComponent<Text>();
	}

	void Start()
	{
		_myMessageText.text = Language.GetText("EVENT_POPUP_HELP_MESSAGE");
		_myVSText.text = Language.GetText("WORD_VS");
		_myYesButtonText.text = Language.GetText("BUTTON_OK");
		_myMagnatusImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus, null);
		_myBadGuyImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallBadGuy, null);

		_myYesButton.onClick.AddListener(Hide);

		Hide();
	}

	public void Show () { _myGO.SetActive(true); }

	public void Hide () { _myGO.SetActive(false); }

	public bool IsActive () { return _myGO.activeSelf; }
}

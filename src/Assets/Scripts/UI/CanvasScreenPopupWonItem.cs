/*
 * Shows a "you won" popup with an item image and value text, plays a success sound and runs an
 * optional callback when OK is pressed. Show and Hide add and then remove the OK listener in the
 * same way as CanvasScreenPopupReward.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenPopupWonItem : MonoBehaviour
{
	private GameObject _myGO;
	private Transform _myTransform;
	private Text _congratsText;
	private Text _youWonText;
	private Text _itemValue;
	private Text _textButtonYes;
	private Image _itemImage;
	private Button _buttonYes;
	private Animator _popupAnimator;

	public static CanvasScreenPopupWonItem Instance;

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
		_myGO = gameObject;
		_myTransform = transform;
		_congratsText = _myTransform.Find ("ImageMessage/CongratsText").GetComponent<Text> ();
		_youWonText = _myTransform.Find ("ImageMessage/YouWonText").GetComponent<Text> ();
		_itemValue = _myTransform.Find ("ImageMessage/ItemValueText").GetComponent<Text> ();
		_textButtonYes = _myTransform.Find ("ImageMessage/ButtonYes/Text").GetComponent<Text> ();
		_itemImage = _myTransform.Find ("ImageMessage/ItemImage").GetComponent<Image> ();
		_buttonYes = _myTransform.Find ("ImageMessage/ButtonYes").GetComponent<Button> ();
		_popupAnimator = _myTransform.Find ("ImageMessage").GetComponent<Animator>();
	}

	void Start()
	{
		_congratsText.text = Language.GetText ("CT_CONGRATULATIONS");
		_youWonText.text = Language.GetText ("WORD_YOUWON");
		_textButtonYes.text = Language.GetText ("BUTTON_OK");
		_myGO.SetActive (false);
	}


	/// <summary>
	/// The daily-reward Collect calls this without a callback, so pressing OK there only closes the
	/// popup.
	/// </summary>
	public void Show (string valueMessage, Sprite itemImage, System.Action callback = null)
	{
		_itemImage.sprite = itemImage;
		_itemValue.text = valueMessage;
		SoundManager.instance.Play("SellEmpireSuccess");

		// The callback runs before Hide deactivates the popup.
		_buttonYes.onClick.AddListener(() =>
		{
			if (callback != null)
				callback();
			
			Hide();
		});

		_myGO.SetActive (true);
		_popupAnimator.SetTrigger (Renmera_script.anim_show);
	}

	public void Hide()
	{
		// Clears the listener added by Show, so the next Show begins with no handler.
		_buttonYes.onClick.RemoveAllListeners();
		_popupAnimator.SetTrigger (Renmera_script.anim_hide);
		_myGO.SetActive (false);
	}

	public bool IsActive()
	{
		return _myGO.activeSelf;
	}
}

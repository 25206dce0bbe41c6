/*
 * Shows a general reward popup whose message, images, value text and optional callback are all
 * supplied by the caller. Start sets the fixed labels and hides the popup. Show fills it in, adds
 * a one-time OK handler and plays the show animation. Hide clears the handler and plays the hide
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenPopupReward : MonoBehaviour
{
	public static CanvasScreenPopupReward Instance;

	private Transform _myTransform;
	private GameObject _myGO;
	private Text _myCongratText;
	private Text _myMessageText;
	private Text _myButtonYesText;
    private Text _myRewardValueText;
    private Image _myRewardImage;
	private Image _myGeneralImage;
	private Image _myRewardIcon;
    private Button _myButtonYes;
	private Animator _myImageMessagePopupAnimator;


	// Use this for initialization
	void Awake ()
	{
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;
		_myCongratText = _myTransform.Find ("ImageMessage/CongratulationsText").gameObject.GetComponent<Text> ();
		_myMessageText = _myTransform.Find ("ImageMessage/TextMessage").gameObject.GetComponent<Text> ();
		_myButtonYesText = _myTransform.Find ("ImageMessage/ButtonYes/Text").gameObject.GetComponent<Text> ();
        _myRewardValueText = _myTransform.Find("ImageMessage/ValuePanel/ValueText").gameObject.GetComponent<Text>();
        _myRewardImage = _myTransform.Find ("ImageMessage/RewardImage").gameObject.GetComponent<Image> ();
		_myGeneralImage = _myTransform.Find ("ImageMessage/GeneralImage").gameObject.GetComponent<Image> ();
		_myRewardIcon = _myTransform.Find ("ImageMessage/ValuePanel/RewardIcon").gameObject.GetComponent<Image> ();
		_myButtonYes = _myTransform.Find ("ImageMessage/ButtonYes").gameObject.GetComponent<Button> ();
		_myImageMessagePopupAnimator = _myTransform.Find ("ImageMessage").GetComponent<Animator>();
	}

	void Start()
	{
		_myButtonYesText.text = Language.GetText ("BUTTON_OK");
		_myCongratText.text =  Language.GetText ("WORD_CONGRAT");
		_myGO.SetActive (false);
	}


	public void Show (string message, Sprite generalSprite, Sprite rewardSprite, Sprite rewardIcon, string rewardText, System.Action callback = null)
	{
		_myMessageText.text = message;
		_myRewardImage.sprite = rewardSprite;
		_myGeneralImage.sprite = generalSprite;
		_myRewardIcon.sprite = rewardIcon;
		_myRewardValueText.text = rewardText;

		// Added on each Show; Hide removes every listener, so a callback fires only for the
		// showing that registered it.
		_myButtonYes.onClick.AddListener(() =>
		{
			// The callback runs before Hide, while the popup is still active.
			if (callback != null)
				callback();

			Hide();
		});
		
		_myGO.SetActive (true);
		_myImageMessagePopupAnimator.SetTrigger (Renmera_script.anim_show);
	}


	public void Hide()
	{
		// Removing the listeners here keeps callbacks from earlier Show calls from stacking on the
		// button.
		_myButtonYes.onClick.RemoveAllListeners();
		_myImageMessagePopupAnimator.SetTrigger (Renmera_script.anim_hide);
		_myGO.SetActive (false);
	}


	public bool IsActive()
	{
		return _myGO.activeSelf;
	}
}

/*
 * Shows the popup that appears when a challenge is won. Awake sets the singleton and looks up its
 * children by hierarchy path. Start sets the localized texts, wires the OK button and hides the
 * popup. Show plays a success sound before activating it, and OK opens the events screen with true
 * and then hides this popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 	This is the screen shown when the player win a challenge.
/// </summary>
public class CanvasScreenChallengeWin : MonoBehaviour
{
	public static CanvasScreenChallengeWin Instance;

	private Transform _myTransform;
	private GameObject _myGO;
	private Text _myTitleText;
	private Text _myMessageText;
	private Button _myOKtButton;
	private Text _myOKButtonText;


	void Awake ()
	{
		Instance = this;

		_myTransform = this.transform;
		_myGO = this.gameObject;

		// These paths must match the prefab hierarchy; if Find returns null, GetComponent throws a
		// NullReferenceException.
		_myTitleText = _myTransform.Find ("ImageMessage/TitleText").GetComponent<Text>();
		_myMessageText = _myTransform.Find ("ImageMessage/TextMessage").GetComponent<Text>();
		_myOKtButton = _myTransform.Find ("ImageMessage/ButtonOK").GetComponent<Button>();
		_myOKButtonText = _myTransform.Find ("ImageMessage/ButtonOK/Text").GetComponent<Text>();
	}

	void Start ()
	{
		_myTitleText.text = Language.GetText ("EVENT_POPUP_WIN_TITLE").ToUpper();
		_myMessageText.text = Language.GetText ("EVENT_POPUP_CHALLENGE_WIN_MESSAGE");
		_myOKButtonText.text = Language.GetText ("RAND_OKBUTTON_07");
		_myOKtButton.onClick.AddListener (() => {GoToClaims();});

		// Hidden at startup, so the popup appears only through Show.
		Hide ();
	}

	public void Show ()
	{
		SoundManager.instance.Play ("SellEmpireSuccess");
		_myGO.SetActive(true);
	}

	public void Hide ()
	{
		_myGO.SetActive(false);
	}

	public bool IsActive()
	{
		return _myGO.activeSelf;
	}

	public void GoToClaims()
	{
		CanvasScreenEvents_script.Instance.Show (true);
		this.Hide();
	}
}

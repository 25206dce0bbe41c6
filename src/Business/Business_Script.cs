using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 	One business level on the business map (CanvasScreenBusiness_script), element of AccountManager_Script.ArrBusinessScript.
/// 	EnableMap shows a level already reached; the next level shows its cost and a GO button once the lifetime cash
/// 	(AccountManager_Script.TotalAmount) pays for it; ShowPrix shows its prize after the present is opened and moves the
/// 	empire to this level when the prize is collected.
/// </summary>
public class Business_Script : MonoBehaviour
{
	/// <summary>
	/// -1 until SetIndex runs; RefreshState does nothing while the index is negative, so the
	/// one-second refresh can start before the map assigns indexes.
	/// </summary>
	[HideInInspector]
	public int BusinessIndex = -1;

	private Transform _myTransform;
	private GameObject _lockedGO;
	private GameObject _unlockedGO;
	private GameObject _currentGO;
	private Image _mapIconImage;
	private Image _teamIconImage;
	private Text _levelNameText;
	private Text _costText;
	private GameObject _buttonGoGO;
	private Button _buttonGo;
	private Text _buttonGoText;
	private GameObject _prixGO;
	private Text _prixTitleText;
	private Text _prixDiamondsText;
	private Text _prixChipsText;
	private Button _buttonCollect;
	private Text _buttonCollectText;

	/// <summary>
	/// True from the GO tap until Collect. While it is true, RefreshState keeps the GO button
	/// hidden, even though this level is still the next one.
	/// </summary>
	private bool _isPrixShown;

	void Awake ()
	{
		_myTransform = transform;

		_lockedGO = _myTransform.Find ("Locked").gameObject;
		_unlockedGO = _myTransform.Find ("Unlocked").gameObject;
		_currentGO = _myTransform.Find ("Unlocked/Current").gameObject;
		_mapIconImage = _myTransform.Find ("Unlocked/MapIcon").GetComponent<Image>();
		_teamIconImage = _myTransform.Find ("Unlocked/TeamIcon").GetComponent<Image>();
		_levelNameText = _myTransform.Find ("LevelName").GetComponent<Text>();
		_costText = _myTransform.Find ("Locked/CostText").GetComponent<Text>();
		_buttonGoGO = _myTransform.Find ("Locked/ButtonGo").gameObject;
		_buttonGo = _buttonGoGO.GetComponent<Button>();
		_buttonGoText = _myTransform.Find ("Locked/ButtonGo/Text").GetComponent<Text>();
		_prixGO = _myTransform.Find ("Prix").gameObject;
		_prixTitleText = _myTransform.Find ("Prix/Title").GetComponent<Text>();
		_prixDiamondsText = _myTransform.Find ("Prix/DiamondsText").GetComponent<Text>();
		_prixChipsText = _myTransform.Find ("Prix/ChipsText").GetComponent<Text>();
		_buttonCollect = _myTransform.Find ("Prix/ButtonCollect").GetComponent<Button>();
		_buttonCollectText = _myTransform.Find ("Prix/ButtonCollect/Text").GetComponent<Text>();

		// Added once in Awake, so each button calls its handler once per tap.
		_buttonGo.onClick.AddListener (() => { ButtonGo (); });
		_buttonCollect.onClick.AddListener (() => { ButtonCollect (); });
	}

	void Start ()
	{
		_buttonGoText.text = Language.GetText ("BUTTON_GO");
		_buttonCollectText.text = Language.GetText ("BUTTON_COLLECT");
		_prixTitleText.text = Language.GetText ("WORD_CONGRAT");
		_prixGO.SetActive (false);

		// Starts at once and repeats every second. Each call waits for
		// AccountManager_Script.FinishFirstLoading, so the GO button becomes tappable within a
		// second of the cash covering the cost.
		InvokeRepeating ("CustomUpdate", 0f, 1f);
	}

	public void SetIndex (int index)
	{
		BusinessIndex = index;
	}

	/// <summary>
	/// 	Refreshes the texts of this level from AccountManager_Script.ArrBusiness.
	/// </summary>
	public void Initialize ()
	{
		Business business = AccountManager_Script.instance.ArrBusiness[BusinessIndex];
		_levelNameText.text = business.Name;
		_costText.text = Renmera_script.niceNumber (business.Cost, true, true, true, string.Empty, true);
		_prixDiamondsText.text = "x" + business.Diamonds;
		_prixChipsText.text = "x" + business.Chips;
		// Keeps the current sprite when there is no ImageBank or it has fewer icons than this
		// index.
		if (ImageBank.Instance != null && ImageBank.Instance.MapIcons != null && BusinessIndex < ImageBank.Instance.MapIcons.Length)
		{
			_mapIconImage.sprite = ImageBank.Instance.MapIcons[BusinessIndex];
		}
		RefreshState ();
	}

	/// <summary>
	/// 	Called by CanvasScreenBusiness_script.Show for every level already reached.
	/// </summary>
	public void EnableMap ()
	{
		Initialize ();
	}

	/// <summary>
	/// 	Called by CanvasScreenBusiness_script.ShowScore once the present is opened: shows the prize of this level.
	/// </summary>
	public void ShowPrix ()
	{
		// Set before Initialize so that its RefreshState already hides the GO button.
		_isPrixShown = true;
		Initialize ();
		_prixGO.SetActive (true);
		_buttonCollect.interactable = true;
		CanvasScreenBusiness_script.Instance.Confetti (true);
		SoundManager.instance.Play ("LevelSuccess");
	}

	/// <summary>
	/// 	Shows the team icon on the level the player is on (after the team choice).
	/// </summary>
	public void SetTeamIcon ()
	{
		if (MainController.instance.PData.Team == Renmera_script.TEAM.NONE)
		{
			_teamIconImage.enabled = false;
			return;
		}
		_teamIconImage.enabled = true;
		// Any team other than NONE or MAFIA shows GoodIcon.
		_teamIconImage.sprite = (MainController.instance.PData.Team == Renmera_script.TEAM.MAFIA) ? ImageBank.Instance.BadIcon : ImageBank.Instance.GoodIcon;
	}

	void CustomUpdate ()
	{
		if (AccountManager_Script.FinishFirstLoading)
		{
			RefreshState ();
		}
	}

	private void RefreshState ()
	{
		if (BusinessIndex < 0 || MainController.instance == null)
		{
			return;
		}
		int currentLevel = MainController.instance.PData.BusinessLevel;
		// With BusinessLevel 2, levels 0-2 are unlocked, 2 is current, 3 is the only one with a GO
		// button, and 4 and up are locked without one.
		bool reached = BusinessIndex <= currentLevel;

		_lockedGO.SetActive (!reached);
		_unlockedGO.SetActive (reached);
		_currentGO.SetActive (BusinessIndex == currentLevel);
		if (BusinessIndex == currentLevel)
		{
			SetTeamIcon ();
		}
		else
		{
			_teamIconImage.enabled = false;
		}

		//Only the next level can be bought, once the lifetime cash pays for it.
		bool isNext = BusinessIndex == currentLevel + 1;
		_buttonGoGO.SetActive (isNext && !_isPrixShown);
		// Refreshed even while the button is hidden. This only changes once a second, so ButtonGo
		// checks payment again.
		_buttonGo.interactable = isNext && AccountManager_Script.instance.IsBusinessLevelPaid (BusinessIndex);
	}

	private void ButtonGo ()
	{
		SoundManager.instance.Play ("TapButton");
		if (!AccountManager_Script.instance.IsBusinessLevelPaid (BusinessIndex))
		{
			CanvasScreenMessage_script.Instance.Show (Language.GetText ("POPUP_NEWLEVEL_LOCKED", Renmera_script.niceNumber (AccountManager_Script.instance.ArrBusiness[BusinessIndex].Cost, true, true, true, string.Empty, true)));
			return;
		}
		_buttonGo.interactable = false;
		// Set before the refresh tick can run again, so the button stays hidden while the present
		// opens.
		_isPrixShown = true;
		_buttonGoGO.SetActive (false);
		CanvasScreenBusiness_script.Instance.EnableButtons (false);
		//The present opens and CanvasScreenBusiness_script.ShowScore calls ShowPrix on this level.
		CanvasScreenBusiness_script.Instance.OpenPresent ();
	}

	private void ButtonCollect ()
	{
		SoundManager.instance.Play ("TapButton");
		_buttonCollect.interactable = false;
		_prixGO.SetActive (false);
		_isPrixShown = false;
		CanvasScreenBusiness_script.Instance.Confetti (false);
		CanvasScreenBusiness_script.Instance.EnableButtons (true);
		// RefreshState afterwards reads BusinessLevel afresh, so this level redraws as current
		// without waiting for the next tick.
		AccountManager_Script.instance.GoToBusinessLevel (BusinessIndex);
		RefreshState ();
	}
}

/*
 * Runs the team-choice screen, which has a locked view and an unlocked view. Show starts GameLoop
 * every 0.25 seconds. While the locked view is active, GameLoop shows TotalAmount against
 * TeamChoiceCost and calls Unlock once the bar is full. A team button only stores the team and
 * opens the advice screen. ChooseSelection applies the stored team, unlocks the matching
 * achievement, marks tutorial step 25 done, updates the map icon and hides the screen. Hide stops
 * the loop and returns to the main canvas screen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 	This is the screen that will be shown the first time a player reaches 25T cash, giving it the choice of the path 
/// 	he is going to follow in the game.
/// </summary>
public class CanvasScreenChoice_script : MonoBehaviour
{
	public Transform trUnlockContent;
	public Transform trLockContent;
	
	private Transform _myTransform;
	private GameObject _unlocked;
	private GameObject _locked;
	private GameObject _buttonCloseGO;
	private Button _buttonClose;
	private Button _btnGoodBot;
	private Button _btnBadBot;
	private Image _progressBarFiller;
	private Text _detailsText;
	private Text _bBusinessTotalCashText;
	private Text _progressText;
	private Text _buttonCloseText;
	private const double  TOTALTOUNLOCK = 25000000000000; //Total cost to unlock the Choice screen: 2.5e+13.
	private const float COLORINTERPOLATION = 0.1f;
	private Canvas _myCanvas;
	private Renmera_script.TEAM _teamChosen;

	public static CanvasScreenChoice_script Instance;
	private Text _myTitle;
	private Transform _trBgBottomLeft;
	private Transform _trBgBottomRight;
	
	void Awake()
	{
		// A duplicate destroys its own GameObject, but the rest of Awake still runs on it.
		if(Instance == null)
		{
			Instance = this;
		}
		else if(Instance != this)
		{
			Destroy(gameObject);
		}
		_myCanvas = this.GetComponent<Canvas>();
		_myTransform = this.transform;
		_trBgBottomLeft = _myTransform.Find ("Background/imgLeft");
		_trBgBottomRight = _myTransform.Find ("Background/imgRight");
		_unlocked = _myTransform.Find("Unlocked").gameObject;
		_locked = _myTransform.Find("Locked").gameObject;
		_buttonCloseGO = _myTransform.Find ("ButtonClose").gameObject;
		_buttonClose = _buttonCloseGO.GetComponent<Button>();
		_myTitle = _myTransform.Find("Unlocked/Title/Text").GetComponent<Text>();
		_btnGoodBot = _myTransform.transform.Find ("Unlocked/UnlockedContent/btnGoodBot").GetComponent<Button>();
		_btnBadBot = _myTransform.transform.Find ("Unlocked/UnlockedContent/btnBadBot").GetComponent<Button>();
		_bBusinessTotalCashText = _myTransform.transform.Find ("Locked/TotalCashImage/BusinessTotalCashText").GetComponent<Text>();
		_detailsText = _myTransform.transform.Find ("Locked/LockedContent/imgProgressExplanation/txtProgressExplanation").GetComponent<Text>();
		_progressBarFiller = _myTransform.transform.Find ("Locked/LockedContent/ProgressBar/FillImage").GetComponent<Image>();
		_progressText = _myTransform.transform.Find ("Locked/LockedContent/imgProgressText/ProgressText").GetComponent<Text>();
		_buttonCloseText = _myTransform.Find ("ButtonClose/Text").GetComponent<Text>();
	}

	void Start()
	{
		// Business is the default, so ChooseSelection without a prior AcceptTeam applies Business.
		_teamChosen = Renmera_script.TEAM.BUSINESS;	//Set Businessman as the default choice.
		_progressBarFiller.fillAmount = 0;
		_buttonClose.onClick.AddListener(()=>
		                                 {
											Hide();
										 });
		_btnGoodBot.onClick.AddListener(()=>
		                                {
											AcceptTeam(Renmera_script.TEAM.BUSINESS); 
										 });
		_btnBadBot.onClick.AddListener(()=>
		                               {
											AcceptTeam(Renmera_script.TEAM.MAFIA);
										 });

		_myTitle.text = Language.GetText ("SCREEN_TITLE_CHOICE");
		_buttonCloseText.text = Language.GetText ("CT_CLOSE");

		// On tall ratios a negative y scale flips both bottom images vertically and stretches them
		// 1.2 times; the left one is also mirrored horizontally.
		if ( MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
		{
			_trBgBottomLeft.localScale = new Vector3(-1, -1.2f, 1);
			_trBgBottomRight.localScale = new Vector3(1, -1.2f, 1);
			_myTitle.transform.position = new Vector2 (_myTitle.transform.position.x, _myTitle.transform.position.y - 20);
		}
		else if ( MainController.instance.CurrentAspectRatio == "43")
		{
			trLockContent.localScale = new Vector3 (0.85f, 0.85f, 0.85f);
			trUnlockContent.localScale = new Vector3 (0.85f, 0.85f, 0.85f);
			// Sets absolute world positions, not offsets from the current ones.
			trLockContent.position = new Vector3 (0, -20, 0);
			trUnlockContent.position = new Vector3 (0, -20, 0);
		}

		gameObject.SetActive(false);
	}
	
	//We use this function to keep informed the user about how much is needed yet to get this early access.
	public void GameLoop()
	{
		if (_locked.activeSelf) 
		{
			//Update Progressbar when the Business is not Unlocked.
			_progressText.text = AccountManager_Script.TotalAmount.niceNumber(true, true, true,"", true) + " / " + AccountManager_Script.TeamChoiceCost.niceNumber(true, true, true, "", true);
			_bBusinessTotalCashText.text = AccountManager_Script.TotalAmount.niceNumber(true, true, true,"", true);
			// The fill is total divided by cost; for example, 5e12 against 2.5e13 gives 0.2. Image
			// clamps fillAmount to 0–1, so the check below passes once total reaches cost.
			_progressBarFiller.fillAmount = (float)(AccountManager_Script.TotalAmount / AccountManager_Script.TeamChoiceCost);
			
			// After Unlock the locked view is inactive, so later GameLoop calls do nothing until
			// Hide cancels them.
			if(_progressBarFiller.fillAmount >= 1)
			{
				Unlock();
			}
		}
	}

	public void AcceptTeam(Renmera_script.TEAM team)
	{
		_teamChosen = team;
		// The team is not applied here; ChooseSelection later applies whatever _teamChosen holds.
		CanvasScreenAdvice_script.Instance.Show (_teamChosen); //Show the "Are you sure?" screen.
	}

	public void ChooseSelection () 
	{
		// Any team other than BUSINESS unlocks the dark achievement.
		AccountManager_Script.instance.TeamSelected(_teamChosen);
		//Set Achievement Choice.
		if(_teamChosen == Renmera_script.TEAM.BUSINESS)
		{
			//Unlock Achievement "Business Heart".
			MPlatform_Achievements.Instance.UnlockAchievement("ACHIEVEMENT_ID_BUSINESS_HEART");
		}
		else
		{
			//Unlock Achievement "Dark Heart".
			MPlatform_Achievements.Instance.UnlockAchievement("ACHIEVEMENT_ID_DARK_HEART");
		}

		Tutorial_script.instance.SetTutorialStepDone (25);
		AccountManager_Script.instance.SetMapIcon();
		Hide ();
	}

	//Locks the screen to avoid errors.
	public void Lock()
	{
		_locked.SetActive(true);
		_unlocked.SetActive(false);
	}

	//Unlocks the Screen.
	public void Unlock()
	{
		_locked.SetActive(false);
		_unlocked.SetActive(true);
	}
	
	public void Show(bool enableCloseButton = true)
	{
		// GameLoop runs once immediately and then every 0.25 seconds until Hide.
		InvokeRepeating("GameLoop" , 0 , 0.25f);
		this.gameObject.SetActive(true);
		// The details text is rebuilt on each Show from the current TeamChoiceCost.
		_detailsText.text = Language.GetText ("POPUP_UNLOCKLOCKED", AccountManager_Script.TeamChoiceCost.niceNumber(true, true, false, "", true));
		_myCanvas.enabled = true;
		// Passing false hides the close button, so the player can leave only by choosing a team;
		// the comic screen calls Show this way.
		_buttonCloseGO.SetActive(enableCloseButton);
	}
	
	private void Hide()
	{
		// Private, so it is reached only through the close button and ChooseSelection; both play
		// the tap sound and reopen the main canvas screen.
		CancelInvoke("GameLoop");
		SoundManager.instance.Play("TapButton");
		CanvasScreenCanvas_script.Instance.Show();
		gameObject.SetActive(false);
		_myCanvas.enabled = false;
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
}

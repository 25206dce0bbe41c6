/*
 * Drives the in-game menu screen. Awake caches every button, label, image and alert badge by fixed
 * child paths. Start wires the button clicks, subscribes to the cash and bonds alert events, fills
 * the localized labels and then hides the screen. Show swaps in event art, sets the menu
 * background and starts a once-a-second clock refresh, and Hide stops that refresh and deactivates
 * the object. Each wired button plays a tap sound, clears its own badge where it has one, opens
 * its target screen and calls Hide last, while OnDestroy undoes the Start subscriptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class CSMenu : MonoBehaviour
{
	/// <summary>
	/// Static handle assigned in Awake; if several instances wake, the last one to wake is the one
	/// stored here.
	/// </summary>
	public static CSMenu Instance;

	private GameObject _myGO;
	private Transform _myTransform;
	private Transform _myMenuPanel;

	private GameObject _myNewRewardAlert;
	private GameObject _myNewBoosterAlert;
	private GameObject _myNewInvestmentAlert;
	private GameObject _myNewChallengeAlert;


	//BUTTONS
	private Button _myButtonBoosters;
	private Button _myButtonRewards;
	private Button _myButtonInvestments;
	private Button _myButtonClose;
	private Button _myButtonPrizes;
	private Button _myButton5h;

	private Image _myBannerImage;
	private Image _myBottomImage;

	//UI
	private ScrollRect _myScreenRewardsSR;
	private GameObject _myInvestmentsShop;

	private Text _myButtonBoostersText;
	private Text _myButtonRewardsText;
	private Text _myButtonInvestmentsText;
	private Text _myButtonCloseText;
	private Text _myEventClock;
	private Text _myButtonPrizesText;
	/// <summary>
	/// Selects which of the two locked messages ButtonSellEmpireLocked shows.
	/// </summary>
	private bool newLevelBlock;
	/// <summary>
	/// Set only after Start has added the event handlers, so OnDestroy removes them only when they
	/// were added; an object destroyed before its Start ran skips the removal.
	/// </summary>
	private bool _boolEventsSubscribed;

	void Awake()
	{
		Instance = this;

		_myGO = gameObject;
		_myTransform = transform;

		// Every lookup is a path under this transform and assumes the child exists; a missing
		// child makes Find return null and the chained GetComponent or gameObject access throw.
		_myMenuPanel = _myTransform.Find("ScreenMenu/MenuScreenPanel");

		_myButtonBoosters = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonBoosters").GetComponent<Button>();
		_myButtonRewards = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonRewards").GetComponent<Button>();
		_myButtonInvestments = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonInvestments").GetComponent<Button>();
		_myButtonClose = _myTransform.Find("ScreenMenu/ButtonClose").GetComponent<Button>();
		_myButtonPrizes = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonPrizes").GetComponent<Button>();
		_myButton5h = _myTransform.Find("ScreenMenu/Button5hs").GetComponent<Button>();

		_myBannerImage = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonPrizes/MaskBanner/Banner").GetComponent<Image>();
		_myBottomImage = _myTransform.Find("ScreenMenu/EventBottom").GetComponent<Image>();

		_myButtonBoostersText = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonBoosters/Text").GetComponent<Text>();
		_myButtonRewardsText = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonRewards/Text").GetComponent<Text>();
		_myButtonInvestmentsText = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonInvestments/Text").GetComponent<Text>();
		_myButtonCloseText = _myTransform.Find("ScreenMenu/ButtonClose/Text").GetComponent<Text>();
		_myEventClock = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonPrizes/Clock/ClockText").GetComponent<Text>();
		_myButtonPrizesText = _myTransform.Find("ScreenMenu/MenuScreenPanel/ButtonPrizes/Text").GetComponent<Text>();

		_myScreenRewardsSR = _myTransform.Find("/CanvasScreenAchievements/ScreenAchievement/ScrollerAchievements").GetComponent<ScrollRect>();

		_myNewRewardAlert = _myTransform.Find ("ScreenMenu/MenuScreenPanel/NewAlertRewards").gameObject;
		_myNewBoosterAlert = _myTransform.Find ("ScreenMenu/MenuScreenPanel/NewAlertBoosters").gameObject;
		_myNewInvestmentAlert = _myTransform.Find ("ScreenMenu/MenuScreenPanel/NewAlertInvestments").gameObject;
		_myNewChallengeAlert = _myTransform.Find ("ScreenMenu/MenuScreenPanel/NewAlertChallenges").gameObject;


		_boolEventsSubscribed = false;
	}

	//START +++++++++++++++++++++++++++++
	void Start()
	{
		// Shrinks the menu panel for two aspect-ratio codes: "32" scales X and Y to 0.85 and "43"
		// to 0.77, while any other code leaves the scale as authored.
		switch (MainController.instance.CurrentAspectRatio) 
		{
			case "32":
				_myMenuPanel.transform.localScale = new Vector3( 0.85f, 0.85f, 1f );
				break;
			case "43":
				_myMenuPanel.transform.localScale = new Vector3( 0.77f, 0.77f, 1f );
				break;
		}

		//BUTTONS' CALLBACKS
		_myButtonBoosters.onClick.AddListener( ButtonBoosters );
		_myButtonRewards.onClick.AddListener( ButtonRewards );
		_myButtonInvestments.onClick.AddListener( ButtonInvestments );
		_myButtonClose.onClick.AddListener( ButtonClose );
		_myButtonPrizes.onClick.AddListener( ButtonEvent );

		//SUBSCRIPTIONS
		BuyableController.onNewCashAlert += new BuyableController.NewCashAlert (NewBoostersAlertAnimation);
		EventProgressPanelGUI.onNewBondsAlert += new EventProgressPanelGUI.NewBondsAlert (NewBoostersAlertAnimation);

		// The bonds event also calls CSCashUpgrades directly; OnDestroy later removes this handler
		// by the same target and method.
		EventProgressPanelGUI.onNewBondsAlert += new EventProgressPanelGUI.NewBondsAlert (CSCashUpgrades.instance.EnableAlertBonds);

		_boolEventsSubscribed = true;

		_myButtonBoostersText.text = Language.GetText("TITLE_BOOSTERS");
		_myButtonRewardsText.text =  Language.GetText("MENU_TITLE_REWARDS");
		_myButtonInvestmentsText.text = Language.GetText("MENU_TITLE_INVESTMENTS");
		_myButtonCloseText.text =  Language.GetText("CT_CLOSE");
		_myButtonPrizesText.text = Language.GetText("WORD_PRIZES").ToUpper();

		// Hidden at the end of Start so that Awake and Start run once while the object is active;
		// later Show calls reactivate it.
		_myGO.SetActive(false);
	}

	//CUSTOM UPDATE 1s ********************
	void CustomUpdate()
	{
		// Run by InvokeRepeating from Show each second; it copies the countdown string already
		// formatted by NewLevelController instead of computing the time here.
		_myEventClock.text = NewLevelController.instance.chronoTimeString;
	}

	//SHOW ---------------------------
	public void Show()
	{
		_myBannerImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.Banner);
		_myBottomImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.KeyArtBottom);
		CSBackground.instance.SetBackground(CSBackground.BG_TYPE.MENU);

		// A zero delay fills the clock immediately, then it refreshes every 1.0 s until Hide
		// cancels it by the same method name.
		InvokeRepeating("CustomUpdate", 0.0f, 1.0f);

		_myGO.SetActive(true);
	}
	//HIDE ***********************
	public void Hide()
	{
		CancelInvoke ("CustomUpdate");

		_myGO.SetActive(false);
	}

	//IS ACTIVE
	public bool IsActive()
	{
		return _myGO.activeSelf;
	}
	//BUTTON BOOSTERS
	void ButtonBoosters()
	{
		SoundManager.instance.Play("TapButton");
		NewBoostersAlertAnimation (false);
		CSCashUpgrades.instance.Show();
		Hide();
	}
	void ButtonSellEmpireLocked()
	{
		SoundManager.instance.Play("TapButton");

		// True shows POPUP_SELLEMPIRELOCKED2, false shows POPUP_SELLEMPIRELOCKED; both go through
		// the plain message popup with no callback.
		if (newLevelBlock)
			CSMessage.Instance.Show(Language.GetText("POPUP_SELLEMPIRELOCKED2"), null);
		else
			CSMessage.Instance.Show(Language.GetText("POPUP_SELLEMPIRELOCKED"), null);
	}
	//BUTTON REWARDS
	void ButtonRewards()
	{
		SoundManager.instance.Play("TapButton");
		CSAchievements.instance.Show();
		NewRewardsAlertAnimation (false);
		// Resets the achievements scroller to the top so the list opens at its start each time.
		Renmera_script.ScrollOnTop(_myScreenRewardsSR);
		Hide();
	}
	//BUTTON INVESTMENTS
	void ButtonInvestments()
	{
		SoundManager.instance.Play("TapButton");
		NewInvestmentsAlertAnimation (false);
		CSShop.Instance.ShowInvestments();
		Hide();
	}
	//BUTTON CLOSE
	public void ButtonClose()
	{
		SoundManager.instance.Play("TapButton");

		// Sets this NewLevelController flag before returning to the main screen.
		NewLevelController.instance.AllreadyNewAlertIsShowed = true;

		CSMain.instance.Show();
		Hide();
	}
	void ButtonEvent()
	{
		NewChallengesAlertAnimation(false);
		SoundManager.instance.Play("TapButton");
		CSChallenges.instance.Show();
		Hide();
	}
	//BUTTON GO HOME
	void ButtonGoHome()
	{
		SoundManager.instance.Play("TapButton");
		// Sends the score for the current level, stops the menu clock and schedules notifications
		// before asking MainController to load the HOME level.
		MainController.instance.BackEnd.UpdateUserScore(MainController.instance.levelID, null);
		CancelInvoke ("CustomUpdate");
		NewLevelController.instance.ScheduleNotifications();
		MainController.instance.LoadLevel( Renmera_script.LEVELS.HOME, string.Empty);
	}

	public void NewBoostersAlertAnimation(bool play)
	{
		// Changes the badge only when the request differs from its current state: true shows a
		// hidden badge, false hides a shown one, and a call matching the current state does
		// nothing. The three methods below follow the same pattern.
		if(play && !_myNewBoosterAlert.activeSelf)
		{
			_myNewBoosterAlert.SetActive (true);
		}
		else if(!play && _myNewBoosterAlert.activeSelf)
		{
			_myNewBoosterAlert.SetActive (false);
		}
	}
	public void NewRewardsAlertAnimation(bool play)
	{
		if(play && !_myNewRewardAlert.activeSelf)
		{
			_myNewRewardAlert.SetActive (true);
		}
		else if(!play && _myNewRewardAlert.activeSelf)
		{
			_myNewRewardAlert.SetActive (false);
		}
	}
	public void NewInvestmentsAlertAnimation(bool play)
	{
		if(play && !_myNewInvestmentAlert.activeSelf)
		{
			_myNewInvestmentAlert.SetActive (true);
		}
		else if(!play && _myNewInvestmentAlert.activeSelf)
		{
			_myNewInvestmentAlert.SetActive (false);
		}
	}
	public void NewChallengesAlertAnimation(bool play)
	{
		if(play && !_myNewChallengeAlert.activeSelf)
		{
			_myNewChallengeAlert.SetActive (true);
		}
		else if(!play && _myNewChallengeAlert.activeSelf)
		{
			_myNewChallengeAlert.SetActive (false);
		}
	}

	void OnDestroy()
	{
		// The static events hold references to this component's handlers; removing them keeps
		// those events from calling into a destroyed menu.
		if (_boolEventsSubscribed)
		{
			// remove subscription
			BuyableController.onNewCashAlert -= NewBoostersAlertAnimation;
			EventProgressPanelGUI.onNewBondsAlert -= NewBoostersAlertAnimation;
			// Delegate removal matches target and method, so this removes the handler only while
			// CSCashUpgrades.instance is the same object that was subscribed in Start.
			EventProgressPanelGUI.onNewBondsAlert -= CSCashUpgrades.instance.EnableAlertBonds;
		}
	}

	/// <summary>
	/// Maps an id to a menu button's transform by an exact, case-sensitive match on "boosters",
	/// "rewards" or "investments"; any other string, including null, returns null.
	/// </summary>
	public Transform GetButtonTransforms(string elementId)
	{
		if (elementId == "boosters")
		{
			return _myButtonBoosters.transform;
		}
		if (elementId == "rewards")
		{
			return _myButtonRewards.transform;
		}
		if (elementId == "investments")
		{
			return _myButtonInvestments.transform;
		}

		return null;
	}

}

/*
 * Runs the main menu screen. Each button hides the menu and opens another screen, clearing its
 * alert badge first. Start subscribes badge handlers to static events from AccountManager_Script
 * and BuyableController, and OnDestroy removes the same handlers. Start also scales the panel to
 * the aspect ratio, localizes labels and deactivates the menu. While the menu is shown,
 * CustomUpdate runs every second to lock or unlock Sell Empire; Hide cancels it. SetupLevel reacts
 * to level updates by locking or unlocking the profile button and changing its level sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenMenu_script : MonoBehaviour {

	public static CanvasScreenMenu_script	Instance;

	GameObject _myGO;
	Transform _myTransform;
	Transform _myMenuPanel;

	[Header("Alerts")]
	public GameObject _myNewRewardAlert;
	public GameObject _myNewUpgradesAlert;
	public GameObject _myNewLevelAlert;
	public GameObject _myNewSellEmpireAlert;
	public GameObject _myNewInvestmentAlert;
	public GameObject _myNewEventsAlert;

	[Header("Buttons")]
	public Button _myButtonUpgrade;
	public Button _myButtonSellEmpire;
	public Button _myButtonSellEmpireLocked;
	public Button _myButtonRewards;
	public Button _myButtonInvestments;
	public Button _myButtonClose;
	public Button _myButtonEvents;
	public Button _myButtonEventsLocked;
	public Button _myButtonProfile;
	public GameObject _myGOProfileLocked;

	[Header("Texts")]
	public Text _myButtonUpgradesText;
	public Text _myButtonSellEmpireText;
	public Text _myButtonRewardsText;
	public Text _myButtonInvestmentsText;
	public Text _myButtonProfileText;
	public Text _myButtonEventsText;
	public Text _myButtonCloseText;

	[Header("Levels")]
	public Sprite[] SpriteLevels;
	public Image	ImageButtonLevel;
	public Image 	ImageButtonFrame;

	/// <summary>
	/// _colorTextDisabled is also used by BigDeal as the tint for the locked profile images.
	/// </summary>
	Color32 _colorTextEnabled= new Color32(47,47,47,255);
	Color32 _colorTextDisabled = new Color32(150,150,150,200);
	Color32 _colorEnabled = new Color32(255,255,255,255);

	/// <summary>
	/// True while the next business level is affordable. It keeps Sell Empire locked and picks the
	/// message ButtonSellEmpireLocked shows.
	/// </summary>
	bool newLevelBlock;

	void Awake () {
		Instance=this;
		_myGO = this.gameObject;
		_myTransform = this.transform;

		_myMenuPanel = _myTransform.Find("ScreenMenu/MenuScreenPanel");
	}

	void Start () {
	
		// Ratio "32" shrinks the panel to 0.85 and "43" to 0.7; any other value leaves the scale
		// unchanged.
		switch(MainController.instance.CurrentAspectRatio){
			case "32":
		
			_myMenuPanel.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
				break;
			case "43":
			
			_myMenuPanel.transform.localScale = new Vector3 (0.7f, 0.7f, 1f);

				break;
		}

		_myButtonUpgrade.onClick.AddListener(() => {ButtonCash ();});
		_myButtonSellEmpire.onClick.AddListener(() => {ButtonSellEmpire ();});
		_myButtonSellEmpireLocked.onClick.AddListener(() => {ButtonSellEmpireLocked ();});
		_myButtonRewards.onClick.AddListener(() => {ButtonRewards ();});
		_myButtonInvestments.onClick.AddListener(() => {ButtonInvestments ();});
		_myButtonClose.onClick.AddListener(() => {ButtonClose ();});
		_myButtonEvents.onClick.AddListener(() => {ButtonEvents ();});
		_myButtonEventsLocked.onClick.AddListener(() => {ButtonEventsLocked();});
		_myButtonProfile.onClick.AddListener(() => {ButtonProfile();});

		// CanvasScreenCash_script.Instance is read here to subscribe EnableAlertBonds, so that
		// screen must already have set its Instance when this Start runs.
		AccountManager_Script.onNewCashAlert += NewUpdateAlertAnimation;
		BuyableController.onNewCashAlert += NewUpdateAlertAnimation;
		AccountManager_Script.onNewBondsAlert += NewUpdateAlertAnimation;
		AccountManager_Script.onNewBondsAlert += CanvasScreenCash_script.Instance.EnableAlertBonds;
		AccountManager_Script.onNewSellEmpireAlert += NewSellEmpireAlertAnimation;
		AccountManager_Script.onNewRewardsAlert += NewRewardsAlertAnimation;
		AccountManager_Script.OnUpdateNewLevel += SetupLevel;
		AccountManager_Script.onNewLevelAlert += NewLevelAlertAnimation;

		_myButtonUpgradesText.text = Language.GetText ("TITLE_BOOSTERS");
		_myButtonProfileText.text = Language.GetText ("SCREEN_TITLE_PROFILE");
		_myButtonSellEmpireText.text = Language.GetText ("MENU_TITLE_SELLEMPIRE");
		_myButtonRewardsText.text = Language.GetText ("MENU_TITLE_REWARDS");
		_myButtonInvestmentsText.text = Language.GetText ("MENU_TITLE_INVESTMENTS");
		_myButtonEventsText.text = Language.GetText ("SCREEN_TITLE_EVENTS_TAB");
		_myButtonCloseText.text = Language.GetText ("CT_CLOSE");


		_myGO.SetActive(false);
	}

	public void CustomUpdate () {		
		// The index BusinessLevel + 1 is bounded by ArrBusinessScript.Length but read from
		// ArrBusiness, and the comparison is strict. For example, at level 2 with length 5, Cost
		// at index 3 is compared; at level 4, 5 < 5 is false, so there is no block.
		if ((MainController.instance.PData.BusinessLevel + 1 < AccountManager_Script.instance.ArrBusinessScript.Length) && (AccountManager_Script.TotalAmount > AccountManager_Script.instance.ArrBusiness[MainController.instance.PData.BusinessLevel + 1].Cost)) {
			newLevelBlock = true;
		}
		else {
			newLevelBlock = false;
		}

		// Unlocks when not blocked and either the player has lifetime clients and at least one
		// available client, or has no lifetime clients yet and at least MINBONDS available
		// clients.
		if (!newLevelBlock && ((AccountManager_Script.TotalLifeTimeClients > 0 && AccountManager_Script.AvailableClients > 0) ||
			(AccountManager_Script.TotalLifeTimeClients == 0 && AccountManager_Script.AvailableClients >= AccountManager_Script.MINBONDS))) 
		{
			_myButtonSellEmpire.interactable = true;
			_myButtonSellEmpireText.color = _colorTextEnabled;
			_myButtonSellEmpireLocked.gameObject.SetActive (false);
			// Tutorial step 11 is shown only if it is not yet done and a team is chosen;
			// CustomUpdate repeats, so the step state check prevents repeats.
			if (!Tutorial_script.instance.CheckStepState (11) && MainController.instance.PData.Team != Renmera_script.TEAM.NONE) {
					Tutorial_script.instance.ShowTutorialStep (11);
			}
		} else {
			_myButtonSellEmpire.interactable = false;
			_myButtonSellEmpireText.color = _colorTextDisabled;
			_myButtonSellEmpireLocked.gameObject.SetActive (true);
		}
	}
		
	public void Show ()
	{
		// Only unlocks; nothing here locks events again if Team returns to NONE.
		if (MainController.instance.PData.Team != Renmera_script.TEAM.NONE) {
			_myButtonEventsLocked.gameObject.SetActive(false);
			_myButtonEvents.interactable = true;
		}

		BackgroundManager.instance.SetBackground(BackgroundManager.BG_TYPE.MENU);
		// Starts immediately, then repeats every second. The string must match the method name,
		// and Hide cancels it by the same name.
		InvokeRepeating("CustomUpdate",0f,1f);
		_myGO.SetActive(true);

	}

	public void Hide ()
	{
		CancelInvoke("CustomUpdate");
		_myGO.SetActive (false);
	}

	public bool IsActive ()
	{
		return _myGO.activeSelf;
	}

	private void ButtonCash ()
	{
		SoundManager.instance.Play("TapButton");
		// Each navigation handler follows the same order: play sound, clear its badge, show the
		// target screen, then hide the menu.
		NewUpdateAlertAnimation(false);
		CanvasScreenCash_script.Instance.Show();
		Hide();
	}
	private void ButtonSellEmpire ()
	{
		SoundManager.instance.Play("TapButton");
		NewSellEmpireAlertAnimation(false);
		CanvasScreenSellEmpire_script.Instance.Show();
		Hide();
	}

	private void ButtonSellEmpireLocked ()
	{
		SoundManager.instance.Play("TapButton");
		if (newLevelBlock) {
			CanvasScreenMessage_script.Instance.Show(Language.GetText ("POPUP_SELLEMPIRELOCKED2"));
		} else {
			CanvasScreenMessage_script.Instance.Show(Language.GetText ("POPUP_SELLEMPIRELOCKED"));
		}
	}

	private void ButtonProfile ()
	{
		SoundManager.instance.Play("TapButton");
		NewLevelAlertAnimation(false);
		CanvasScreenBusiness_script.Instance.Show();
		Hide();
	}

	private void ButtonRewards ()
	{
		SoundManager.instance.Play("TapButton");
		// Reads the badge state before NewRewardsAlertAnimation clears it, so the rewards screen
		// learns whether an alert was pending.
		CanvasScreenRewards_script.Instance.Show(_myNewRewardAlert.activeSelf);
		NewRewardsAlertAnimation(false);
		Hide();
	}

	private void ButtonInvestments ()
	{
		SoundManager.instance.Play("TapButton");
		NewInvestmentsAlertAnimation(false);
		CanvasScreenShop_script.Instance.ShowInvestments();
		Hide();
	}

	public void ButtonClose ()
	{
		SoundManager.instance.Play("TapButton");
		// Unlike the other handlers this one is public. It marks that the new alert has been
		// shown, then returns to the canvas screen.
		AccountManager_Script.instance.AllreadyNewAlertIsShowed=true;
		CanvasScreenCanvas_script.Instance.Show();
		Hide();
	}

	private void ButtonEvents ()
	{
		SoundManager.instance.Play("TapButton");
		NewEventsAlertAnimation(false);
		CanvasScreenEvents_script.Instance.Show(false);
		Hide();
	}

	private void ButtonEventsLocked ()
	{
		SoundManager.instance.Play("TapButton");
		CanvasScreenMessage_script.Instance.Show(Language.GetText ("POPUP_EVENTLOCKED"));
	}

	/// <summary>
	/// The badge handlers only call SetActive when the state actually changes.
	/// </summary>
	public void NewUpdateAlertAnimation (bool play)
	{
		if (play) {
			if (!_myNewUpgradesAlert.activeSelf) {
				_myNewUpgradesAlert.SetActive(true);
			}
		}else {
			if (_myNewUpgradesAlert.activeSelf) {
				_myNewUpgradesAlert.SetActive(false);
			}
		}
	}

	public void NewLevelAlertAnimation (bool play)
	{
		if (play) {
			if (!_myNewLevelAlert.activeSelf) {
				_myNewLevelAlert.SetActive(true);
			}
		}else {
			if (_myNewLevelAlert.activeSelf) {
				_myNewLevelAlert.SetActive(false);
			}
		}
	}
	/// <summary>
	/// On play, it acts only when there is no badge and the button is locked: it unlocks the button
	/// and shows the badge. On clear, it locks the button again and sets PData.ShowSellEmpire.
	/// While the menu is open, CustomUpdate re-evaluates the lock within a second.
	/// </summary>
	public void NewSellEmpireAlertAnimation (bool play)
	{
		if (play) {
			if (!_myNewSellEmpireAlert.activeSelf && IsSellEmpireLocked ()) {
				_myButtonSellEmpire.interactable = true;
				_myButtonSellEmpireText.color = _colorTextEnabled;
				_myButtonSellEmpireLocked.gameObject.SetActive (false);
				_myNewSellEmpireAlert.SetActive(true);
			}
		}else {
			if (_myNewSellEmpireAlert.activeSelf) {
				_myButtonSellEmpire.interactable = false;
				_myButtonSellEmpireText.color = _colorTextDisabled;
				_myButtonSellEmpireLocked.gameObject.SetActive (true);
				MainController.instance.PData.ShowSellEmpire = true;
				_myNewSellEmpireAlert.SetActive(false);
			}
		}
	}

	public void NewRewardsAlertAnimation (bool play)
	{
		if (play) {
			if (!_myNewRewardAlert.activeSelf) {
				_myNewRewardAlert.SetActive (true);
			}
		} else {
			if (_myNewRewardAlert.activeSelf) {
				_myNewRewardAlert.SetActive (false);
			}
		}
	}

	public void NewInvestmentsAlertAnimation (bool play)
	{
		if (play) {
			if (!_myNewInvestmentAlert.activeSelf) {
				_myNewInvestmentAlert.SetActive(true);
			}
		}else {
			if (_myNewInvestmentAlert.activeSelf) {
				_myNewInvestmentAlert.SetActive(false);
			}
		}
	}

	public void NewEventsAlertAnimation (bool play)
	{
		if (play) {
			if (!_myNewEventsAlert.activeSelf) {
				_myNewEventsAlert.SetActive(true);
			}
		}else {
			if (_myNewEventsAlert.activeSelf) {
				_myNewEventsAlert.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Mirrors every subscription from Start, so the static events stop calling into this destroyed
	/// object.
	/// </summary>
	void OnDestroy () {
		AccountManager_Script.onNewCashAlert -= NewUpdateAlertAnimation;
		BuyableController.onNewCashAlert -= NewUpdateAlertAnimation;
		AccountManager_Script.onNewBondsAlert -= NewUpdateAlertAnimation;
		AccountManager_Script.onNewBondsAlert -= CanvasScreenCash_script.Instance.EnableAlertBonds;
		AccountManager_Script.onNewSellEmpireAlert -= NewSellEmpireAlertAnimation;
		AccountManager_Script.onNewRewardsAlert -= NewRewardsAlertAnimation;
		AccountManager_Script.OnUpdateNewLevel -= SetupLevel;
		AccountManager_Script.onNewLevelAlert -= NewLevelAlertAnimation;
	}

	/// <summary>
	/// Maps an element id to a button transform. Ids other than the five listed, such as events or
	/// close, return null.
	/// </summary>
	public Transform GetButtonTransforms (string elementId)
	{
		if (elementId == "upgradeCash") {
			return _myButtonUpgrade.transform;
		} else if (elementId == "profile") {
			return _myButtonProfile.transform;
		} else if (elementId == "sellEmpire") {
			return _myButtonSellEmpire.transform;
		} else if (elementId == "rewards") {
			return _myButtonRewards.transform;
		} else if (elementId == "investments") {
			return _myButtonInvestments.transform;
		}

		return null;
	}

	/// <summary>
	/// Acts only when the locked overlay state differs from the request. It toggles Button.enabled,
	/// not interactable, and tints both images and the label.
	/// </summary>
	private void BigDeal (bool activate) {

		if (activate) {
			if (_myGOProfileLocked.activeSelf) {
				_myGOProfileLocked.SetActive(false);
				ImageButtonLevel.color = _colorEnabled;
				ImageButtonFrame.color = _colorEnabled;
				_myButtonProfileText.color = _colorTextEnabled;
				_myButtonProfile.enabled = true;
			}
		} else {
			if (!_myGOProfileLocked.activeSelf) {
				_myGOProfileLocked.SetActive(true);
				ImageButtonLevel.color = _colorTextDisabled;
				ImageButtonFrame.color = _colorTextDisabled;
				_myButtonProfileText.color = _colorTextDisabled;
				_myButtonProfile.enabled = false;
			}
		}
	}

	private void SetBigDealImage(){
		// SpriteLevels needs one entry per business level, indexed directly by BusinessLevel.
		ImageButtonLevel.sprite = SpriteLevels [MainController.instance.PData.BusinessLevel];
	}

	private void SetupLevel ()
	{
		// The profile button is unlocked exactly when a team is set.
		BigDeal ((MainController.instance.PData.Team != Renmera_script.TEAM.NONE));
		SetBigDealImage();
	}

	/// <summary>
	/// The locked overlay's active state is the lock flag that NewSellEmpireAlertAnimation checks.
	/// </summary>
	public bool IsSellEmpireLocked () {
		return _myButtonSellEmpireLocked.gameObject.activeSelf;
	}
}

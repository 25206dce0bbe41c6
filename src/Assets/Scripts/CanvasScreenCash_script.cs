/*
 * Runs the upgrades screen, which has a cash tab and a bonds tab. Awake sets the singleton and
 * caches the two scroll contents. Start adjusts the layout for the aspect ratio, wires the
 * buttons, sets the localized labels and deactivates the screen. Show resets to the cash tab, asks
 * AccountManager_Script to search again for the buy-all totals, and starts CustomUpdate repeating
 * every 0.5 seconds to refresh the amounts. Hide stops that refresh and disables the canvas at
 * once; HideScreen deactivates the GameObject two seconds later, and a Show in between cancels
 * that pending call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 	This is the screen that holds all the cash upgrades available in the game that can be bought with cash from the 
/// 	customers.
/// </summary>
public class CanvasScreenCash_script : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake with no duplicate check, so the last instance to wake wins.
	/// </summary>
	public static CanvasScreenCash_script Instance;

	[Header ("General")]
	public GameObject _myGO;
	public Transform _myTransform;
	public Canvas _myCanvas;
	public Button _myButtonClose;
	public Text _myButtonCloseText;

	[Header ("Cash upgrades")]
	public Transform _trCashAmount;
	public Transform _trTitleCash;
	public ScrollRect _myScreenCashSR;
	public GameObject _myBuyAllCash;
	public GameObject _topPanelCash;
	public Button _myBuyAllCashButton;
	public Text _myBuyAllCashCostText;
	public Text _myBuyAllCashDescText;
	public Text _myBuyAllCashButtonText;
	public Text _myAmountCashText;
	public Text _myTitleCash;

	[Header ("Bonds upgrades")]
	public Transform _trBondsAmount;
	public Transform _trTitleBonds;
	public ScrollRect _myScreenBondsSR;
	public GameObject _myBuyAllBonds;
	public GameObject _topPanelBonds;
	public Button _myBuyAllBondsButton;
	public Text _myBuyAllBondsCostText;
	public Text _myBuyAllBondsDescText;
	public Text _myBuyAllBondsButtonText;
	public Text _myAmountBondsText;
	public Text _myTitleBonds;
	public Text _myAmountBondsProfitText;
	public Text _myExtraProfitText;
	public Button _myBondsHelpButton;

	[Header ("Tab Section Cash")]
	public GameObject _tabSectionCash;
	public Button _buttonShowSectionBonds;
	public Text _tabSectionCashTitleCashText;
	public Text _tabSectionCashTitleBondsText;
	public Button _lockedBondsButton;
	public GameObject _newAlertBondsGO;

	[Header ("Tab Section Bonds")]
	public GameObject _tabSectionBonds;
	public Button _buttonShowSectionCash;
	public Text _tabSectionBondsTitleCashText;
	public Text _tabSectionBondsTitleBondsText;

	/// <summary>
	/// Content transforms of the two scroll rects, cached in Awake and returned by GetCashParent
	/// and GetBondsParent.
	/// </summary>
	private Transform _myScrollCashParentTR;
	private Transform _myScrollBondsParentTR;


	void Awake ()
	{
		Instance = this;
		_myScrollCashParentTR = _myScreenCashSR.content.transform;
		_myScrollBondsParentTR = _myScreenBondsSR.content.transform;
	}

	void Start ()
	{
		// Only the listed aspect-ratio keys change the layout; any other value keeps the editor
		// layout.
		switch ( MainController.instance.CurrentAspectRatio )
		{
			case "43":
				_myScreenCashSR.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				_myScreenBondsSR.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				break;
			case "200":
			case "12":
				// Moves both titles down 20 world units and shrinks them to 0.85 on tall screens.
				_trTitleCash.position = new Vector2(_trTitleCash.position.x, _trTitleCash.position.y - 20);
				_trTitleBonds.position = new Vector2(_trTitleBonds.position.x, _trTitleBonds.position.y - 20);
				_trTitleCash.localScale = new Vector3(0.85f, 0.85f, 1f);
				_trTitleBonds.localScale = new Vector3(0.85f, 0.85f, 1f);
				break;
		}

		_myButtonClose.onClick.AddListener(() => {ButtonClose();});
		_myBuyAllCashButton.onClick.AddListener (() => {ButtonBuyAllCash();});
		_myBuyAllBondsButton.onClick.AddListener (() => {ButtonBuyAllBonds();});
		_buttonShowSectionBonds.onClick.AddListener (() => {ShowBondsSection();});
		_buttonShowSectionCash.onClick.AddListener (() => {ShowCashSection();});
		_myBondsHelpButton.onClick.AddListener (() => {ButtonHelpAction();});
		_lockedBondsButton.onClick.AddListener (() => {BondsLockedAction();});

		_myButtonCloseText.text = Language.GetText ("CT_CLOSE");
		_myTitleCash.text = Language.GetText ("TITLE_BOOSTERS");
		_myBuyAllCashDescText.text = Language.GetText ("CASH_BUYALL_DESC");
		_myBuyAllCashButtonText.text = Language.GetText ("CT_BUY");
		_tabSectionCashTitleCashText.text = Language.GetText ("WORD_CASH");
		_tabSectionCashTitleBondsText.text = Language.GetText ("WORD_BONDS");
		_myTitleBonds.text = Language.GetText ("TITLE_BOOSTERS");
		_myBuyAllBondsDescText.text = Language.GetText ("BOND_BUYALL_DESC");
		_myBuyAllBondsButtonText.text = Language.GetText ("CT_BUY");
		_tabSectionBondsTitleCashText.text = Language.GetText ("WORD_CASH");
		_tabSectionBondsTitleBondsText.text = Language.GetText ("WORD_BONDS");
		_myExtraProfitText.text = Language.GetText ("EXTRA_PROFIT");
		// Ends Start inactive, so the screen stays hidden until Show is called.
		_myGO.SetActive(false);
	}

	/// <summary>
	/// Driven by InvokeRepeating from Show every 0.5 seconds. Below business level 1 the buy-all
	/// texts are not refreshed, and Show keeps those panels hidden at that level.
	/// </summary>
	public void CustomUpdate ()
	{
		//Update the buyall cash button.
		if ( MainController.instance.PData.BusinessLevel >= 1)
		{
			if ( AccountManager_Script.instance.BuyAllAmount > 0 )
			{
				_myBuyAllCashCostText.text = AccountManager_Script.instance.BuyAllAmount.niceNumber(true, true, true, "", true);
			}
			else
			{
				// A buy-all amount of zero or less is shown as a formatted zero, and the button
				// below becomes non-interactable.
				_myBuyAllCashCostText.text = ((double)0).niceNumber (true, true, true, "", true);
			}

			_myBuyAllCashButton.interactable = AccountManager_Script.instance.BuyAllAmount > 0;
		}

		_myAmountCashText.text = AccountManager_Script.CurrentAmount.niceNumber (true, true, true, "", true);

		if ( MainController.instance.PData.BusinessLevel >= 1)
		{
			if ( AccountManager_Script.instance.BuyAllAmountClients > 0 )
			{
				// Bonds use false for the third and fifth formatting flags, unlike the cash
				// amounts.
				_myBuyAllBondsCostText.text = AccountManager_Script.instance.BuyAllAmountClients.niceNumber (true, true, false, "", false);
			}
			else
			{
				_myBuyAllBondsCostText.text = ((double)0).niceNumber (true, true, false, "", false);
			}

			_myBuyAllBondsButton.interactable = AccountManager_Script.instance.BuyAllAmountClients > 0;
		}

		_myAmountBondsText.text = AccountManager_Script.CurrentClientsReclaimed.niceNumber (true, true, false, Language.GetText ("WORD_BONDS"), false);
		// Profit percent is bonds × client ratio × 100; for example, 40 bonds with a ratio of 0.02
		// display as 80 with a "%" suffix.
		_myAmountBondsProfitText.text = (AccountManager_Script.CurrentClientsReclaimed * AccountManager_Script.CalcClientRatio () * 100).niceNumber (true, true, true, "%", false);
	}

	public void Show ()
	{
		// Cancels a HideScreen still pending from a Hide less than 2 seconds ago; otherwise it
		// would deactivate the screen just shown.
		CancelInvoke("HideScreen");
		
		// A delay of 0 fills the texts immediately instead of after the first half second.
		InvokeRepeating ("CustomUpdate", 0, 0.5f);

		ShowCashSection ();

		_myBuyAllCash.ActivateGO (MainController.instance.PData.BusinessLevel >= 1); //Buy all unlocks when level is 1.
		_myBuyAllBonds.ActivateGO (MainController.instance.PData.BusinessLevel >= 1);
		// The bonds lock overlay shows only while the reclaimed count is exactly zero.
		Renmera_script.ActivateGO (_lockedBondsButton.gameObject, (AccountManager_Script.CurrentClientsReclaimed == 0)); //If the user has not received any bond, enable the lock screen on the bonds tab.
		AccountManager_Script.instance.searchForBuyAllCash = true; //Signal the BuyAll feature to do a new search for the best buy for everything.
		AccountManager_Script.instance.searchForBuyAllClients = true;
		_myCanvas.enabled = true;
		_myGO.SetActive (true);

		_myScreenCashSR.ScrollOnTop ();
	}

	public void Hide ()
	{
		CancelInvoke ("CustomUpdate");
		_myCanvas.enabled = false;
		// The canvas goes dark at once; the GameObject itself is deactivated two seconds later by
		// HideScreen.
		Invoke ("HideScreen", 2f);
	}

	private void HideScreen ()
	{
		_myGO.SetActive(false);
		// Leaves the canvas enabled while the GameObject is inactive.
		_myCanvas.enabled = true;
	}

	public bool IsActive()
	{
		return _myGO.activeSelf;
	}

	public void ButtonClose ()
	{
		// Shows the main canvas screen before hiding this one; Hide cancels CustomUpdate as well.
		CancelInvoke ("CustomUpdate");
		SoundManager.instance.Play ("TapButton");
		AccountManager_Script.instance.AllreadyNewAlertIsShowed = true; //We don't want to show it again after claiming the rewards.
		CanvasScreenCanvas_script.Instance.Show ();
		Hide ();
	}

	//Just in case the player really wants to spend all your money in a fraction of the time.
	private void ButtonBuyAllCash()
	{
		SoundManager.instance.Play("TapBuyable");
		// The string key selects which upgrade group is bought: "cash" here, "bonds" below.
		AccountManager_Script.instance.BuyAllUpgrades("cash");
	}

	private void ButtonBuyAllBonds()
	{
		SoundManager.instance.Play("TapBuyable");
		AccountManager_Script.instance.BuyAllUpgrades("bonds");
	}

	#region Tabs and sections functions

	/// <summary>
	/// The cash and bonds tabs toggle the same three kinds of objects in opposite states, so
	/// exactly one tab's tab strip, scroll view and top panel are active.
	/// </summary>
	private void ShowCashSection()
	{
		_tabSectionCash.ActivateGO (true);
		_myScreenCashSR.gameObject.ActivateGO (true);
		_topPanelCash.ActivateGO (true);

		_tabSectionBonds.ActivateGO (false);
		_myScreenBondsSR.gameObject.ActivateGO (false);
		_topPanelBonds.ActivateGO (false);
	}

	private void ShowBondsSection()
	{
		//Once the player see the Bonds, the alert will disappear.
		EnableAlertBonds (false);

		_tabSectionCash.ActivateGO (false);
		_myScreenCashSR.gameObject.ActivateGO (false);
		_topPanelCash.ActivateGO (false);

		_tabSectionBonds.ActivateGO (true);
		_myScreenBondsSR.gameObject.ActivateGO (true);
		_topPanelBonds.ActivateGO (true);

		//Tutorial
		if (!Tutorial_script.instance.CheckStepState(29)) {
			Tutorial_script.instance.ShowTutorialStep (29);
		}

		_myScreenBondsSR.ScrollOnTop ();
	}

	#endregion Tabs and sections functions

	private void ButtonHelpAction()
	{
		//Show a popup explaining what the Bonds are.
		AccountManager_Script.instance.ShowUpgradeBondsHelp ();
	}

	private void BondsLockedAction(){
		CanvasScreenMessage_script.Instance.Show (Language.GetText ("POPUP_BONDSLOCKED"));
	}

	public Transform GetCashParent()
	{
		return _myScrollCashParentTR;
	}

	public Transform GetBondsParent()
	{
		return _myScrollBondsParentTR;
	}

	/// <summary>
	/// Toggles the new-content badge on the bonds tab; ShowBondsSection turns it off.
	/// </summary>
	public void EnableAlertBonds(bool enable)
	{
		_newAlertBondsGO.ActivateGO (enable);
	}
}

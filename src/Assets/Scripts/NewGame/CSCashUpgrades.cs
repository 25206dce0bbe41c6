/*
 * Drives the upgrades screen, which has two tabs: one for upgrades paid with cash and one for
 * upgrades paid with bonds. Awake moves the pooled upgrade rows into each tab's scroll list, and
 * Init fills those rows from the level's upgrade dictionaries. While the screen is shown, a timer
 * runs CustomUpdate every half second. It refreshes the balances and adds up a "buy all" cost by
 * walking the rows in the order they appear on screen. The buy-all buttons and ShowNext*Upgrade
 * reuse that row order and the last upgrade IDs that Init and ShowNext*Upgrade keep up to date.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement; // Loading Scenes
using UnityEngine.UI; // Componentes GUI

public class CSCashUpgrades : MonoBehaviour {
	/// <summary>
	/// Only the first instance that wakes is stored here; later copies leave it unchanged.
	/// </summary>
	public static CSCashUpgrades instance;
	[HeaderAttribute("General")]
	public GameObject _myGO;
	public Transform _myTransform;
	public Canvas _myCanvas;
	public Button _myButtonClose;
	public Text _myButtonCloseText;

	[HeaderAttribute("Cash upgrades")]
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

	[HeaderAttribute("Bonds upgrades")]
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

	[HeaderAttribute("Tab Section Cash")]
	public GameObject _tabSectionCash;
	public Button _buttonShowSectionBonds;
	public Text _tabSectionCashTitleCashText;
	public Text _tabSectionCashTitleBondsText;
	public Button _lockedBondsButton;
	public GameObject _newAlertBondsGO;

	[HeaderAttribute("Tab Section Bonds")]
	public GameObject _tabSectionBonds;
	public Button _buttonShowSectionCash;
	public Text _tabSectionBondsTitleCashText;
	public Text _tabSectionBondsTitleBondsText;

	Transform _myScrollCashParentTR;
	Transform _myScrollBondsParentTR;
	/// <summary>
	/// Row controllers found under the pool objects in Awake; their count caps how many upgrades
	/// each tab can list at once.
	/// </summary>
	BuyableController[] ArrUpgradesScript; 
	BuyableController[] ArrUpgradesBondsScript; 
	/// <summary>
	/// ID of the upgrade most recently loaded into a cash row; ShowNextCashUpgrade loads the
	/// upgrade with the next ID.
	/// </summary>
	int LastUpgradeID = 0;
	int FirstUpgradeID = 0;
	int LastUpgradeBondID = 0;
	int FirstUpgradeBondID = 0;
	/// <summary>
	/// When true, CustomUpdate rebuilds the sorted row query for the cash tab.
	/// </summary>
	public bool flag_upgradesCashOrderChanged = true;
	public bool flag_upgradesBondsOrderChanged = true;
	const int BUYALL_AT_SELLNUM = 1; // Empire number to activate buy all sell
	double _buyAllAmountCash = 0;
	double _buyAllAmountBonds = 0;

	/// <summary>
	/// LINQ queries with deferred execution, so each foreach over them sorts the rows by their
	/// sibling index at that moment. They stay null until CustomUpdate first runs with the buy-all
	/// condition met.
	/// </summary>
	IOrderedEnumerable<BuyableController> _sortedUpgradeCash;
	IOrderedEnumerable<BuyableController> _sortedUpgradeBonds;

	/// <summary>
	/// Fraction of claimed bonds that the bonds buy-all total may spend, e.g. 500 bonds × 0.01
	/// gives a budget of 5.
	/// </summary>
	public static float SafeBondsRatio = 0.01f;

	/// <summary>
	/// Runs before Start, so both scroll contents already hold their rows when Start deactivates
	/// the screen.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		}
		_myScrollCashParentTR = _myScreenCashSR.content.transform;
		_myScrollBondsParentTR = _myScreenBondsSR.content.transform;

		// Uses an absolute path from the scene root, so the "Pool" object and its two children
		// must exist when this runs.
		ArrUpgradesScript = _myTransform.Find("/Pool/UpgradeCash").GetComponentsInChildren<BuyableController>();
		for (int i=0, s=ArrUpgradesScript.Length; i<s; i++) {
			ArrUpgradesScript[i].transform.SetParent(_myScrollCashParentTR);
			// SetParent keeps the world scale by default, which can change the local scale; this
			// resets it so the rows match the layout.
			ArrUpgradesScript[i].transform.localScale = new Vector3(1, 1, 1);
		}
		ArrUpgradesBondsScript = _myTransform.Find("/Pool/UpgradeBonds").GetComponentsInChildren<BuyableController>();
		for (int i=0, s=ArrUpgradesBondsScript.Length; i<s; i++) {
			ArrUpgradesBondsScript[i].transform.SetParent(_myScrollBondsParentTR);
			ArrUpgradesBondsScript[i].transform.localScale = new Vector3(1, 1, 1);
		}
	}

	void Start () {
		// Aspect-ratio codes come from MainController: "43" shrinks both scroll lists, while "200"
		// and "12" move both titles down 20 units and shrink them.
		switch (MainController.instance.CurrentAspectRatio) 
		{
			case "43":			
				_myScreenCashSR.transform.localScale = new Vector3(0.85f,0.85f,1f);
				_myScreenBondsSR.transform.localScale = new Vector3(0.85f,0.85f,1f);
				break;
			case "200": //2:00 Format
			case "12": //1.2 Format
				_trTitleCash.position = new Vector2(_trTitleCash.position.x, _trTitleCash.position.y - 20f);
				_trTitleBonds.position = new Vector2(_trTitleBonds.position.x, _trTitleBonds.position.y - 20f);
				_trTitleCash.localScale = new Vector3(0.85f,0.85f,1f);
				_trTitleBonds.localScale = new Vector3(0.85f,0.85f,1f);
				break;
		}

		_myButtonClose.onClick.AddListener(ButtonClose);
		_myBuyAllCashButton.onClick.AddListener(ButtonBuyAllCash);
		_myBuyAllBondsButton.onClick.AddListener(ButtonBuyAllBonds);
		_buttonShowSectionBonds.onClick.AddListener(ShowBondsSection);
		_buttonShowSectionCash.onClick.AddListener(ShowCashSection);
		_myBondsHelpButton.onClick.AddListener(ButtonHelpAction);
		_lockedBondsButton.onClick.AddListener(BondsLockedAction);

		// First call
		_myButtonCloseText.text = Language.GetText("CT_CLOSE");
		_myTitleCash.text = Language.GetText("TITLE_BOOSTERS");
		_myBuyAllCashDescText.text = Language.GetText("CASH_BUYALL_DESC");
		_myBuyAllCashButtonText.text = Language.GetText("CT_BUY");
		_tabSectionCashTitleCashText.text = Language.GetText("WORD_CASH");
		_tabSectionCashTitleBondsText.text = Language.GetText("WORD_BONDS");
		_myTitleBonds.text = Language.GetText("SCREEN_TITLE_BONDS");
		_myBuyAllBondsDescText.text = Language.GetText("BOND_BUYALL_DESC");
		_myBuyAllBondsButtonText.text = Language.GetText("CT_BUY");
		_tabSectionBondsTitleCashText.text = Language.GetText("WORD_CASH");
		_tabSectionBondsTitleBondsText.text = Language.GetText("WORD_BONDS");
		_myExtraProfitText.text = Language.GetText("EXTRA_PROFIT");

		// Starts hidden; Show turns it on again.
		_myGO.SetActive(false); // Se desactiva de inicio
	}

	/// <summary>
	/// Must run after Awake has filled the row arrays.
	/// </summary>
	public void Init() {
		// Cash
		for (int i=0, s=ArrUpgradesScript.Length; i<s; i++) {
				// Clears every row first, so rows beyond the number of eligible upgrades stay
				// disabled.
				ArrUpgradesScript[i].DisableUpgrade();
		}

		int numUpgrade = 0;
		int generatorNumber = NewLevelController.instance.ArrGenerators.Length;
		int arraySize = ArrUpgradesScript.Length;
		foreach (KeyValuePair<int, Upgrade> item in NewLevelController.instance.ArrUpgrades) {
			if (numUpgrade == arraySize) {
				break;
			} else {
				// Takes only upgrades that are not active and whose GeneratorIndex is below the
				// generator count, in dictionary enumeration order, until every row is used.
				if ( !item.Value.Active == true && item.Value.GeneratorIndex < generatorNumber) {
					ArrUpgradesScript[numUpgrade].Show(true);
					ArrUpgradesScript[numUpgrade].SetBuyableElement( item.Value );
					ArrUpgradesScript[numUpgrade].Initialize();
					ArrUpgradesScript[numUpgrade].BuyableElement.Index = numUpgrade;
					// Moving each filled row to the end makes the on-screen order match the fill
					// order, and the buy-all loops depend on that order.
					ArrUpgradesScript[numUpgrade].myTransform.SetAsLastSibling();
					ArrUpgradesScript[numUpgrade].ArrUpID = item.Value.ID;
					ArrUpgradesScript[numUpgrade].EnableUpgrade();
					// Keeps the ID of the last upgrade placed, which is where ShowNextCashUpgrade
					// will continue.
					LastUpgradeID = item.Value.ID;
					if (numUpgrade == 0) {
						FirstUpgradeID = item.Value.ID;
					}
					numUpgrade += 1;
				}
			}
		}

		// Bonds
		for (int i=0, s=ArrUpgradesBondsScript.Length; i<s; i++) {
				ArrUpgradesBondsScript[i].DisableUpgrade();
		}

		numUpgrade = 0;
		generatorNumber = NewLevelController.instance.ArrGenerators.Length;
		arraySize = ArrUpgradesBondsScript.Length;
		foreach (KeyValuePair<int, Upgrade> item in NewLevelController.instance.ArrUpgradesBonds) {
			if (numUpgrade == arraySize) {
				break;
			} else {
				if ( !item.Value.Active == true && item.Value.GeneratorIndex < generatorNumber) {
					ArrUpgradesBondsScript[numUpgrade].Show(true);
					ArrUpgradesBondsScript[numUpgrade].SetBuyableElement( item.Value );
					ArrUpgradesBondsScript[numUpgrade].Initialize();
					ArrUpgradesBondsScript[numUpgrade].BuyableElement.Index = numUpgrade;
					ArrUpgradesBondsScript[numUpgrade].myTransform.SetAsLastSibling();
					ArrUpgradesBondsScript[numUpgrade].ArrUpID = item.Value.ID;
					ArrUpgradesBondsScript[numUpgrade].EnableUpgrade();
					LastUpgradeBondID = item.Value.ID;
					if (numUpgrade == 0) {
						FirstUpgradeBondID = item.Value.ID;
					}
					numUpgrade += 1;
				}
			}
		}
	}

	/// <summary>
	/// Lanzado por actualización de la propia consola
	/// Cash cost is taken from upgrade list
	/// </summary>
	public void CustomUpdate() {
		// Cash
		_myAmountCashText.text = Renmera_script.niceNumber(NewLevelController.CurrentAmount, true, true, true, string.Empty, true);

		// The buy-all totals are only computed once the empire has been sold at least
		// BUYALL_AT_SELLNUM times; otherwise the cost text and button keep their last state.
		if (MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire >= BUYALL_AT_SELLNUM) {
			try {
				// Comprobando si hay upgrades comprables y acumulamos el coste en _buyAllAmount. Cogemos el máximo que no supere el cash actual
				_buyAllAmountCash = 0;
				if (flag_upgradesCashOrderChanged) {
					_sortedUpgradeCash = (from item in ArrUpgradesScript 
								orderby item.transform.GetSiblingIndex() 
								select item);
				}
				// Cleared even when no rebuild happened, so the query is built again only after
				// someone sets the flag.
				flag_upgradesCashOrderChanged = false;
			} catch (Exception exc) {
				// Wraps the error with the player profile ID and the analytics ID so crash reports
				// can be traced; the original exception is kept as the inner exception.
				throw new Exception("CustomException: Upgrade screen update 1 - "+MainController.instance.PData.Profile.beuid + "/"+ AnalyticController.instance.GetDDNAID(), exc);
			}

			try {
				// Recorremos los children Upgrades que muestra la pantalla dispuestos segun prioridades y los comparamos con los existentes en la estructura de datos
				foreach (BuyableController item in _sortedUpgradeCash) {
					if (NewLevelController.instance.ArrUpgrades.ContainsKey(item.ArrUpID) &&
						NewLevelController.instance.ArrUpgrades[item.ArrUpID].isBuyable && 
				    	NewLevelController.CurrentAmount >= (_buyAllAmountCash + NewLevelController.instance.ArrUpgrades[item.ArrUpID].Cost)){
							_buyAllAmountCash += NewLevelController.instance.ArrUpgrades[item.ArrUpID].Cost;
					}
				}
			} catch (Exception exc) {
				throw new Exception("CustomException: Upgrade screen update 2 - "+MainController.instance.PData.Profile.beuid + "/"+ AnalyticController.instance.GetDDNAID(), exc);
			}

			// Mostramos el coste si hay upgrades comprables
			if (_buyAllAmountCash > 0) {
				_myBuyAllCashCostText.text = Renmera_script.niceNumber(_buyAllAmountCash, true, true, true, string.Empty, true);
				_myBuyAllCashButton.interactable = true;
			} else {
				_myBuyAllCashCostText.text = Renmera_script.niceNumber(0, true, true, true, string.Empty, true);
				_myBuyAllCashButton.interactable = false;
			}
		} 

		// Bonds
		_myAmountBondsText.text = Renmera_script.niceNumber(MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed, true, true, true, Language.GetText("WORD_BONDS"), false);
		// Bonus percentage is claimed bonds × client ratio × 100, e.g. 10 bonds with ratio 0.02
		// gives 20%.
		_myAmountBondsProfitText.text = Renmera_script.niceNumber( MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed * (NewLevelController.CalcClientRatio()*100), true, true, true, "%", false);

		if (MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire >= BUYALL_AT_SELLNUM) {
			// Bonds
			try {
				// Comprobando si hay upgrades comprables y acumulamos el coste en _buyAllAmount. Cogemos el máximo que no supere el cash actual
				_buyAllAmountBonds = 0;
				if (flag_upgradesBondsOrderChanged) {
					_sortedUpgradeBonds = (from item in ArrUpgradesBondsScript 
								           orderby item.transform.GetSiblingIndex() 
								           select item);
				}
				flag_upgradesBondsOrderChanged = false;
			} catch (Exception exc) {
				throw new Exception("CustomException: Upgrade screen update 1 - "+MainController.instance.PData.Profile.beuid + "/"+ AnalyticController.instance.GetDDNAID(), exc);
			}

			try {
				// Recorremos los children Upgrades que muestra la pantalla dispuestos segun prioridades y los comparamos con los existentes en la estructura de datos
				foreach (BuyableController item in _sortedUpgradeBonds) {
					if (NewLevelController.instance.ArrUpgradesBonds.ContainsKey(item.ArrUpID) &&
						NewLevelController.instance.ArrUpgradesBonds[item.ArrUpID].isBuyable && 
				    	MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed * CSCashUpgrades.SafeBondsRatio >= (_buyAllAmountBonds + NewLevelController.instance.ArrUpgradesBonds[item.ArrUpID].Cost)){
							_buyAllAmountBonds += NewLevelController.instance.ArrUpgradesBonds[item.ArrUpID].Cost;
					}
				}
			} catch (Exception exc) {
				throw new Exception("CustomException: Upgrade screen update 2 - "+MainController.instance.PData.Profile.beuid + "/"+ AnalyticController.instance.GetDDNAID(), exc);
			}

			// Mostramos el coste si hay upgrades comprables
			if (_buyAllAmountBonds > 0) {
				// Unlike the cash figures, these calls pass false in the third and sixth
				// arguments, so bond costs are formatted differently.
				_myBuyAllBondsCostText.text = Renmera_script.niceNumber(_buyAllAmountBonds, true, true, false, string.Empty, false);
				_myBuyAllBondsButton.interactable = true;
			} else {
				_myBuyAllBondsCostText.text = Renmera_script.niceNumber(0, true, true, false, string.Empty, false);
				_myBuyAllBondsButton.interactable = false;
			}
		} // if (MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire >= BUYALL_AT_SELLNUM) {
	}


	public void Show() {
		// Si estabamos en medio del hide lo cancelamos, para no desactivar en medio de la operación
		CancelInvoke("HideScreen");
		// Starts right away and repeats every 0.5 s until Hide or ButtonClose cancels it.
		InvokeRepeating("CustomUpdate",0f,0.5f);

		Renmera_script.ActivateGO(_myBuyAllCash,(MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire >= 1));
		Renmera_script.ActivateGO(_myBuyAllBonds,(MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire >= 1));

		// The locked overlay stays on the bonds tab until at least one bond has been claimed.
		Renmera_script.ActivateGO(_lockedBondsButton.gameObject, MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed == 0);

		// Always opens on the cash tab, scrolled to the top.
		ShowCashSection();

		_myCanvas.enabled = true;
		_myGO.SetActive (true);

		Renmera_script.ScrollOnTop(_myScreenCashSR);
	}

	public void Hide() {
		CancelInvoke("CustomUpdate");
		_myCanvas.enabled = false;
		// The canvas turns off at once, and the GameObject turns off two seconds later in
		// HideScreen.
		Invoke("HideScreen",2);
	}

	void HideScreen() {
		_myGO.SetActive (false);
		// Turns the canvas back on while the object is inactive, so the next Show only needs to
		// activate the object.
		_myCanvas.enabled = true;
	}

	/// <summary>
	/// Stays true during the two-second delay after Hide, until HideScreen runs.
	/// </summary>
	public bool IsActive() {
		return _myGO.activeSelf;
	}

	/// <summary>
	/// Returns to the main screen and marks the new-upgrade alert as already shown.
	/// </summary>
	public void ButtonClose() {
		CancelInvoke("CustomUpdate");
		SoundManager.instance.Play("TapButton");
		NewLevelController.instance.AllreadyNewAlertIsShowed = true;
		CSMain.instance.Show ();
		Hide ();
	}

	/// <summary>
	/// Iterates _sortedUpgradeCash, which CustomUpdate builds; the buy-all panel is only activated
	/// under the same sell-count condition. Each row is checked against the cash balance at the
	/// moment it is reached.
	/// </summary>
	void ButtonBuyAllCash() {
		SoundManager.instance.Play("TapBuyable");
		foreach (BuyableController item in _sortedUpgradeCash) {
			if (NewLevelController.instance.ArrUpgrades.ContainsKey(item.ArrUpID) &&
				NewLevelController.instance.ArrUpgrades[item.ArrUpID].isBuyable && 
				NewLevelController.CurrentAmount >= (NewLevelController.instance.ArrUpgrades[item.ArrUpID].Cost)){
					item.Buy(true);
			}
		}
	}

	/// <summary>
	/// Spends from the _buyAllAmountBonds total last computed by CustomUpdate, taking it down by
	/// each cost before buying, so the purchases stay within that total.
	/// </summary>
	void ButtonBuyAllBonds() {
		SoundManager.instance.Play("TapBuyable");
		foreach (BuyableController item in _sortedUpgradeBonds) {
			if (NewLevelController.instance.ArrUpgradesBonds.ContainsKey(item.ArrUpID) &&
				NewLevelController.instance.ArrUpgradesBonds[item.ArrUpID].isBuyable && 
				_buyAllAmountBonds >= (NewLevelController.instance.ArrUpgradesBonds[item.ArrUpID].Cost)){
					_buyAllAmountBonds -= NewLevelController.instance.ArrUpgradesBonds[item.ArrUpID].Cost;
					item.Buy(true);
			}
		}
	}

	/// <summary>
	/// Shows the cash tab's header, list and top panel, and hides the bonds versions of all three.
	/// </summary>
	void ShowCashSection() {
		Renmera_script.ActivateGO(_tabSectionCash, true);
		Renmera_script.ActivateGO(_myScreenCashSR.gameObject, true);
		Renmera_script.ActivateGO(_topPanelCash, true);

		Renmera_script.ActivateGO(_tabSectionBonds, false);
		Renmera_script.ActivateGO(_myScreenBondsSR.gameObject, false);
		Renmera_script.ActivateGO(_topPanelBonds, false);
	}

	/// <summary>
	/// Opening the bonds tab also clears its new-content alert.
	/// </summary>
	void ShowBondsSection() {
		EnableAlertBonds(false);
		Renmera_script.ActivateGO(_tabSectionCash, false);
		Renmera_script.ActivateGO(_myScreenCashSR.gameObject, false);
		Renmera_script.ActivateGO(_topPanelCash, false);

		Renmera_script.ActivateGO(_tabSectionBonds, true);
		Renmera_script.ActivateGO(_myScreenBondsSR.gameObject, true);
		Renmera_script.ActivateGO(_topPanelBonds, true);
		
		Renmera_script.ScrollOnTop(_myScreenBondsSR);
	}

	void ButtonHelpAction() {
		float auxRatio = NewLevelController.CalcClientRatio();
		// Replaces XXX with ratio × 100 and YYY with 20 times that; a ratio of 0.02 gives "2" and
		// "40".
		CSMessage.Instance.Show(Language.GetText("POPUP_UPGRADEBONDSHELP", new string[]{"XXX", "YYY"}, new string[]{(auxRatio*100).ToString(), (auxRatio * 100 * 20).ToString()}));
	}

	void BondsLockedAction() {
		CSMessage.Instance.Show(Language.GetText("POPUP_BONDSLOCKED"));
	}

	/// <summary>
	/// Reuses the row at index: moves it to the end of the list and loads the upgrade whose ID is
	/// LastUpgradeID + 1 (e.g. 41 becomes 42). Upgrade IDs must be consecutive for rows to keep
	/// refilling.
	/// </summary>
	public void ShowNextCashUpgrade(int index) {
		ArrUpgradesScript[index].myTransform.SetAsLastSibling();

		Upgrade auxUpgrade = new Upgrade();
		if (NewLevelController.instance.ArrUpgrades.TryGetValue(LastUpgradeID+1, out auxUpgrade)) {
			ArrUpgradesScript[index].SetBuyableElement( NewLevelController.instance.ArrUpgrades[auxUpgrade.ID] );
			ArrUpgradesScript[index].Initialize();
			ArrUpgradesScript[index].BuyableElement.Index = index;
			ArrUpgradesScript[index].ArrUpID = auxUpgrade.ID;
			ArrUpgradesScript[index].Show(true);
			LastUpgradeID = auxUpgrade.ID;
		} else {
			// With no upgrade at the next ID, the row is hidden and disabled but keeps its old
			// element, and the log message reads from that old element.
			ArrUpgradesScript[index].Show(false);
			ArrUpgradesScript[index].doDisable();
			Debug.Log ("** NON CORRELATIVE ADDDED CASH: "+ArrUpgradesScript[index].BuyableElement.ID+" - "+ArrUpgradesScript[index].BuyableElement.Name+"-"+ArrUpgradesScript[index].BuyableElement.Description);
		}
	}

	/// <summary>
	/// Bonds counterpart of ShowNextCashUpgrade; it works from LastUpgradeBondID and logs nothing
	/// when no upgrade is found.
	/// </summary>
	public void ShowNextBondsUpgrade(int index) {
		ArrUpgradesBondsScript[index].myTransform.SetAsLastSibling();

		Upgrade auxUpgrade = new Upgrade();
		if (NewLevelController.instance.ArrUpgradesBonds.TryGetValue(LastUpgradeBondID+1, out auxUpgrade)) {
			ArrUpgradesBondsScript[index].SetBuyableElement( NewLevelController.instance.ArrUpgradesBonds[auxUpgrade.ID] );
			ArrUpgradesBondsScript[index].Initialize();
			ArrUpgradesBondsScript[index].BuyableElement.Index = index;
			ArrUpgradesBondsScript[index].ArrUpID = auxUpgrade.ID;
			ArrUpgradesBondsScript[index].Show(true);
			LastUpgradeBondID = auxUpgrade.ID;
		} else {
			ArrUpgradesBondsScript[index].Show(false);
			ArrUpgradesBondsScript[index].doDisable();
		}
	}

	/// <summary>
	/// Sets FirstUpgradeID to the key of the first buyable upgrade in dictionary enumeration order,
	/// and leaves it unchanged when none is buyable.
	/// </summary>
	public void NextUpgradesCashOrder() {
		foreach (KeyValuePair<int, Upgrade> item in NewLevelController.instance.ArrUpgrades) {
			if (item.Value.isBuyable) {
				FirstUpgradeID = item.Key;
				break;
			}
		} // foreach (KeyValuePair<int, Upgrade> item in NewLevelController.instance.ArrUpgrades) {
	}

	public void NextUpgradesBondsOrder() {
		foreach (KeyValuePair<int, Upgrade> item in NewLevelController.instance.ArrUpgradesBonds) {
			if (item.Value.isBuyable) {
				FirstUpgradeBondID = item.Key;
				break;
			}
		}
	}

	/// <summary>
	/// Turns the new-content marker on the bonds tab button on or off; ShowBondsSection turns it
	/// off.
	/// </summary>
	public void EnableAlertBonds(bool enable) {
		Renmera_script.ActivateGO(_newAlertBondsGO, enable);
	}
}

/*
 * Drives the in-game shop screen, which has two tabs: investments bought with diamonds, and
 * diamond packs bought as in-app purchases. Awake caches every panel, button and label by
 * hierarchy path. Start then wires the buttons, fills localized titles and hands the booster
 * panels to the account manager. It also rearranges the layout for the current aspect ratio and
 * schedules the object to be deactivated. After that, Show/Hide and the two tab methods switch
 * what is visible, and UpdatePrices reloads store prices whenever the purchasing service raises
 * its price event. Unlock and alert state lives in the active flags of the panels and their
 * NewAlert badges, so reopening the screen keeps it until Hide clears the badges.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class CanvasScreenShop_script : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so other scripts can reach the screen even while its GameObject is inactive.
	/// If more than one instance wakes, the last one to wake is kept.
	/// </summary>
	public static CanvasScreenShop_script Instance;

	private Transform _myTransform;
	private GameObject _myGO;
	/// <summary>
	/// There are two parallel container sets. CheckAspectRatio moves the panels into the IPAD
	/// containers when the ratio is "43"; otherwise the panels stay in the plain containers under
	/// ScrollRect.
	/// </summary>
	private Transform _myInvestmentContainerIPAD;
	private Transform _myDiamondContainerIPAD;
	private Transform _myInvestmetContainer;
	private Transform _myDiamondContainer;

	/// <summary>
	/// The two scroll views are not assigned in Awake. CheckAspectRatio fills them with either the
	/// IPAD or the plain ScrollRect, so ShowInvestments and ShowDiamonds must not run before Start.
	/// </summary>
	private ScrollRect _myScreenInvestmentsSR;
	private ScrollRect _myScreenDiamondsSR;
	
	private Button _myScreenShopHelpButton;
	private Button _myScreenShopCloseButton;
	
	private Button _myInvestmentsButton;
	private Button _myDiamondsButton;

	/// <summary>
	/// These are the two section frames. Only one is active at a time, and each frame holds the
	/// button that switches to the other tab.
	/// </summary>
	private GameObject _frameDiamondsGO;
	private GameObject _frameInvestmentsGO;

	private Text _myScreenShopCurrenBoosterText;
	private Text _myScreenShopCurrentDiamondsText;
	private Text _myCloseButtonText;

	private GameObject _myInvestmentPanelGO;
	private GameObject _myInvestmentPanelIPADGO;
	
	private GameObject _myInvestmentsGO;
	
	private Transform _myMulti3xTR;
	private Transform _myMulti12xTR;
	private Transform _myMulti27xTR;
	private Transform _myMulti99xTR;
	private Transform _myMulti501xTR;
	
	private Transform _myTime1dTR;
	private Transform _myTime7dTR;
	private Transform _myTime14dTR;

	private Transform _myNoRestartTR;
	
	private Transform _myChips500TR;
	private Transform _myChips1000TR;

	private Transform _myAdBoosterTR;

	private Button _myMulti3xButton;
	private Button _myMulti12xButton;
	private Button _myMulti27xButton;
	private Button _myMulti99xButton;
	private Button _myMulti501xButton;
	private Button _myTime1dButton;
	private Button _myTime7dButton;
	private Button _myTime14dButton;
	private Button _myNoRestartButton;
	private Button _myChips500Button;
	private Button _myChips1000Button;
	private Button _myAdBoosterButton;

	private Text _myMulti3xTitle;
	private Text _myMulti3xTextPrice;
	private Text _myMulti12xTitle;
	private Text _myMulti12xTextPrice;
	private Text _myMulti27xTitle;
	private Text _myMulti27xTextPrice;
	private Text _myMulti99xTitle;
	private Text _myMulti99xTextPrice;
	private Text _myMulti501xTitle;
	private Text _myMulti501xTextPrice;
	private Text _myTime1dTitle;
	private Text _myTime1dTextPrice;
	private Text _myTime7dTitle;
	private Text _myTime7dTextPrice;
	private Text _myTime14dTitle;
	private Text _myTime14dTextPrice;
	private Text _myNoRestartTitle;
	private Text _myNoRestartTextPrice;
	private Text _myChips500Title;
	private Text _myChips500TextPrice;
	private Text _myChips1000Title;
	private Text _myChips1000TextPrice;
	private Text _myAdBoosterTitle;
	private Text _myAdBoosterTextPrice;

	private GameObject _myDiamondsPanelGO;
	private GameObject _myDiamondsPanelIPADGO;
	
	private GameObject _myDiamondsGO;
	
	private Transform _myDiamondPack1;
	private Transform _myDiamondPack2;
	private Transform _myDiamondPack3;
	private Transform _myDiamondPack4;
	private Transform _myDiamondPack5;
	private Transform _myDiamondPack6;

	private Button _myDiamondPack1Button;
	private Button _myDiamondPack2Button;
	private Button _myDiamondPack3Button;
	private Button _myDiamondPack4Button;
	private Button _myDiamondPack5Button;
	private Button _myDiamondPack6Button;

	private Text _myDiamondPack1Title;
	private Text _myDiamondPack1Price;
	private Text _myDiamondPack2Title;
	private Text _myDiamondPack2Price;
	private Text _myDiamondPack3Title;
	private Text _myDiamondPack3Price;
	private Text _myDiamondPack4Title;
	private Text _myDiamondPack4Price;
	private Text _myDiamondPack5Title;
	private Text _myDiamondPack5Price;
	private Text _myDiamondPack6Title;
	private Text _myDiamondPack6Price;
	private Text _txtPopular;
	private Text _txtBestDeal;

	private Text _myTitleShop;
	
	private Text _myTitleDiamondsEnabled;
	private Text _myTitleDiamondsDisabled;
	
	private Text _myTitleInvestmentsEnabled;
	private Text _myTitleInvestmentsDisabled;

	/// <summary>
	/// These are "new" badges on the panels that UnlockInvestment can reveal. Only these seven
	/// items have one.
	/// </summary>
	private GameObject _newAlertx12;
	private GameObject _newAlertx27;
	private GameObject _newAlertx99;
	private GameObject _newAlertx501;
	private GameObject _newAlert7d;
	private GameObject _newAlert14d;
	private GameObject _newAlertx1000Chips;

	/// <summary>
	/// A scratch builder for the "x&lt;multiplier&gt;" label. RefreshShopDiamondsAndBoosters
	/// replaces it on every call.
	/// </summary>
	private StringBuilder _myBondsText;

	private MainController _MainController;
	private AccountManager_Script _AccountM;

	/// <summary>
	/// The live-offer widget embedded in the investments list. Show, Hide, Close and UpdatePrices
	/// all forward to it.
	/// </summary>
	private LiveOpElementGUI _myLiveOP;
	private Transform _trLiveOpEmptyPanel;
	
	private Transform _trTitle;
	private RectTransform _rtSectionDiamonds;
	private RectTransform _rtSectionInvestments;
	private RectTransform _rtDiamondsScrollRect;
	private RectTransform _rtInvestmentsScrollRect;
	private Transform _trDiamondsButton;
	private Transform _trMultipliersButton;

	/// <summary>
	/// Only looks up references here, so nothing depends on other singletons yet. Every path must
	/// exist: Transform.Find returns null for a missing child, and the chained GetComponent or
	/// gameObject access then throws, leaving the screen half initialised.
	/// </summary>
	private void Awake() {
		Instance = this;
		
		_myTransform = this.transform;
		
		this._myGO = this.gameObject;
		_trTitle = _myTransform.Find("Title/Title");
		_rtSectionDiamonds = _myTransform.Find("Title/SectionDiamonds").GetComponent<RectTransform>();
		_rtSectionInvestments = _myTransform.Find("Title/SectionInvestments").GetComponent<RectTransform>();
		_rtDiamondsScrollRect = _myTransform.Find("Diamonds").GetComponent<RectTransform>();
		_rtInvestmentsScrollRect = _myTransform.Find("Investments").GetComponent<RectTransform>();
		_trDiamondsButton = _myTransform.Find("Title/Diamonds");
		_trMultipliersButton = _myTransform.Find("Title/Multipliers");

		// The help button is the same "Title/Multipliers" object that _trMultipliersButton points
		// at, so tapping the multiplier counter opens the boosters help.
		this._myScreenShopHelpButton = _myTransform.Find("Title/Multipliers").GetComponent<Button>();

		this._myScreenShopCloseButton = _myTransform.Find("ButtonClose").GetComponent<Button>();
		this._myCloseButtonText = _myTransform.Find("ButtonClose/Text").GetComponent<Text>();

		// The cross wiring is deliberate. The Investments button sits inside the diamonds frame
		// and the Diamonds button inside the investments frame, so the visible frame always offers
		// a switch to the other tab.
		this._myInvestmentsButton = _myTransform.Find("Title/SectionDiamonds/Investments").GetComponent<Button>();
		this._myDiamondsButton = _myTransform.Find("Title/SectionInvestments/Diamonds").GetComponent<Button>();

		this._frameDiamondsGO = _myTransform.Find("Title/SectionDiamonds").gameObject;
		this._frameInvestmentsGO = _myTransform.Find("Title/SectionInvestments").gameObject;

		this._myScreenShopCurrenBoosterText = _myTransform.Find("Title/Multipliers/CurrentBoostersText").GetComponent<Text>();
		this._myScreenShopCurrentDiamondsText = _myTransform.Find("Title/Diamonds/CurrentDiamondsText").GetComponent<Text>();

		this._myInvestmentsGO = _myTransform.Find("Investments").gameObject;
		this._myInvestmentPanelGO = _myTransform.Find("Investments/ScrollRect").gameObject;
		this._myInvestmentPanelIPADGO = _myTransform.Find("Investments/ScrollRectIPAD").gameObject;
		this._myInvestmentContainerIPAD = _myTransform.Find("Investments/ScrollRectIPAD/ScrollContentIPAD");
		this._myInvestmetContainer = _myTransform.Find("Investments/ScrollRect/ScrollContent");

		// Each investment item follows the same layout: a Panel holds a Button, and the button
		// holds Texts/txtTitle and Texts/txtPrice. The panel Transform is kept so the whole item
		// can be reparented or pointed at later.
		this._myMulti3xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3");
		this._myMulti3xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3/Button").GetComponent<Button>();
		this._myMulti3xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3/Button/Texts/txtTitle").GetComponent<Text>();
		this._myMulti3xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3/Button/Texts/txtPrice").GetComponent<Text>();

		this._myMulti12xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12");
		this._myMulti12xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/Button").GetComponent<Button>();
		this._myMulti12xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/Button/Texts/txtTitle").GetComponent<Text>();
		this._myMulti12xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/Button/Texts/txtPrice").GetComponent<Text>();

		this._myMulti27xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27");
		this._myMulti27xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/Button").GetComponent<Button>();
		this._myMulti27xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/Button/Texts/txtTitle").GetComponent<Text>();
		this._myMulti27xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/Button/Texts/txtPrice").GetComponent<Text>();

		this._myMulti99xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99");
		this._myMulti99xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/Button").GetComponent<Button>();
		this._myMulti99xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/Button/Texts/txtTitle").GetComponent<Text>();
		this._myMulti99xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/Button/Texts/txtPrice").GetComponent<Text>();

		this._myMulti501xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501");
		this._myMulti501xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/Button").GetComponent<Button>();
		this._myMulti501xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/Button/Texts/txtTitle").GetComponent<Text>();
		this._myMulti501xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/Button/Texts/txtPrice").GetComponent<Text>();

		this._myTime1dTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d");
		this._myTime1dButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d/Button").GetComponent<Button>();
		this._myTime1dTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d/Button/Texts/txtTitle").GetComponent<Text>();
		this._myTime1dTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d/Button/Texts/txtPrice").GetComponent<Text>();

		this._myTime7dTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d");
		this._myTime7dButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/Button").GetComponent<Button>();
		this._myTime7dTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/Button/Texts/txtTitle").GetComponent<Text>();
		this._myTime7dTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/Button/Texts/txtPrice").GetComponent<Text>();

		this._myTime14dTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d");
		this._myTime14dButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/Button").GetComponent<Button>();
		this._myTime14dTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/Button/Texts/txtTitle").GetComponent<Text>();
		this._myTime14dTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/Button/Texts/txtPrice").GetComponent<Text>();

		this._myNoRestartTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart");
		this._myNoRestartButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart/Button").GetComponent<Button>();
		this._myNoRestartTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart/Button/Texts/txtTitle").GetComponent<Text>();
		this._myNoRestartTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart/Button/Texts/txtPrice").GetComponent<Text>();

		this._myChips500TR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips500");
		this._myChips500Button = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips500/Button").GetComponent<Button>();
		this._myChips500Title = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips500/Button/Texts/txtTitle").GetComponent<Text>();
		this._myChips500TextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips500/Button/Texts/txtPrice").GetComponent<Text>();

		this._myChips1000TR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips1000");
		this._myChips1000Button = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips1000/Button").GetComponent<Button>();
		this._myChips1000Title = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips1000/Button/Texts/txtTitle").GetComponent<Text>();
		this._myChips1000TextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips1000/Button/Texts/txtPrice").GetComponent<Text>();

		this._myAdBoosterTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h");
		this._myAdBoosterButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h/Button").GetComponent<Button>();
		this._myAdBoosterTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h/Button/Texts/txtTitle").GetComponent<Text>();
		this._myAdBoosterTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h/Button/Texts/txtPrice").GetComponent<Text>();
		
		this._myDiamondsGO = _myTransform.Find("Diamonds").gameObject;
		
		this._myDiamondsPanelGO = _myTransform.Find("Diamonds/ScrollRect").gameObject;
		this._myDiamondsPanelIPADGO = _myTransform.Find("Diamonds/ScrollRectIPAD").gameObject;
		this._myDiamondContainerIPAD = _myTransform.Find("Diamonds/ScrollRectIPAD/ScrollContentIPAD");
		this._myDiamondContainer = _myTransform.Find("Diamonds/ScrollRect/ScrollContent");
		
		// The diamond packs follow the same Panel/Button/Texts pattern. The "most popular" and
		// "best deal" tags exist only on the third and sixth packs.
		this._myDiamondPack1 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20");
		this._myDiamondPack1Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20/Button/Texts/txtTitle").GetComponent<Text>();
		this._myDiamondPack1Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20/Button/Texts/txtPrice").GetComponent<Text>();
		this._myDiamondPack1Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20/Button").GetComponent<Button>();

		this._myDiamondPack2 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55");
		this._myDiamondPack2Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55/Button/Texts/txtTitle").GetComponent<Text>();
		this._myDiamondPack2Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55/Button/Texts/txtPrice").GetComponent<Text>();
		this._myDiamondPack2Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55/Button").GetComponent<Button>();

		this._myDiamondPack3 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115");
		this._myDiamondPack3Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button/Texts/txtTitle").GetComponent<Text>();
		this._myDiamondPack3Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button/Texts/txtPrice").GetComponent<Text>();
		this._txtPopular = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button/Texts/txtPopular").GetComponent<Text>();
		this._myDiamondPack3Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button").GetComponent<Button>();
		
		this._myDiamondPack4 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250");
		this._myDiamondPack4Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250/Button/Texts/txtTitle").GetComponent<Text>();
		this._myDiamondPack4Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250/Button/Texts/txtPrice").GetComponent<Text>();
		this._myDiamondPack4Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250/Button").GetComponent<Button>();

		this._myDiamondPack5 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700");
		this._myDiamondPack5Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700/Button/Texts/txtTitle").GetComponent<Text>();
		this._myDiamondPack5Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700/Button/Texts/txtPrice").GetComponent<Text>();
		this._myDiamondPack5Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700/Button").GetComponent<Button>();

		this._myDiamondPack6 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600");
		this._myDiamondPack6Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button/Texts/txtTitle").GetComponent<Text>();
		this._myDiamondPack6Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button/Texts/txtPrice").GetComponent<Text>();
		this._txtBestDeal = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button/Texts/txtBestDeal").GetComponent<Text>();
		this._myDiamondPack6Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button").GetComponent<Button>();

		this._myTitleShop = _myTransform.Find("Title/Title/Text").GetComponent<Text>();
		
		// Each tab title exists twice, once in each section frame, so both the enabled and the
		// disabled copy get the same text in Start.
		this._myTitleDiamondsEnabled = _myTransform.Find("Title/SectionDiamonds/Diamonds/Text").GetComponent<Text>();
		this._myTitleDiamondsDisabled = _myTransform.Find("Title/SectionInvestments/Diamonds/Text").GetComponent<Text>();
		
		this._myTitleInvestmentsEnabled = _myTransform.Find("Title/SectionInvestments/Investments/Text").GetComponent<Text>();
		this._myTitleInvestmentsDisabled = _myTransform.Find("Title/SectionDiamonds/Investments/Text").GetComponent<Text>();

		// These are looked up under the plain ScrollContent paths. CheckAspectRatio moves the
		// parent panels as a whole, and the badge references stay valid after the move.
		this._newAlertx12 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/NewAlert").gameObject;
		this._newAlertx27 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/NewAlert").gameObject;
		this._newAlertx99 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/NewAlert").gameObject;
		this._newAlertx501 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/NewAlert").gameObject;
		this._newAlert7d = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/NewAlert").gameObject;
		this._newAlert14d = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/NewAlert").gameObject;
		this._newAlertx1000Chips = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips1000/NewAlert").gameObject;

	}

	// Use this for initialization
	void Start () {
		// The singletons are read in Start rather than Awake, so their own Awake has already run.
		this._MainController = MainController.instance;
		this._AccountM = AccountManager_Script.instance;

		// The array index is the slot UnlockInvestment uses for each item. Slots 5–7 are left null
		// and no case in UnlockInvestment reads them. Any code that walks this array must skip
		// those nulls.
		this._AccountM.BoostersPanels = new GameObject[11];
		this._AccountM.BoostersPanels[0] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h").gameObject;
		this._AccountM.BoostersPanels[1] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12").gameObject;
		this._AccountM.BoostersPanels[2] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27").gameObject;
		this._AccountM.BoostersPanels[3] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99").gameObject;
		this._AccountM.BoostersPanels[4] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501").gameObject;
		this._AccountM.BoostersPanels[5] = null;
		this._AccountM.BoostersPanels[6] = null;
		this._AccountM.BoostersPanels[7] = null;
		this._AccountM.BoostersPanels[8] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d").gameObject;
		this._AccountM.BoostersPanels[9] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d").gameObject;
		this._AccountM.BoostersPanels[10] = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelChips1000").gameObject;

		// The lambdas capture fixed ids. The string passed to BuyInvestment/BuyIAP is the key that
		// ShopController, EnableAlert and UnlockInvestment all compare against.
		this._myScreenShopHelpButton.onClick.AddListener(()=>ScreenShopButtonHelp());

		this._myScreenShopCloseButton.onClick.AddListener(()=>ButtonClose());

		this._myInvestmentsButton.onClick.AddListener(()=>ShowInvestments());
		this._myDiamondsButton.onClick.AddListener(()=>ShowDiamonds());

		this._myCloseButtonText.text = Language.GetText("CT_CLOSE");

		this._myTitleShop.text = Language.GetText("SCREEN_TITLE_SHOP");
		this._myTitleDiamondsEnabled.text = Language.GetText("SCREEN_TITLE_SHOPDIAMONDS");
		this._myTitleDiamondsDisabled.text = Language.GetText("SCREEN_TITLE_SHOPDIAMONDS");
		this._myTitleInvestmentsEnabled.text = Language.GetText("SCREEN_TITLE_SHOP_INVESTMENTS");
		this._myTitleInvestmentsDisabled.text = Language.GetText("SCREEN_TITLE_SHOP_INVESTMENTS");
		
		this._myMulti3xButton.onClick.AddListener(() => BuyInvestment("3x"));
		this._myMulti12xButton.onClick.AddListener(() => BuyInvestment("12x"));
		this._myMulti27xButton.onClick.AddListener(() => BuyInvestment("27x"));
		this._myMulti99xButton.onClick.AddListener(() => BuyInvestment("99x"));
		this._myMulti501xButton.onClick.AddListener(() => BuyInvestment("501x"));
		this._myTime1dButton.onClick.AddListener(() => BuyInvestment("timetravel_24"));
		this._myTime7dButton.onClick.AddListener(() => BuyInvestment("timetravel_7d"));
		this._myTime14dButton.onClick.AddListener(() => BuyInvestment("timetravel_14d"));
		this._myNoRestartButton.onClick.AddListener(() => BuyInvestment("nocashreset"));
		this._myChips500Button.onClick.AddListener(() => BuyInvestment("500chips"));
		this._myChips1000Button.onClick.AddListener(() => BuyInvestment("1000chips"));
		this._myAdBoosterButton.onClick.AddListener(() => BuyInvestment("ad_booster_12"));

		this._myMulti3xTitle.text = Language.GetText("SHOP_MULTI3X_TITLE");
		
		this._myMulti12xTitle.text = Language.GetText("SHOP_MULTI12X_TITLE");
		
		this._myMulti27xTitle.text = Language.GetText("SHOP_MULTI27X_TITLE");
		
		this._myMulti99xTitle.text = Language.GetText("SHOP_MULTI99X_TITLE");
		
		this._myMulti501xTitle.text = Language.GetText("SHOP_MULTI501X_TITLE");
		
		this._myTime1dTitle.text = Language.GetText("SHOP_TIME2_TITLE");

		this._myTime7dTitle.text = Language.GetText("SHOP_TIME3_TITLE");

		this._myTime14dTitle.text = Language.GetText("SHOP_TIME4_TITLE");

		this._myNoRestartTitle.text = Language.GetText("SHOP_NORESTART_TITLE");
		
		// The second argument fills a placeholder in the localized template.
		this._myChips500Title.text = Language.GetText("SHOP_CHIPS1_TITLE", "500");

		this._myChips1000Title.text = Language.GetText("SHOP_CHIPS2_TITLE", "2000");
		
		this._myAdBoosterTitle.text = Language.GetText("SHOP_ADBOOSTER_TITLE");

		this._myDiamondPack1Button.onClick.AddListener(() => BuyIAP("com.galrenix.mag.diamonds2"));
		this._myDiamondPack2Button.onClick.AddListener(() => BuyIAP("com.galrenix.mag.diamonds5"));
		this._myDiamondPack3Button.onClick.AddListener(() => BuyIAP("com.galrenix.mag.diamonds10"));
		this._myDiamondPack4Button.onClick.AddListener(() => BuyIAP("com.galrenix.mag.diamonds20b"));
		this._myDiamondPack5Button.onClick.AddListener(() => BuyIAP("com.galrenix.mag.diamonds50b"));
		this._myDiamondPack6Button.onClick.AddListener(() => BuyIAP("com.galrenix.mag.diamonds60b"));

		this._myDiamondPack1Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 20.ToString());
		this._myDiamondPack2Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 55.ToString());
		this._myDiamondPack3Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 115.ToString());
		this._myDiamondPack4Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 250.ToString());
		this._myDiamondPack5Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 700.ToString());
		this._myDiamondPack6Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 1600.ToString());
		
		this._txtPopular.text = Language.GetText("MOST_POPULAR");
		this._txtBestDeal.text = Language.GetText("BEST_DEAL");
		
		// The live-offer widget gets both container pairs, so it can work with whichever set
		// CheckAspectRatio activates.
		this._myLiveOP = _myTransform.Find("Investments/ScrollRect/ScrollContent/LiveOP").GetComponent<LiveOpElementGUI>();
		this._trLiveOpEmptyPanel = _myTransform.Find("Investments/ScrollRect/ScrollContent/LiveOPPanelEmpty");
		this._myLiveOP.SettingTansforms(_trLiveOpEmptyPanel, _myInvestmetContainer, _myInvestmentContainerIPAD, _myDiamondContainer, _myDiamondContainerIPAD, this._MainController);
		
		// Fills pack prices now if the store has already loaded. Otherwise the labels wait for the
		// onUpdateShopPrices event subscribed below.
		this.UpdatePrices();

		this._myBondsText = new StringBuilder();
		// The screen stays active for 1.5 seconds after Start and is then switched off by
		// SimpleHide, which skips Hide's sound and badge reset.
		this.Invoke("SimpleHide", 1.5f);
		// Runs after the listeners are added. It only moves panels and resizes layout, so the
		// buttons keep their listeners wherever they end up.
		CheckAspectRatio();

		InAppPurchasesUnity.instance.onUpdateShopPrices += UpdatePrices;
	}

	/// <summary>
	/// Picks one of three layouts from MainController.CurrentAspectRatio. The "43" layout moves
	/// every item into the IPAD containers. The "200" and "12" layouts keep the plain containers
	/// but push the header down. Any other value keeps the scene layout as authored. It also
	/// decides which ScrollRect the tab methods scroll.
	/// </summary>
	private void CheckAspectRatio()
	{
		if (_MainController.CurrentAspectRatio == "43")
		{
			// The plain scroll view is switched off and the IPAD one on before items move, so only
			// one list is visible.
			_myInvestmentPanelGO.SetActive(false);
			_myInvestmentPanelIPADGO.SetActive(true);

			// SetParent keeps world position and scale by default, so each item's localScale is
			// reset to one. Without that, items would carry over the scale difference between the
			// two containers.
			_myMulti3xTR.SetParent(_myInvestmentContainerIPAD);
			_myMulti3xTR.localScale = Vector3.one;

			_myMulti12xTR.SetParent(_myInvestmentContainerIPAD);
			_myMulti12xTR.localScale = Vector3.one;

			_myMulti27xTR.SetParent(_myInvestmentContainerIPAD);
			_myMulti27xTR.localScale = Vector3.one;

			_myMulti99xTR.SetParent(_myInvestmentContainerIPAD);
			_myMulti99xTR.localScale = Vector3.one;

			_myMulti501xTR.SetParent(_myInvestmentContainerIPAD);
			_myMulti501xTR.localScale = Vector3.one;

			_myTime1dTR.SetParent(_myInvestmentContainerIPAD);
			_myTime1dTR.localScale = Vector3.one;

			_myTime7dTR.SetParent(_myInvestmentContainerIPAD);
			_myTime7dTR.localScale = Vector3.one;

			_myTime14dTR.SetParent(_myInvestmentContainerIPAD);
			_myTime14dTR.localScale = Vector3.one;

			_myNoRestartTR.SetParent(_myInvestmentContainerIPAD);
			_myNoRestartTR.localScale = Vector3.one;

			_myChips500TR.SetParent(_myInvestmentContainerIPAD);
			_myChips500TR.localScale = Vector3.one;

			_myChips1000TR.SetParent(_myInvestmentContainerIPAD);
			_myChips1000TR.localScale = Vector3.one;

			_myAdBoosterTR.SetParent(_myInvestmentContainerIPAD);
			_myAdBoosterTR.localScale = Vector3.one;

			// The shrink is applied once on the container rather than on each item. Every item
			// therefore ends up at 0.6 of its normal size. For example, a 300-unit-wide panel
			// appears 180 units wide.
			_myInvestmentContainerIPAD.localScale = new Vector3(0.6f, 0.6f, 1f);
			// The scroll target must match the list that is now active, or ScrollOnTop would reset
			// the hidden view.
			this._myScreenInvestmentsSR = _myTransform.Find("Investments/ScrollRectIPAD/").GetComponent<ScrollRect>();

			_myDiamondsPanelGO.SetActive(false);
			_myDiamondsPanelIPADGO.SetActive(true);

			// The diamond packs are handled the same way: reparent, reset scale, then shrink the
			// IPAD container to 0.6.
			_myDiamondPack1.SetParent(_myDiamondContainerIPAD);
			_myDiamondPack1.localScale = Vector3.one;
			
			_myDiamondPack2.SetParent(_myDiamondContainerIPAD);
			_myDiamondPack2.localScale = Vector3.one;
			
			_myDiamondPack3.SetParent(_myDiamondContainerIPAD);
			_myDiamondPack3.localScale = Vector3.one;
			
			_myDiamondPack4.SetParent(_myDiamondContainerIPAD);
			_myDiamondPack4.localScale = Vector3.one;

			_myDiamondPack5.SetParent(_myDiamondContainerIPAD);
			_myDiamondPack5.localScale = Vector3.one;

			_myDiamondPack6.SetParent(_myDiamondContainerIPAD);
			_myDiamondPack6.localScale = Vector3.one;

			_myDiamondContainerIPAD.localScale = new Vector3(0.6f, 0.6f, 1f);
			this._myScreenDiamondsSR = _myTransform.Find("Diamonds/ScrollRectIPAD").GetComponent<ScrollRect>();
		}
		else 
		{
			this._myScreenInvestmentsSR = _myTransform.Find("Investments/ScrollRect").GetComponent<ScrollRect>();
			this._myScreenDiamondsSR = _myTransform.Find("Diamonds/ScrollRect").GetComponent<ScrollRect>();

			// The second comparison reads MainController.instance, the same singleton stored in
			// _MainController in Start.
			if (_MainController.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
			{
				// This is a world-space shift. The Vector2 converts to a Vector3 with z set to 0,
				// so any z offset the title had is dropped.
				_trTitle.position = new Vector2(_trTitle.position.x, _trTitle.position.y - 23f);
				
				// offsetMax.y is the gap from the parent's top edge. -110 and -50 push the frames
				// and scroll views below the lowered title while keeping their x offsets.
				_rtSectionDiamonds.offsetMax = new Vector2(_rtSectionDiamonds.offsetMax.x, -110 );
				_rtSectionInvestments.offsetMax = new Vector2(_rtSectionInvestments.offsetMax.x, -110 );
				_rtDiamondsScrollRect.offsetMax = new Vector2(_rtDiamondsScrollRect.offsetMax.x, -50);
				_rtInvestmentsScrollRect.offsetMax = new Vector2(_rtInvestmentsScrollRect.offsetMax.x, -50);
				// The buttons get fixed world x values of ±130.32, which places them symmetrically
				// about the world origin. Each y drops by 35 from its current position.
				_trDiamondsButton.position = new Vector2(130.32f, _trDiamondsButton.position.y - 35);
				_trMultipliersButton.position = new Vector2(-130.32f, _trMultipliersButton.position.y - 35);
			}
		}
	}

	/// <summary>
	/// Plays the tap sound and forwards the product id to the purchasing service. Price display and
	/// purchase results are handled outside this method.
	/// </summary>
	private void BuyIAP(string id)
	{
		SoundManager.instance.Play("TapButton2");
		InAppPurchasesUnity.instance.BuyShopProduct(id);
	}
	
	/// <summary>
	/// Shows the boosters help text with no callback. Tutorial step 40 is marked done only when it
	/// is not already done, so repeated taps do not mark it again.
	/// </summary>
	private void ScreenShopButtonHelp() {
		CanvasScreenMessage_script.Instance.Show(Language.GetText("BOOSTERS_HELP"), null);
		if (!Tutorial_script.instance.CheckStepState(40)) {
			Tutorial_script.instance.SetTutorialStepToDone(40);
		}
	}
	
	/// <summary>
	/// Brings the main canvas screen back first, then stops the offer countdown, then runs Hide.
	/// Hide plays the tap sound and clears every badge.
	/// </summary>
	public void ButtonClose() {
		CanvasScreenCanvas_script.Instance.Show();
		this._myLiveOP.CancelCountdown();
		this.Hide();
	}

	/// <summary>
	/// Returns to the menu screen and stops the offer countdown. Unlike ButtonClose, it does not
	/// deactivate this screen's GameObject.
	/// </summary>
	private void ButtonBack() {
		SoundManager.instance.Play("TapButton");
		CanvasScreenMenu_script.Instance.Show();
		this._myLiveOP.CancelCountdown();
	}
	
	/// <summary>
	/// Clears the item's badge before the purchase, so it disappears once the player taps it,
	/// whether or not the diamond purchase succeeds.
	/// </summary>
	public void BuyInvestment (string investment) 
	{
		this.EnableAlert(investment, false);
		ShopController.Instance.ShopBuyWithDiamonds(investment);
		_AccountM.PlaySound("TapButton2");
	}

	/// <summary>
	/// Matches only the seven ids that have a badge. Any other id, such as "3x" or "500chips", does
	/// nothing.
	/// </summary>
	public void EnableAlert(string elementId, bool enable)
	{
		if (elementId == "12x")
		{
			_newAlertx12.SetActive(enable);
		}
		else if (elementId == "27x")
		{
			_newAlertx27.SetActive(enable);
		}
		else if (elementId == "99x")
		{
			_newAlertx99.SetActive(enable);
		}
		else if (elementId == "501x")
		{
			_newAlertx501.SetActive(enable);
		}
		else if (elementId == "timetravel_7d")
		{
			_newAlert7d.SetActive(enable);
		}
		else if (elementId == "timetravel_14d")
		{
			_newAlert14d.SetActive(enable);
		}
		else if (elementId == "1000chips")
		{
			_newAlertx1000Chips.SetActive(enable);
		}
	}

	/// <summary>
	/// Called from Hide, so badges raised by UnlockInvestment last only until the screen is next
	/// hidden.
	/// </summary>
	private void DisableAllAlerts()
	{
		_newAlertx12.SetActive(false);
		_newAlertx27.SetActive(false);
		_newAlertx99.SetActive(false);
		_newAlertx501.SetActive(false);
		_newAlert7d.SetActive(false);
		_newAlert14d.SetActive(false);
		_newAlertx1000Chips.SetActive(false);
	}

	/// <summary>
	/// Show runs first, so the screen is active before labels change and the offer is checked.
	/// Prices are re-read from ShopController on every call, so changes there appear the next time
	/// this tab opens.
	/// </summary>
	public void ShowInvestments() {
		this.Show();
		
		this._myMulti3xTextPrice.text = ShopController.Instance.BOOSTER_X3_PRICE.ToString();
		this._myMulti12xTextPrice.text = ShopController.Instance.BOOSTER_X12_PRICE.ToString();
		this._myMulti27xTextPrice.text = ShopController.Instance.BOOSTER_X27_PRICE.ToString();
		this._myMulti99xTextPrice.text = ShopController.Instance.BOOSTER_X99_PRICE.ToString();
		this._myMulti501xTextPrice.text = ShopController.Instance.BOOSTER_X501_PRICE.ToString();
		this._myTime1dTextPrice.text = ShopController.Instance.BOOSTER_TRAVEL24H_PRICE.ToString();
		this._myTime7dTextPrice.text = ShopController.Instance.BOOSTER_TRAVEL7D_PRICE.ToString();
		this._myTime14dTextPrice.text = ShopController.Instance.BOOSTER_TRAVEL14D_PRICE.ToString();
		this._myNoRestartTextPrice.text = ShopController.Instance.BOOSTER_NOCASHRESET_PRICE.ToString();
		this._myChips500TextPrice.text = ShopController.Instance.BOOSTER_CHIPS500_PRICE.ToString();
		this._myChips1000TextPrice.text = ShopController.Instance.BOOSTER_CHIPS1000_PRICE.ToString();
		this._myAdBoosterTextPrice.text = ShopController.Instance.BOOSTER_AD12H_PRICE.ToString();

		// The groups and frames toggle together. Leaving one of them out would show the
		// investments list under the diamonds header, or the other way round.
		_myDiamondsGO.SetActive(false);
		_myInvestmentsGO.SetActive(true);

		_frameDiamondsGO.SetActive(false);
		_frameInvestmentsGO.SetActive(true);
		
		// Always starts at the top of the list, on whichever ScrollRect CheckAspectRatio chose.
		Renmera_script.ScrollOnTop(this._myScreenInvestmentsSR);
	}

	/// <summary>
	/// There are three outcomes. Offline, it shows a message and falls back to the investments tab.
	/// Online with no store data yet, it shows the loader and starts store setup without opening
	/// the tab. Otherwise it opens the diamonds tab. A later store price event only calls
	/// UpdatePrices, so the player has to tap again after loading.
	/// </summary>
	public void ShowDiamonds() 
	{
		if(!_MainController.InternetAvailable)
		{
			CanvasScreenMessage_script.Instance.Show(Language.GetText("no_internet"), null);
			ShowInvestments();
		}
		else if (InAppPurchasesUnity.instance.shopItems == null)
		{
			Renmera_script.ShowLoader(true);
			InAppPurchasesUnity.instance.InitializePurchasing();
		}
		else
		{
			this.Show();


			_myDiamondsGO.SetActive(true);
			_myInvestmentsGO.SetActive(false);

			_frameDiamondsGO.SetActive(true);
			_frameInvestmentsGO.SetActive(false);
			
			Renmera_script.ScrollOnTop(this._myScreenDiamondsSR);
		}
	}
	
	/// <summary>
	/// Hides the main canvas screen only if it is active, sets the shop background, then activates
	/// this object. It does this before starting the offer countdown and checking the offer, so the
	/// widget runs while visible.
	/// </summary>
	public void Show() {
		if (CanvasScreenCanvas_script.Instance.IsActive()) {
			CanvasScreenCanvas_script.Instance.Hide();
		}
		BackgroundManager.instance.SetBackground(BackgroundManager.BG_TYPE.SHOP);
		this._myGO.SetActive(true);
		this._myLiveOP.ActivateCountdown();
		this.CheckLiveOp();
	}
	
	/// <summary>
	/// Plays the tap sound itself. ButtonClose relies on this, and callers that call Hide directly
	/// get the sound too.
	/// </summary>
	public void Hide() {
		SoundManager.instance.Play("TapButton");

		DisableAllAlerts();

		this._myLiveOP.HideLiveOpOffer();
		this._myGO.SetActive(false);
	}

	/// <summary>
	/// Deactivates without sound, badge reset or offer hiding. Used only for the delayed switch-off
	/// scheduled in Start.
	/// </summary>
	private void SimpleHide ()
	{
		this._myGO.SetActive(false);	
	}
	
	/// <summary>
	/// Reports activeSelf, so it reads true even if a parent canvas is inactive.
	/// </summary>
	public bool IsActive() {
		return this._myGO.activeSelf;
	}

	/// <summary>
	/// Reads the current offer's store id at tap time, so it always buys whichever offer
	/// LiveOpsController currently holds.
	/// </summary>
	public void BuyIAPLiveOP()
	{
		this.BuyIAP(LiveOpsController.instance.currentLiveOp.price.iap_id);
	}

	private void CheckLiveOp()
	{
		_myLiveOP.CheckLiveOp();
	}

	public void HideLiveOpOffer()
	{
		this._myLiveOP.HideLiveOpOffer();
	}

	public void PrepareLiveOp()
	{
		this._myLiveOP.PrepareLiveOp();
	}

	public void SetLiveOPBuyed()
	{
		this._myLiveOP.SetLiveOPBuyed();
	}

	public LiveOpElementGUI GetLiveOpGUI()
	{
		return _myLiveOP;
	}

	/// <summary>
	/// Safe to call before the store loads: pack labels are left unchanged while shopItems is null.
	/// Once loaded, entry i is shown on pack i+1, so shopItems needs at least six entries in the
	/// same order as the packs. The live offer is rebuilt only when active, so its price follows
	/// the same refresh.
	/// </summary>
	public void UpdatePrices()
	{
		if (InAppPurchasesUnity.instance.shopItems != null)
		{
			_myDiamondPack1Price.text = InAppPurchasesUnity.instance.shopItems[0].price;
			_myDiamondPack2Price.text = InAppPurchasesUnity.instance.shopItems[1].price;
			_myDiamondPack3Price.text = InAppPurchasesUnity.instance.shopItems[2].price;
			_myDiamondPack4Price.text = InAppPurchasesUnity.instance.shopItems[3].price;
			_myDiamondPack5Price.text = InAppPurchasesUnity.instance.shopItems[4].price;
			_myDiamondPack6Price.text = InAppPurchasesUnity.instance.shopItems[5].price;
		}

		if (_myLiveOP.IsActive)
		{
			_myLiveOP.PrepareLiveOp();
		}
	}

	/// <summary>
	/// Maps each id to its BoostersPanels slot, for example "27x" to slot 2, which is
	/// PanelMultix27. The panel is shown and its badge raised only if it is still hidden. A repeat
	/// unlock therefore changes nothing and does not bring back a badge the player has cleared. Ids
	/// with no slot fall through doing nothing. The method needs Start to have filled
	/// BoostersPanels.
	/// </summary>
	public void UnlockInvestment(string elementId)
	{
		switch (elementId)
		{
				case "3x": 
				 break;
				case "12x": 
					if (!_AccountM.BoostersPanels[1].activeSelf)
					{
						_AccountM.BoostersPanels[1].SetActive(true);
						this.EnableAlert(elementId, true);
					}
				 break;
				case "27x": 
					if (!_AccountM.BoostersPanels[2].activeSelf)
					{
						_AccountM.BoostersPanels[2].SetActive(true);
						this.EnableAlert(elementId, true);
					}
				 break;
				case "99x":
				{
					if (!_AccountM.BoostersPanels[3].activeSelf)
					{
						_AccountM.BoostersPanels[3].SetActive(true);
						this.EnableAlert(elementId, true);
					}
				 break;
				}
				case "501x": 
					if (!_AccountM.BoostersPanels[4].activeSelf)
					{
						_AccountM.BoostersPanels[4].SetActive(true);
						this.EnableAlert(elementId, true);
					}
				 break;
				case "timetravel_24": 
				 break;
				case "timetravel_7d": 
					if (!_AccountM.BoostersPanels[8].activeSelf)
					{
						_AccountM.BoostersPanels[8].SetActive(true);
						this.EnableAlert(elementId, true);
					}
				 break;
				case "timetravel_14d": 
					if (!_AccountM.BoostersPanels[9].activeSelf)
					{
						_AccountM.BoostersPanels[9].SetActive(true);
						this.EnableAlert(elementId, true);
					}
				 break;
				case "500chips": 
				 break;
				case "1000chips": 
					if (!_AccountM.BoostersPanels[10].activeSelf)
					{
						_AccountM.BoostersPanels[10].SetActive(true);
						this.EnableAlert(elementId, true);
					}
				 break;
				case "nocashreset": 
				 break;
				case "ad_booster_12": 
				 break;
				case "liveOP": 
				 break;
		}
	}

	/// <summary>
	/// Returns the item's panel Transform, not its Button, except for "MultiplierButton". Unknown
	/// ids give null, so callers must check. The references still hold after CheckAspectRatio has
	/// moved the panels.
	/// </summary>
	public Transform GetButtonTransforms(string elementId)
	{
		if (elementId == "MultiplierButton")
		{
			return _myScreenShopHelpButton.transform;
		}
		else if(elementId == "3x")
		{
			return _myMulti3xTR;
		}
		else if (elementId == "12x")
		{
			return _myMulti12xTR;
		}
		else if (elementId == "27x")
		{
			return _myMulti27xTR;
		}
		else if (elementId == "99x")
		{
			return _myMulti99xTR;
		}
		else if (elementId == "501x")
		{
			return _myMulti501xTR;
		}
		else if (elementId == "timetravel_24")
		{
			return _myTime1dTR;
		}
		else if (elementId == "timetravel_7d")
		{
			return _myTime7dTR;
		}
		else if (elementId == "timetravel_14d")
		{
			return _myTime14dTR;
		}
		else if (elementId == "nocashreset")
		{
			return _myNoRestartTR;
		}
		else if (elementId == "500chips")
		{
			return _myChips500TR;
		}
		else if (elementId == "1000chips")
		{
			return _myChips1000TR;
		}
		else if (elementId == "ad_booster_12")
		{
			
			return _myAdBoosterTR;
		}

		return null;
	}
	
	/// <summary>
	/// Rebuilds both header counters from the profile. A multiplier of 12 reads "x12". Diamonds use
	/// "N0", grouped with no decimals, so 12345 reads "12,345" under a culture that uses commas.
	/// </summary>
	public void RefreshShopDiamondsAndBoosters() {
		this._myBondsText = new StringBuilder();
		this._myBondsText.Append("x").Append(_MainController.PData.Profile.userdata.multiplier.ToString());
		this._myScreenShopCurrenBoosterText.text = this._myBondsText.ToString();
		this._myScreenShopCurrentDiamondsText.text = _MainController.PData.Profile.userdata.diamonds.ToString("N0");
	}
}

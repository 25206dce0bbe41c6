/*
 * Runs the shop screen, which has two tabs: investments paid for with diamonds through
 * ShopController, and diamond packs bought as in-app purchases through InAppPurchasesUnity. Awake
 * caches every UI element by fixed hierarchy path, and Start wires listeners, fills localized
 * texts, shows or hides investment panels from the current event level's InvestmentsEnabled flags,
 * and hands containers to the LiveOp element. Start also schedules CheckAspectRatio, which may
 * move panels into alternate containers before hiding the screen. Store prices arrive
 * asynchronously: ShowDiamonds starts purchase initialization when shopItems is null, and
 * ReloadDiamondsPrices, subscribed to onUpdateShopPrices, calls ShowDiamonds again once prices
 * land.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; 
using System.Text;

public class CSShop : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by other classes; if several instances ran Awake, the last one would
    /// win.
    /// </summary>
    public static CSShop Instance;

    private Transform _myTransform;
    private GameObject _myGO;
    /// <summary>
    /// The two IPAD containers receive every investment panel and diamond pack when
    /// CheckAspectRatio sees the "43" ratio; the plain containers keep them otherwise.
    /// </summary>
    private Transform _myInvestmentContainerIPAD;
    private Transform _myDiamondContainerIPAD;
    private Transform _myInvestmetContainer;
    private Transform _myDiamondContainer;

    /// <summary>
    /// Assigned only in CheckAspectRatio, which Start schedules 1.5 seconds later, so these hold
    /// null until that call has run.
    /// </summary>
    private ScrollRect _myScreenInvestmentsSR;
    private ScrollRect _myScreenDiamondsSR;

    private Button _myScreenShopHelpButton;
    private Button _myScreenShopCloseButton;
    private Button _myInvestmentsButton;
    private Button _myDiamondsButton;
    /// <summary>
    /// Opposite states: ShowInvestments and ShowDiamonds always activate one of these section
    /// frames and deactivate the other.
    /// </summary>
    private GameObject _frameDiamondsGO;
    private GameObject _frameInvestmentsGO;
    private Text _myScreenShopCurrenBoosterText;
    private Text _myScreenShopCurrentDiamondsText;
    private Text _myCloseButtonText;

    private GameObject _myInvestmentPanelGO;
    private GameObject _myInvestmentPanelIPADGO;

    private GameObject _myInvestmentsGO;
            
    /// <summary>
    /// Panel Transforms are kept so CheckAspectRatio can reparent them and GetButtonTransforms can
    /// hand them to callers even after a move.
    /// </summary>
    private Transform _myMulti3xTR;
    private Transform _myMulti12xTR;
    private Transform _myMulti27xTR;
    private Transform _myMulti99xTR;
    private Transform _myMulti501xTR;
    private Transform _myTime1dTR;
    private Transform _myTime7dTR;
    private Transform _myTime14dTR;
    private Transform _myNoRestartTR;
    private Transform _myAdBoosterTR;

    /// <summary>
    /// Only panels that this class shows or hides have GameObject fields; the 3x, 1d and no-restart
    /// panels are never toggled here.
    /// </summary>
    private GameObject _myMulti12xGO;
    private GameObject _myMulti27xGO;
    private GameObject _myMulti99xGO;
    private GameObject _myMulti501xGO;

    private GameObject _myTime7dGO;
    private GameObject _myTime14dGO;
    
    private GameObject _myAdBoosterGO;

    private Text _myInvestmentsMessageText;

    private Button _myMulti3xButton;
    private Button _myMulti12xButton;
    private Button _myMulti27xButton;
    private Button _myMulti99xButton;
    private Button _myMulti501xButton;
    private Button _myTime1dButton;
    private Button _myTime7dButton;
    private Button _myTime14dButton;
    private Button _myNoRestartButton;
    private Button _myAdBoosterButton;
    
    private Text _myMulti3xTitle;
    private Text _myMulti12xTitle;
    private Text _myMulti27xTitle;
    private Text _myMulti99xTitle;
    private Text _myMulti501xTitle;
    private Text _myTime1dTitle;
    private Text _myTime7dTitle;
    private Text _myTime14dTitle;
    private Text _myNoRestartTitle;
    private Text _myAdBoosterTitle;

    private Text _myMulti3xTextPrice;
    private Text _myMulti12xTextPrice;
    private Text _myMulti27xTextPrice;
    private Text _myMulti99xTextPrice;
    private Text _myMulti501xTextPrice;
    private Text _myTime1dTextPrice;
    private Text _myTime7dTextPrice;
    private Text _myTime14dTextPrice;
    private Text _myNoRestartTextPrice;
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
    /// "New" badges shown by UnlockInvestment and cleared when the item is bought or the screen
    /// closes through Hide.
    /// </summary>
    private GameObject _newAlertx12;
    private GameObject _newAlertx27;
    private GameObject _newAlertx99;
    private GameObject _newAlertx501;
    private GameObject _newAlert7d;
    private GameObject _newAlert14d;
 
    /// <summary>
    /// Recreated on every RefreshShopDiamondsAndBoosters call rather than cleared.
    /// </summary>
    private StringBuilder _myBondsText;

    /// <summary>
    /// Layout handles that CheckAspectRatio shifts for the "200" and "12" ratios.
    /// </summary>
    private Transform _trTitle;
    private RectTransform _rtSectionDiamonds;
    private RectTransform _rtSectionInvestments;
    private RectTransform _rtDiamondsScrollRect;
    private RectTransform _rtInvestmentsScrollRect;
    private Transform _trDiamondsButton;
    private Transform _trMultipliersButton;
    
    /// <summary>
    /// Cached in Start, so every method that reads player data through it depends on Start having
    /// run.
    /// </summary>
    private MainController _MainController;
    private LiveOpElementGUI _myLiveOP;
    private Transform _trLiveOpEmptyPanel;
 

    /// <summary>
    /// Every lookup uses a literal path; if an object is renamed in the hierarchy, Find returns
    /// null and the chained GetComponent throws.
    /// </summary>
    void Awake()
    {
        Instance = this;

        _myTransform = transform;
        _myGO = gameObject;

        _trTitle = _myTransform.Find("Title/Title");
        _rtSectionDiamonds = _myTransform.Find("Title/SectionDiamonds").GetComponent<RectTransform>();
        _rtSectionInvestments = _myTransform.Find("Title/SectionInvestments").GetComponent<RectTransform>();
        _rtDiamondsScrollRect = _myTransform.Find("Diamonds").GetComponent<RectTransform>();
        _rtInvestmentsScrollRect = _myTransform.Find("Investments").GetComponent<RectTransform>();
        _trDiamondsButton = _myTransform.Find("Title/Diamonds");
        _trMultipliersButton = _myTransform.Find("Title/Multipliers");
        
        // Uses the same "Title/Multipliers" object as _trMultipliersButton, so tapping the booster
        // counter opens help, and GetButtonTransforms("MultiplierButton") returns this object.
        _myScreenShopHelpButton = _myTransform.Find("Title/Multipliers").GetComponent<Button>();
        _myScreenShopCloseButton = _myTransform.Find("ButtonClose").GetComponent<Button>();
        _myCloseButtonText = _myTransform.Find("ButtonClose/Text").GetComponent<Text>();
       
        // The Investments button sits inside the diamonds section and the Diamonds button inside
        // the investments section, so each visible frame offers the switch to the other tab.
        _myInvestmentsButton = _myTransform.Find("Title/SectionDiamonds/Investments").GetComponent<Button>();
        _myDiamondsButton = _myTransform.Find("Title/SectionInvestments/Diamonds").GetComponent<Button>();
        _frameDiamondsGO= _myTransform.Find("Title/SectionDiamonds").gameObject;
        _frameInvestmentsGO = _myTransform.Find("Title/SectionInvestments").gameObject;

        _myScreenShopCurrenBoosterText = _myTransform.Find("Title/Multipliers/CurrentBoostersText").GetComponent<Text>();
        _myScreenShopCurrentDiamondsText = _myTransform.Find("Title/Diamonds/CurrentDiamondsText").GetComponent<Text>();

        _myInvestmentsGO = _myTransform.Find("Investments").gameObject;
        
        _myInvestmentPanelGO = _myTransform.Find("Investments/ScrollRect").gameObject;
        _myInvestmentPanelIPADGO = _myTransform.Find("Investments/ScrollRectIPAD").gameObject;
        _myInvestmentContainerIPAD = _myTransform.Find("Investments/ScrollRectIPAD/ScrollContentIPAD");

        // All investment panels are found under the default ScrollContent; after CheckAspectRatio
        // moves them, these references still point to the same Transforms.
        _myInvestmetContainer = _myTransform.Find("Investments/ScrollRect/ScrollContent");
        _myMulti3xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3");
        _myMulti3xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3/Button").GetComponent<Button>();
        _myMulti3xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3/Button/Texts/txtTitle").GetComponent<Text>();
        _myMulti3xTextPrice= _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix3/Button/Texts/txtPrice").GetComponent<Text>();
        _myMulti12xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12");
        _myMulti12xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/Button").GetComponent<Button>();
        _myMulti12xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/Button/Texts/txtTitle").GetComponent<Text>();
        _myMulti12xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/Button/Texts/txtPrice").GetComponent<Text>();

        // GameObjects are taken from the Transforms just found, for the panels whose visibility is
        // driven by InvestmentsEnabled.
        _myMulti12xGO = _myMulti12xTR.gameObject;
        _myMulti27xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27");
        _myMulti27xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/Button").GetComponent<Button>();
        _myMulti27xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/Button/Texts/txtTitle").GetComponent<Text>();
        _myMulti27xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/Button/Texts/txtPrice").GetComponent<Text>();
      
        _myMulti27xGO = _myMulti27xTR.gameObject;
        _myMulti99xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99");
        _myMulti99xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/Button").GetComponent<Button>();
        _myMulti99xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/Button/Texts/txtTitle").GetComponent<Text>();
        _myMulti99xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/Button/Texts/txtPrice").GetComponent<Text>();
       
        _myMulti99xGO = _myMulti99xTR.gameObject;
        _myMulti501xTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501");
        _myMulti501xButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/Button").GetComponent<Button>();
        _myMulti501xTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/Button/Texts/txtTitle").GetComponent<Text>();
        _myMulti501xTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/Button/Texts/txtPrice").GetComponent<Text>();
        
        _myMulti501xGO = _myMulti501xTR.gameObject;
        _myTime1dTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d");
        _myTime1dButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d/Button").GetComponent<Button>();
        _myTime1dTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d/Button/Texts/txtTitle").GetComponent<Text>();
        _myTime1dTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime1d/Button/Texts/txtPrice").GetComponent<Text>();
        
        _myTime7dTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d");
        _myTime7dButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/Button").GetComponent<Button>();
        _myTime7dTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/Button/Texts/txtTitle").GetComponent<Text>();
        _myTime7dTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/Button/Texts/txtPrice").GetComponent<Text>();
        
        _myTime7dGO = _myTime7dTR.gameObject;
        _myTime14dTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d");
        _myTime14dButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/Button").GetComponent<Button>();
        _myTime14dTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/Button/Texts/txtTitle").GetComponent<Text>();
        _myTime14dTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/Button/Texts/txtPrice").GetComponent<Text>();
        
        _myTime14dGO = _myTime14dTR.gameObject;
        // The path spelling "PanelNoReestart" must match the object name in the hierarchy exactly.
        _myNoRestartTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart");
        _myNoRestartButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart/Button").GetComponent<Button>();
        _myNoRestartTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart/Button/Texts/txtTitle").GetComponent<Text>();
        _myNoRestartTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelNoReestart/Button/Texts/txtPrice").GetComponent<Text>();
        
        _myAdBoosterTR = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h");
        _myAdBoosterButton = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h/Button").GetComponent<Button>();
        _myAdBoosterTitle = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h/Button/Texts/txtTitle").GetComponent<Text>();
        _myAdBoosterTextPrice = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelAd12h/Button/Texts/txtPrice").GetComponent<Text>();

        _myAdBoosterGO = _myAdBoosterTR.gameObject;

        _myInvestmentsMessageText = _myTransform.Find("Title/SectionInvestments/MessageText/Text").GetComponent<Text>();

        _myDiamondsGO = _myTransform.Find("Diamonds").gameObject;

        _myDiamondsPanelGO = _myTransform.Find("Diamonds/ScrollRect").gameObject;
        _myDiamondsPanelIPADGO = _myTransform.Find("Diamonds/ScrollRectIPAD").gameObject;
        _myDiamondContainerIPAD = _myTransform.Find("Diamonds/ScrollRectIPAD/ScrollContentIPAD");

        _myDiamondContainer = _myTransform.Find("Diamonds/ScrollRect/ScrollContent");
        _myDiamondPack1 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20");
        _myDiamondPack1Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20/Button/Texts/txtTitle").GetComponent<Text>();
        _myDiamondPack1Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20/Button/Texts/txtPrice").GetComponent<Text>();
        _myDiamondPack1Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD20/Button").GetComponent<Button>();
        _myDiamondPack2 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55");
        _myDiamondPack2Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55/Button/Texts/txtTitle").GetComponent<Text>();
        _myDiamondPack2Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55/Button/Texts/txtPrice").GetComponent<Text>();
        _myDiamondPack2Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD55/Button").GetComponent<Button>();
        _myDiamondPack3 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115");
        _myDiamondPack3Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button/Texts/txtTitle").GetComponent<Text>();
        // The "most popular" label lives on the third pack and the "best deal" label on the sixth.
        _txtPopular = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button/Texts/txtPopular").GetComponent<Text>();
        _myDiamondPack3Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button/Texts/txtPrice").GetComponent<Text>();
        _myDiamondPack3Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD115/Button").GetComponent<Button>();
        _myDiamondPack4 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250");
        _myDiamondPack4Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250/Button/Texts/txtTitle").GetComponent<Text>();
        _myDiamondPack4Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250/Button/Texts/txtPrice").GetComponent<Text>();
        _myDiamondPack4Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD250/Button").GetComponent<Button>();
        _myDiamondPack5 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700");
        _myDiamondPack5Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700/Button/Texts/txtTitle").GetComponent<Text>();
        _myDiamondPack5Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700/Button/Texts/txtPrice").GetComponent<Text>();
        _myDiamondPack5Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD700/Button").GetComponent<Button>();
        _myDiamondPack6 = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600");
        _myDiamondPack6Title = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button/Texts/txtTitle").GetComponent<Text>();
        _myDiamondPack6Price = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button/Texts/txtPrice").GetComponent<Text>();
        _txtBestDeal= _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button/Texts/txtBestDeal").GetComponent<Text>();
        _myDiamondPack6Button = _myTransform.Find("Diamonds/ScrollRect/ScrollContent/PanelD1600/Button").GetComponent<Button>();

        _myTitleShop = _myTransform.Find("Title/Title/Text").GetComponent<Text>();
        // Each section frame carries its own copy of both tab labels; Start writes the same
        // localized text into each pair.
        _myTitleDiamondsEnabled = _myTransform.Find("Title/SectionDiamonds/Diamonds/Text").GetComponent<Text>();
        _myTitleDiamondsDisabled = _myTransform.Find("Title/SectionInvestments/Diamonds/Text").GetComponent<Text>();
        _myTitleInvestmentsEnabled = _myTransform.Find("Title/SectionInvestments/Investments/Text").GetComponent<Text>();
        _myTitleInvestmentsDisabled = _myTransform.Find("Title/SectionDiamonds/Investments/Text").GetComponent<Text>();

        // Badge children are looked up only for the six panels that UnlockInvestment can reveal.
        _newAlertx12 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix12/NewAlert").gameObject;
        _newAlertx27 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix27/NewAlert").gameObject;
        _newAlertx99 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix99/NewAlert").gameObject;
        _newAlertx501 = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelMultix501/NewAlert").gameObject;
        _newAlert7d = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime7d/NewAlert").gameObject;
        _newAlert14d = _myTransform.Find("Investments/ScrollRect/ScrollContent/PanelTime14d/NewAlert").gameObject;

    }

    void Start()
    {
        _MainController = MainController.instance;

        // Lambdas forward to the handlers; ButtonBack is not wired to any button here.
        _myScreenShopHelpButton.onClick.AddListener(() => ScreenShopButtonHelp());
        _myScreenShopCloseButton.onClick.AddListener(() => ButtonClose());
     
        _myInvestmentsButton.onClick.AddListener(() => ShowInvestments());
        _myDiamondsButton.onClick.AddListener(() => ShowDiamonds());

        _myCloseButtonText.text = Language.GetText("CT_CLOSE");
        _myTitleShop.text = Language.GetText("SCREEN_TITLE_SHOP");
        _myTitleDiamondsEnabled.text = Language.GetText("SCREEN_TITLE_SHOPDIAMONDS");
        _myTitleDiamondsDisabled.text = Language.GetText("SCREEN_TITLE_SHOPDIAMONDS");
        _myTitleInvestmentsEnabled.text = Language.GetText("SCREEN_TITLE_SHOP_INVESTMENTS");
        _myTitleInvestmentsDisabled.text = Language.GetText("SCREEN_TITLE_SHOP_INVESTMENTS");
        
        // These id strings must match the ones compared in EnableAlert, UnlockInvestment and
        // GetButtonTransforms; a new investment needs its id added to each.
        _myMulti3xButton.onClick.AddListener(() => BuyInvestment("3x"));
        _myMulti12xButton.onClick.AddListener(() => BuyInvestment("12x"));
        _myMulti27xButton.onClick.AddListener(() => BuyInvestment("27x"));
        _myMulti99xButton.onClick.AddListener(() => BuyInvestment("99x"));
        _myMulti501xButton.onClick.AddListener(() => BuyInvestment("501x"));
        _myTime1dButton.onClick.AddListener(() => BuyInvestment("timetravel_24"));
        _myTime7dButton.onClick.AddListener(() => BuyInvestment("timetravel_7d"));
        _myTime14dButton.onClick.AddListener(() => BuyInvestment("timetravel_14d"));
        _myNoRestartButton.onClick.AddListener(() => BuyInvestment("nocashreset"));
        _myAdBoosterButton.onClick.AddListener(() => BuyInvestment("ad_booster_12"));

        _myMulti3xTitle.text = Language.GetText("SHOP_MULTI3X_TITLE");
        _myMulti12xTitle.text = Language.GetText("SHOP_MULTI12X_TITLE");
        _myMulti27xTitle.text = Language.GetText("SHOP_MULTI27X_TITLE");
        _myMulti99xTitle.text = Language.GetText("SHOP_MULTI99X_TITLE");
        _myMulti501xTitle.text = Language.GetText("SHOP_MULTI501X_TITLE");
        _myTime1dTitle.text = Language.GetText("SHOP_TIME2_TITLE");
        _myTime7dTitle.text = Language.GetText("SHOP_TIME3_TITLE");
        _myTime14dTitle.text = Language.GetText("SHOP_TIME4_TITLE");
        _myNoRestartTitle.text = Language.GetText("SHOP_NORESTART_TITLE");
        _myAdBoosterTitle.text = Language.GetText("SHOP_ADBOOSTER_TITLE");
        

        _myInvestmentsMessageText.text = Language.GetText("EVENT_INVESTMENT_MESSAGE");

        // The title key is formatted with the pack's diamond count as its argument, giving six
        // titles from one template.
        _myDiamondPack1Title.text= Language.GetText("SHOP_PACK_DIAMOND_TITLE", 20.ToString());
        _myDiamondPack2Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 55.ToString());
        _myDiamondPack3Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 115.ToString());
        _myDiamondPack4Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 250.ToString());
        _myDiamondPack5Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 700.ToString());
        _myDiamondPack6Title.text = Language.GetText("SHOP_PACK_DIAMOND_TITLE", 1600.ToString());

        _txtPopular.text = Language.GetText("MOST_POPULAR");
        _txtBestDeal.text = Language.GetText("BEST_DEAL");

        // Pack buttons send store product ids; UpdatePrices assumes shopItems[0..5] come in the
        // same order as packs 1 to 6.
        _myDiamondPack1Button.onClick.AddListener(delegate { BuyIAP("com.galrenix.mag.diamonds2"); });
        _myDiamondPack2Button.onClick.AddListener(delegate { BuyIAP("com.galrenix.mag.diamonds5"); });
        _myDiamondPack3Button.onClick.AddListener(delegate { BuyIAP("com.galrenix.mag.diamonds10"); });
        _myDiamondPack4Button.onClick.AddListener(delegate { BuyIAP("com.galrenix.mag.diamonds20b"); });
        _myDiamondPack5Button.onClick.AddListener(delegate { BuyIAP("com.galrenix.mag.diamonds50b"); });
        _myDiamondPack6Button.onClick.AddListener(delegate { BuyIAP("com.galrenix.mag.diamonds60b"); });

        // Index mapping of InvestmentsEnabled used throughout this class: 0 ad booster, 1 12x, 2
        // 27x, 3 99x, 4 501x, 5 7d, 6 14d. The array needs at least seven entries.
        _myAdBoosterGO.SetActive(_MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[0]);
        _myMulti12xGO.SetActive(_MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[1]);
        _myMulti27xGO.SetActive(_MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[2]);
        _myMulti99xGO.SetActive(_MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[3]);
        _myMulti501xGO.SetActive(_MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[4]);
        _myTime7dGO.SetActive(_MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[5]);
        _myTime14dGO.SetActive(_MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[6]);

        // The LiveOp element is given both the default and the IPAD containers of each tab, so it
        // can work with whichever set CheckAspectRatio ends up using.
        _myLiveOP = _myTransform.Find("Investments/ScrollRect/ScrollContent/LiveOP").GetComponent<LiveOpElementGUI>();
        _trLiveOpEmptyPanel = _myTransform.Find("Investments/ScrollRect/ScrollContent/LiveOPPanelEmpty");
        _myLiveOP.SettingTansforms(_trLiveOpEmptyPanel, _myInvestmetContainer, _myInvestmentContainerIPAD, _myDiamondContainer, _myDiamondContainerIPAD, _MainController);
    
        // Fills diamond prices now if the store already has items; otherwise the labels stay as
        // they are until a later update.
        UpdatePrices();

        _myBondsText = new StringBuilder();

        // Invoked by method name after 1.5 seconds; renaming CheckAspectRatio without changing
        // this string stops the layout pass from running.
        Invoke("CheckAspectRatio", 1.5f);

        // Each store price update runs ReloadDiamondsPrices, which refreshes labels and also opens
        // the diamond tab.
        InAppPurchasesUnity.instance.onUpdateShopPrices += ReloadDiamondsPrices;
    }
    
    /// <summary>
    /// Runs once. For "43" it hides the default scroll rects and moves all ten investment panels
    /// and six packs into the IPAD containers. For "200" or "12" it shifts the title and section
    /// offsets. It always finishes by scrolling both lists to the top and hiding the screen.
    /// </summary>
    private void CheckAspectRatio()
    {
        if (_MainController.CurrentAspectRatio == "43")
        {
            //Investment Panel
            _myInvestmentPanelGO.SetActive(false);
            _myInvestmentPanelIPADGO.SetActive(true);

            // SetParent keeps world position and scale by default, which rewrites localScale, so
            // each panel is reset to 1 right after the move. Each reparented child becomes the
            // last sibling, so the call order sets the order in the new container.
            _myMulti3xTR.SetParent(_myInvestmentContainerIPAD);            
            _myMulti3xTR.localScale = new Vector3(1, 1, 1);

            _myMulti12xTR.SetParent(_myInvestmentContainerIPAD);
            _myMulti12xTR.localScale = new Vector3(1, 1, 1);
            
            _myMulti27xTR.SetParent(_myInvestmentContainerIPAD);
            _myMulti27xTR.localScale = new Vector3(1, 1, 1);
            
            _myMulti99xTR.SetParent(_myInvestmentContainerIPAD);
            _myMulti99xTR.localScale = new Vector3(1, 1, 1);
            
            _myMulti501xTR.SetParent(_myInvestmentContainerIPAD);
            _myMulti501xTR.localScale = new Vector3(1, 1, 1);
            
            _myTime1dTR.SetParent(_myInvestmentContainerIPAD);
            _myTime1dTR.localScale = new Vector3(1, 1, 1);
            
            _myTime7dTR.SetParent(_myInvestmentContainerIPAD);
            _myTime7dTR.localScale = new Vector3(1, 1, 1);
            
            _myTime14dTR.SetParent(_myInvestmentContainerIPAD);
            _myTime14dTR.localScale = new Vector3(1, 1, 1);

            _myNoRestartTR.SetParent(_myInvestmentContainerIPAD);
            _myNoRestartTR.localScale = new Vector3(1, 1, 1);

            _myAdBoosterTR.SetParent(_myInvestmentContainerIPAD);
            _myAdBoosterTR.localScale = new Vector3(1, 1, 1);

            // The container, not each panel, is scaled; a panel 500 units wide appears 300 wide at
            // 0.6.
            _myInvestmentContainerIPAD.localScale = new Vector3(0.6f, 0.6f, 1);

            _myScreenInvestmentsSR = _myTransform.Find("Investments/ScrollRectIPAD/").GetComponent<ScrollRect>();

            //Diamonds Panel
            _myDiamondsPanelGO.SetActive(false);
            _myDiamondsPanelIPADGO.SetActive(true);

            _myDiamondPack1.SetParent(_myDiamondContainerIPAD);            
            _myDiamondPack1.localScale = new Vector3(1, 1, 1);

            _myDiamondPack2.SetParent(_myDiamondContainerIPAD);
            _myDiamondPack2.localScale = new Vector3(1, 1, 1);

            _myDiamondPack3.SetParent(_myDiamondContainerIPAD);
            _myDiamondPack3.localScale = new Vector3(1, 1, 1);

            _myDiamondPack4.SetParent(_myDiamondContainerIPAD);
            _myDiamondPack4.localScale = new Vector3(1, 1, 1);

            _myDiamondPack5.SetParent(_myDiamondContainerIPAD);
            _myDiamondPack5.localScale = new Vector3(1, 1, 1);

            _myDiamondPack6.SetParent(_myDiamondContainerIPAD);
            _myDiamondPack6.localScale = new Vector3(1, 1, 1);

            _myDiamondContainerIPAD.localScale = new Vector3(0.6f, 0.6f, 1);

            _myScreenDiamondsSR = _myTransform.Find("Diamonds/ScrollRectIPAD").GetComponent<ScrollRect>();
        }
        else
        {
            // Default layout: the scroll rects are the original ones, and panels stay where Awake
            // found them.
            _myScreenInvestmentsSR = _myTransform.Find("Investments/ScrollRect").GetComponent<ScrollRect>();
            _myScreenDiamondsSR = _myTransform.Find("Diamonds/ScrollRect").GetComponent<ScrollRect>();

            if (_MainController.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
            {
                // The title moves down 23 world units, the section frames' top edges are set 110
                // below the parent's, the scroll areas' top edges are set 50 below, and the two
                // counters are placed at x = ±130.32 in world space.
                _trTitle.position = new Vector2(_trTitle.position.x, _trTitle.position.y - 23f);
                _rtSectionDiamonds.offsetMax = new Vector2(_rtSectionDiamonds.offsetMax.x, -110);
                _rtSectionInvestments.offsetMax = new Vector2(_rtSectionInvestments.offsetMax.x, -110); 
                _rtDiamondsScrollRect.offsetMax = new Vector2(_rtDiamondsScrollRect.offsetMax.x, -50);
                _rtInvestmentsScrollRect.offsetMax = new Vector2(_rtInvestmentsScrollRect.offsetMax.x, -50);                
                _trDiamondsButton.position = new Vector2(130.32f, _trDiamondsButton.position.y);
                _trMultipliersButton.position = new Vector2(-130.32f, _trMultipliersButton.position.y);
            }
        }
        
        // SimpleHide deactivates the screen without the sound, CSMain.Show, alert clearing or
        // LiveOp hiding that Hide performs.
        Renmera_script.ScrollOnTop(_myScreenInvestmentsSR);
        Renmera_script.ScrollOnTop(_myScreenDiamondsSR);
        SimpleHide();
    }
    
    /// <summary>
    /// Plays the tap sound, then hands the product id to the purchasing layer; the purchase result
    /// is not handled in this method.
    /// </summary>
    private void BuyIAP(string id)
    {        
        SoundManager.instance.Play("TapButton2");
        InAppPurchasesUnity.instance.BuyShopProduct(id);
    }
    
    private void ScreenShopButtonHelp()
    {
        // Opens the booster help message with a null second argument.
        CSMessage.Instance.Show(Language.GetText("BOOSTERS_HELP"), null);
    }

    /// <summary>
    /// Stops the LiveOp countdown that Show started, then runs the full Hide.
    /// </summary>
    private void ButtonClose()
    {        
        _myLiveOP.CancelCountdown();
        Hide();
    }

    /// <summary>
    /// Opens the menu and stops the countdown, but does not deactivate this screen itself.
    /// </summary>
    private void ButtonBack()
    {
        SoundManager.instance.Play("TapButton");
        CSMenu.Instance.Show();
        _myLiveOP.CancelCountdown();
    }

    /// <summary>
    /// Clears the item's badge first, so it is gone whether or not the purchase succeeds, then
    /// leaves the diamond cost and the effect to ShopController.
    /// </summary>
    public void BuyInvestment(string investment)
    {
        EnableAlert(investment, false);
        ShopController.Instance.ShopBuyWithDiamondsEvent(investment);
        NewLevelController.instance.PlaySound("TapButton2");
    }

    /// <summary>
    /// Ids without a badge ("3x", "timetravel_24", "nocashreset", "ad_booster_12") match no branch
    /// and change nothing.
    /// </summary>
    public void EnableAlert(string elementId, bool enable)
    {
        if (elementId=="12x")
        {
            _newAlertx12.SetActive(enable);
        }
        else if(elementId == "27x")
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
    }

    /// <summary>
    /// Called from Hide, so badges raised by UnlockInvestment last until the screen is closed that
    /// way.
    /// </summary>
    private void DisableAllAlerts()
    {
        _newAlertx12.SetActive(false);
        _newAlertx27.SetActive(false);
        _newAlertx99.SetActive(false);
        _newAlertx501.SetActive(false);
        _newAlert7d.SetActive(false);
        _newAlert14d.SetActive(false);
    }

    /// <summary>
    /// Show runs first so the screen and LiveOp are active. Prices are then read from
    /// ShopController on every call, so a change there appears the next time this tab opens.
    /// </summary>
    public void ShowInvestments()
    {
        Show();
        
        _myMulti3xTextPrice.text = ShopController.Instance.BOOSTER_X3_PRICE.ToString();
        _myMulti12xTextPrice.text = ShopController.Instance.BOOSTER_X12_PRICE.ToString();
        _myMulti27xTextPrice.text = ShopController.Instance.BOOSTER_X27_PRICE.ToString();
        _myMulti99xTextPrice.text = ShopController.Instance.BOOSTER_X99_PRICE.ToString();
        _myMulti501xTextPrice.text = ShopController.Instance.BOOSTER_X501_PRICE.ToString();
        _myTime1dTextPrice.text = ShopController.Instance.BOOSTER_TRAVEL24H_PRICE.ToString();
        _myTime7dTextPrice.text = ShopController.Instance.BOOSTER_TRAVEL7D_PRICE.ToString();
        _myTime14dTextPrice.text = ShopController.Instance.BOOSTER_TRAVEL14D_PRICE.ToString();
        _myNoRestartTextPrice.text = ShopController.Instance.BOOSTER_NOCASHRESET_PRICE.ToString();
        _myAdBoosterTextPrice.text = ShopController.Instance.BOOSTER_AD12H_PRICE.ToString();

        _myDiamondsGO.SetActive(false);
        _myInvestmentsGO.SetActive(true);
        _frameDiamondsGO.SetActive(false);
        _frameInvestmentsGO.SetActive(true);

        Renmera_script.ScrollOnTop(_myScreenInvestmentsSR);
    }

    /// <summary>
    /// Offline, the player gets a message and lands on the investments tab instead. With no store
    /// items yet, the method only shows the loader and starts initialization, and the tab opens
    /// later through ReloadDiamondsPrices.
    /// </summary>
    public void ShowDiamonds()
    {
        if (!_MainController.InternetAvailable)
        {
            CSMessage.Instance.Show(Language.GetText("no_internet"), null);
            ShowInvestments();
            return;
        }
        // Does nothing while shopItems is still null; it only matters on the branch that opens the
        // tab.
        UpdatePrices();
     
        if (InAppPurchasesUnity.instance.shopItems == null)
        {
            Renmera_script.ShowLoader(true);
            InAppPurchasesUnity.instance.InitializePurchasing();
        }
        else
        {
            Show();
            _myDiamondsGO.SetActive(true);
            _myInvestmentsGO.SetActive(false);
            _frameDiamondsGO.SetActive(true);
            _frameInvestmentsGO.SetActive(false);

            Renmera_script.ScrollOnTop(_myScreenDiamondsSR);
        }
    }

    /// <summary>
    /// Hides the loader and calls ShowDiamonds again; if shopItems has been filled, the tab opens,
    /// otherwise initialization starts once more.
    /// </summary>
    public void ReloadDiamondsPrices()
    {
        UpdatePrices();
        Renmera_script.ShowLoader(false);
        ShowDiamonds();       
    }

    /// <summary>
    /// When the level's adBoosterLength is 12, the ad booster panel is hidden here without clearing
    /// InvestmentsEnabled[0], unlike LockInvestment. The screen is activated before the LiveOp
    /// countdown and check so they run on a live object.
    /// </summary>
    public void Show()
    {
        if (_MainController.PData.EventLevels[_MainController.levelID].adBoosterLength == 12)
        {
            if (_myAdBoosterGO.activeSelf)
            {
                _myAdBoosterGO.SetActive(false);
            }
        }

        if (CSMain.instance.IsActive())
            CSMain.instance.Hide();
        CSBackground.instance.SetBackground(CSBackground.BG_TYPE.SHOP);

        _myGO.SetActive(true);
        _myLiveOP.ActivateCountdown();
        CheckLiveOp();
    }

    /// <summary>
    /// Counterpart to Show: it restores CSMain, clears badges and hides the LiveOp offer. It does
    /// not cancel the countdown; ButtonClose does that before calling it.
    /// </summary>
    public void Hide()
    {
        CSMain.instance.Show();
        SoundManager.instance.Play("TapButton");
        DisableAllAlerts();

        _myLiveOP.HideLiveOpOffer();

        _myGO.SetActive(false);
    }

    private void SimpleHide()
    {       
        _myGO.SetActive(false);
    }

    /// <summary>
    /// Reports the object's own active flag, not whether it is visible through its parents.
    /// </summary>
    public bool IsActive()
    {
        return _myGO.activeSelf;
    }

    /// <summary>
    /// Reads the current LiveOp's store id and goes through BuyIAP, so it needs LiveOpsController
    /// to have a current offer.
    /// </summary>
    public void BuyIAPLiveOP()
    {
        BuyIAP(LiveOpsController.instance.currentLiveOp.price.iap_id);
    }

    private void CheckLiveOp()
    {
        _myLiveOP.CheckLiveOp();
    }

    /// <summary>
    /// These public methods let other classes reach the LiveOp element through this screen without
    /// holding their own reference.
    /// </summary>
    public void HideLiveOpOffer()
    {
        _myLiveOP.HideLiveOpOffer();
    }

    public void PrepareLiveOp()
    {
        _myLiveOP.PrepareLiveOp();
    }

    public void SetLiveOPBuyed()
    {
        _myLiveOP.SetLiveOPBuyed();
    }
    
    public LiveOpElementGUI GetLiveOpGUI()
    {
        return _myLiveOP;
    }

    /// <summary>
    /// Needs at least six store items; item i is shown on pack i+1, using the price string exactly
    /// as the store supplies it.
    /// </summary>
    public void UpdatePrices()
    {
        if (InAppPurchasesUnity.instance.shopItems != null)
        {
            //Diamonds
            _myDiamondPack1Price.text = InAppPurchasesUnity.instance.shopItems[0].price;
            _myDiamondPack2Price.text = InAppPurchasesUnity.instance.shopItems[1].price;
            _myDiamondPack3Price.text = InAppPurchasesUnity.instance.shopItems[2].price;
            _myDiamondPack4Price.text = InAppPurchasesUnity.instance.shopItems[3].price;
            _myDiamondPack5Price.text = InAppPurchasesUnity.instance.shopItems[4].price;
            _myDiamondPack6Price.text = InAppPurchasesUnity.instance.shopItems[5].price;
        }
    }

    /// <summary>
    /// Only "ad_booster_12" is handled, and only while its panel is visible; it then clears the
    /// saved flag at index 0 and hides the panel. Any other id has no effect.
    /// </summary>
    public void LockInvestment(string elementId)
    {
        switch (elementId)
        {
            case "ad_booster_12":
                if (_myAdBoosterGO.activeSelf)
                {
                    _MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[0] = false;
                    _myAdBoosterGO.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each case acts only while its panel is hidden, so a repeat call cannot raise a badge the
    /// player already cleared. For example, UnlockInvestment("27x") activates the panel, sets
    /// InvestmentsEnabled[2] to true and shows its badge; a second call does nothing.
    /// </summary>
    public void UnlockInvestment(string elementId)
    {     
        switch (elementId)
        {
            case "12x":
                if (!_myMulti12xGO.activeSelf)
                {
                    _myMulti12xGO.SetActive(true);
                    _MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[1] = true;
                    EnableAlert(elementId, true);
                }
                break;
            case "27x":
                if (!_myMulti27xGO.activeSelf)
                {
                    _myMulti27xGO.SetActive(true);
                    _MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[2] = true;
                    EnableAlert(elementId, true);
                }
                break;
            case "99x":
                if (!_myMulti99xGO.activeSelf)
                {
                    _myMulti99xGO.SetActive(true);
                    _MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[3] = true;
                    EnableAlert(elementId, true);
                }
                break;
            case "501x":
                if (!_myMulti501xGO.activeSelf)
                {
                    _myMulti501xGO.SetActive(true);
                    _MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[4] = true;
                    EnableAlert(elementId, true);
                }
                break;
            case "timetravel_7d":
                if (!_myTime7dGO.activeSelf)
                {
                    _myTime7dGO.SetActive(true);
                    _MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[5] = true;
                    EnableAlert(elementId, true);
                }
                break;
            case "timetravel_14d":
                if (!_myTime14dGO.activeSelf)
                {
                    _myTime14dGO.SetActive(true);
                    _MainController.PData.EventLevels[_MainController.levelID].InvestmentsEnabled[6] = true;
                    EnableAlert(elementId, true);
                }
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// Calling .transform on a Transform returns the same object. These results are panel
    /// Transforms whatever their active state, and any unknown id returns null.
    /// </summary>
    public Transform GetButtonTransforms(string elementId)
    {
        if (elementId == "MultiplierButton")
        {
            return _myScreenShopHelpButton.transform;
        }
        else if (elementId == "3x")
        {
            return _myMulti3xTR.transform;
        }
        else if (elementId == "12x")
        {
            return _myMulti12xTR.transform;
        }
        else if (elementId == "27x")
        {
            return _myMulti27xTR.transform;
        }
        else if (elementId == "99x")
        {
            return _myMulti99xTR.transform;
        }
        else if (elementId == "501x")
        {
            return _myMulti501xTR.transform;
        }
        else if (elementId == "timetravel_24")
        {
            return _myTime1dTR.transform;
        }
        else if (elementId == "timetravel_7d")
        {
            return _myTime7dTR.transform;
        }
        else if (elementId == "timetravel_14d")
        {
            return _myTime14dTR.transform;
        }
        else if (elementId == "nocashreset")
        {
            return _myNoRestartTR.transform;
        }
        else if (elementId == "ad_booster_12")
        {
            return _myAdBoosterTR.transform;
        }
        return null;
    }

    /// <summary>
    /// Builds the booster label as "x" plus the level's Boosters count, so 5 becomes "x5". Diamonds
    /// use the "N0" format in the current culture, so 12345 shows as "12,345" under en-US.
    /// </summary>
    public void RefreshShopDiamondsAndBoosters()
    {
        _myBondsText = new StringBuilder();
        _myBondsText.Append("x").Append(_MainController.PData.EventLevels[_MainController.levelID].Boosters.ToString());
        _myScreenShopCurrenBoosterText.text = _myBondsText.ToString();
        _myScreenShopCurrentDiamondsText.text = _MainController.PData.Profile.userdata.diamonds.ToString("N0");
    }
}

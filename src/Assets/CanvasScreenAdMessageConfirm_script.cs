/*
 * Runs the ad booster screen. When no booster is running it shows a first offer panel; otherwise
 * it shows a multi-offer panel with a live countdown. Booster time comes from a rewarded video or
 * from diamonds, and diamonds also buy a lasting +2 ad multiplier. Awake caches every child by a
 * fixed hierarchy path and publishes Instance, and Start wires the buttons, sets fixed texts and
 * scale, then deactivates the object, so Show must be called to open it. Both booster paths end in
 * ApplyBooster, which moves PData.TimeFinishAdBooster forward within a 24 hour window and calls
 * Show to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenAdMessageConfirm_script : MonoBehaviour
{
    GameObject _myGO;
    Canvas _myCanvas;
    Transform _myTransform;

    /// <summary>
    /// Root of all booster panels; Start scales it to the device's aspect ratio.
    /// </summary>
    Transform _trPanelBooster;

    /// <summary>
    /// Countdown text: SetAdHours rewrites it every second while the multi panel is shown, and it
    /// reads 00 : 00 : 00 once the booster has run out.
    /// </summary>
    Text _textHours;

    Button _buttonClose;

    /// <summary>
    /// Shown by Show only while no booster is running.
    /// </summary>
    GameObject _firstAdPanel;
    Text _textMessageFirstAd;
    Button _buttonWatchItFirstPanel;
    Button _buttonBoosterbyDiamondFirstPanel;
    Text _textButtonWatchIt;
    Text _txtBoosterbyDiamondAmount;

    /// <summary>
    /// Shown by Show while a booster is running; its four lines show the multiplier, the booster
    /// length, how many more boosters fit and the multiplier after another purchase.
    /// </summary>
    GameObject _multiAdPanel;
    Text _textMessageMultitAdLine1;
    Text _textMessageMultitAdLine2;
    Text _textMessageMultitAdLine3;
    Text _textMessageMultitAdLine4;
    Button _buttonWatchItMultiPanel;
    Button _buttonBoosterbyDiamondMultiPanel;
    Button _buttonBuyBooster;
    Text _txtBuyBooster;
    Text _txtBoosterbyDiamondAmountMultiPanel;
    Text _textButtonWatchItMultiPanel;

    /// <summary>
    /// Confirmation for buying the multiplier with AD_BOOSTER_PRICE diamonds; both Yes and No go
    /// through ConfirmExtraMultiplier.
    /// </summary>
    GameObject _panelConfirm;
    Text _panelConfirmMessage;
    Button _panelConfirmButtonYes;
    Text _panelConfirmButtonYesText;
    Button _panelConfirmButtonNo;
    Text _panelConfirmButtonNoText;

    /// <summary>
    /// Shown by both diamond paths when the player has too few diamonds; its Buy listener is
    /// replaced each time it opens.
    /// </summary>
    GameObject _panelBuyDiamonds;
    Text _panelBuyDiamondsMessage;
    Button _panelBuyDiamondsButtonBuy;
    Text _panelBuyDiamondsButtonBuyText;
    Button _panelBuyDiamondsButtonShop;
    Text _panelBuyDiamondsButtonShopText;
    Button _panelBuyDiamondsButtonNo;

    public ParticleSystem psActivateBooster;
    public ParticleSystem psBoostMultiplier;

    /// <summary>
    /// Assigned in Awake, so if more than one instance wakes, the last one wins.
    /// </summary>
    public static CanvasScreenAdMessageConfirm_script Instance;

    /// <summary>
    /// Diamonds charged by ConfirmExtraMultiplier for +2 on the ad multiplier; the confirm message
    /// also shows this number.
    /// </summary>
    public const int AD_BOOSTER_PRICE = 15;
    /// <summary>
    /// Diamonds charged by CheckDiamondsToActivateBooster for one booster period; both diamond
    /// buttons show this number.
    /// </summary>
    const int COST_BOOSTER_IN_DIAMONDS = 3;
    /// <summary>
    /// Show hides the buy-multiplier button once admultiplier is no longer below this value.
    /// </summary>
    const int AD_BOOSTER_MAX_MULTIPLIER = 502;
    
    void Awake()
    {
        Instance = this;
        _myGO = gameObject;
        _myTransform = transform;
        _myCanvas = GetComponent<Canvas>();

        // Every lookup below uses a fixed path under this transform. If a child is renamed in the
        // scene, Find returns null and the GetComponent call on it throws.
        _trPanelBooster = _myTransform.Find("PanelBooster");

        _textHours = _myTransform.Find("PanelBooster/Crono/TextH").GetComponent<Text>();

        _buttonClose = _myTransform.Find("ButtonClose").GetComponent<Button>();

        _firstAdPanel = _myTransform.Find("PanelBooster/FirstAdPanel").gameObject;
        _textMessageFirstAd = _myTransform.Find("PanelBooster/FirstAdPanel/FirstAdMessageText").GetComponent<Text>();
        _buttonWatchItFirstPanel = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonWatchIt").GetComponent<Button>();
        _textButtonWatchIt = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonWatchIt/txtFree").GetComponent<Text>();
        _buttonBoosterbyDiamondFirstPanel = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonDiamonds").GetComponent<Button>();
        _txtBoosterbyDiamondAmount = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonDiamonds/txtAmount").GetComponent<Text>();

        _multiAdPanel = _myTransform.Find("PanelBooster/MultiAdPanel").gameObject;
        _textMessageMultitAdLine1 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine1").GetComponent<Text>();
        _textMessageMultitAdLine2 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine2").GetComponent<Text>();
        _textMessageMultitAdLine3 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine3").GetComponent<Text>();
        _textMessageMultitAdLine4 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine4").GetComponent<Text>();
        _buttonWatchItMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonWatchIt").GetComponent<Button>();
        _textButtonWatchItMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonWatchIt/txtFree").GetComponent<Text>();
        _buttonBuyBooster = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonBuyBooster").GetComponent<Button>();
        _buttonBoosterbyDiamondMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonDiamonds").GetComponent<Button>();
        _txtBuyBooster = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonBuyBooster/txtBooster").GetComponent<Text>();
        _txtBoosterbyDiamondAmountMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonDiamonds/txtAmount").GetComponent<Text>();

        _panelConfirm = _myTransform.Find("PanelConfirm").gameObject;
        _panelConfirmMessage = _myTransform.Find("PanelConfirm/ImageMessage/TextMessage").GetComponent<Text>();
        _panelConfirmButtonYes = _myTransform.Find("PanelConfirm/ImageMessage/ButtonYes").GetComponent<Button>();
        _panelConfirmButtonYesText = _myTransform.Find("PanelConfirm/ImageMessage/ButtonYes/Text").GetComponent<Text>();
        _panelConfirmButtonNo = _myTransform.Find("PanelConfirm/ImageMessage/ButtonNo").GetComponent<Button>();
        _panelConfirmButtonNoText = _myTransform.Find("PanelConfirm/ImageMessage/ButtonNo/Text").GetComponent<Text>();

        _panelBuyDiamonds = _myTransform.Find("PanelBuyDiamonds").gameObject;
        _panelBuyDiamondsMessage = _myTransform.Find("PanelBuyDiamonds/ImageMessage/TextMessage").GetComponent<Text>();
        _panelBuyDiamondsButtonBuy = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonBuy").GetComponent<Button>();
        _panelBuyDiamondsButtonBuyText = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonBuy/Text").GetComponent<Text>();
        _panelBuyDiamondsButtonShop = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonShop").GetComponent<Button>();
        _panelBuyDiamondsButtonShopText = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonShop/Text").GetComponent<Text>();
        _panelBuyDiamondsButtonNo = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonNo").GetComponent<Button>();
    }

    MainController _MainController;

    void Start()
    {
        // Cached here, after every Awake has run; all later methods read MainController through
        // this field.
        _MainController = MainController.instance;

        // Both Watch buttons share ShowReward, so the first panel and the multi panel grant the
        // same reward.
        _buttonWatchItFirstPanel.onClick.AddListener(() => ShowReward());
        _buttonWatchItMultiPanel.onClick.AddListener(() => ShowReward());
        _buttonClose.onClick.AddListener(() => Hide());

        // This button only opens the confirmation; diamonds are charged later, when the player
        // taps Yes.
        _buttonBuyBooster.onClick.AddListener(() => { _panelConfirm.SetActive(true); });

        _buttonBoosterbyDiamondFirstPanel.onClick.AddListener(() => { CheckDiamondsToActivateBooster(); });
        _buttonBoosterbyDiamondMultiPanel.onClick.AddListener(() => { CheckDiamondsToActivateBooster(); });

        // Filled once with AD_BOOSTER_PRICE, so changing the price at runtime would not update
        // this text.
        _panelConfirmMessage.text = Language.GetText("AD_ADD_EXTRA_MULTIPLIER", AD_BOOSTER_PRICE.ToString());
        _panelConfirmButtonYesText.text = Language.GetText("WORD_YES");
        _panelConfirmButtonNoText.text = Language.GetText("BUTTON_NO");


        _panelConfirmButtonYes.onClick.AddListener(() => { ConfirmExtraMultiplier(true); });
        _panelConfirmButtonNo.onClick.AddListener(() => { ConfirmExtraMultiplier(false); });

        _textButtonWatchIt.text = Language.GetText("FREE");
        _textButtonWatchItMultiPanel.text = Language.GetText("FREE"); ;
        _txtBoosterbyDiamondAmountMultiPanel.text = COST_BOOSTER_IN_DIAMONDS.ToString();
        _txtBoosterbyDiamondAmount.text = COST_BOOSTER_IN_DIAMONDS.ToString();
        _txtBuyBooster.text = Language.GetText("ADD_EXTRA_X2");

        _panelBuyDiamondsButtonBuyText.text = Language.GetText("POPUP_NODIAMONDS_GET");
        _panelBuyDiamondsButtonShopText.text = Language.GetText("POPUP_NODIAMONDS_SHOP");
        // CloseCanvas shows the main canvas again, so the next line hides it before the shop's
        // diamond page opens.
        _panelBuyDiamondsButtonShop.onClick.AddListener(() => {
            CloseCanvas();
            CanvasScreenCanvas_script.Instance.Hide();
            CanvasScreenShop_script.Instance.ShowDiamonds(); });
        _panelBuyDiamondsButtonNo.onClick.AddListener(() => { _panelBuyDiamonds.SetActive(false); });

        //Poner escala de la ventana segun el aspect ratio del movil
        _panelBuyDiamonds.SetActive(false);
        // Both popups start closed, so the first Show displays only the booster panels.
        _panelConfirm.SetActive(false);

        // Any aspect ratio string other than the three listed keeps the panel at scale 1.
        switch (_MainController.CurrentAspectRatio)
        {
            case "32":
                _trPanelBooster.localScale = new Vector3(.816f, .816f, 1);
                break;
            case "1610":
                _trPanelBooster.localScale = new Vector3(.875f, .875f, 1);
                break;
            case "43":
                _trPanelBooster.localScale = new Vector3(.706f, .706f, 1);
                break;
            default:
                _trPanelBooster.localScale = new Vector3(1f, 1f, 1);
                break;
        }

        // Hidden at the end of setup, so the first time it appears is through Show.
        _myGO.SetActive(false);
    }

    void ShowReward()
    {
        SoundManager.instance.Play("TapButton");
        // Offline taps only show the no-internet popup, and no ad handlers are subscribed.
        if (_MainController.InternetAvailable)
        {
            SoundManager.instance.PauseMusic(true);
            // Stays true until UnSubscribeEvents, which runs on both ad outcomes.
            _MainController.doingAd = true;

            // Removing before adding keeps at most one subscription per handler after repeated
            // taps, so one rewarded video grants one booster.
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += onAdFinished;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += onAdFailed;

            // The outcome arrives later through the two IronSource events subscribed above.
            AdControllerIronSource.Instance.doAdReward();
        }
        else {
            Renmera_script.PopupAndLogError("no_internet");
        }
    }

    void ConfirmExtraMultiplier(bool confirm) {

        // With confirm false, only the last statement runs and closes the confirmation.
        if (confirm)
        {
            //Comprobar si tiene diamantes
            if (_MainController.PData.Profile.userdata.diamonds < AD_BOOSTER_PRICE)
            {
                // Asks the shop for a product that covers the shortfall. For example, with a price
                // of 15 and 9 diamonds, the shortfall is 6; the returned product's reward amount
                // and price fill the message.
                InAppPurchasesUnity.ShopItem product = ShopController.Instance.getNeededShopProduct(AD_BOOSTER_PRICE - _MainController.PData.Profile.userdata.diamonds);

                _panelBuyDiamondsMessage.text = Language.GetText("POPUP_NODIAMONDS", product.rewardNum.ToString()) + " " + Language.GetText("POPUP_NODIAMONDS_2", product.price);
                // Clearing the listeners first stops an earlier product's lambda from also firing
                // on this tap.
                _panelBuyDiamondsButtonBuy.onClick.RemoveAllListeners();
                _panelBuyDiamondsButtonBuy.onClick.AddListener(() =>
                {
                    InAppPurchasesUnity.instance.BuyShopProduct(product.identifier);
                    _panelBuyDiamonds.SetActive(false);
                });
                _panelBuyDiamonds.SetActive(true);
            }

            else
            {
                //Restar los diamantes necesarios
                _MainController.PData.Profile.userdata.diamonds -= AD_BOOSTER_PRICE;

                //Sumar booster
                _MainController.PData.Profile.userdata.admultiplier += 2;
                // Copies the raised multiplier, now two higher, into AccountManager_Script;
                // CalcGeneratorsBenefit below then recomputes income with it.
                AccountManager_Script.AdMultiplier = _MainController.PData.Profile.userdata.admultiplier;

                //Guardar el gasto en analytics
                AnalyticController.instance.SaveInvestments(_MainController.PData.BusinessLevel, "Ad Multiplier", "ad_multiplier");

                // Redraws the diamond and booster counts on the main canvas after the deduction.
                CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();

                AccountManager_Script.instance.CalcGeneratorsBenefit();
                _MainController.PData.CheckLocalHasPriority();

                // The effect starts 0.35 s later. Invoke looks the method up by its string name,
                // so renaming PlayBoostMultiplierFX breaks this call with no compile error.
                Invoke("PlayBoostMultiplierFX", .35f);

                // Redraws the panels so the multiplier lines show the new value.
                Show();
            }

            
        }

        // Runs on every path: on No, after a purchase, and on a shortfall, where the buy-diamonds
        // panel stays open on its own.
        _panelConfirm.SetActive(false);
    }

    void PlayBoostMultiplierFX() {
        psBoostMultiplier.Play();
        SoundManager.instance.Play("PresentOpened");
    }

    /// <summary>
    /// Same shortfall flow as ConfirmExtraMultiplier, but for COST_BOOSTER_IN_DIAMONDS. With 3
    /// needed and 1 held, the shop is asked for a product covering 2.
    /// </summary>
    void CheckDiamondsToActivateBooster() {
        if (_MainController.PData.Profile.userdata.diamonds < COST_BOOSTER_IN_DIAMONDS)
        {
            InAppPurchasesUnity.ShopItem product = ShopController.Instance.getNeededShopProduct(COST_BOOSTER_IN_DIAMONDS - _MainController.PData.Profile.userdata.diamonds);

            _panelBuyDiamondsMessage.text = Language.GetText("POPUP_NODIAMONDS", product.rewardNum.ToString()) + " " + Language.GetText("POPUP_NODIAMONDS_2", product.price);
            _panelBuyDiamondsButtonBuy.onClick.RemoveAllListeners();
            _panelBuyDiamondsButtonBuy.onClick.AddListener(() =>
            {
                InAppPurchasesUnity.instance.BuyShopProduct(product.identifier);
                _panelBuyDiamonds.SetActive(false);
            });
            _panelBuyDiamonds.SetActive(true);
        }
        else
        {
            //Restar los diamantes
            _MainController.PData.Profile.userdata.diamonds -= COST_BOOSTER_IN_DIAMONDS;

            CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();

            AnalyticController.instance.SaveMainGameEvent(AnalyticController.gameEventAction.VIDEO_AD_MULTIPLIER, AnalyticController.gameEventInfo.SPENT_DIAMONDS, null);

            // Grants the same booster period a rewarded video would.
            ApplyBooster();
        }
    }

    /// <summary>
    /// Called on both ad outcomes, so a later ad shown from elsewhere does not reach these
    /// handlers.
    /// </summary>
    void UnSubscribeEvents() {
        _MainController.doingAd = false;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
    }

    /// <summary>
    /// Counts the watched ad, resumes the music paused in ShowReward, grants the booster and only
    /// then unsubscribes.
    /// </summary>
    void onAdFinished(IronSourcePlacement placement = null)
    {
        _MainController.PData.Profile.userdata.liveop_numads += 1;
        SoundManager.instance.PauseMusic(false);
        ApplyBooster();
        UnSubscribeEvents();

        //Analytics
        AnalyticController.instance.SaveAdMultiplier(_MainController.PData.TimeFinishAdBooster < Renmera_script.GetSecondsNow());
        AnalyticController.instance.SaveAdShow("MULTIPLIER");
	}

	/// <summary>
	/// No booster is granted; the music resumes and a not-available message is shown.
	/// </summary>
	void onAdFailed(IronSourceError error = null)
	{
        SoundManager.instance.PauseMusic(false);
        UnSubscribeEvents();
        CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_ADNOTAVAILABLE"));
    }
    
    /// <summary>
    /// Adds AdBoosterTimeLength hours to the booster end time, never past 24 hours from now. With 4
    /// hours (14400 s): an expired booster ends at now+4h; one ending at now+10h moves to now+14h;
    /// one ending at now+22h would reach now+26h, so it is capped at now+24h.
    /// </summary>
    void ApplyBooster() {
        double _now = Renmera_script.GetSecondsNow();

        //Comprobar si no tiene ningun booster activo
        if (_MainController.PData.TimeFinishAdBooster <= _now)
        {
            _MainController.PData.TimeFinishAdBooster = _now + (AccountManager_Script.instance.AdBoosterTimeLength * 60 * 60);
        }
        //Comprobar si se pasa de 24 horas con el nuevo booster y si se pasa quitale el exceso
        else if (_MainController.PData.TimeFinishAdBooster + (AccountManager_Script.instance.AdBoosterTimeLength * 60 * 60) <= _now + 86400)
        {
            // Still within the 24 hour window, so the full period is added.
            _MainController.PData.TimeFinishAdBooster += AccountManager_Script.instance.AdBoosterTimeLength * 60 * 60;
        }
        else
        {
            // Adds only the remaining room, so the end time becomes exactly now + 86400.
            _MainController.PData.TimeFinishAdBooster += (_now + 86400) - _MainController.PData.TimeFinishAdBooster;
        }

        AccountManager_Script.instance.doAdX2();

        // Plays the effect and sound, then Show redraws the panels with the new end time.
        psActivateBooster.Play();
        SoundManager.instance.Play("PresentStars");

        Show();
    }

    public void Show()
    {
        // An expired booster shows the first panel with an empty countdown.
        if (_MainController.PData.TimeFinishAdBooster < Renmera_script.GetSecondsNow())
        {
            _firstAdPanel.SetActive(true);
            _multiAdPanel.SetActive(false);
            _buttonBoosterbyDiamondFirstPanel.interactable = true;

            _textMessageFirstAd.text = Language.GetText("FIRST_AD_MESSAGE",
                                                        new string[] { "XXX", "YYY" },
                                                        new string[] { _MainController.PData.Profile.userdata.admultiplier.ToString(), AccountManager_Script.instance.AdBoosterTimeLength.ToString() });

            _textHours.text = "00 : 00 : 00";
        }
        else
        {
            // Counts how many more full periods fit before the 24 hour cap. With 4 hours and 10
            // hours left: (86400 − 36000) / 14400 = 3.5, which floors to 3.
            int count = Mathf.FloorToInt((float)((Renmera_script.GetSecondsNow() + 86400 - _MainController.PData.TimeFinishAdBooster) / (AccountManager_Script.instance.AdBoosterTimeLength * 60 * 60)));

            _firstAdPanel.SetActive(false);
            _multiAdPanel.SetActive(true);

            // With no room left (count 0), the watch and diamond buttons are disabled.
            _buttonWatchItMultiPanel.interactable = count > 0;
            _buttonBoosterbyDiamondFirstPanel.interactable = count > 0;
            _buttonBoosterbyDiamondMultiPanel.interactable = count > 0;
            _buttonBuyBooster.gameObject.SetActive(_MainController.PData.Profile.userdata.admultiplier < AD_BOOSTER_MAX_MULTIPLIER);

            _textMessageMultitAdLine1.text = Language.GetText("MULTI_AD_MESSAGE_LINE1_PART1", _MainController.PData.Profile.userdata.admultiplier.ToString());
            _textMessageMultitAdLine2.text = Language.GetText("MULTI_AD_MESSAGE_LINE2", AccountManager_Script.instance.AdBoosterTimeLength.ToString());
            _textMessageMultitAdLine3.text = Language.GetText("MULTI_AD_MESSAGE_LINE3", count.ToString());
            // Previews the multiplier after another purchase, matching the +2 in
            // ConfirmExtraMultiplier.
            _textMessageMultitAdLine4.text = Language.GetText("MULTI_AD_MESSAGE_LINE4",(_MainController.PData.Profile.userdata.admultiplier + 2).ToString());

            // Cancelling first keeps a single once-per-second timer when Show runs again while
            // open, for example from ApplyBooster.
            CancelInvoke("SetAdHours");
            InvokeRepeating("SetAdHours", 0, 1);
        }
        
        BackgroundManager.instance.SetBackground(BackgroundManager.BG_TYPE.VIDEOAD);
        _myGO.SetActive(true);
        _myCanvas.enabled = true;
    }

    /// <summary>
    /// Closes any open popup first; the screen itself closes only when no popup is open.
    /// </summary>
    public void Hide()
    {
        if (_panelConfirm.activeSelf || _panelBuyDiamonds.activeSelf)
        {
            _panelConfirm.SetActive(false);
            _panelBuyDiamonds.SetActive(false);
        }
        else
        {
            CloseCanvas();
        }
    }

    /// <summary>
    /// Stops the countdown, hides every popup and returns to the main canvas.
    /// </summary>
    void CloseCanvas() {
        CancelInvoke("SetAdHours");
        SoundManager.instance.Play("TapButton");
        _myGO.SetActive(false);
        _myCanvas.enabled = false;
        _panelBuyDiamonds.SetActive(false);
        _panelConfirm.SetActive(false);
        CanvasScreenCanvas_script.Instance.Show();
    }

    public bool IsActive()
    {
        return _myGO.activeSelf;
    }

    /// <summary>
    /// Stops its own repeating call once the booster end time is reached.
    /// </summary>
    void SetAdHours()
    {
        if (_MainController.PData.TimeFinishAdBooster > Renmera_script.GetSecondsNow())
        {
            _textHours.text = Renmera_script.GetNiceTime(_MainController.PData.TimeFinishAdBooster - Renmera_script.GetSecondsNow());
        }
        else
        {
            _textHours.text = "00 : 00 : 00";
            CancelInvoke("SetAdHours");
        }
    }
}

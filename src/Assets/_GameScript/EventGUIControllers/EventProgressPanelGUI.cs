/*
 * Runs a timed event panel in which the player must raise a running total to a target before a
 * countdown ends, and can turn progress into bonds. Awake caches the child widgets and Start wires
 * the buttons and art. Init starts the countdown and a half-second CustomUpdate poll; it runs from
 * outside and again after a full sale or a defeat. CustomUpdate redraws both bars, unlocks selling
 * when the target is met or bonds are available, and stops itself when the countdown reaches zero.
 * The selling paths add CalculateBonds to the level's bond counters, clear its upgrade array and
 * raise the static alert events.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventProgressPanelGUI : MonoBehaviour {

    public delegate void NewBondsAlert(bool play);
    /// <summary>
    /// Raised with true by EnableSellEmpireAlerts after a claim or sale; it is null-checked before
    /// raising, so having no subscriber is fine.
    /// </summary>
    public static event NewBondsAlert onNewBondsAlert;

    public delegate void NewMenuAlert(bool play);
    public static event NewMenuAlert onNewMenuAlert;

    Transform _myTransform;

    Text _DescriptionText;
    Image _IconImage;
    Image _TimeLeftSlider;
    Image _CurrentSlider;
    Text _TimeLeftText;
    Text _CurrentText;
    Button _SellEmpireButton;
    Text _SellEmpireText;
    GameObject _RaysGO;
    Button _HelpButton;

    Button _PopupBlockedButton;
    GameObject _PopupBlockedGO;

    Image _BackgroundBottomImage;
    Image _BackgroundTopImage;

    Image _imgKeyArt;

    Image _imgGlow;

    /// <summary>
    /// Seconds left on the countdown, recomputed on each tick as timeLastSellEmpire +
    /// currentThieveTime - now.
    /// </summary>
    double _timeLeft;

    /// <summary>
    /// Set only by the win popup's callback, so that popup appears once per cycle; each selling
    /// path clears it again.
    /// </summary>
    bool _flag_popupSellEmpireShown;

    /// <summary>
    /// Last CalculateBonds result; any positive value changes the description and unlocks the sell
    /// button.
    /// </summary>
    double _availableBonds;




    /// <summary>
    /// Each Find path must match the prefab hierarchy: a missing child makes Find return null, and
    /// the GetComponent call on it then throws.
    /// </summary>
    void Awake() {
        _myTransform = transform;

        _DescriptionText = _myTransform.Find("DescriptionPanelText").GetComponent<Text>();
        _IconImage = _myTransform.Find("EventIcon").GetComponent<Image>();
        _TimeLeftSlider = _myTransform.Find("TimeLeftProgressBar/BackgroundSlider/Slider").GetComponent<Image>();
        _CurrentSlider = _myTransform.Find("EventProgressBar/BackgroundSlider/Slider").GetComponent<Image>();
        _TimeLeftText = _myTransform.Find("TimeLeftProgressBar/ProgressBarText").GetComponent<Text>();
        _CurrentText = _myTransform.Find("EventProgressBar/ProgressBarText").GetComponent<Text>();
        _RaysGO = _myTransform.Find("Rays").gameObject;

        _SellEmpireButton = _myTransform.Find("SellEmpireButton").GetComponent<Button>();
        _SellEmpireText = _myTransform.Find("SellEmpireButton/Text").GetComponent<Text>();

        _HelpButton = _myTransform.Find("HelpButton").GetComponent<Button>();

        _PopupBlockedButton = _myTransform.Find("PopupBlockedButton").GetComponent<Button>();
        _PopupBlockedGO = _PopupBlockedButton.gameObject;

        _BackgroundBottomImage = _myTransform.Find("BackgroundBottom").GetComponent<Image>();
        _BackgroundTopImage = _myTransform.Find("BackgroundTop").GetComponent<Image>();
        _imgKeyArt = _myTransform.Find("TopBackgroundEvent").GetComponent<Image>();

        _imgGlow = _myTransform.Find("imgButtonGlow").GetComponent<Image>();
    }




    /// <summary>
    /// Listeners are added once here; the sell button calls SellEmpire with its default reset of
    /// true.
    /// </summary>
    void Start() {
        _SellEmpireText.text = Language.GetText("BONDS_SELLEMPIRETEXT");

        _imgKeyArt.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.KeyArtTop, null);

        _RaysGO.SetActive(false);
        _HelpButton.onClick.AddListener(() => ShowHelp());
        _SellEmpireButton.onClick.AddListener(() => SellEmpire());
        _PopupBlockedButton.onClick.AddListener(() => {
            CSMessage.Instance.Show(Language.GetText("POPUP_EVENT_SELLEMPIRE_BLOCKED"));
        });

        _IconImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallBadGuy, null);

        _BackgroundBottomImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BusinessBack, null);
        _BackgroundTopImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BusinessBack, null);

        _availableBonds = 0;
    }




    /// <summary>
    /// Called again by SellEmpire and PlayerDefeated after they stamp a new start time, so the zero
    /// check below only fires on the level's very first run.
    /// </summary>
    public void Init() {
        _DescriptionText.text = Language.GetText("SELLEMPIRE_BEFORETHIEVES");

        // A zero time means the countdown never started, so it begins now; otherwise a stored
        // start is kept and reopening the panel does not refill the timer.
        if (MainController.instance.PData.EventLevels[MainController.instance.levelID].timeLastSellEmpire == 0) {
            MainController.instance.PData.EventLevels[MainController.instance.levelID].timeLastSellEmpire = Renmera_script.GetSecondsNow();
        }

        //TUTORIAL EVENT
        if (!MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrTutorialSteps[0]) {
            CSTutorial.Instance.ShowTutorial(1);
        }
        //FIN_TUTORIAL

        EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateNextSellEmpire(MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire);

        // The panel starts locked; CustomUpdate unlocks it once progress or bonds allow.
        _SellEmpireButton.interactable = false;

        EnableGlowButton(false);

        _PopupBlockedGO.SetActive(true);

        _TimeLeftText.text = "00:00:00";
        // The first call comes at once, then every 0.5 s, until CancelInvoke stops it.
        InvokeRepeating("CustomUpdate", 0, 0.5f);
    }




    void CustomUpdate() {
        _availableBonds = EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds();

        // Progress is measured from the total at the last sale, not from zero.
        if (NewLevelController.TotalAmount >= EventController.instance.currentLevelsEvent[MainController.instance.levelID].neededAmountNextSellEmpire) {
            _CurrentSlider.fillAmount = 1;
        }
        else {
            // Example: last sale at 1000, target 5000, total 3000 gives (2000*100/4000)/100 = 0.5,
            // a half-filled bar.
            _CurrentSlider.fillAmount = (float)((NewLevelController.TotalAmount - MainController.instance.PData.EventLevels[MainController.instance.levelID].AmountLastSellEmpire) * 100 /
                                            (EventController.instance.currentLevelsEvent[MainController.instance.levelID].neededAmountNextSellEmpire - MainController.instance.PData.EventLevels[MainController.instance.levelID].AmountLastSellEmpire)) / 100;
        }

        if (_availableBonds > 0) {
            _DescriptionText.text = Language.GetText("BONDS_TOCLAIM", Renmera_script.niceNumber(EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds()));
        }

        // Example: started at 10000 s, thief time 3600 s, now 12000 s gives 1600 s left.
        _timeLeft = MainController.instance.PData.EventLevels[MainController.instance.levelID].timeLastSellEmpire + EventController.instance.currentLevelsEvent[MainController.instance.levelID].currentThieveTime - Renmera_script.GetSecondsNow();

        // Polling stops before the defeat message is shown, so it is not shown again on later
        // ticks.
        if (_timeLeft <= 0) {
            CancelInvoke("CustomUpdate");
            _TimeLeftSlider.fillAmount = 1;
            _TimeLeftText.text = "00:00:00";

            // PLAYER DEFEATED
            CSMessageDefeat.Instance.Show();
        }
        else {
            // The bar fills as time runs out: 1600 of 3600 s left gives 1 - 0.444 = 0.556.
            _TimeLeftSlider.fillAmount = 1 - (float)(_timeLeft / EventController.instance.currentLevelsEvent[MainController.instance.levelID].currentThieveTime);

            _TimeLeftText.text = Renmera_script.GetNiceTime(_timeLeft);

            // Either a full progress bar or any claimable bonds unlocks the button and hides the
            // blocking overlay.
            if (_CurrentSlider.fillAmount >= 1 || _availableBonds > 0) {
                _PopupBlockedGO.SetActive(false);
                _SellEmpireButton.interactable = true;

                EnableGlowButton(true);
            }
            else {
                _PopupBlockedGO.SetActive(true);
                _SellEmpireButton.interactable = false;

                EnableGlowButton(false);
            }

            // Shows the full running total against the target, not the progress since the last
            // sale.
            _CurrentText.text = Renmera_script.niceNumber(NewLevelController.TotalAmount, true, true, true, string.Empty, true) + " / " + Renmera_script.niceNumber(EventController.instance.currentLevelsEvent[MainController.instance.levelID].neededAmountNextSellEmpire, true, true, true, string.Empty, true);

            //ENABLE BUTTON SELL EMPIRE
            if (NewLevelController.TotalAmount >= EventController.instance.currentLevelsEvent[MainController.instance.levelID].neededAmountNextSellEmpire && _timeLeft > 0) {
                // The rays are switched on once; the glow is turned off because EnableGlowButton
                // will not relight it while the rays are active.
                if (!_RaysGO.activeSelf) {
                    _RaysGO.SetActive(true);

                    EnableGlowButton(false);
                }

                // The win popup only opens over the main screen and when no win message is already
                // up; its callback scrolls to the top and sets the shown flag.
                if (!_flag_popupSellEmpireShown && CSMain.instance.IsActive() && !CSMessageWin.Instance.IsActive()) {
                    CSMessageWin.Instance.Show(Language.GetText("BONDS_TOCLAIM", Renmera_script.niceNumber(EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds())) + "!!", delegate {
                        CSMain.instance.ScrollOnTop();
                        _flag_popupSellEmpireShown = true;
                    });
                }
                else {
                    // Otherwise a single extra CustomUpdate is queued 0.5 s later, on top of the
                    // repeating one.
                    Invoke("CustomUpdate", 0.5f);
                }
            }
        }
    }




    /// <summary>
    /// SellEmpire sends a tap here when the progress bar is not full but bonds can be claimed.
    /// Confirming claims the bonds and resets progress but leaves the start time, last amount and
    /// sale count alone, so the countdown and target carry on.
    /// </summary>
    public void PreSellEmpire() {
        SoundManager.instance.Play("TapButton");
        CSConfirm.Instance.Show(
            Language.GetText("POPUP_SELLEMPIRE1", Renmera_script.niceNumber(EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds())),
            delegate {
                _PopupBlockedButton.gameObject.SetActive(true);
                _SellEmpireButton.interactable = false;

                EnableGlowButton(false);

                _RaysGO.SetActive(false);

                MainController.instance.PData.EventLevels[MainController.instance.levelID].nBuyedUpgradesNoCost = new int[10];
                // The bonds are added before Reset and rebootData run, both here and in the other
                // selling paths.
                MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed += EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds();
                MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimedLifeTime += EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds();

                _DescriptionText.text = Language.GetText("SELLEMPIRE_BEFORETHIEVES");

                NewLevelController.instance.Reset();
                NewLevelController.instance.rebootData(false);

                EnableSellEmpireAlerts();

                _flag_popupSellEmpireShown = false;
            },
            null,
            null
        );
    }




    /// <summary>
    /// Claims bonds at once, with no confirmation or sound, and keeps the current progress; each
    /// generator's benefit is recalculated instead of resetting the level.
    /// </summary>
    public void SellEmpireInvestment() {
        _PopupBlockedButton.gameObject.SetActive(true);
        _SellEmpireButton.interactable = false;

        EnableGlowButton(false);

        _RaysGO.SetActive(false);

        MainController.instance.PData.EventLevels[MainController.instance.levelID].nBuyedUpgradesNoCost = new int[10];
        MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed += EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds();
        MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimedLifeTime += EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds();

        _DescriptionText.text = Language.GetText("SELLEMPIRE_BEFORETHIEVES");

        for (int i=0; i<CSMain.instance.ArrGeneratorsScript.Length; i++) {
            CSMain.instance.ArrGeneratorsScript[i].CalcCurrentBenefit();
        }

        _flag_popupSellEmpireShown = false;
    }




    /// <summary>
    /// A full sale, done only when the progress bar is full; any lower fill is passed to
    /// PreSellEmpire. With reset false, level state is kept and only generator benefits are
    /// recalculated.
    /// </summary>
    public void SellEmpire(bool reset = true) {
        SoundManager.instance.Play("TapButton");

        if (_CurrentSlider.fillAmount < 1) {
            PreSellEmpire();
            return;
        }

        // Stops the running poll, since the Init call at the end starts a new repeating one.
        CancelInvoke("CustomUpdate");

        _PopupBlockedButton.gameObject.SetActive(true);
        _SellEmpireButton.interactable = false;

        EnableGlowButton(false);

        _RaysGO.SetActive(false);

        // Built before the counters change, so the message shows the bonds from this sale.
        string MessageS = Language.GetText("POPUP_SOLDEMPIRE", Renmera_script.niceNumber(EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds()));

        // These three fields restart the countdown, set the base for the next progress bar and
        // raise the sale count used by Init to compute the next target.
        MainController.instance.PData.EventLevels[MainController.instance.levelID].timeLastSellEmpire = Renmera_script.GetSecondsNow();
        MainController.instance.PData.EventLevels[MainController.instance.levelID].AmountLastSellEmpire = NewLevelController.TotalAmount;
        MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire++;

        MainController.instance.PData.EventLevels[MainController.instance.levelID].nBuyedUpgradesNoCost = new int[10];
        MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed += EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds();
        MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimedLifeTime += EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds();

        CSChallenges.instance.CheckChallenges(EventChallengeModel.ChallengeType.EMPIRE);

        AnalyticController.instance.EventAction(AnalyticController.gameEventAction.SELLEMPIRE, MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire);

        if (reset) {
            NewLevelController.instance.Reset();
            NewLevelController.instance.rebootData(false);
        }
        else {
            for (int i=0; i<CSMain.instance.ArrGeneratorsScript.Length; i++) {
                CSMain.instance.ArrGeneratorsScript[i].CalcCurrentBenefit();
            }
        }

        CSMessageSold.Instance.ShowEmpireSold(MessageS);
        EnableSellEmpireAlerts();

        Init();
        _flag_popupSellEmpireShown = false;
    }




    // BUTTON
    void ShowHelp() {
        SoundManager.instance.Play("TapButton");
        CSEventHelp.Instance.Show();
    }




    /// <summary>
    /// Restarts the countdown from now with an empty time bar and locks selling again until
    /// CustomUpdate unlocks it; polling then resumes immediately.
    /// </summary>
    public void AvoidRobbery() {
        AnalyticController.instance.EventAction(AnalyticController.gameEventAction.AVOID_ROBBERY);

        SoundManager.instance.Play("LevelSuccess");

        MainController.instance.PData.EventLevels[MainController.instance.levelID].timeLastSellEmpire = Renmera_script.GetSecondsNow();

        _TimeLeftSlider.fillAmount = 0;

        _SellEmpireButton.interactable = false;

        EnableGlowButton(false);

        _PopupBlockedGO.SetActive(true);

        InvokeRepeating("CustomUpdate", 0, 0.5f);
    }




    // GAMEOVER
    public void PlayerDefeated() {
        AnalyticController.instance.EventAction(AnalyticController.gameEventAction.MONEY_ROBBED);

        MainController.instance.PData.EventLevels[MainController.instance.levelID].timeLastSellEmpire = Renmera_script.GetSecondsNow();
        NewLevelController.TotalAmount = MainController.instance.PData.EventLevels[MainController.instance.levelID].AmountLastSellEmpire;

        NewLevelController.instance.Reset();
        NewLevelController.instance.rebootData(false);

        _RaysGO.SetActive(false);

        Init();
    }




    /// <summary>
    /// The glow only lights while the rays are hidden, and the enabled flag is checked first so it
    /// is written only when it actually changes.
    /// </summary>
    void EnableGlowButton(bool activate) {
        if (activate && !_imgGlow.enabled && !_RaysGO.activeSelf) {
            _imgGlow.enabled = true;
        }
        else if (!activate && _imgGlow.enabled) {
            _imgGlow.enabled = false;
        }
    }




    void EnableSellEmpireAlerts() {
        if (onNewMenuAlert != null) onNewMenuAlert(true);
        if (onNewBondsAlert != null) onNewBondsAlert(true);
    }
}

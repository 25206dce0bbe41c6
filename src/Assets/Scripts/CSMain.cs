/*
 * Runs the main game screen's canvas. It finds its UI pieces by hierarchy path, sends button
 * clicks to other screens, and shows the level's generators by moving pooled GeneratorController
 * objects under the board. Start must run before Init, because Init uses the references that Start
 * collects, and Start ends by hiding the canvas until Show is called. Show starts a CustomUpdate
 * tick once per second that refreshes the amount text and counts down the minigame and live-op
 * timers stored in the current level's saved data. Hide and ShowHome cancel that tick, so those
 * counters only advance while this screen is shown.
 */
#region

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

public class CSMain : MonoBehaviour {
    private Transform _myTransform;
    private Canvas _myCanvas;
    private GraphicRaycaster _myGraphicRaycaster;
    [Header("BoardGame Content Layout")] 
    public VerticalLayoutGroup boardContentVerticalLayout;
    [Header("Level Building")]
    public Image imgBuildingBottom;
    public Image imgTopBottom;
    Button _ButtonDiamonds;
    Button _ButtonRanking;
    Button _ButtonMenu;
    Button _ButtonMultiplier;
    Button _ButtonGoHome;
    Button _ButtonBottomShop;
    Button _ButtonAdBooster;
    Image _adBoosterOn;
    Text _currentDiamondsText;
    Text _rankingButtonText;
    [HideInInspector]
    public Text TxtAdBoosterClock;
    [HideInInspector]
    public GameObject PanelGenerator;
    Transform _myTopPanel;
    Image _profileImage;
    Text TxtAmount, TxtMultiplyText;
    ScrollRect ScrollGenerators;
    RectTransform _generatorsScrollRectRT;
    GameObject MenuSection, MultiplierSection;
    GameObject BoardGame;
    Animator AchvReachedAnimator;
    Image AchvBusinessImage;
    Text AchvText;
    GameObject _NewAlertMenu;
    GameObject _NewAlertVideoAd;
    GameObject _NewAlertDiamonds;
    [HideInInspector]
    public GeneratorController[] ArrGeneratorsScript;
    /// <summary>
    /// True while the achievement sound is held back. ResetAchievementAlertStatus clears it seven
    /// seconds after the sound played, so the sound plays at most once in any seven-second span.
    /// </summary>
    private bool _achievementAlertEnabled;
    [HideInInspector]
    public EventProgressPanelGUI EventProgressGUI;

    GameObject _RankingDownImage, _RankingUpImage, _RankingEqualImage;

    /// <summary>
    /// Set by the first instance to run Awake. Later instances leave it pointing at the first one.
    /// </summary>
    public static CSMain instance;

    private VerticalLayoutGroup _vlgPanelGenerator;
    /// <summary>
    /// Label for the current global multiplier step, written to TxtMultiplyText by
    /// setGlobalMultiplier.
    /// </summary>
    private string _multiplierText = string.Empty;
    private Transform _trBGAdTime, _trAdTime;

    GameObject _miniGamePanelGO;

    Image _miniGameBackgroundImage;
    GameObject _miniGameGO;
    Animator _miniGameAnimator;
    Button _miniGameButton;
    GameObject _miniGameCountDownGO;
    Text _miniGameCountDownText;
    GameObject _miniGameAlertGO;
    Image _miniGameFrameImage;

    /// <summary>
    /// Number of once-per-second TimeMiniGameVisible calls since the minigame button appeared. It
    /// goes back to 0 whenever the button is hidden by the timer or opened.
    /// </summary>
    int _timeVisible = 0;
    MainController _MainController;

    // ==============================
    // LIVE OP
    // ==============================
    GameObject _goLiveOp;
    Button _btnLiveOp;
    GameObject _btnLiveOpRays;
    Text _txtLiveOpExpireTime;
    // ==============================    

    void Awake() {
        // Only the first CSMain becomes the shared instance; a second one still sets up its own
        // references below.
        if (instance == null)
            instance = this;

        _myTransform = transform;
        _myCanvas = _myTransform.GetComponent<Canvas>();
        _myGraphicRaycaster = _myTransform.GetComponent<GraphicRaycaster>();

        _miniGameFrameImage = _myTransform.Find("TopPanel/Amount/MiniGame/MarkAvatar").GetComponent<Image>();
        _miniGamePanelGO = _myTransform.Find("TopPanel/Amount/MiniGame").gameObject;
        _miniGameBackgroundImage = _myTransform.Find("TopPanel/Amount/MiniGame/BlueBackground").GetComponent<Image>();
        _miniGameAnimator = _myTransform.Find("TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim").GetComponent<Animator>();
        _miniGameGO = _myTransform.Find("TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton").gameObject;
        _miniGameButton = _myTransform.Find("TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton").GetComponent<Button>();
        _miniGameCountDownGO = _myTransform.Find("TopPanel/Amount/MiniGame/CountDown").gameObject;
        _miniGameCountDownText = _myTransform.Find("TopPanel/Amount/MiniGame/CountDown/CountDownText").GetComponent<Text>();
        _miniGameAlertGO = _myTransform.Find("TopPanel/Amount/MiniGame/AlertMiniGame").gameObject;

        _goLiveOp = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp").gameObject;
        _btnLiveOp = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp/imgLiveOpBox").GetComponent<Button>();
        _btnLiveOpRays = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp/Rays").gameObject;
        _txtLiveOpExpireTime = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp/Time/ExpireTime").GetComponent<Text>();

        // Runs in Awake, so EventSystem.current must already exist when this canvas wakes.
        UpdateEventSystemPixelDragThreshold();
    }

    /// <summary>
    /// Scales the drag threshold by screen density against a 160 dpi baseline. For example, a
    /// threshold of 10 on a 480 dpi screen becomes (int)(10 * 480 / 160) = 30 pixels, so a tap with
    /// small finger movement is not taken as a scroll on dense screens.
    /// </summary>
    private void UpdateEventSystemPixelDragThreshold() {
        EventSystem eventSystem = EventSystem.current;
        var pixelDragThreshold = eventSystem.pixelDragThreshold;
        float dpi = Screen.dpi;
        // Mathf.Max keeps the existing threshold when the scaled value is smaller, which happens
        // below 160 dpi or when Unity reports a dpi of 0 because it cannot tell the density.
        eventSystem.pixelDragThreshold = Mathf.Max(pixelDragThreshold, (int)(pixelDragThreshold * dpi / 160f));
    }

    /// <summary>
    /// Collects the remaining UI references, connects the buttons and moves the pooled generators
    /// under the board. Init, Show and the generator helpers all rely on fields set here.
    /// </summary>
    void Start() {
        _MainController = MainController.instance;

        _trBGAdTime = _myTransform.Find("BottomPanelButtons/MenuSection/BackgroundImage");
        _trAdTime = _myTransform.Find("BottomPanelButtons/MenuSection/AdCountDown");

        CSBackground.instance.SetBackground(CSBackground.BG_TYPE.MAINGAME);

        _ButtonDiamonds = _myTransform.Find("TopPanel/TopPanelButtons/DiamondButton").GetComponent<Button>();
        _ButtonRanking = _myTransform.Find("TopPanel/TopPanelButtons/RankingButton").GetComponent<Button>();
        _ButtonMenu = _myTransform.Find("BottomPanelButtons/MenuSection/MenuButton").GetComponent<Button>();
        _ButtonMultiplier = _myTransform.Find("BottomPanelButtons/MultiplierSection/ButtonBooster").GetComponent<Button>();
        _ButtonGoHome = _myTransform.Find("BottomPanelButtons/MenuSection/EventButton").GetComponent<Button>();
        _ButtonBottomShop = _myTransform.Find("BottomPanelButtons/ShopSection/ShopButton").GetComponent<Button>();
        _ButtonAdBooster = _myTransform.Find("BottomPanelButtons/MenuSection/Timer").GetComponent<Button>();
        _adBoosterOn = _myTransform.Find("BottomPanelButtons/MenuSection/Timer/AdBoosterOn").GetComponent<Image>();
        _NewAlertDiamonds = _myTransform.Find("TopPanel/TopPanelButtons/NewAlertDiamonds").gameObject;
        _NewAlertMenu = _myTransform.Find("BottomPanelButtons/MenuSection/NewAlertMenu").gameObject;
        _NewAlertVideoAd = _myTransform.Find("BottomPanelButtons/NewAlertVideoAd").gameObject;

        // Each listener is added once here. Start runs once per component, so the clicks are not
        // doubled.
        _ButtonDiamonds.onClick.AddListener(delegate { ShowDiamondsShop(); });
        _ButtonRanking.onClick.AddListener(delegate { ShowRanking(); });
        _ButtonAdBooster.onClick.AddListener(ShowAdBooster);
        _ButtonMenu.onClick.AddListener(ShowMenu);
        _ButtonMultiplier.onClick.AddListener(SetMultiplier);
        _ButtonGoHome.onClick.AddListener(ShowHome);
        _ButtonBottomShop.onClick.AddListener(ShowShop);

        _profileImage = _myTransform.Find("TopPanel/Amount/RoundImage").GetComponent<Image>();
        _myTopPanel = _myTransform.Find("TopPanel");
        _currentDiamondsText = _myTransform.Find("TopPanel/TopPanelButtons/DiamondButton/DiamondsText").GetComponent<Text>();
        _rankingButtonText = _myTransform.Find("TopPanel/TopPanelButtons/RankingButton/RankingText").GetComponent<Text>();

        TxtAmount = _myTransform.Find("TopPanel/Amount/AmountText").GetComponent<Text>();
        TxtAdBoosterClock = _myTransform.Find("BottomPanelButtons/MenuSection/AdCountDown/AdClock").GetComponent<Text>();

        TxtMultiplyText = _myTransform.Find("BottomPanelButtons/MultiplierSection/ButtonBooster/Text").GetComponent<Text>();
        ScrollGenerators = _myTransform.Find("BoardGame").GetComponent<ScrollRect>();
        _generatorsScrollRectRT = ScrollGenerators.GetComponent<RectTransform>();
        MenuSection = _myTransform.Find("BottomPanelButtons/MenuSection").gameObject;
        MultiplierSection = _myTransform.Find("BottomPanelButtons/MultiplierSection").gameObject;
        BoardGame = _myTransform.Find("BoardGame").gameObject;
        PanelGenerator = _myTransform.Find("BoardGame/Content/PanelGenerator").gameObject;
        _vlgPanelGenerator = _myTransform.Find("BoardGame/Content").GetComponent<VerticalLayoutGroup>();
        _multiplierText = string.Empty;

        AchvReachedAnimator = _myTransform.Find("Achievement").GetComponent<Animator>();
        AchvBusinessImage = _myTransform.Find("Achievement/ImgBusiness").GetComponent<Image>();
        AchvText = _myTransform.Find("Achievement/Text").GetComponent<Text>();

        _RankingDownImage = _myTransform.Find("TopPanel/TopPanelButtons/RankingButton/PositionInidicator/Down").gameObject;
        _RankingUpImage = _myTransform.Find("TopPanel/TopPanelButtons/RankingButton/PositionInidicator/Up").gameObject;
        _RankingEqualImage = _myTransform.Find("TopPanel/TopPanelButtons/RankingButton/PositionInidicator/Equal").gameObject;

        // The leading slash makes Find search from the scene root instead of below this canvas.
        // The controllers are taken in hierarchy order, and that order decides which one shows
        // which level generator.
        ArrGeneratorsScript = _myTransform.Find("/Pool/Generators").GetComponentsInChildren<GeneratorController>();
        for (int i = 0; i < ArrGeneratorsScript.Length; i++) {
            ArrGeneratorsScript[i].myTransform.SetParent(PanelGenerator.transform); // for calculate hanger distance percentage (needs the same hierarchy)
            ArrGeneratorsScript[i].myTransform.localScale = new Vector3(1f, 1f, 1f); // force normal scale
        }

        EventProgressGUI = _myTransform.Find("BoardGame/Content/EventProgressPanel").GetComponent<EventProgressPanelGUI>();

        // Only the aspect ratio values named here change the board. Any other value keeps the
        // scale and bottom padding set in the scene.
        if (_MainController.CurrentAspectRatio == "43") {
            BoardGame.transform.localScale = new Vector3(.85f, .85f, .85f);
            boardContentVerticalLayout.padding.bottom = -140;
        } else {
            if (_MainController.CurrentAspectRatio == "200" ||
                MainController.instance.CurrentAspectRatio == "12") {
                boardContentVerticalLayout.padding.bottom = 40;
            }
        }

        // Delays the forced layout rebuild by about one frame's duration, so that it runs after
        // the reparenting above rather than in the same call.
        Invoke("RefreshBoardGameScrollRectDelayed", Time.deltaTime);
        Renmera_script.ScrollOnTop(ScrollGenerators);

        // These three event subscriptions are removed again in OnDestroy. Without that, the static
        // events would keep calling a destroyed object.
        NewLevelController.OnNewMenuAlert += NewMenuAlertAnimation;
        BuyableController.onNewMenuAlert += NewMenuAlertAnimation;
        EventProgressPanelGUI.onNewMenuAlert += NewMenuAlertAnimation;

        _miniGameButton.onClick.AddListener(OpenMiniGame);

        SetBottomImage();
        // Calling HideMiniGameButton here also flips the saved MinigameSelector once on every
        // scene start, which changes which minigame the next OpenMiniGame opens.
        HideMiniGameButton();
        // The canvas starts hidden and the CustomUpdate tick does not run until Show is called.
        Hide();
    }

    /// <summary>
    /// Binds each pooled generator controller to the level generator with the same index and
    /// switches off the unused ones. For example, with 10 pooled controllers and a level of 6
    /// generators, entries 0 to 5 are set up and 6 to 9 are deactivated.
    /// </summary>
    public void Init() {
        var numGenerators = NewLevelController.instance.ArrGenerators.Length;

        TxtAmount.text = Renmera_script.niceNumber(NewLevelController.CurrentAmount, true, true);

        for (int i = 0, arrGeneratorsScriptLength = ArrGeneratorsScript.Length; i < arrGeneratorsScriptLength; i++) {
            if (i < numGenerators) {
                ArrGeneratorsScript[i].gameObject.SetActive(true);
                ArrGeneratorsScript[i].SetGenerator(NewLevelController.instance.ArrGenerators[i]);
                ArrGeneratorsScript[i].SetIndex(i);
                ArrGeneratorsScript[i].Initialize();
                // A generator with an active supervisor gets its manual start-cycle button
                // disabled.
                if (NewLevelController.instance.ArrGenerators[i].SupervisorActive) {
                    ArrGeneratorsScript[i]._startCycleButton.interactable = false;
                }
            }
            else {
                ArrGeneratorsScript[i].gameObject.SetActive(false);
            }
        }

        _profileImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus);

        // Switching the board off and on makes Unity call OnDisable and then OnEnable on the board
        // and its active children after the controllers have been set up.
        BoardGame.SetActive(false);
        BoardGame.SetActive(true);

        EventProgressGUI.Init();
    }

    private void RefreshBoardGameScrollRectDelayed() {
        LayoutRebuilder.ForceRebuildLayoutImmediate(_generatorsScrollRectRT);
    }

    void SetBottomImage() {
        Sprite sBottomImage = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BusinessSeparation);
        imgTopBottom.sprite = sBottomImage;
        imgBuildingBottom.sprite = sBottomImage;
    }

    /// <summary>
    /// These generator helpers loop up to the level's generator count and index ArrGeneratorsScript
    /// with it, so they need the pool to hold at least that many controllers. Here the achievement
    /// slider is updated before the cycle time and the benefit are recalculated.
    /// </summary>
    public void GeneratorsAchievementsInit() {
        var nGenerators = NewLevelController.instance.ArrGenerators.Length;

        for (int i = 0; i < nGenerators; i++) {
            ArrGeneratorsScript[i].UpdateAchievementSlider();
            ArrGeneratorsScript[i].CalWorkCycleTime();
            ArrGeneratorsScript[i].CalcCurrentBenefit();
        }
    }

    public void ResetGenerators() {
        var nGenerators = NewLevelController.instance.ArrGenerators.Length;

        for (int i = 0; i < nGenerators; i++) {
            // Passes true to each controller's Reset, covering only the generators in use by the
            // level.
            ArrGeneratorsScript[i].Reset(true);
        }
    }

    public void CalcGeneratorsBenefit() {
        var nGenerators = NewLevelController.instance.ArrGenerators.Length;

        for (int i = 0; i < nGenerators; i++) {
            ArrGeneratorsScript[i].CalcCurrentBenefit();
        }
    }

    public void CalcSingleGeneratorBenefit(int index) {
        ArrGeneratorsScript[index].CalcCurrentBenefit();
    }

    public void CalcGeneratorsWorkCycle() {
        var nGenerators = NewLevelController.instance.ArrGenerators.Length;

        for (var i = 0; i < nGenerators; i++) {
            ArrGeneratorsScript[i].CalWorkCycleTime();
        }
    }

    /// <summary>
    /// An index of -1 applies the ad upgrade to every generator in the level. Any other value
    /// upgrades only that one controller; for example, GeneratorAdUpgrade(2, 5) calls AdUpgrade(5)
    /// on controller 2 alone.
    /// </summary>
    public void GeneratorAdUpgrade(int index, int upNum = 0) {
        if (index == -1) {
            var nGenerators = NewLevelController.instance.ArrGenerators.Length;

            for (int i = 0; i < nGenerators; i++) {
                ArrGeneratorsScript[i].AdUpgrade(upNum);
            }
        } else {
            ArrGeneratorsScript[index].AdUpgrade(upNum);
        }
    }

    public void UpdateRoomConveyorSpeed(int roomIndex, int counterSpeedAchievementsReached, bool isOnStart) {
        // roomIndex is used directly as an index into the pooled controllers, with no range check.
        ArrGeneratorsScript[roomIndex].UpdateConveyorHangerSpeed(counterSpeedAchievementsReached, isOnStart);
    }

    public void RefreshDiamondsAndBoosters() {
        // Shows the saved diamond count with thousands separators ("N0"), then has the shop
        // refresh its own display as well.
        _currentDiamondsText.text = _MainController.PData.Profile.userdata.diamonds.ToString("N0");
        CSShop.Instance.RefreshShopDiamondsAndBoosters();
    }

    /// <summary>
    /// Icon and text are replaced on every call and the animation trigger fires every time. Only
    /// the sound is limited by _achievementAlertEnabled.
    /// </summary>
    public void AchievementAlert(Sprite icon, string text) {
        AchvBusinessImage.sprite = icon;
        AchvText.text = text;

        if (!_achievementAlertEnabled) {
            _achievementAlertEnabled = true;
            SoundManager.instance.Play("SuccessAlert");
            Invoke("ResetAchievementAlertStatus", 7f);
        }

        AchvReachedAnimator.SetTrigger(Renmera_script.anim_playanim);
    }

    private void ResetAchievementAlertStatus() {
        _achievementAlertEnabled = false;
    }

    /// <summary>
    /// Runs once per second while the screen is shown, so every decrement below counts down one
    /// second of saved time.
    /// </summary>
    private void CustomUpdate() {
        TxtAmount.text = Renmera_script.niceNumber(NewLevelController.CurrentAmount, true, true);

        // The minigame panel and its countdown only work once tutorial step 42 is done; before
        // that, the panel is hidden.
        if (Tutorial_script.instance.CheckStepState(42)) {
            if (!_miniGamePanelGO.activeSelf) {
                _miniGamePanelGO.SetActive(true);
            }

            // The countdown pauses while the minigame alert is showing, which means while the play
            // button is offered.
            if (!_miniGameAlertGO.activeSelf) {
                for (int i = 0; i < NewLevelController.instance.ArrGenerators.Length; i++) {
                    if (NewLevelController.instance.ArrGenerators[i].SupervisorActive) {
                        // The countdown only advances if at least one generator has an active
                        // supervisor; the break stops it from being lowered more than once per
                        // tick.
                        _MainController.PData.EventLevels[_MainController.levelID].TimeNextShowMinigame--;
                        if (!_miniGamePanelGO.activeSelf) {
                            _miniGamePanelGO.SetActive(true);
                        }

                        break;
                    }
                }

                _miniGameCountDownText.text = Renmera_script.GetNiceTime(_MainController.PData.EventLevels[_MainController.levelID].TimeNextShowMinigame);
            }

            // When the countdown runs out, it is reset to the full wait at once, so the button is
            // offered only once per cycle. The label switches from the time to the localized play
            // text.
            if (_MainController.PData.EventLevels[_MainController.levelID].TimeNextShowMinigame <= 0) {
                _MainController.PData.EventLevels[_MainController.levelID].TimeNextShowMinigame = Renmera_script.TIME_TO_SHOW_MINIGAME_BUTTON;
                _miniGameCountDownText.text = Language.GetText("BUTTON_PLAY");
                ShowSquirelButton();
                // Starts the visibility timer that hides the button again if it is not tapped.
                InvokeRepeating("TimeMiniGameVisible", 0, 1);
            }
        }
        else {
            if (_miniGamePanelGO.activeSelf) {
                _miniGamePanelGO.SetActive(false);
            }

            // Marks tutorial step 42 done once the generator at index 7 in AccountManager_Script's
            // list has an active supervisor; from the next tick the minigame branch above runs.
            if (AccountManager_Script.instance.ArrGenerators[7].SupervisorActive) {
                Tutorial_script.instance.SetTutorialStepDone(42);
            }
        }

        // The ad booster indicator stays on while the current time in seconds has not passed the
        // saved finish time. It is only switched when its state changes.
        if (Renmera_script.GetSecondsNow() <= _MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster) {
            if (!_adBoosterOn.enabled) {
                _adBoosterOn.enabled = true;
            }
        }
        else if (_adBoosterOn.enabled) {
            _adBoosterOn.enabled = false;
        }

        // The live-op offer counts down only while it is flagged as showing. When it has expired
        // or been bought, its saved data is reset and the button is hidden; otherwise the button
        // is kept visible with the remaining time.
        if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentShow) {
            _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime--;
            if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime <= 0 ||
                _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentBuyed) {
                LiveOpsController.instance.ResetPDataLiveOp(MainController.instance.levelID);
                DeactivateLiveOpButton();
            }
            else {
                ActivateLiveOpButton();
                _txtLiveOpExpireTime.text = Renmera_script.GetNiceTime(_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime);
            }
        }
    }

    void ShowDiamondsShop() {
        SoundManager.instance.Play("TapButton");
        NewDiamondsAlertAnimation(false);
        CSShop.Instance.ShowDiamonds();
        Hide();
    }

    void ShowRanking() {
        SoundManager.instance.Play("TapButton");
        // Ranking needs a connection and an already downloaded top-100 list. If the list is null
        // or empty, a waiting message is shown and this screen stays open.
        if (!_MainController.InternetAvailable) {
            Renmera_script.ShowMessage("no_internet");
        }
        else {
            if (_MainController.BackEnd.Top100RankEventLevelList == null ||
                _MainController.BackEnd.Top100RankEventLevelList.Count <= 0) {
                CSMessage.Instance.Show(Language.GetText("ERROR_WAITINGDATA"));
            }
            else {
                CSRankEventLevel.Instance.Show();
                Hide();
            }
        }
    }

    void ShowAdBooster() {
        SoundManager.instance.Play("TapButton");
        CSAdMessageConfirm.Instance.Show();
        NewVideoAdAlertAnimation(false);
        Hide();
    }

    void ShowMenu() {
        SoundManager.instance.Play("TapButton");
        CSMenu.Instance.Show();
        NewMenuAlertAnimation(false);
        Hide();
    }

    void SetMultiplier() {
        SoundManager.instance.Play("TapButton");
        setGlobalMultiplier();
    }

    void ShowChallenges() {
        SoundManager.instance.Play("TapButton");
        CSChallenges.instance.Show();
        NewChallengeAlertAnimation(false);
        Hide();
    }

    /// <summary>
    /// Saves the score and plans notifications before the home level loads. CustomUpdate is
    /// cancelled first so no more ticks run against this level's data during the switch.
    /// </summary>
    void ShowHome() {
        _MainController.BackEnd.UpdateUserScore(_MainController.levelID);
        CancelInvoke("CustomUpdate");
        SoundManager.instance.Play("TapButton");
        NewLevelController.instance.ScheduleNotifications();
        _MainController.LoadLevel(Renmera_script.LEVELS.HOME, string.Empty);
    }

    void ShowShop() {
        SoundManager.instance.Play("TapButton");
        CSShop.Instance.ShowDiamonds();
        Hide();
    }

    /// <summary>
    /// Shows or hides the menu alert marker, calling SetActive only when the state actually
    /// changes. The static alert events from Start are routed here.
    /// </summary>
    public void NewMenuAlertAnimation(bool play) {
        if (play && !_NewAlertMenu.activeSelf) {
            _NewAlertMenu.SetActive(true);
        }
        else if (!play && _NewAlertMenu.activeSelf) {
            _NewAlertMenu.SetActive(false);
        }
    }

    public void NewVideoAdAlertAnimation(bool play) {
        if (play && !_NewAlertVideoAd.activeSelf) {
            _NewAlertVideoAd.SetActive(true);
        }
        else if (!play && _NewAlertVideoAd.activeSelf) {
            _NewAlertVideoAd.SetActive(false);
        }
    }

    public void NewDiamondsAlertAnimation(bool play) {
        if (play && !_NewAlertDiamonds.activeSelf) {
            _NewAlertDiamonds.SetActive(true);
        }
        else if (!play && _NewAlertDiamonds.activeSelf) {
            _NewAlertDiamonds.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same alert object as NewMenuAlertAnimation.
    /// </summary>
    public void NewChallengeAlertAnimation(bool play) {
        if (play && !_NewAlertMenu.activeSelf) {
            _NewAlertMenu.SetActive(true);
        }
        else if (!play && _NewAlertMenu.activeSelf) {
            _NewAlertMenu.SetActive(false);
        }

        CSMenu.Instance.NewChallengesAlertAnimation(true);
    }

    /// <summary>
    /// CancelInvoke before InvokeRepeating stops calls to Show on an already visible screen from
    /// stacking several CustomUpdate ticks per second. The first tick runs at once because the
    /// delay is 0.
    /// </summary>
    public void Show() {
        CancelInvoke("CustomUpdate");
        InvokeRepeating("CustomUpdate", 0, 1);

        CSBackground.instance.EnableShineBackground(true);
        CSBackground.instance.SetBackground(CSBackground.BG_TYPE.MAINGAME);
        _myCanvas.enabled = true;
        _myGraphicRaycaster.enabled = true;

        RefreshDiamondsAndBoosters();

        // The pending menu alert check is run again and its flag cleared when the screen opens.
        if (NewLevelController.instance.AllreadyNewAlertIsShowed) {
            NewLevelController.instance.CheckonNewMenuAlert();
            NewLevelController.instance.AllreadyNewAlertIsShowed = false;
        }
    }

    /// <summary>
    /// Disabling the canvas and its raycaster hides the screen and blocks its clicks without
    /// deactivating the GameObject, so fields and listeners remain. TimeMiniGameVisible is not
    /// cancelled here and keeps counting.
    /// </summary>
    public void Hide() {
        CSBackground.instance.EnableShineBackground(false);
        _myCanvas.enabled = false;
        _myGraphicRaycaster.enabled = false;
        CancelInvoke("CustomUpdate");
    }

    /// <summary>
    /// Visibility is judged only by whether the canvas is enabled.
    /// </summary>
    public bool IsActive() {
        return _myCanvas.enabled;
    }

    public void ScrollOnTop() {
        Renmera_script.ScrollOnTop(ScrollGenerators);
    }

    /// <summary>
    /// Moves the global buy multiplier one step through the cycle MULT_1 to MULT_10 to MULT_100 to
    /// FULL to MAX and back to MULT_1, shown as x1, x10, x100, MAX and LvL. Any value outside the
    /// cycle falls back to MULT_1.
    /// </summary>
    public void setGlobalMultiplier() {
        if (NewLevelController.GlobalMultiplier == NewLevelController.MULTIPLIER.MAX) {
            NewLevelController.GlobalMultiplier = NewLevelController.MULTIPLIER.MULT_1;
            _multiplierText = "x1";
        }
        else if (NewLevelController.GlobalMultiplier == NewLevelController.MULTIPLIER.MULT_1) {
            NewLevelController.GlobalMultiplier = NewLevelController.MULTIPLIER.MULT_10;
            _multiplierText = "x10";
        }
        else if (NewLevelController.GlobalMultiplier == NewLevelController.MULTIPLIER.MULT_10) {
            NewLevelController.GlobalMultiplier = NewLevelController.MULTIPLIER.MULT_100;
            _multiplierText = "x100";
        }
        else if (NewLevelController.GlobalMultiplier == NewLevelController.MULTIPLIER.MULT_100) {
            NewLevelController.GlobalMultiplier = NewLevelController.MULTIPLIER.FULL;
            _multiplierText = "MAX";
        }
        else if (NewLevelController.GlobalMultiplier == NewLevelController.MULTIPLIER.FULL) {
            NewLevelController.GlobalMultiplier = NewLevelController.MULTIPLIER.MAX;
            _multiplierText = "LvL";
        }
        else {
            NewLevelController.GlobalMultiplier = NewLevelController.MULTIPLIER.MULT_1;
            _multiplierText = "x1";
        }

        TxtMultiplyText.text = _multiplierText;
    }

    /// <summary>
    /// Only the sign of indicator counts: below zero shows the down arrow, above zero the up arrow,
    /// and zero the equal sign. Exactly one of the three is active afterwards.
    /// </summary>
    public void SetRankingIndicator(int indicator) {
        if (indicator < 0) {
            _RankingDownImage.SetActive(true);
            _RankingUpImage.SetActive(false);
            _RankingEqualImage.SetActive(false);
        }
        else if (indicator > 0) {
            _RankingDownImage.SetActive(false);
            _RankingUpImage.SetActive(true);
            _RankingEqualImage.SetActive(false);
        }
        else {
            _RankingDownImage.SetActive(false);
            _RankingUpImage.SetActive(false);
            _RankingEqualImage.SetActive(true);
        }
    }

    void OnDestroy() {
        NewLevelController.OnNewMenuAlert -= NewMenuAlertAnimation;
        BuyableController.onNewMenuAlert -= NewMenuAlertAnimation;
        EventProgressPanelGUI.onNewMenuAlert -= NewMenuAlertAnimation;
    }

    #region SQUIREL
    /// <summary>
    /// Puts the profile picture back in place of the minigame button. It also flips the saved
    /// MinigameSelector, so OpenMiniGame alternates between the two minigames from one offer to the
    /// next.
    /// </summary>
    void HideMiniGameButton() {
        _profileImage.enabled = true;
        _miniGameAnimator.SetTrigger(Renmera_script.anim_hide);
        _miniGameGO.SetActive(false);
        _miniGameAlertGO.SetActive(false);
        _miniGameBackgroundImage.enabled = false;
        _miniGameFrameImage.enabled = false;
        _MainController.PData.EventLevels[_MainController.levelID].MinigameSelector = !_MainController.PData.EventLevels[_MainController.levelID].MinigameSelector;
    }

    void ShowSquirelButton() {
        _profileImage.enabled = false;
        _miniGameGO.SetActive(true);
        _miniGameAlertGO.SetActive(true);
        _miniGameBackgroundImage.enabled = true;
        _miniGameFrameImage.enabled = true;
    }

    /// <summary>
    /// The saved selector chooses the minigame: true opens MakeItRainController, false opens
    /// PinataMinigameController.
    /// </summary>
    void OpenMiniGame() {
        if (_MainController.PData.EventLevels[_MainController.levelID].MinigameSelector) {
            MakeItRainController.Instance.Show();
        }
        else {
            PinataMinigameController.instance.Show();
        }

        // Stops the visibility timer before hiding the button, so it cannot hide the button a
        // second time and flip the selector again.
        CancelInvoke("TimeMiniGameVisible");
        _timeVisible = 0;
        HideMiniGameButton();
        Hide();
    }

    /// <summary>
    /// Called once per second after the button appears. With a keep time of 3, the calls at 0, 1
    /// and 2 seconds raise the count to 3, and the call at 3 seconds hides the button.
    /// </summary>
    void TimeMiniGameVisible() {
        if (_timeVisible < Renmera_script.TIME_TO_KEEP_MINIGAME_BUTTON) {
            _timeVisible++;
        }
        else {
            CancelInvoke("TimeMiniGameVisible");
            _timeVisible = 0;
            HideMiniGameButton();
        }
    }
    #endregion

    #region LIVE OP

    /// <summary>
    /// Runs every CustomUpdate tick while an offer is showing, but does its work only when the
    /// button is not already active. The rays then appear only if the offer has not been viewed
    /// yet.
    /// </summary>
    public void ActivateLiveOpButton() {
        if (!_goLiveOp.activeSelf) {
            _goLiveOp.SetActive(true);
            if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentViewed) {
                Renmera_script.ActivateGO(_btnLiveOpRays, false);
            } else {
                Renmera_script.ActivateGO(_btnLiveOpRays, true);
            }
            SetLiveOpButtonAction();
        }
    }

    /// <summary>
    /// Only deactivates the live-op object when it is active.
    /// </summary>
    public void DeactivateLiveOpButton() {
        if (_goLiveOp.activeSelf) {
            _goLiveOp.SetActive(false);
        }
    }

    private void SetLiveOpButtonAction() {
        // Clearing the listeners first keeps each activation from adding one more click handler.
        // Clicking marks the offer as viewed, hides the rays and opens the live-op screen.
        _btnLiveOp.onClick.RemoveAllListeners();
        _btnLiveOp.onClick.AddListener(delegate {
            Renmera_script.ActivateGO(_btnLiveOpRays, false);
            _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentViewed = true;
            CSLiveOp.Instance.Show();
        });
    }
    #endregion
}

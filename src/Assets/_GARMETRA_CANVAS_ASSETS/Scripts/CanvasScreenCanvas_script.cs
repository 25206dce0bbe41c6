/*
 * Drives the main game screen canvas. It looks up its child widgets by hierarchy path, wires its
 * buttons to open the other screen canvases, and keeps badges, the minigame button, the daily
 * reward box, the LiveOp offer and the ad booster indicator in step with the shared player data.
 * Awake resolves the hierarchy references and registers the static Instance. Start needs
 * MainController's player data; it hooks the buttons and alert events, starts a once-per-second
 * CustomUpdate tick and leaves the canvas hidden until Show is called. CustomUpdate keeps running
 * while the canvas is hidden, but the five-second event-notification check runs only between Show
 * and Hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;

public class CanvasScreenCanvas_script : MonoBehaviour
{
    Transform _myTransform;
    /// <summary>
    /// Show, Hide and IsActive toggle the Canvas and GraphicRaycaster together, so the screen stops
    /// drawing and stops taking input at the same moment.
    /// </summary>
    Canvas _myCanvas;
    GraphicRaycaster _myGraphicRaycaster;

    // Buttons
    [Header("BoardGame Content Layout")]
    public VerticalLayoutGroup boardContentVerticalLayout;
    /// <summary>
    /// These button references are resolved in Start, not Awake, so they are null until Start has
    /// run.
    /// </summary>
    Button _ButtonDiamonds;
    Button _ButtonSocial;
    Button _ButtonRanking;
    Button _ButtonMenu;
    Button _ButtonMultiplier;
    Button _ButtonSquirrelSelection;
    Button _ButtonHelper;
    Button _ButtonShop;
    Button _ButtonEvents;
    Button _ButtonAdBooster;

    [Header("Level Building Bottom")]
    public Image imgBuildingBottom;

    /// <summary>
    /// Enabled by CustomUpdate while the ad booster end time has not yet passed.
    /// </summary>
    Image _adBoosterOn;

    // Texts
    Text _currentDiamondsText;
    Text _buttonRankingText;
    Text _menuRankingText;


    // MINIGAMES Buttons
    GameObject _miniGamePanelGO;
    Image _miniGameBackgroundImage;
    GameObject _miniGameGO;
    Animator _miniGameAnimator;
    Button _miniGameButton;
    GameObject _miniGameCountDownGO;
    Text _miniGameCountDownText;
    GameObject _miniGameBulbsLightGO;
    GameObject _miniGameAlertGO;
    /// <summary>
    /// Seconds the minigame button has stayed visible, counted by TimeMiniGameVisible and reset to
    /// zero whenever the button is hidden.
    /// </summary>
    int _timeVisible;

    // New Alert
    GameObject _NewAlertRanking;
    GameObject _NewAlertSocial;
    GameObject _NewAlertMenu;
    GameObject _NewAlertVideoAd;
    GameObject _NewAlertDiamonds;
    GameObject _NewAlertEvents;

    // Daily Reward
    GameObject _dailyRewardGO;
    Button _dailyRewardButton;

    OfficeController _officeController;

    // LIVE OP
    GameObject _goLiveOp;
    Button _btnLiveOp;
    GameObject _btnLiveOpRays;
    Text _txtLiveOpExpireTime;


    // Instance
    public static CanvasScreenCanvas_script Instance;

    [HideInInspector]
    public bool ShowLOPPopUp = false;

    RectTransform _rtBoardGame;
    RectTransform _rtTopPanelButtons, _rtTopPanel, _rtQuest;

    Transform _trBGAdTime, _trAdTime;

    // Script References
    PlayerData _PData;

    /// <summary>
    /// Set while a push permission popup is open, so the once-per-second CustomUpdate does not open
    /// a second one; either popup answer clears it.
    /// </summary>
    bool _flag_askingforpush;


    void Awake()
    {
        _myTransform = transform;
        _myCanvas = _myTransform.GetComponent<Canvas>();
        _myGraphicRaycaster = _myTransform.GetComponent<GraphicRaycaster>();

        // Only the first instance to wake registers itself; a later one keeps running but is not
        // reachable through Instance.
        if (Instance == null)
        {
            Instance = this;
        }

        // Find paths are relative to this canvas. If a child is renamed or moved, Find returns
        // null and the following .gameObject or GetComponent call throws.
        _trBGAdTime = _myTransform.Find("BottomPanelButtons/MenuSection/BackgroundImage");
        _trAdTime = _myTransform.Find("BottomPanelButtons/MenuSection/AdCountDown");

        _miniGamePanelGO = _myTransform.Find("TopPanel/Amount/MiniGame").gameObject;
        _miniGameBackgroundImage = _myTransform.Find("TopPanel/Amount/MiniGame/BlueBackground").GetComponent<Image>();
        _miniGameAnimator = _myTransform.Find("TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim").GetComponent<Animator>();
        _miniGameGO = _myTransform.Find("TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton").gameObject;
        _miniGameButton = _myTransform.Find("TopPanel/Amount/MiniGame/ProfileMask/SquirelAnim/MiniGameButton").GetComponent<Button>();
        _miniGameCountDownGO = _myTransform.Find("TopPanel/Amount/MiniGame/CountDown").gameObject;
        _miniGameCountDownText = _myTransform.Find("TopPanel/Amount/MiniGame/CountDown/CountDownText").GetComponent<Text>();
        _miniGameBulbsLightGO = _myTransform.Find("TopPanel/Amount/MiniGame/BulbLights").gameObject;
        _miniGameAlertGO = _myTransform.Find("TopPanel/Amount/MiniGame/AlertMiniGame").gameObject;

        _dailyRewardGO = _myTransform.Find("BottomPanelButtons/MenuSection/DailyReward").gameObject;
        _dailyRewardButton = _myTransform.Find("BottomPanelButtons/MenuSection/DailyReward/BoxBackground").GetComponent<Button>();

        _goLiveOp = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp").gameObject;
        _btnLiveOp = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp/imgLiveOpBox").GetComponent<Button>();
        _btnLiveOpRays = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp/Rays").gameObject;
        _txtLiveOpExpireTime = _myTransform.Find("BottomPanelButtons/MenuSection/LiveOp/Time/ExpireTime").GetComponent<Text>();

        _rtBoardGame = _myTransform.Find("BoardGame").GetComponent<RectTransform>();
        _rtTopPanelButtons = _myTransform.Find("TopPanelButtons").GetComponent<RectTransform>();
        _rtTopPanel = _myTransform.Find("TopPanel").GetComponent<RectTransform>();
        _rtQuest = _myTransform.Find("Quest").GetComponent<RectTransform>();

        _officeController = _myTransform.Find("BoardGame/Content/Office").GetComponent<OfficeController>();

        ShowLOPPopUp = false;

        UpdateEventSystemPixelDragThreshold();
    }

    /// <summary>
    /// Attempting to fix issue where unity 5 recommends a high resolution
    /// setting, see: http://forum.unity3d.com/threads/unity-5-event-system-does-not-compensate-for-screen-dpi.327545/
    /// </summary>
    void UpdateEventSystemPixelDragThreshold()
    {
        // The drag threshold scales with screen density against 160 dpi and is never lowered. A
        // threshold of 5 on a 320 dpi screen becomes 5 * 320 / 160 = 10. When Screen.dpi reports
        // 0, the product is 0 and Max keeps 5.
        var evtSys = EventSystem.current;
        var origVal = evtSys.pixelDragThreshold;
        var dpi = Screen.dpi;

        evtSys.pixelDragThreshold = Mathf.Max(origVal, (int)(origVal * dpi / 160));
    }

    // Use this for initialization
    void Start()
    {
        // Runs in Start because it reads MainController.instance; every click handler and timer
        // below depends on _PData.
        _PData = MainController.instance.PData;

        _ButtonDiamonds = _myTransform.Find("TopPanelButtons/DiamondButton").GetComponent<Button>();
        _ButtonSocial = _myTransform.Find("TopPanelButtons/SocialButton").GetComponent<Button>();
        _ButtonRanking = _myTransform.Find("TopPanelButtons/RankButton").GetComponent<Button>();
        _ButtonMenu = _myTransform.Find("BottomPanelButtons/MenuSection/MenuButton").GetComponent<Button>();
        _ButtonMultiplier = _myTransform.Find("BottomPanelButtons/MultiplierSection/ButtonBooster").GetComponent<Button>();
        _ButtonSquirrelSelection = _myTransform.Find("BottomPanelButtons/BusinessSection/SliderBusinessProgress/ButtonSquirrellSelection").GetComponent<Button>();
        _ButtonHelper = _myTransform.Find("BottomPanelButtons/HelperSection/HelperButton").GetComponent<Button>();
        _ButtonShop = _myTransform.Find("BottomPanelButtons/ShopSection/ShopButton").GetComponent<Button>();
        _ButtonEvents = _myTransform.Find("BottomPanelButtons/MenuSection/EventButton").GetComponent<Button>();
        _ButtonAdBooster = _myTransform.Find("BottomPanelButtons/MenuSection/Timer").GetComponent<Button>();
        _adBoosterOn = _myTransform.Find("BottomPanelButtons/MenuSection/Timer/AdBoosterOn").GetComponent<Image>();

        _currentDiamondsText = _myTransform.Find("TopPanelButtons/DiamondButton/DiamondsText").GetComponent<Text>();
        _buttonRankingText = _myTransform.Find("TopPanelButtons/RankButton/RankButtonText").GetComponent<Text>();
        _menuRankingText = _myTransform.Find("BottomPanelButtons/MenuSection/MenuButton/Text").GetComponent<Text>();

        _NewAlertRanking = _myTransform.Find("TopPanelButtons/NewAlertRanking").gameObject;
        _NewAlertSocial = _myTransform.Find("TopPanelButtons/NewAlertSocial").gameObject;
        _NewAlertMenu = _myTransform.Find("BottomPanelButtons/MenuSection/NewAlertMenu").gameObject;
        _NewAlertVideoAd = _myTransform.Find("BottomPanelButtons/MenuSection/NewAlertVideoAd").gameObject;
        _NewAlertDiamonds = _myTransform.Find("TopPanelButtons/NewAlertDiamonds").gameObject;
        _NewAlertEvents = _myTransform.Find("BottomPanelButtons/MenuSection/NewAlertEvent").gameObject;

        _ButtonDiamonds.onClick.AddListener(delegate { ShowDiamondsShop(); });
        _ButtonSocial.onClick.AddListener(delegate { ShowSocialScreen(); });
        _ButtonRanking.onClick.AddListener(delegate { ShowRankingScreen(); });
        _ButtonAdBooster.onClick.AddListener(delegate { ShowAdBooster(); });
        _ButtonMenu.onClick.AddListener(delegate { ShowMenu(); });
        _ButtonMultiplier.onClick.AddListener(delegate { SetMultiplier(); });
        _ButtonSquirrelSelection.onClick.AddListener(delegate { ShowChoice(); });
        _ButtonHelper.onClick.AddListener(delegate { ShowHelp(); });
        _ButtonShop.onClick.AddListener(ShowDiamondsShop);
        _ButtonEvents.onClick.AddListener(ShowEvents);
        _dailyRewardButton.onClick.AddListener(ShowDailyRewardPopup);
        _miniGameButton.onClick.AddListener(OpenMiniGame);

        _buttonRankingText.text = Language.GetText("PROFILE_RANKING");
        _menuRankingText.text = Language.GetText("SCREEN_TITLE_MENU");

        // These are static events, and OnDestroy removes the same three subscriptions, so the
        // static delegates do not keep calling into a destroyed canvas.
        BackEndManager.onNewRankingAlert += EnableNewAlertRanking;

        AccountManager_Script.onNewMenuAlert += NewMenuAlertAnimation;
        BuyableController.onNewMenuAlert += NewMenuAlertAnimation;

        // The first tick comes after 5 seconds and then one every second; CustomUpdate counts each
        // call as one second when it lowers player data timers.
        InvokeRepeating("CustomUpdate", 5f, 1);

        // Runs the hide path once at startup. Because that also flips MinigameSelector, the
        // offered minigame alternates between sessions as well as after each hide.
        HideMiniGameButton();

        CheckAspectRatio();

        // The canvas starts hidden; it appears only when Show is called.
        Hide();
    }

    void CheckAspectRatio()
    {
        // The aspect ratio comes from MainController as a string code. Only these three codes
        // change the board layout; any other code leaves the layout as set in the scene.
        if (MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
        {
            _rtBoardGame.position = new Vector2(0, 350);
            boardContentVerticalLayout.padding.bottom = 40;

        }
        else if(MainController.instance.CurrentAspectRatio == "43")
        {
            _rtBoardGame.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
            boardContentVerticalLayout.padding.bottom = -140;
        }
    }

    public void SetBottomImageBasedOnBusinessLevel()
    {
        imgBuildingBottom.sprite = ImageBank.Instance.GetBusinessSeparation();

    }

    /// <summary>
    /// The navigation handlers share a pattern: play the tap sound, show the target screen, hide
    /// other screens and usually hide this canvas. ShowSocialScreen, ShowRankingScreen, ShowHelp
    /// and SetMultiplier do not call Hide on this canvas.
    /// </summary>
    void ShowEvents()
    {
        SoundManager.instance.Play("TapButton");

        CanvasScreenEvents_script.Instance.Show(false);

        CanvasScreenRankings_script.Instance.Hide();
        CanvasScreenSocial_script.instance.Hide();
        CanvasScreenProfile_script.Instance.Hide();
        Hide();
    }

    void ShowDiamondsShop()
    {
        SoundManager.instance.Play("TapButton");

        // Opening the shop from either button clears the diamonds badge.
        NewDiamondsAlertAnimation(false);

        CanvasScreenShop_script.Instance.ShowDiamonds();

        CanvasScreenRankings_script.Instance.Hide();
        CanvasScreenSocial_script.instance.Hide();
        CanvasScreenProfile_script.Instance.Hide();
        Hide();
    }

    void ShowSocialScreen()
    {
        SoundManager.instance.Play("TapButton");

        CanvasScreenSocial_script.instance.ShowDealsScreen();


        CanvasScreenRankings_script.Instance.Hide();
        CanvasScreenShop_script.Instance.Hide();
        CanvasScreenProfile_script.Instance.Hide();

        DisableNewAlertSocial();
    }

    void ShowRankingScreen()
    {
        SoundManager.instance.Play("TapButton");
        CanvasScreenRankings_script.Instance.ShowRanks();
        CanvasScreenShop_script.Instance.Hide();
        CanvasScreenSocial_script.instance.Hide();
        CanvasScreenProfile_script.Instance.Hide();
        DisableNewAlertRanking();
    }

    void ShowAdBooster()
    {
        SoundManager.instance.Play("TapButton");

        CanvasScreenAdMessageConfirm_script.Instance.Show();

        NewVideoAdAlertAnimation(false);

        // TUTORIAL 
        if (_PData.BusinessLevel == 0 || _PData.BusinessLevel == 2)
        {
            if (!Tutorial_script.instance.CheckStepState(33))
            {
                Tutorial_script.instance.SetTutorialStepToDone(33);
            }

            if (!Tutorial_script.instance.CheckStepState(41))
            {
                Tutorial_script.instance.SetTutorialStepToDone(41);
            }
        }

        Hide();
    }

    void ShowMenu()
    {
        SoundManager.instance.Play("TapButton");
        CanvasScreenMenu_script.Instance.Show();
        CanvasScreenRankings_script.Instance.Hide();
        CanvasScreenSocial_script.instance.Hide();
        NewMenuAlertAnimation(false);
        Hide();
    }

    void SetMultiplier()
    {
        SoundManager.instance.Play("TapButton");
        AccountManager_Script.instance.setGlobalMultiplier();
    }

    void ShowChoice()
    {
        SoundManager.instance.Play("TapButton");
        CanvasScreenChoice_script.Instance.Show(true);
        Hide();
    }

    void ShowHelp()
    {
        SoundManager.instance.Play("TapButton");
        CanvasScreenHelp_script.Instance.Show();
    }

    /// <summary>
    /// The box on the bottom panel is hidden at once. It comes back only when CheckDailyReward, run
    /// on a later Show, finds rewards pending.
    /// </summary>
    public void ShowDailyRewardPopup()
    {
        CanvasScreenPopupDailyRewards.Instance.Show();
        _dailyRewardGO.SetActive(false);
    }

    #region Mini Game

    void HideMiniGameButton()
    {
        // The visibility timer is cancelled first, so a hide triggered by a tap does not leave
        // TimeMiniGameVisible running to hide the button again later.
        CancelInvoke("TimeMiniGameVisible");
        _timeVisible = 0;

        _miniGameAnimator.SetTrigger(Renmera_script.anim_hide);
        // Flipping the selector decides which minigame OpenMiniGame launches next time, so the two
        // games alternate.
        _PData.MinigameSelector = !_PData.MinigameSelector;

        // The objects are switched off one second later, which gives the hide trigger's animation
        // time to play.
        Invoke("DelayedMiniGameHide", 1f);
    }

    void DelayedMiniGameHide()
    {
        _miniGameGO.SetActive(false);
        _miniGameAlertGO.SetActive(false);
        _miniGameBulbsLightGO.SetActive(false);
        _miniGameBulbsLightGO.SetActive(false);
        _miniGameBackgroundImage.enabled = false;
    }

    /// <summary>
    /// Reverses DelayedMiniGameHide. Activating the alert object also pauses the countdown in
    /// CustomUpdate, which only lowers the timer while the alert is inactive.
    /// </summary>
    void ShowSquirelButton()
    {
        _miniGameGO.SetActive(true);
        _miniGameBulbsLightGO.SetActive(true);
        _miniGameAlertGO.SetActive(true);
        _miniGameBulbsLightGO.SetActive(true);
        _miniGameBackgroundImage.enabled = true;
    }

    /// <summary>
    /// The selector is read before HideMiniGameButton flips it: true opens MakeItRain, false opens
    /// the pinata, and the next appearance offers the other game.
    /// </summary>
    void OpenMiniGame()
    {
        if (_PData.MinigameSelector)
        {
            MakeItRainController.Instance.Show();
        }
        else
        {
            PinataMinigameController.instance.Show();
        }

        HideMiniGameButton();

        Hide();

    }

    /// <summary>
    /// Called every second while the button is shown, with the first call immediate. If
    /// TIME_TO_KEEP_MINIGAME_BUTTON were 30, the first 30 calls would raise _timeVisible to 30 and
    /// the 31st would hide the button, about 30 seconds after it appeared.
    /// </summary>
    void TimeMiniGameVisible()
    {
        if (_timeVisible < Renmera_script.TIME_TO_KEEP_MINIGAME_BUTTON)
        {
            _timeVisible++;
        }
        else
        {
            CancelInvoke("TimeMiniGameVisible");
            _timeVisible = 0;
            HideMiniGameButton();
        }
    }

    #endregion

    /// <summary>
    /// One-second tick that handles the minigame countdown, the push permission prompt, the LiveOp
    /// countdown and the ad booster indicator. The prompt itself waits until the canvas is enabled.
    /// </summary>
    void CustomUpdate()
    {
        // Tutorial step 42 gates the minigame. Until it is done the panel is kept hidden, and the
        // step is marked done once the generator at index 7 has an active supervisor.
        if (Tutorial_script.instance.CheckStepState(42))
        {
            if (!_miniGamePanelGO.activeSelf)
            {
                _miniGamePanelGO.SetActive(true);
            }

            if (!_miniGameAlertGO.activeSelf)
            {
                // The countdown drops by one per tick if at least one generator has an active
                // supervisor. The break keeps the drop at one however many generators qualify, and
                // with none the timer is paused.
                for (int i = 0, il = AccountManager_Script.instance.ArrGenerators.Length; i < il; i++)
                {
                    if (AccountManager_Script.instance.ArrGenerators[i].SupervisorActive)
                    {
                        _PData.TimeNextShowMinigame--;

                        break;
                    }
                }

                _miniGameCountDownText.text = Renmera_script.GetNiceTime(_PData.TimeNextShowMinigame);
            }

            // At zero the timer is reset to its full length for the next cycle. The button then
            // appears with a play label, and TimeMiniGameVisible starts counting how long it
            // stays.
            if (_PData.TimeNextShowMinigame <= 0)
            {
                _PData.TimeNextShowMinigame = Renmera_script.TIME_TO_SHOW_MINIGAME_BUTTON;
                ShowSquirelButton();
                _miniGameCountDownText.text = Language.GetText("BUTTON_PLAY");
                InvokeRepeating("TimeMiniGameVisible", 0f, 1f);
            }
        }
        else
        {
            if (_miniGamePanelGO.activeSelf)
            {
                _miniGamePanelGO.SetActive(false);
            }

            if (AccountManager_Script.instance.ArrGenerators[7].SupervisorActive)
            {
                Tutorial_script.instance.SetTutorialStepDone(42);
            }
        }

        // The push prompt is considered only once the team is something other than NONE.
        if (_PData.Team != Renmera_script.TEAM.NONE)
        {
            CheckAskForPushNotifications();
        }

        // LIVE OP TIME UPDATE
        if (_PData.LiveOpCurrentShow)
        {
            _PData.LiveOpCurrentTime--;

            if (_PData.LiveOpCurrentBuyed || _PData.LiveOpCurrentTime <= 0)
            {
                LiveOpsController.instance.ResetPDataLiveOp();
                DeactivateLiveOpButton();
            }
            else
            {
                ActivateLiveOpButton();
                _txtLiveOpExpireTime.text = Renmera_script.GetNiceTime(_PData.LiveOpCurrentTime);
            }
        }

        // AD BOOSTER EFFECT
        if (Renmera_script.GetSecondsNow() <= _PData.TimeFinishAdBooster)
        {
            if (!_adBoosterOn.enabled)
            {
                _adBoosterOn.enabled = true;
            }
        }
        else
        {
            if (_adBoosterOn.enabled == true)
            {
                _adBoosterOn.enabled = false;
            }
        }

    }

    /// <summary>
    /// If he hasn't been asked for permissions to push notifications it asks them
    /// </summary>
    public void CheckAskForPushNotifications()
    {
        // A prompt is considered only when the player has not opted in, no prompt is open,
        // NextAskForPush has passed, tutorial step 40 is done and this canvas is visible.
        if (!_PData.SendPushNotifications && !_flag_askingforpush && Renmera_script.GetSecondsNow() > _PData.NextAskForPush && Tutorial_script.instance.CheckStepState(40) && _myCanvas.enabled)
        {
            // There are two triggers. One is the very first ask, with no stored ask time and no
            // refusals yet. The other is a later ask while an ad booster is running, with an ask
            // time scheduled and at least NUM_ADS_ASK ads counted in the LiveOp user data.
            if ((_PData.NextAskForPush == 0 && _PData.NumAskNextAdVideos == 0) || (_PData.TimeFinishAdBooster > Renmera_script.GetSecondsNow() && _PData.NextAskForPush > 0 && _PData.Profile.userdata.liveop_numads >= Renmera_script.NUM_ADS_ASK))
            {
                _flag_askingforpush = true;

                // The first message is used until the player has refused once, and the second
                // after that.
                string message = (_PData.NumAskNextAdVideos == 0) ? Language.GetText("POPUP_ALLOW_PUSH_1") : Language.GetText("POPUP_ALLOW_PUSH_2");

                CanvasScreenConfirm_script.Instance.Show(message, delegate (object obj)
                {
                    // Accepting stops all further prompts, because SendPushNotifications then
                    // fails the first condition.
                    _PData.SendPushNotifications = true;
                    _PData.NextAskForPush = 0;

                    AnalyticController.instance.PopUpResponses(AnalyticController.popUpType.NOTIFICATION, AnalyticController.popUpResponse.YES);

                    AnalyticController.instance.RegisterForPushNotifications();
                    _flag_askingforpush = false;
                },
                null,
                delegate (object obj)
                {
                    _PData.SendPushNotifications = false;

                    // The refusal index is capped at the last index of NEXT_PUSH_ASK. The delay
                    // before the next ask therefore steps through the array and then repeats its
                    // last entry; with three entries the index goes 1, 2, 2 and so on.
                    if (_PData.NumAskNextAdVideos < Renmera_script.NEXT_PUSH_ASK.Length - 1)
                    {
                        _PData.NumAskNextAdVideos++;
                    }

                    _PData.NextAskForPush = Renmera_script.GetSecondsNow() + Renmera_script.NEXT_PUSH_ASK[_PData.NumAskNextAdVideos];

                    AnalyticController.instance.PopUpResponses(AnalyticController.popUpType.NOTIFICATION, AnalyticController.popUpResponse.NO);
                    _flag_askingforpush = false;
                });
            }
        }
    }

    /// <summary>
    /// Refreshes the moneys text and the boosters in the shop
    /// </summary>
    public void RefreshDiamondsAndBoosters()
    {
        // "N0" prints whole numbers with group separators for the current culture, so 1234567
        // shows as 1,234,567 under an English culture. The shop and events screens are refreshed
        // too, so all three show the same balance.
        _currentDiamondsText.text = _PData.Profile.userdata.diamonds.ToString("N0");
        CanvasScreenShop_script.Instance.RefreshShopDiamondsAndBoosters();
        CanvasScreenEvents_script.Instance.RefreshCurrentDiamondsAndBoosters();
    }

    public void InitOffice()
    {
        // Reads BusinessLevel through MainController rather than the _PData field that Start
        // fills.
        _officeController.Initialize(MainController.instance.PData.BusinessLevel);
    }

    public void EnableNewAlertSocial()
    {
        // The social badge is not raised while the social screen is already open.
        if (!_NewAlertSocial.activeSelf && !CanvasScreenSocial_script.instance.IsActive())
        {
            _NewAlertSocial.SetActive(true);
        }
    }

    public void DisableNewAlertSocial()
    {
        if (_NewAlertSocial.activeSelf)
        {
            _NewAlertSocial.SetActive(false);
        }
    }

    /// <summary>
    /// Subscribed to BackEndManager.onNewRankingAlert in Start; the badge is cleared when the
    /// ranking screen opens.
    /// </summary>
    public void EnableNewAlertRanking()
    {
        if (!_NewAlertRanking.activeSelf)
        {
            _NewAlertRanking.SetActive(true);
        }
    }

    public void DisableNewAlertRanking()
    {
        if (_NewAlertRanking.activeSelf)
        {
            _NewAlertRanking.SetActive(false);
        }
    }

    /// <summary>
    /// The four badge toggles share one shape: true shows, false hides, and the activeSelf check
    /// skips calls that would change nothing. This one is also the handler for both static
    /// onNewMenuAlert events.
    /// </summary>
    public void NewMenuAlertAnimation(bool play)
    {
        if (play && !_NewAlertMenu.activeSelf)
        {
            _NewAlertMenu.SetActive(true);
        }
        else if (!play && _NewAlertMenu.activeSelf)
        {
            _NewAlertMenu.SetActive(false);
        }
    }

    public void NewEventAlertAnimation(bool play)
    {
        if (play && !_NewAlertEvents.activeSelf)
        {
            _NewAlertEvents.SetActive(true);
        }
        else if (!play && _NewAlertEvents.activeSelf)
        {
            _NewAlertEvents.SetActive(false);
        }
    }

    public void NewVideoAdAlertAnimation(bool play)
    {
        if (play && !_NewAlertVideoAd.activeSelf)
        {
            _NewAlertVideoAd.SetActive(true);
        }
        else if (!play && _NewAlertVideoAd.activeSelf)
        {
            _NewAlertVideoAd.SetActive(false);
        }
    }

    public void NewDiamondsAlertAnimation(bool play)
    {
        if (play && !_NewAlertDiamonds.activeSelf)
        {
            _NewAlertDiamonds.SetActive(true);
        }
        else if (!play && _NewAlertDiamonds.activeSelf)
        {
            _NewAlertDiamonds.SetActive(false);
        }
    }

    /// <summary>
    /// The three event checks scan every entry in _PData.EventLevels, and each raises both this
    /// menu badge and the events badge on the menu screen. This one stops at the first level with
    /// new claims.
    /// </summary>
    void CheckForNewClaims()
    {
        foreach (KeyValuePair<string, PDataEventLevelModel> entry in _PData.EventLevels)
        {
            if (_PData.EventLevels[entry.Key].NewClaims)
            {
                NewMenuAlertAnimation(true);
                CanvasScreenMenu_script.Instance.NewEventsAlertAnimation(true);
                break;
            }
        }
    }
    void CheckForNewEvent()
    {
        // This scan does not break. Every level whose event is loaded with a jsonid and has not
        // been notified gets isUserNotified set, so each new event raises the badge once and is
        // skipped on later scans. ContainsKey runs first so the indexer is never read for a
        // missing key.
        foreach (KeyValuePair<string, PDataEventLevelModel> entry in _PData.EventLevels)
        {
            if (
                    EventController.instance.currentLevelsEvent.ContainsKey(entry.Key) &&
                    EventController.instance.currentLevelsEvent[entry.Key] != null &&
                    EventController.instance.currentLevelsEvent[entry.Key].EventData.jsonid != null &&
                    !_PData.EventLevels[entry.Key].isUserNotified
                )
            {
                _PData.EventLevels[entry.Key].isUserNotified = true;

                NewMenuAlertAnimation(true);
                CanvasScreenMenu_script.Instance.NewEventsAlertAnimation(true);
            }
        }
    }
    void CheckForEventFinished()
    {
        // Raises the badges for a level whose time is used up and whose event has finished but has
        // not yet been rewarded.
        foreach (KeyValuePair<string, PDataEventLevelModel> entry in _PData.EventLevels)
        {
            if (_PData.EventLevels[entry.Key].CurrentTime <= 0 && _PData.EventLevels[entry.Key].EventFinished && !_PData.EventLevels[entry.Key].EventRewarded)
            {
                NewMenuAlertAnimation(true);
                CanvasScreenMenu_script.Instance.NewEventsAlertAnimation(true);
                break;
            }
        }
    }

    /// <summary>
    /// Runs every five seconds, and only while the canvas is shown.
    /// </summary>
    void CheckEventNotifications()
    {
        CheckForNewClaims();
        CheckForNewEvent();
        CheckForEventFinished();
    }

    /// <summary>
    /// Replays a pending menu alert check if AccountManager flagged one, refreshes the daily reward
    /// box and restarts the event notification timer.
    /// </summary>
    public void Show()
    {
        BackgroundManager.instance.SetBackground(BackgroundManager.BG_TYPE.MAINGAME);

        _myCanvas.enabled = true;
        _myGraphicRaycaster.enabled = true;

        if (AccountManager_Script.instance.AllreadyNewAlertIsShowed)
        {
            AccountManager_Script.instance.CheckonNewMenuAlert();
            AccountManager_Script.instance.AllreadyNewAlertIsShowed = false;
        }

        CheckDailyReward();
        // Cancelling first means repeated Show calls leave a single five-second repeat, whose
        // first run is immediate.
        CancelInvoke("CheckEventNotifications");
        InvokeRepeating("CheckEventNotifications", 0f, 5f);
    }

    /// <summary>
    /// Stops the event checks but not CustomUpdate, which keeps ticking while the canvas is hidden.
    /// </summary>
    public void Hide()
    {
        CancelInvoke("CheckEventNotifications");
        _myCanvas.enabled = false;
        _myGraphicRaycaster.enabled = false;
    }

    /// <summary>
    /// Visibility is read only from the Canvas enabled flag.
    /// </summary>
    public bool IsActive()
    {
        return _myCanvas.enabled;
    }

    void CheckDailyReward()
    {

        // Nothing changes until AccountManager reports that its first load has finished. The box
        // appears only when the consecutive-day count is positive and rewards are pending, and
        // showing it hides the LiveOp button. In every other case the box is hidden.
        if (AccountManager_Script.FinishFirstLoading)
        {
            if (AccountManager_Script.instance.dailyRewardController.CheckConsecutiveDay() > 0)
            {
                if (AccountManager_Script.instance.dailyRewardController.AreRewardsPendindToCollect())
                {
                    if (!_dailyRewardGO.activeSelf)
                    {
                        _dailyRewardGO.SetActive(true);
                        DeactivateLiveOpButton();
                    }
                }
                else
                {
                    if (_dailyRewardGO.activeSelf) { _dailyRewardGO.SetActive(false); }
                }
            }
            else
            {
                if (_dailyRewardGO.activeSelf) { _dailyRewardGO.SetActive(false); }
            }
        }
    }

    public void ActivateLiveOpButton()
    {
        // CustomUpdate calls this every tick during a LiveOp, so the activeSelf guard makes the
        // setup run once per appearance. It does nothing while the daily reward box is shown, so
        // the two never show together. The rays show until the player has viewed the offer.
        if (!_goLiveOp.activeSelf && !_dailyRewardGO.activeSelf)
        {
            _goLiveOp.SetActive(true);

            if (MainController.instance.PData.LiveOpCurrentViewed)
            {
                Renmera_script.ActivateGO(_btnLiveOpRays, false);
            }
            else
            {
                Renmera_script.ActivateGO(_btnLiveOpRays, true);
            }


            SetLiveOpButtonAction();
        }
    }

    void DeactivateLiveOpButton()
    {
        if (_goLiveOp.activeSelf)
        {
            _goLiveOp.SetActive(false);
        }
    }

    void SetLiveOpButtonAction()
    {
        // Listeners are cleared before adding, so repeated activations leave one handler. A tap
        // hides the rays, records the offer as viewed and opens the LiveOp screen.
        _btnLiveOp.onClick.RemoveAllListeners();
        _btnLiveOp.onClick.AddListener(() => {
            Renmera_script.ActivateGO(_btnLiveOpRays, false);
            MainController.instance.PData.LiveOpCurrentViewed = true;
            CanvasScreenLiveOp.Instance.Show();
        });
    }

    private void OnDestroy()
    {
        // Mirrors the subscriptions made in Start.
        BackEndManager.onNewRankingAlert -= EnableNewAlertRanking;

        AccountManager_Script.onNewMenuAlert -= NewMenuAlertAnimation;
        BuyableController.onNewMenuAlert -= NewMenuAlertAnimation;
    }
}

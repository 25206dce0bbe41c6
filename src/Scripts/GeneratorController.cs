/*
 * Drives one room of an idle business level: it unlocks the room, starts or automates its work
 * cycles, credits earnings and sells upgrades and the supervisor. SetGenerator and SetIndex must
 * run before Initialize, because nearly every method reads the Generator model and the room index.
 * Initialize then starts repeating timers through CheckTheInvoke: CustomUpdate advances the cycle
 * bar and credits finished cycles, while CustomUpdateCalcs refreshes costs, button states and
 * continuous earnings every half second. The model's StartTime and FinishTime encode the state:
 * equal values mean the room is idle and waiting for a tap, and a larger FinishTime means a cycle
 * is running. ResumeGameGenerator computes earnings for elapsed time while the level was paused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Text;

public class GeneratorController : MonoBehaviour
{
    private int _indexRoom;
    private Generator _generatorModel;
    /// <summary>
    /// Earnings of one full cycle, cached by CalcCurrentBenefit and read when a cycle completes, by
    /// the bar text and by the per-second rate.
    /// </summary>
    private double currentBenefit;
    /// <summary>
    /// Upgrade count of the next achievement, stored by UpdateAchievementSlider and used when
    /// GlobalMultiplier is -1 to buy just enough upgrades to reach it.
    /// </summary>
    private int _nextAchievementRewardNumber;

    [Header("Enabled/Disabled Parents")]
    public GameObject EnabledPanel;
    public Animator _enabledPanelAnimator;
    public GameObject DisabledPanel;

    [Header("Cycle Bar")]
    public Image _cycleBarFilledImage;
    public Image _cycleBarColorImage;
    public RawImage _cycleBarStripesImage;
    public Animator _cycleBarStripesAnimator;
    public Text _cycleBarEarningsText;
    public Animator _cycleBarEarningsTextAnimator;

    [Header("Cycle Switch")]
    public Image _switchGreenLightImage;
    public Image _switchRedLightImage;

    [Header("Cycle Countdown")]
    public GameObject _cycleCountdownParentGO;
    public Animator _cycleCountdownAnimator;
    public Text _cycleCountdownText;

    [Header("Cycle Button")]
    public Button _startCycleButton;

    [Header("Room Walls")]
    public Image[] imgRoomBackWalls;
    public Image[] imgRoomFrontWalls;

    [Header("Supervisor")]
    public GameObject _supervisorParentGO;
    public Animator _supervisorParentAnimator;
    public Text _supervisorCostText;
    public Button _supervisorBuyButton;
    public Text _supervisorBuyButtonText;
    public Image _imgSupervisorGlow;

    [Header("Buy Upgrade Button")]
    public Button _buyUpgradeButton;
    public Image _buyUpgradeGlowImage;
    public Text _buyUpgradeAmountText;

    [Header("Upgrade Cost")]
    public Text _upgradeCostText;
    public Animator _upgradeCostTextAnimator;

    [Header("Current Level")]
    public Image _currentLevelFilledImage;
    public Text _currentLevelText;

    [Header("Particles")]
    public ParticleSystem CoinsRainParticles;
    public ParticleSystemRenderer CoinsRainRenderer;
    public ParticleSystem SparksEffect;

    [Header("Room Background - Props")]
    public Image _roomBackgroundImage;
    public Image _roomBottomBackgroundImage;
    public Image[] _arrayRoomBackgroundPropsImages;
    /// <summary>
    /// Cached transforms of the prop images, filled in Awake in the same order as the images array.
    /// </summary>
    private Transform[] _arrayRoomBackgroundPropsTransforms;
    private int _totalRoomBackgroundProps;

    public Image _roomLeftDoorMaskImage;
    public Image _roomRightDoorMaskImage;


    [Header("Conveyor Hanger")]
    public Transform _conveyorTransform;
    public Animator _conveyorAnimator;
    /// <summary>
    /// Speed to restore when the conveyor is unpaused; PauseConveyorHangerAnimator stores the
    /// current speed here before setting the speed to zero.
    /// </summary>
    private float _conveyorAnimatorSpeedBeforePause;
    /// <summary>
    /// Running total of speed achievements added through UpdateConveyorHangerSpeed, reset to zero
    /// by Reset.
    /// </summary>
    private int _counterSpeedAchievementsReached;

    /// <summary>
    /// Achievement count at which the conveyor reaches its top speed: 1 plus MAX_CONVEYOR_SPEED, so
    /// 5.
    /// </summary>
    private const float MAX_SPEED_ACHIEVEMENTS = 16f;
    private const float MAX_CONVEYOR_SPEED = 4f;

    private RoomConveyorItemController[] _arrayConveyorItemsControllers;
    private int _totalConveyorItems;
    public Image _conveyorRailImage;


    [Header("Locked Room components")]
    public Animator _lockedRoomShutterAnimator;
    public Image _lockedRoomLockedLockImage;
    public Text _lockedRoomRoomNameText;
    public Text _lockedRoomCostToUnlockText;
    public Button _lockedRoomUnlockButton;
    public Text _lockedRoomUnlockText;
    public Image _lockedRoomReadyToUnlockButtonImage;
    public Image _lockedRoomReadyToUnlockButtonGlowImage;
    public Image _lockedRoomLockButtonImage;
    public Image _imgShutterBackground;
    private bool _isGeneratorLoaded;

    [HideInInspector]
    public double WorkCycleTime;
    private double cbTotal;
    private double divider;
    private double time;
    private double totalCostBuyGenerator;
    private double totalCostBuySeller;
    private double totalCostGlobalMultiplier;
    private double totalCostAvailableMultipliers;
    private double totalCostNMultipliers;
    /// <summary>
    /// Upgrade count that the next BuyUpgrade buys, set by CalcGlobalMultiplier;
    /// CalcAvailalbleMultipliers also uses it as its loop counter.
    /// </summary>
    private int available;
    /// <summary>
    /// Cost of one upgrade before the per-upgrade growth factor is applied; CalcCostNMultipliers
    /// and CalcAvailalbleMultipliers scale it by powers of CurrentCoeficient.
    /// </summary>
    private double individualCost;

    /// <summary>
    /// Repeat interval shared by CustomUpdateCalcs and long cycles; CheckTheInvoke compares
    /// _currentInvokeTime against it to choose a timer layout.
    /// </summary>
    private float _halfSecInvokeTime = .5f;
    private float _minimumInvokeTime = .05f;
    private float _currentInvokeTime;
    /// <summary>
    /// When true, CustomUpdate runs from inside CustomUpdateCalcs and does not get its own
    /// repeating invoke.
    /// </summary>
    private bool _useTheSameInvoke;

    [HideInInspector]
    public Transform myTransform;

    /// <summary>
    /// True once a supervised room has enough upgrades: the bar stays full and earnings are added
    /// every half second instead of once per cycle.
    /// </summary>
    private bool _isCycleContinuous = false;
    /// <summary>
    /// Set by TurnOnRoomLights and cleared by TurnOffRoomLights; without a supervisor,
    /// UpdateConveyorHangerSpeed changes the live conveyor speed only while this is true.
    /// </summary>
    private bool _isCycleActive = false;
    /// <summary>
    /// Upgrades a supervised room needs before its cycle becomes continuous, indexed by room; room
    /// indexes past 9 fall outside this table.
    /// </summary>
    private int[] UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS = new int[] { 25, 50, 100, 200, 200, 300, 400, 400, 400, 500 };

    private Color32 _colorTextLocked = new Color32(227, 227, 227, 255);
    private Color32 _colorShutterLocked = new Color32(108, 108, 108, 255);
    private Color32 _colorTextUnlocked = new Color32(253, 220, 125, 255);
    private Color32 _colorShutterUnlocked = new Color32(255, 255, 255, 255);

    private StringBuilder _auxStringBuilder;

    void Awake()
    {
        // Caches the transform so other scripts can read it through a public field.
        myTransform = transform;

        _isGeneratorLoaded = false;

        // Conveyor Hanger
        _totalConveyorItems = _conveyorTransform.childCount;
        _arrayConveyorItemsControllers = new RoomConveyorItemController[_totalConveyorItems];
        for (int i = 0; i < _totalConveyorItems; i++) {
            _arrayConveyorItemsControllers[i] = _conveyorTransform.GetChild(i).GetComponent<RoomConveyorItemController>();
        }


        // Background Props
        _totalRoomBackgroundProps = _arrayRoomBackgroundPropsImages.Length;
        _arrayRoomBackgroundPropsTransforms = new Transform[_totalRoomBackgroundProps];
        for (int i = 0; i < _totalRoomBackgroundProps; i++) {
            _arrayRoomBackgroundPropsTransforms[i] = _arrayRoomBackgroundPropsImages[i].transform;
        }

        // The coin particle material depends on the event of the current level, so MainController
        // and EventController must already be set up when Awake runs.
        CoinsRainRenderer.material = ImageBankEvent.Instance.GetCoinParticlesMaterial(EventController.instance.currentLevelsEvent[MainController.instance.levelID].EventData.jsonid);

        // Button listeners
        _supervisorBuyButton.onClick.AddListener(() => { BuySupervisor(); });
        _startCycleButton.onClick.AddListener(() => { StartWorkCycle(); });

        // GlowImage
        _imgSupervisorGlow.enabled = false;
    }

    void Start()
    {
        _supervisorBuyButtonText.text = Language.GetText("WORD_HIREMANAGER");
        _lockedRoomUnlockText.text = Language.GetText("WORD_UNLOCK");

        // NOTE: Start with conveyor shaft paused
        PauseConveyorHangerAnimator();
    }

    public void Initialize()
    {
        _isCycleContinuous = false;
        _isCycleActive = false;
        _isGeneratorLoaded = true;

        // Must come before CalcGlobalMultiplier below, because upgrade costs are derived from
        // individualCost.
        individualCost = NewLevelController.instance.CalcSellerIndividualCost(_generatorModel.CurrentCost, _indexRoom);

        // Runs before CalcCurrentBenefit, so currentBenefit here is whatever the field already
        // held.
        SetBarTextValue();
        _supervisorCostText.text = Renmera_script.niceNumber(_generatorModel.SupervisorCost, true, true, false, "", true);

        CalcGlobalMultiplier();

        _currentLevelText.text = _generatorModel.TotalUpgrades.ToString();

        _lockedRoomCostToUnlockText.text = Renmera_script.niceNumber(_generatorModel.CurrentCost, true, true, true, "", true);
        _lockedRoomRoomNameText.text = _generatorModel.Description;

        // Set the right sprites based on the current event 
        SetRoomImagesBasedOnEventType();

        // Every room starts with an empty bar and no stripes; SetCycleAsContinuous fills the bar
        // again further down when the room qualifies.
        _cycleBarFilledImage.fillAmount = 0f;
        DisableCycleBarStripes();



        // Only an owned room has its shutter removed at once; locked rooms keep the shutter and
        // get their unlock state from CustomUpdateCalcs.
        if (_generatorModel.Active) {
            HandleRoomUnlocked(true);
        }

        // Initialize can run again for the same room, so old listeners are removed first to stop a
        // single tap from buying twice.
        _buyUpgradeButton.onClick.RemoveAllListeners();
        _lockedRoomUnlockButton.onClick.RemoveAllListeners();
        _buyUpgradeButton.onClick.AddListener(() => { BuyUpgrade(); });
        _lockedRoomUnlockButton.onClick.AddListener(() => { BuyGenerator(); });

        NewLevelController.CheckAchievements(true, _indexRoom);

        // Picks the visual state from the model: supervised rooms light up on their own, a manual
        // room with FinishTime after StartTime is mid-cycle and keeps running, and any other room
        // is idle and dark.
        if (_generatorModel.SupervisorActive) {
            HandleSupervisorIsActive(true);
        } else if (_generatorModel.FinishTime > _generatorModel.StartTime) {
            TurnOnRoomLights(false);
            UnpauseConveyorHangerAnimator();
        } else {
            TurnOffRoomLights();
        }

        // Benefit and cycle time must be in place before CheckTheInvoke chooses a timer interval
        // and before any cycle is credited.
        CalcCurrentBenefit();
        CalWorkCycleTime();

        // Restores continuous mode for a supervised room that already passed its threshold;
        // passing false hides the countdown through its animator instead of deactivating it.
        if (_generatorModel.SupervisorActive && _generatorModel.TotalUpgrades >= UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS[_indexRoom]) {
            SetCycleAsContinuous(false);
        }
        CheckTheInvoke();


        SetBackgroundProps();
        UpdateNumberConveyorItems();

        SetColorToRoomWalls();
    }

    private void SetColorToRoomWalls()
    {
        // Wall colors are changed only when the aspect ratio string is "43"; the front walls array
        // must be at least as long as the back walls array.
        if (MainController.instance.CurrentAspectRatio == "43") {
            string idEvent = EventController.instance.currentLevelsEvent[MainController.instance.levelID].EventData.jsonid;
            for (int i = 0, count = imgRoomBackWalls.Length; i < count; i++) {
                imgRoomBackWalls[i].color = ImageBankEvent.Instance.GetScrollBackColor(idEvent);
                imgRoomFrontWalls[i].color = ImageBankEvent.Instance.GetScrollFrontColor(idEvent);
            }
        }
    }

    public double GetBenefitPerSecond()
    {
        // Only continuous rooms report a rate, since their income is spread evenly over time;
        // rooms that pay per cycle report 0.
        if (_isCycleContinuous) {
            return currentBenefit / WorkCycleTime;
        }
        return 0;
    }

    public bool IsActive()
    {
        return _generatorModel.Active;
    }

    private void SetBarTextValue()
    {
        if (_isCycleContinuous) {
            // CustomUpdateCalcs calls this every half second, so half of the per-second rate is
            // added per call; with a benefit of 50 and a 10 s cycle, each call adds 2.5.
            NewLevelController.CurrentAmount += currentBenefit / WorkCycleTime / 2;
            NewLevelController.TotalAmount += currentBenefit / WorkCycleTime / 2;
            _cycleBarEarningsText.text = Renmera_script.niceNumber(currentBenefit / WorkCycleTime, true, true, true, "/s", true);
        } else {
            _cycleBarEarningsText.text = Renmera_script.niceNumber(currentBenefit, true, true, true, "", true);
        }
    }

    public void SetGenerator(Generator gen)
    {
        _generatorModel = gen;
    }

    public void SetIndex(int i)
    {
        _indexRoom = i;
    }

    void SetWorkCycleTime()
    {
        // Starts a cycle of length WorkCycleTime from now; with WorkCycleTime 15 and now 1000,
        // FinishTime becomes 1015.
        _generatorModel.StartTime = Renmera_script.GetSecondsNow();
        _generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
    }

    private void SetRoomImagesBasedOnEventType()
    {
        // Background Image
        _roomBackgroundImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.RoomBackground);

        // Background Props
        var currentPropsSprites = ImageBankEvent.Instance.GetRoomPropsSprite();
        for (int j = 0; j < _totalRoomBackgroundProps; j++) {
            _arrayRoomBackgroundPropsImages[j].sprite = currentPropsSprites[j];
        }

        // Item rails
        _conveyorRailImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.ItemRails);

        // Foreground
        _roomBottomBackgroundImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BusinessSeparation);

        _roomLeftDoorMaskImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.ImgRoomLeftDoor);
        _roomRightDoorMaskImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.ImgRoomRightDoor);

        // Conveyor items
        Sprite currentItemSprite = ImageBankEvent.Instance.GetItemSprite(_indexRoom);
        for (int i = 0; i < _totalConveyorItems; i++) {
            _arrayConveyorItemsControllers[i].SetItemImage(currentItemSprite);
            _arrayConveyorItemsControllers[i].SetPulley();
            _arrayConveyorItemsControllers[i].SetRoomIndex(_indexRoom);
        }
    }

    /// <summary>
    /// Advances the cycle bar of an active, non-continuous room, credits a finished cycle and
    /// restarts or stops it. It runs either on its own timer or from CustomUpdateCalcs, depending
    /// on CheckTheInvoke.
    /// </summary>
    void CustomUpdate()
    {
        if (NewLevelController.FinishFirstLoading && _isGeneratorLoaded && _generatorModel.Active && !_isCycleContinuous) {
            if (_generatorModel.SupervisorActive || _generatorModel.FinishTime > _generatorModel.StartTime) {
                // Progress is the percentage of the cycle that has elapsed: start 1000, finish
                // 1010 and now 1004 give 40.
                _generatorModel.Progress = (float)(((Renmera_script.GetSecondsNow() - _generatorModel.StartTime)) * 100 / (_generatorModel.FinishTime - _generatorModel.StartTime));
                _cycleBarFilledImage.fillAmount = (float)_generatorModel.Progress / 100f;
            }

            // Progress can pass 100 when a tick comes late, but only one cycle is credited per
            // tick; time covered by several cycles at once is handled by ResumeGameGenerator.
            if (_generatorModel.Progress >= 100) {
                NewLevelController.CurrentAmount += currentBenefit;
                NewLevelController.TotalAmount += currentBenefit;
                if (_generatorModel.SupervisorActive) {
                    // A supervisor starts the next cycle from now, so any time past the old
                    // FinishTime is dropped.
                    SetWorkCycleTime();
                } else {
                    _generatorModel.StartTime = Renmera_script.GetSecondsNow();
                    // Setting FinishTime equal to StartTime marks the room as idle, and
                    // StartWorkCycle requires exactly that state before it starts a new cycle.
                    _generatorModel.FinishTime = _generatorModel.StartTime;

                    TurnOffRoomLights();
                    PauseConveyorHangerAnimator();
                }

                _generatorModel.Progress = 0;
                _cycleBarFilledImage.fillAmount = 0f;
            }

            // Cycle countdown
            if (_generatorModel.StartTime < _generatorModel.FinishTime) {
                _cycleCountdownText.text = Renmera_script.GetNiceTime(_generatorModel.FinishTime - Renmera_script.GetSecondsNow());
            } else {
                // Idle rooms show a placeholder instead of a countdown.
                _cycleCountdownText.text = "-- : -- : --";
            }
        }
    }


    /// <summary>
    /// Half-second bookkeeping: a locked room updates its unlock state, and an active room
    /// refreshes upgrade costs, bar earnings and supervisor affordability.
    /// </summary>
    void CustomUpdateCalcs()
    {
        if (NewLevelController.FinishFirstLoading && _isGeneratorLoaded) {
            if (!_generatorModel.Active) {
                // The unlock button lights up as soon as the current money covers the room cost.
                if (_generatorModel.CurrentCost > NewLevelController.CurrentAmount) {
                    SetAvailable(false);
                } else {
                    SetAvailable(true);
                }
            } else {
                CalcGlobalMultiplier();
                SetBarTextValue();
                // Once a supervisor is hired or the cycle is continuous, the supervisor button
                // stays as HandleSupervisorIsActive left it.
                if (!_isCycleContinuous && !_generatorModel.SupervisorActive) {
                    _supervisorBuyButton.interactable = NewLevelController.CurrentAmount >= _generatorModel.SupervisorCost;
                    _imgSupervisorGlow.enabled = _supervisorBuyButton.interactable;
                }
            }

            // NOTE: If we are using the halfSeconds we have to update every CustomUpdateCalc call
            if (_useTheSameInvoke) {
                CustomUpdate();
            }
        }
    }

    double CalcFinishTime()
    {
        return _generatorModel.StartTime + WorkCycleTime;
    }

    public void CalWorkCycleTime()
    {
        // Speed achievements divide the base cycle time; a value of 0 means no achievement applies
        // and the base time is used unchanged.
        divider = NewLevelController.getAllAchievementsValues(Achievement.TargetType.SPEED, _indexRoom);
        if (divider == 0) {
            time = _generatorModel.CurrentTime;
        }
        else {
            // With a CurrentTime of 60 and a divider of 4, the cycle lasts 15 seconds.
            time = _generatorModel.CurrentTime / divider;
        }

        WorkCycleTime = time;

        // Cycles of 100 seconds or more do not need a fine-grained bar, so they are updated at the
        // half-second rate.
        if (WorkCycleTime >= 100) {
            _currentInvokeTime = _halfSecInvokeTime;
        } else {
            _currentInvokeTime = _minimumInvokeTime;
        }
        CheckTheInvoke();

        // A cycle in progress keeps its StartTime and gets a new end, so a speed change shortens
        // the running cycle: start 1000, new WorkCycleTime 15 and now 1006 give progress 40.
        if (_generatorModel.Progress > 0) {
            _generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
            _generatorModel.Progress = (float)(((Renmera_script.GetSecondsNow() - _generatorModel.StartTime)) * 100 / (_generatorModel.FinishTime - _generatorModel.StartTime));
        }
    }

    private void StartWorkCycle()
    {
        // A supervised room restarts its own cycles in CustomUpdate, so a manual tap is ignored.
        if (_generatorModel.SupervisorActive) {
            // NOTE: Just te be safe, this should not happen
            return;
        }

        // Only an idle room, with FinishTime equal to StartTime, can start; taps during a running
        // cycle do nothing.
        if (_generatorModel.FinishTime == _generatorModel.StartTime) {
            _generatorModel.Progress = 0;
            SetWorkCycleTime();

            SparksEffect.Play();
            SoundManager.instance.Play("TapMultiplier");

            // Passing false leaves the cycle button non-interactable while the cycle runs;
            // TurnOffRoomLights enables it again when the cycle ends.
            TurnOnRoomLights(false);
            UnpauseConveyorHangerAnimator();
        }
    }

    public void BuyGenerator()
    {
        if (_generatorModel.CurrentCost <= NewLevelController.CurrentAmount) {
            SoundManager.instance.Play("TapButton3");
            _generatorModel.Active = true;
            NewLevelController.CurrentAmount -= _generatorModel.CurrentCost;
            // Benefit is per-upgrade earnings times TotalUpgrades, so a room bought with zero
            // upgrades would earn nothing; it starts at level 1.
            if (_generatorModel.TotalUpgrades == 0) {
                _generatorModel.TotalUpgrades = 1;
            }

            _currentLevelText.text = _generatorModel.TotalUpgrades.ToString();

            HandleRoomUnlocked();

            CalcCurrentBenefit();
            SetBarTextValue();

            NewLevelController.CheckAchievements(false, _indexRoom);
            NewLevelController.CheckAllAchievements();

            UpdateAchievementSlider();

            // NOTE: This will allow us to manually trigger the cycle bar
            _generatorModel.StartTime = Renmera_script.GetSecondsNow();
            _generatorModel.FinishTime = _generatorModel.StartTime;

            // Active has just become true, so the timers are rebuilt to add the CustomUpdate loop
            // that locked rooms do not get.
            CheckTheInvoke();

            // Challenges
            CSChallenges.instance.CheckChallenges(EventChallengeModel.ChallengeType.OPEN);

            // Analytics number businesses from 1, so room index 0 is reported as BUSINESS_1.
            AnalyticController.instance.EventAction(AnalyticController.gameEventAction.OPEN_BUSINESS, 1, "BUSINESS_" + (_indexRoom + 1));
        }
    }

    /// <summary>
    /// Adds upgrades at no cost. Benefit and cycle time are always recalculated, but achievement
    /// checks and level text run only for a positive count.
    /// </summary>
    public void AdUpgrade(int numUpgrade)
    {
        _generatorModel.TotalUpgrades += numUpgrade;

        if (numUpgrade > 0) {
            NewLevelController.CheckAchievements(false, _indexRoom);
            NewLevelController.CheckAllAchievements();
        }

        CalcCurrentBenefit();
        CalWorkCycleTime();

        if (numUpgrade > 0) {
            _currentLevelText.text = _generatorModel.TotalUpgrades.ToString();
            SetBarTextValue();
            UpdateAchievementSlider();
        }
    }

    public void BuyUpgrade()
    {
        // Charges for the count chosen by the last CalcGlobalMultiplier; a count of 0 is priced as
        // a single upgrade.
        totalCostBuySeller = CalcCostNMultipliers(available);
        if (NewLevelController.CurrentAmount >= totalCostBuySeller) {
            // The number of coin particles follows the multiplier: 4 for x1, 7 for x10 and 10 for
            // any other mode.
            if (NewLevelController.GlobalMultiplier == 1) {
                CoinsRainParticles.Emit(4);
            } else if (NewLevelController.GlobalMultiplier == 10) {
                CoinsRainParticles.Emit(7);
            } else {
                CoinsRainParticles.Emit(10);
            }

            CoinsRainParticles.Play();
            SoundManager.instance.Play("TapButton2");

            _generatorModel.TotalUpgrades += available;
            NewLevelController.CurrentAmount -= totalCostBuySeller;

            _currentLevelText.text = _generatorModel.TotalUpgrades.ToString();

            // Recomputes the next upgrade count and cost, and the button state, from the new level
            // and the reduced money.
            CalcGlobalMultiplier();

            NewLevelController.CheckAchievements(false, _indexRoom);
            NewLevelController.CheckAllAchievements();

            UpdateAchievementSlider();

            // Achievement checks above can change the speed divider and benefit, so the cycle time
            // and benefit are recalculated after them.
            CalWorkCycleTime();
            CalcCurrentBenefit();

            _upgradeCostTextAnimator.SetTrigger(Renmera_script.anim_launch);

            if (!_generatorModel.SupervisorActive) {
                _cycleBarEarningsTextAnimator.SetTrigger(Renmera_script.anim_launch);
            }

            // Reaching the threshold while supervised switches the room to continuous mode;
            // CheckTheInvoke then moves it onto the half-second timer.
            if (_generatorModel.SupervisorActive && !_isCycleContinuous && _generatorModel.TotalUpgrades >= UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS[_indexRoom]) {
                SetCycleAsContinuous();
                CheckTheInvoke();
            }

            SetBarTextValue();

            CSChallenges.instance.CheckChallenges(EventChallengeModel.ChallengeType.UPGRADE);
        }
    }

    public void BuySupervisor()
    {
        if (NewLevelController.CurrentAmount >= _generatorModel.SupervisorCost) {
            NewLevelController.CurrentAmount -= _generatorModel.SupervisorCost;
            _generatorModel.SupervisorActive = true;
            TurnOnRoomLights(false);
            HandleSupervisorIsActive();

            SoundManager.instance.Play("BuySupervisor");

            // A cycle already running keeps its elapsed time under the new timing; otherwise a
            // fresh supervised cycle starts now.
            if (_generatorModel.Progress > 0) {
                CalWorkCycleTime();
            } else {
                _generatorModel.StartTime = Renmera_script.GetSecondsNow();
                _generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
                Invoke("DisableAnimatorTouch", 2);
            }


            // NOTE: If this is called when you buy the last upgrade, you won't see the animation
            if (_generatorModel.SupervisorActive && !_isCycleContinuous && _generatorModel.TotalUpgrades >= UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS[_indexRoom]) {
                SetCycleAsContinuous();
                CheckTheInvoke();
            }

            UnpauseConveyorHangerAnimator();

            CSChallenges.instance.CheckChallenges(EventChallengeModel.ChallengeType.MANAGER);
        }
    }

    private void ShowFutureTutorial()
    {
        // Shows tutorial step 20 only when the tutorial reports that step as not yet done.
        if (!Tutorial_script.instance.CheckStepState(20)) {
            Tutorial_script.instance.ShowTutorialStep(20);
        }
    }

    public void UpdateAchievementSlider()
    {
        int currentIndexAchievement = NewLevelController.getCurrentAchievementIndex(_indexRoom);
        Achievement achievementTemp = NewLevelController.getAchievementByIndex(currentIndexAchievement);
        _nextAchievementRewardNumber = achievementTemp.sellerNumber;

        if (achievementTemp.sellerNumber == 25) {
            // The first achievement, at 25 upgrades, is measured from zero: 10 upgrades give 1 -
            // 15/25 = 0.4.
            _currentLevelFilledImage.fillAmount = 1 - ((float)(achievementTemp.sellerNumber - _generatorModel.TotalUpgrades) / (float)achievementTemp.sellerNumber);
        } else {
            Achievement lastAchievementUnlocked = NewLevelController.getAchievementByIndex(currentIndexAchievement - 1);
            // Later achievements are measured from the previous threshold: previous 25, next 50
            // and 30 upgrades give 1 - 20/25 = 0.2.
            _currentLevelFilledImage.fillAmount = 1 - (float)(achievementTemp.sellerNumber - _generatorModel.TotalUpgrades) / (float)(achievementTemp.sellerNumber - lastAchievementUnlocked.sellerNumber);
        }
    }

    public void CalcGlobalMultiplier()
    {
        // GlobalMultiplier selects the buy mode: 0 buys as many as the money allows, -1 buys up to
        // the next achievement, and any other value buys that fixed count.
        available = NewLevelController.GlobalMultiplier;

        if (NewLevelController.GlobalMultiplier == 0) {
            // Look for n Upgrades allowed with current available amount
            available = CalcAvailalbleMultipliers();
        } else if (NewLevelController.GlobalMultiplier == -1) {
            // With the next achievement at 50 and 42 upgrades owned, this buys 8; when no later
            // achievement remains the result is 0 or less, and the room falls back to the
            // affordable maximum.
            available = _nextAchievementRewardNumber - _generatorModel.TotalUpgrades;
            if (available <= 0) {
                // last achievement reached
                available = CalcAvailalbleMultipliers();
            }
        } else {
            available = NewLevelController.GlobalMultiplier;
        }

        // Precio a pagar por el multiplicador
        totalCostGlobalMultiplier = CalcCostNMultipliers(available);

        if (_generatorModel.Active) {
            // The label never shows 0; a zero count is labeled 1, which matches how
            // CalcCostNMultipliers prices it.
            _auxStringBuilder = new StringBuilder().Append(Language.GetText("WORD_OPEN")).Append(" ").Append(available == 0 ? 1 : available);
            _buyUpgradeAmountText.text = _auxStringBuilder.ToString();

            _upgradeCostText.text = Renmera_script.niceNumber(totalCostGlobalMultiplier, true, true, true, "", true);

            // The button is enabled and glows only when the money covers the full cost of the
            // chosen count.
            if (totalCostGlobalMultiplier > NewLevelController.CurrentAmount) {
                _buyUpgradeButton.interactable = false;
                _buyUpgradeAmountText.color = new Color(100 / 255f, 100 / 255f, 100 / 255f);
                _buyUpgradeGlowImage.enabled = false;
            } else {
                _buyUpgradeButton.interactable = true;
                _buyUpgradeAmountText.color = Color.white;
                _buyUpgradeGlowImage.enabled = true;
            }
        }
    }

    /// <summary>
    /// Counts how many upgrades in a row the current money can pay for, by adding each next
    /// upgrade's price until the total exceeds CurrentAmount, with a cap of 2500.
    /// </summary>
    private int CalcAvailalbleMultipliers()
    {
        // Look for n Upgrades allowed with current available amount
        totalCostAvailableMultipliers = 0;
        available = 0;
        while (available < 2500) {
            // The exponent skips upgrades recorded as bought at no cost, so they do not raise the
            // price. With individualCost 4, coefficient 1.07, exponent 0 and 10 money, the totals
            // are 4, 8.28 and 12.86, so the result is 2.
            totalCostAvailableMultipliers += individualCost
                * Math.Pow(
                    _generatorModel.CurrentCoeficient,
                    (_generatorModel.TotalUpgrades - MainController.instance.PData.EventLevels[MainController.instance.levelID].nBuyedUpgradesNoCost[_indexRoom]) + available
                );
            if (totalCostAvailableMultipliers > NewLevelController.CurrentAmount) {
                break;
            }
            available++;
        }

        return available;
    }

    /// <summary>
    /// Returns the total price of n consecutive upgrades as a geometric series starting at the
    /// current price; n of 0 is priced as 1.
    /// </summary>
    private double CalcCostNMultipliers(int n)
    {
        totalCostNMultipliers = 0;
        if (n == 0) {
            n = 1;
        }

        // Closed form of individualCost times c^k times (1 + c + ... + c^(n-1)), where k counts
        // paid upgrades: individualCost 4, c 1.07, k 0 and n 2 give 4 + 4.28 = 8.28.
        totalCostNMultipliers = individualCost
            * (Math.Pow(_generatorModel.CurrentCoeficient, (_generatorModel.TotalUpgrades - MainController.instance.PData.EventLevels[MainController.instance.levelID].nBuyedUpgradesNoCost[_indexRoom]))
                * (1 - Math.Pow(_generatorModel.CurrentCoeficient, n)))
                / (1 - _generatorModel.CurrentCoeficient);

        return totalCostNMultipliers;
    }

    public double CalcCurrentBenefit()
    {
        // Per-upgrade earnings for this room come from the level controller and are scaled by the
        // upgrade count: 2.5 per upgrade with 10 upgrades gives 25 per cycle.
        cbTotal = NewLevelController.GetCurrentBenefit(_indexRoom, _generatorModel.CurrentBenefit);
        cbTotal *= _generatorModel.TotalUpgrades;
        currentBenefit = cbTotal;
        return cbTotal;
    }

    /// <summary>
    /// Must be rerun whenever the base cost or the cost modifiers change, since every upgrade price
    /// is derived from this value.
    /// </summary>
    public void CalcSellerIndividualCost()
    {
        individualCost = NewLevelController.instance.CalcSellerIndividualCost(_generatorModel.CurrentCost, _indexRoom);
    }

    public Generator GetGenerator()
    {
        return _generatorModel;
    }

    // NOTE: This methoh doesn't only resume workcycles
    public double ResumeGameGenerator(double timeTravel = 0, bool updateClick = false)
    {
        // NOTE: Negative time cannot be processed. Don't even try it Bro.
        if (timeTravel < 0) {
            return 0;
        }

        // lCurrentAmount and lTotalAmount gather the same earnings; the method returns
        // lTotalAmount, and when updateClick is false it also adds the earnings to the level
        // totals.
        double totalProfit = 0, lCurrentAmount = 0, lTotalAmount = 0, nTotalAmountInPause = 0;
        double cycles, bst, cyclesWithBonus = 0, cyclesNormal = 0;
        float multiAd = 0;
        double benefitCycle = 0;
        double endTimeGamePlay = Renmera_script.GetSecondsNow();

        // NOTE: Use cycles only if the gen is active
        if ((_generatorModel.Active && _generatorModel.Progress > 0) || (_generatorModel.Active && _generatorModel.SupervisorActive)) {
            // Whole cycles elapsed: a 10 s cycle and 35 s away give 3.
            cycles = Math.Floor(timeTravel / WorkCycleTime);

            // If the ad booster lasts past the whole absence, every cycle is boosted; if it ends
            // during the absence, only the cycles that fit before its end are boosted. TimeOnPause
            // 100, booster end 125, a 10 s cycle and 35 s away give floor(25 / 10) = 2.
            if (NewLevelController.TimeOnPause + timeTravel < MainController.instance.PData.EventLevels[MainController.instance.levelID].TimeFinishAdBooster) {
                cyclesWithBonus = cycles;
            }
            else if (NewLevelController.TimeOnPause < MainController.instance.PData.EventLevels[MainController.instance.levelID].TimeFinishAdBooster) {
                cyclesWithBonus = Math.Floor((MainController.instance.PData.EventLevels[MainController.instance.levelID].TimeFinishAdBooster - NewLevelController.TimeOnPause) / WorkCycleTime);
            }


            // A manual room stops after one cycle, so at most one cycle is paid however long the
            // absence was, and the room is then left idle.
            if (!_generatorModel.SupervisorActive && _generatorModel.Progress > 0) {
                if (cycles >= 1) {
                    if (cyclesWithBonus >= 1) {
                        NewLevelController.AdMultiplier = MainController.instance.PData.EventLevels[MainController.instance.levelID].ExtraMultiplierAdBooster;
                    }

                    benefitCycle = CalcCurrentBenefit();

                    if (cyclesNormal >= 1) {
                        benefitCycle = benefitCycle * multiAd;
                    }

                    totalProfit += benefitCycle;
                    lCurrentAmount += benefitCycle;
                    lTotalAmount += benefitCycle;
                    _generatorModel.Progress = 0;
                    _generatorModel.StartTime = endTimeGamePlay;
                    _generatorModel.FinishTime = _generatorModel.StartTime;
                } else {
                    // Less than one cycle has passed; with timeTravel 0 the cycle end is set again
                    // from the current WorkCycleTime.
                    if (timeTravel == 0) {
                        _generatorModel.StartTime += WorkCycleTime * cycles;
                        _generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
                    }
                }
            } else {
                double cAmount = 0, cAmount2 = 0, cAmountTotal = 0;
                if (cyclesWithBonus == cycles) {
                    NewLevelController.AdMultiplier = MainController.instance.PData.EventLevels[MainController.instance.levelID].ExtraMultiplierAdBooster;
                    benefitCycle = CalcCurrentBenefit();

                    if (cyclesNormal < cyclesWithBonus) {
                        cAmount += benefitCycle * cyclesNormal * multiAd;
                    } else if (cyclesNormal == cyclesWithBonus) {
                        cAmount += benefitCycle * cyclesWithBonus;
                    }

                    // With every cycle boosted, the benefit computed under the booster multiplier
                    // is paid once per boosted cycle.
                    cAmount += benefitCycle * Math.Abs(cyclesWithBonus - cyclesNormal);
                } else {
                    // In the example above, 2 of the 3 cycles are boosted and the remaining one is
                    // paid at the normal rate further down.
                    double cyclesTemp = cycles; // NOTE: Remaining cycles counter

                    if (cyclesWithBonus > 0) { // NOTE: cyclesWithBonus is always equal or lower than the number of iterations or cycles
                        NewLevelController.AdMultiplier = MainController.instance.PData.EventLevels[MainController.instance.levelID].ExtraMultiplierAdBooster;
                        benefitCycle = CalcCurrentBenefit();

                        if (cyclesNormal < cyclesWithBonus) {
                            cAmount += benefitCycle * cyclesNormal * multiAd;
                            cyclesTemp -= cyclesWithBonus;
                        } else if (cyclesNormal == cyclesWithBonus) {
                            cAmount += benefitCycle * cyclesWithBonus;
                            cyclesTemp -= cyclesWithBonus;
                        } else {
                            cyclesTemp -= cyclesNormal;
                        }

                        cAmount += benefitCycle * Math.Abs(cyclesWithBonus - cyclesNormal);
                    } else if (cyclesNormal > 0 && cyclesNormal < cycles) { // NOTE: extra validatiocn added to avoid issues
                        NewLevelController.AdMultiplier = 0;
                        benefitCycle = CalcCurrentBenefit();

                        cAmount2 += benefitCycle * cyclesNormal * multiAd;
                        cyclesTemp -= cyclesNormal;
                    }

                    // Cycles left over after the boosted ones are paid with the ad multiplier
                    // cleared.
                    NewLevelController.AdMultiplier = 0;
                    benefitCycle = CalcCurrentBenefit();
                    cAmount2 += benefitCycle * cyclesTemp;
                }

                cAmountTotal = cAmount + cAmount2;

                totalProfit += cAmountTotal;

                lCurrentAmount += cAmountTotal;
                lTotalAmount += cAmountTotal;

                if (cycles >= 1) {
                    // The supervised cycle moves forward by the cycles paid; 3 cycles of 10 s move
                    // StartTime by 30, capped at the current time so a cycle never starts in the
                    // future.
                    _generatorModel.StartTime += (WorkCycleTime * cycles);

                    if (_generatorModel.StartTime > endTimeGamePlay) {
                        _generatorModel.StartTime = endTimeGamePlay;
                    }
                    _generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
                }
            }
        }

        // Cleared here because the branches above leave the booster multiplier set for later
        // benefit calculations.
        NewLevelController.AdMultiplier = 0;

        if (!updateClick) {
            NewLevelController.CurrentAmount += totalProfit;
            NewLevelController.TotalAmount += lCurrentAmount;
            NewLevelController.TotalAmountInPause += lTotalAmount;
        }

        return lTotalAmount;
    }

    /// <summary>
    /// Stops the timers, clears continuous mode and makes the room idle; resetAll also removes the
    /// supervisor and closes the shutter. Active is not changed here, so CheckTheInvoke restarts
    /// the timers based on its current value.
    /// </summary>
    public void Reset(bool resetAll = true)
    {
        CancelInvoke("CustomUpdate");
        CancelInvoke("CustomUpdateCalcs");

        TurnOffRoomLights();

        _isCycleContinuous = false;
        DisableCycleBarStripes();

        _generatorModel.Progress = 0;
        _generatorModel.StartTime = Renmera_script.GetSecondsNow();
        _generatorModel.FinishTime = _generatorModel.StartTime;

        _counterSpeedAchievementsReached = 0;
        // Unpausing then pausing leaves the conveyor stopped with a stored speed of 1, even if it
        // was already paused, where a single pause would store 0.
        _conveyorAnimatorSpeedBeforePause = 1f;
        UnpauseConveyorHangerAnimator();
        PauseConveyorHangerAnimator();

        ShowCycleCountdown();

        if (resetAll) {
            _generatorModel.SupervisorActive = false;
            ShowSupervisorBuyButton();
            ShowLockedRoom();
        }

        CalcCurrentBenefit();
        CheckTheInvoke();
    }

    public bool AutoStartEnabled()
    {
        return _generatorModel.SupervisorActive;
    }

    /// <summary>
    /// Both invokes are cancelled first so that repeated calls never stack timers. Continuous rooms
    /// and rooms with long cycles use one half-second timer that also drives CustomUpdate; other
    /// active rooms get a separate fast CustomUpdate loop.
    /// </summary>
    private void CheckTheInvoke()
    {
        CancelInvoke("CustomUpdate");
        CancelInvoke("CustomUpdateCalcs");

        if (_isCycleContinuous) {
            _useTheSameInvoke = true;
            InvokeRepeating("CustomUpdateCalcs", 0, _halfSecInvokeTime);
        } else if (_currentInvokeTime == _halfSecInvokeTime && _generatorModel.Active) {
            _useTheSameInvoke = true;
            InvokeRepeating("CustomUpdateCalcs", 0, _halfSecInvokeTime);
        } else {
            if (_generatorModel.Active) {
                InvokeRepeating("CustomUpdate", 0, _currentInvokeTime);
            }
            InvokeRepeating("CustomUpdateCalcs", 0, _halfSecInvokeTime);
        }
    }

    /// <summary>
    /// Shows the locked shutter panel and rebinds its animator so the shutter starts from its
    /// initial pose.
    /// </summary>
    private void ShowLockedRoom(bool isOnStart = false)
    {
        EnabledPanel.SetActive(false);
        _enabledPanelAnimator.enabled = false;
        DisabledPanel.SetActive(true);
        _lockedRoomShutterAnimator.Rebind();
    }

    private void HandleRoomUnlocked(bool isOnStart = false)
    {
        // During Initialize the panels switch at once; after a purchase the shutter hide animation
        // plays first and the panels switch 0.35 s later.
        if (isOnStart) {
            EnabledPanel.SetActive(true);
            _enabledPanelAnimator.enabled = true;
            _enabledPanelAnimator.Rebind();
            DisabledPanel.SetActive(false);

            if (_generatorModel.SupervisorActive) {
                UnpauseConveyorHangerAnimator();
            }
        } else {
            _lockedRoomShutterAnimator.SetTrigger(Renmera_script.anim_hide);
            Invoke("HandleRoomUnlockedDelayed", 0.35f);
        }
    }

    private void HandleRoomUnlockedDelayed()
    {
        EnabledPanel.SetActive(true);
        _enabledPanelAnimator.enabled = true;
        _enabledPanelAnimator.Rebind();
        DisabledPanel.SetActive(false);
    }

    private void SetAvailable(bool active)
    {
        // A room the player can afford shows the ready button and glow and hides the lock images;
        // otherwise the reverse.
        _lockedRoomReadyToUnlockButtonGlowImage.enabled = _lockedRoomReadyToUnlockButtonImage.enabled = active;
        _lockedRoomLockButtonImage.enabled = _lockedRoomLockedLockImage.enabled = !active;

        if (active) {
            _lockedRoomRoomNameText.color = _colorTextUnlocked;
            _imgShutterBackground.color = _colorShutterUnlocked;
        } else {
            _lockedRoomRoomNameText.color = _colorTextLocked;
            _imgShutterBackground.color = _colorShutterLocked;
        }
    }

    private void DisableCycleBarStripes()
    {
        _cycleBarStripesImage.enabled = false;
        _cycleBarStripesAnimator.enabled = false;
    }

    private void EnableCycleBarStripes()
    {
        _cycleBarStripesImage.enabled = true;
        _cycleBarStripesAnimator.enabled = true;
        _cycleBarStripesAnimator.Rebind();
    }

    /// <summary>
    /// The bar is pinned full and animated with stripes, since earnings are now shown per second
    /// rather than per cycle.
    /// </summary>
    private void SetCycleAsContinuous(bool isOnStart = false)
    {
        _isCycleContinuous = true;
        _cycleBarFilledImage.fillAmount = 1f;
        EnableCycleBarStripes();

        if (isOnStart) {
            _cycleCountdownParentGO.SetActive(false);
        } else {
            _cycleCountdownAnimator.SetTrigger(Renmera_script.anim_hide);
        }
    }

    private void ShowCycleCountdown()
    {
        _cycleCountdownParentGO.SetActive(true);
        _cycleCountdownAnimator.Rebind();
    }

    /// <summary>
    /// The supervisor panel hides at once during Initialize; after a purchase its hide animation
    /// plays and the object is deactivated 0.5 s later. Both paths light the room without making
    /// the cycle button interactable.
    /// </summary>
    private void HandleSupervisorIsActive(bool isOnStart = false)
    {
        if (isOnStart) {
            _supervisorParentGO.SetActive(false);
        } else {
            _supervisorBuyButton.interactable = false;
            _imgSupervisorGlow.enabled = false;
            _supervisorParentAnimator.SetTrigger(Renmera_script.anim_hide);
            Invoke("DeactivateBuySupervisorGO", 0.5f);
        }

        TurnOnRoomLights(false);
    }

    private void DeactivateBuySupervisorGO()
    {
        _supervisorParentGO.SetActive(false);
    }

    /// <summary>
    /// Puts the hire button back in its disabled state; CustomUpdateCalcs enables it again once the
    /// money covers the cost.
    /// </summary>
    private void ShowSupervisorBuyButton()
    {
        _supervisorParentGO.SetActive(true);
        _supervisorParentAnimator.Rebind();
        _supervisorBuyButton.interactable = false;
        _imgSupervisorGlow.enabled = false;
    }

    private void SetBackgroundProps()
    {
        // Seeding with the room index gives each room the same prop layout on every load, with
        // roughly half the props shown; it also resets Unity's shared random sequence.
        Random.InitState(_indexRoom);
        for (int j = 0; j < _totalRoomBackgroundProps; j++) {
            _arrayRoomBackgroundPropsImages[j].enabled = (Random.Range(0, 2) == 0);
        }
    }

    private void UnpauseConveyorHangerAnimator()
    {
        _conveyorAnimator.speed = _conveyorAnimatorSpeedBeforePause;
    }

    private void PauseConveyorHangerAnimator()
    {
        _conveyorAnimatorSpeedBeforePause = _conveyorAnimator.speed;
        _conveyorAnimator.speed = 0;
    }


    // Update conveyor animator speed
    public void UpdateConveyorHangerSpeed(int counterSpeedAchievements, bool isOnStart)
    {
        _counterSpeedAchievementsReached += counterSpeedAchievements;

        // Each speed achievement adds a quarter to the speed: 4 achievements give 1 + (4 / 16) * 4
        // = 2, and 16 give 5.
        float conveyorSpeed = 1f + (_counterSpeedAchievementsReached / MAX_SPEED_ACHIEVEMENTS) * MAX_CONVEYOR_SPEED;

        // Change the speed always if the supervisor is active
        if (!_generatorModel.SupervisorActive) {
            // Without a supervisor the new speed is stored as the unpause speed and applied at
            // once only while a cycle is running, so a dark room stays still.
            _conveyorAnimatorSpeedBeforePause = conveyorSpeed;

            if (_isCycleActive) {
                _conveyorAnimator.speed = conveyorSpeed;
            }

            return;
        }

        _conveyorAnimator.speed = conveyorSpeed;
    }

    private void UpdateNumberConveyorItems()
    {
        // Fixed patterns of visible items per room index; rooms 3 to 9 need at least five conveyor
        // items.
        switch (_indexRoom) {
            case 3:
            case 4:
            case 5:
                _arrayConveyorItemsControllers[0].SetEnabled(false);
                _arrayConveyorItemsControllers[1].SetEnabled(true);
                _arrayConveyorItemsControllers[2].SetEnabled(true);
                _arrayConveyorItemsControllers[3].SetEnabled(true);
                _arrayConveyorItemsControllers[4].SetEnabled(true);
                break;

            case 6:
            case 7:
                _arrayConveyorItemsControllers[0].SetEnabled(true);
                _arrayConveyorItemsControllers[1].SetEnabled(false);
                _arrayConveyorItemsControllers[2].SetEnabled(true);
                _arrayConveyorItemsControllers[3].SetEnabled(false);
                _arrayConveyorItemsControllers[4].SetEnabled(true);
                break;

            case 8:
            case 9:
                _arrayConveyorItemsControllers[0].SetEnabled(false);
                _arrayConveyorItemsControllers[1].SetEnabled(true);
                _arrayConveyorItemsControllers[2].SetEnabled(false);
                _arrayConveyorItemsControllers[3].SetEnabled(true);
                _arrayConveyorItemsControllers[4].SetEnabled(false);
                break;

            default:
                for (int i = 0; i < _totalConveyorItems; i++) {
                    _arrayConveyorItemsControllers[i].SetEnabled(true);
                }
                break;
        }
    }

    /// <summary>
    /// The cycle button is disabled by default while lit, so a running cycle cannot be started
    /// twice.
    /// </summary>
    private void TurnOnRoomLights(bool makeCycleButtonInteractable = true)
    {
        // Background
        _roomBackgroundImage.color = _roomBottomBackgroundImage.color = Color.white;
        for (int j = 0; j < _totalRoomBackgroundProps; j++) {
            _arrayRoomBackgroundPropsImages[j].color = Color.white;
        }

        _roomRightDoorMaskImage.color = _roomLeftDoorMaskImage.color = Color.white;

        // Conveyor items
        for (int i = 0; i < _totalConveyorItems; i++) {
            _arrayConveyorItemsControllers[i].TurnOnLight();
        }

        // Conveyor Rails
        _conveyorRailImage.color = Color.white;


        // Enable cycle control controls
        _isCycleActive = true;
        _switchGreenLightImage.enabled = true;
        _switchRedLightImage.enabled = false;
        _startCycleButton.interactable = makeCycleButtonInteractable;
    }


    private void TurnOffRoomLights()
    {
        // Background
        _roomBackgroundImage.color = _roomBottomBackgroundImage.color = Renmera_script.COLOR_ROOM_INACTIVE;
        for (int j = 0; j < _totalRoomBackgroundProps; j++) {
            _arrayRoomBackgroundPropsImages[j].color = Renmera_script.COLOR_ROOM_INACTIVE;
        }

        _roomRightDoorMaskImage.color = _roomLeftDoorMaskImage.color = Renmera_script.COLOR_ROOM_INACTIVE;



        // Conveyor items
        for (int i = 0; i < _totalConveyorItems; i++) {
            _arrayConveyorItemsControllers[i].TurnOffLight();
        }

        // Conveyor Rails
        _conveyorRailImage.color = Renmera_script.COLOR_ROOM_INACTIVE;


        // Disable cycle control controls
        _isCycleActive = false;
        _switchGreenLightImage.enabled = false;
        _switchRedLightImage.enabled = true;
        // An idle room always accepts a tap to start its next cycle.
        _startCycleButton.interactable = true;
    }

    /// <summary>
    /// Unity calls this when the renderer leaves every camera's view; the conveyor and stripe
    /// animators are turned off while off screen.
    /// </summary>
    private void OnBecameInvisible()
    {
        if (_conveyorAnimator.isActiveAndEnabled) {
            if (_isCycleContinuous) {
                _cycleBarStripesAnimator.enabled = false;
            }
            _conveyorAnimator.enabled = false;
        }
    }

    private void OnBecameVisible()
    {
        // The animators are turned back on only if OnBecameInvisible had turned them off, so their
        // state is kept otherwise.
        if (!_conveyorAnimator.isActiveAndEnabled) {
            if (_isCycleContinuous) {
                _cycleBarStripesAnimator.enabled = true;
            }
            _conveyorAnimator.enabled = true;
        }
    }
}

/*
 * Drives one room of an idle-income game: it shows a Generator model's state on the UI, runs its
 * timed work cycles and credits earnings to AccountManager_Script. SetGenerator and SetIndex must
 * be called before Initialize, which builds the UI and then schedules CustomUpdate and
 * CustomUpdateCalcs through CheckTheInvoke. CustomUpdate advances the cycle bar and pays out when
 * it finishes; CustomUpdateCalcs refreshes costs and button states every half second. StartTime
 * equal to FinishTime means no cycle is running. Upgrades, the supervisor and enough upgrades can
 * make the cycle continuous, after which income is paid per tick instead of per cycle.
 * ResumeGameGenerator credits earnings for time spent away.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Generator_Script : MonoBehaviour
{
	/// <summary>
	/// Room index; it selects this room's entry in UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS, deals,
	/// achievements and sprites.
	/// </summary>
	private int _indexRoom;

	/// <summary>
	/// Model that holds this room's persisted state (costs, upgrades, times, progress); it is
	/// assigned through SetGenerator before Initialize.
	/// </summary>
	private Generator _generatorModel;

	/// <summary>
	/// Payout of one full cycle, as computed by CalcCurrentBenefit with overrideBenefit true.
	/// </summary>
	public double currentBenefit;

	/// <summary>
	/// Upgrade count of the next achievement milestone, set by UpdateAchievementSlider and used
	/// when GlobalMultiplier is -1.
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

	public Color32 _cycleBarColorDefault;

	public Color32 _cycleBarColorDeal;

	public Animator _cycleBarEarningsTextAnimator;

	[Header("Cycle Switch")]
	public Image _switchGreenLightImage;

	public Image _switchRedLightImage;

	[Header("Cycle Countdown")]
	public GameObject _cycleCountdownParentGO;

	public Animator _cycleCountdownAnimator;

	public Text _cycleCountdownText;

	[Header("Cycle Multipler")]
	public Animator _cycleMultiplerAnimator;

	public Image _cycleMultiplierColorImage;

	public Text _cycleMultiplierText;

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
	public ParticleSystem BillsRain;

	public ParticleSystem SparksEffect;

	[Header("Room Background - Props")]
	public Image _roomBackgroundImage;

	public Image _roomBottomBackgroundImage;

	public Image[] _arrayRoomBackgroundPropsImages;

	private Transform[] _arrayRoomBackgroundPropsTransforms;

	private int _totalRoomBackgroundProps;

	public Image _roomLeftDoorMaskImage;

	public Image _roomRightDoorMaskImage;

	[Header("Conveyor Hanger")]
	public Transform _conveyorTransform;

	public Animator _conveyorAnimator;

	/// <summary>
	/// Speed restored by UnpauseConveyorHangerAnimator; PauseConveyorHangerAnimator saves the
	/// current speed here before setting it to 0.
	/// </summary>
	private float _conveyorAnimatorSpeedBeforePause;

	/// <summary>
	/// Running total of speed achievements, accumulated by UpdateConveyorHangerSpeed and cleared by
	/// Reset.
	/// </summary>
	private int _counterSpeedAchievementsReached;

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

	/// <summary>
	/// Length of one cycle in seconds, set by CalWorkCycleTime.
	/// </summary>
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
	/// Number of upgrades the buy button currently offers; CalcGlobalMultiplier sets it and
	/// BuyUpgrade reads it, so it holds whatever the last CalcGlobalMultiplier produced.
	/// </summary>
	private int available;

	/// <summary>
	/// Base cost of one upgrade before the per-level coefficient is applied; Initialize and
	/// CalcSellerIndividualCost set it.
	/// </summary>
	private double individualCost;

	/// <summary>
	/// Repeat interval for CustomUpdate: 0.5 s for cycles of 100 s or more, otherwise 0.05 s.
	/// </summary>
	private float _currentInvokeTime;

	/// <summary>
	/// When true, CustomUpdateCalcs also calls CustomUpdate, so a single half-second timer drives
	/// both.
	/// </summary>
	private bool _useTheSameInvoke;

	private float _halfSecInvokeTime = 0.5f;

	private float _minimumInvokeTime = 0.05f;

	/// <summary>
	/// Upgrade count a supervised room needs before its cycle becomes continuous, indexed by room,
	/// so _indexRoom must be 0 to 9.
	/// </summary>
	private int[] UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS = new int[10] { 25, 50, 100, 200, 200, 300, 400, 400, 400, 500 };

	private Color32 _colorTextLocked = new Color32(227, 227, 227, byte.MaxValue);

	private Color32 _colorShutterLocked = new Color32(108, 108, 108, byte.MaxValue);

	private Color32 _colorTextUnlocked = new Color32(253, 220, 125, byte.MaxValue);

	private Color32 _colorShutterUnlocked = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	[HideInInspector]
	public Transform myTransform;

	private MainController _MainController;

	/// <summary>
	/// True once the room pays continuously; CustomUpdate then does nothing and
	/// UpdateCycleBarEarningsText credits income.
	/// </summary>
	private bool _isCycleContinuous;

	/// <summary>
	/// Tracks whether the room lights are on; UpdateConveyorHangerSpeed reads it to decide whether
	/// a new speed applies immediately.
	/// </summary>
	private bool _isCycleActive;

	private StringBuilder _auxStringBuilder;

	/// <summary>
	/// Caches one RoomConveyorItemController per child of the conveyor and the transforms of the
	/// prop images, then wires the supervisor and cycle buttons once. Each conveyor child is
	/// expected to carry the controller.
	/// </summary>
	private void Awake()
	{
		myTransform = base.transform;
		_isGeneratorLoaded = false;
		_totalConveyorItems = _conveyorTransform.childCount;
		_arrayConveyorItemsControllers = new RoomConveyorItemController[_totalConveyorItems];
		for (int i = 0; i < _totalConveyorItems; i++)
		{
			_arrayConveyorItemsControllers[i] = _conveyorTransform.GetChild(i).GetComponent<RoomConveyorItemController>();
		}
		_totalRoomBackgroundProps = _arrayRoomBackgroundPropsImages.Length;
		_arrayRoomBackgroundPropsTransforms = new Transform[_totalRoomBackgroundProps];
		for (int j = 0; j < _totalRoomBackgroundProps; j++)
		{
			_arrayRoomBackgroundPropsTransforms[j] = _arrayRoomBackgroundPropsImages[j].transform;
		}
		_supervisorBuyButton.onClick.AddListener(delegate
		{
			BuySupervisor();
		});
		_startCycleButton.onClick.AddListener(delegate
		{
			StartWorkCycle();
		});
		_imgSupervisorGlow.enabled = false;
	}

	/// <summary>
	/// The conveyor is paused at start so its inspector speed is saved as the speed used on resume.
	/// </summary>
	private void Start()
	{
		_MainController = MainController.instance;
		_supervisorBuyButtonText.text = Language.GetText("WORD_HIREMANAGER");
		_lockedRoomUnlockText.text = Language.GetText("WORD_UNLOCK");
		PauseConveyorHangerAnimator();
	}

	/// <summary>
	/// Builds the whole room view from the model and starts the update timers. Order matters:
	/// individualCost must be set before CalcGlobalMultiplier prices upgrades, and
	/// CalcCurrentBenefit and CalWorkCycleTime must run before the continuous check and
	/// CheckTheInvoke. An unsupervised room whose FinishTime is past StartTime was mid-cycle, so
	/// its lights and conveyor are turned back on.
	/// </summary>
	public void Initialize()
	{
		_isCycleContinuous = false;
		_isCycleActive = false;
		_isGeneratorLoaded = true;
		individualCost = AccountManager_Script.CalcSellerIndividualCost(_generatorModel.CurrentCost, _indexRoom);
		UpdateCycleBarEarningsText();
		_supervisorCostText.text = Renmera_script.niceNumber(_generatorModel.SupervisorCost, true, true, false, string.Empty, true);
		CalcGlobalMultiplier();
		_currentLevelText.text = _generatorModel.TotalUpgrades.ToString();
		_lockedRoomCostToUnlockText.text = Renmera_script.niceNumber(_generatorModel.CurrentCost, true, true, true, string.Empty, true);
		_lockedRoomRoomNameText.text = _generatorModel.Description;
		_lockedRoomRoomNameText.color = _colorTextLocked;
		SetRoomImagesBasedOnWorldType();
		_cycleBarFilledImage.fillAmount = 0f;
		DisableCycleBarStripes();
		if (_generatorModel.Active)
		{
			HandleRoomUnlocked(true);
		}
		// Listeners are removed first so that calling Initialize again does not stack duplicate
		// handlers.
		_buyUpgradeButton.onClick.RemoveAllListeners();
		_lockedRoomUnlockButton.onClick.RemoveAllListeners();
		_buyUpgradeButton.onClick.AddListener(delegate
		{
			BuyUpgrade();
		});
		_lockedRoomUnlockButton.onClick.AddListener(delegate
		{
			BuyGenerator();
		});
		AccountManager_Script.CheckAchievements(true, _indexRoom);
		if (_generatorModel.SupervisorActive)
		{
			HandleSupervisorIsActive(true);
		}
		else
		{
			if (_generatorModel.FinishTime > _generatorModel.StartTime)
			{
				TurnOnRoomLights(makeCycleButtonInteractable: false);
				UnpauseConveyorHangerAnimator();
			}
			else
			{
				TurnOffRoomLights();
			}
			ShowSupervisorBuyButton();
		}
		CalcCurrentBenefit();
		CalWorkCycleTime();
		// A supervised room already past its room threshold resumes in continuous mode.
		if (_generatorModel.SupervisorActive && _generatorModel.TotalUpgrades >= UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS[_indexRoom])
		{
			SetCycleAsContinuous();
		}
		CheckTheInvoke();
		SetBackgroundProps();
		UpdateNumberConveyorItems();
		SetColorToRoomWalls();
	}

	/// <summary>
	/// Recolors the walls only for the "43" aspect ratio; imgRoomFrontWalls must be at least as
	/// long as imgRoomBackWalls.
	/// </summary>
	private void SetColorToRoomWalls()
	{
		if (MainController.instance.CurrentAspectRatio == "43")
		{
			int i = 0;
			for (int total = imgRoomBackWalls.Length; i < total; i++)
			{
				imgRoomBackWalls[i].color = ImageBank.Instance.GetScrollBackColor();
				imgRoomFrontWalls[i].color = ImageBank.Instance.GetScrollFrontColor();
			}
		}
	}

	/// <summary>
	/// In continuous mode each call credits half a second of income, the per-second rate
	/// currentBenefit / WorkCycleTime divided by 2. This matches the 0.5 s repeat of
	/// CustomUpdateCalcs. Example: benefit 100 and cycle 4 s give 25/s, so each call adds 12.5 and
	/// the label shows 25 "/s". Otherwise the label shows the payout of one cycle and nothing is
	/// credited.
	/// </summary>
	private void UpdateCycleBarEarningsText()
	{
		if (_isCycleContinuous)
		{
			AccountManager_Script.CurrentAmount += currentBenefit / WorkCycleTime / 2.0;
			AccountManager_Script.TotalAmount += currentBenefit / WorkCycleTime / 2.0;
			_cycleBarEarningsText.text = Renmera_script.niceNumber(currentBenefit / WorkCycleTime, true, true, true, "/s", true);
		}
		else
		{
			_cycleBarEarningsText.text = Renmera_script.niceNumber(currentBenefit, true, true, true, string.Empty, true);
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

	/// <summary>
	/// Starts a new cycle now; the finish time is WorkCycleTime seconds later.
	/// </summary>
	private void SetWorkCycleTime()
	{
		_generatorModel.StartTime = Renmera_script.GetSecondsNow();
		_generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
	}

	/// <summary>
	/// Switches the cycle bar between deal and default colors. When enabled, a deal for this room
	/// is expected in userDealList, and its multiplier is shown as "x" plus the value. With
	/// isOnAwake the show animation is deferred briefly through ShowMultiplierDelayed. With toReset
	/// the multiplier animator is rebound instead of playing its hide transition.
	/// </summary>
	public void SetDealColor(bool enabled, bool toReset = false, bool isOnAwake = false)
	{
		if (enabled)
		{
			_cycleBarColorImage.color = _cycleBarColorDeal;
			UserDeal userDeal = AccountManager_Script.userDealList.Find((UserDeal item) => item.GeneratorIndex == _indexRoom);
			_cycleMultiplierText.text = "x" + userDeal.Multiplier;
			if (!isOnAwake)
			{
				_cycleMultiplerAnimator.Rebind();
				_cycleMultiplerAnimator.SetBool(Renmera_script.anim_hide, value: false);
				_cycleMultiplerAnimator.SetBool(Renmera_script.anim_show, value: true);
			}
			else
			{
				Invoke("ShowMultiplierDelayed", Time.deltaTime);
			}
			return;
		}
		_cycleBarColorImage.color = _cycleBarColorDefault;
		_cycleMultiplierText.text = string.Empty;
		if (toReset)
		{
			_cycleMultiplerAnimator.Rebind();
		}
		else
		{
			_cycleMultiplerAnimator.SetBool(Renmera_script.anim_show, value: false);
			_cycleMultiplerAnimator.SetBool(Renmera_script.anim_hide, value: true);
		}
	}

	/// <summary>
	/// Applies the world's sprites to the background, props, rail, doors and every conveyor item;
	/// there must be at least _totalRoomBackgroundProps prop sprites.
	/// </summary>
	private void SetRoomImagesBasedOnWorldType()
	{
		_roomBackgroundImage.sprite = ImageBank.Instance.GetRoomBackground();
		Sprite[] roomPropsSprite = ImageBank.Instance.GetRoomPropsSprite();
		for (int i = 0; i < _totalRoomBackgroundProps; i++)
		{
			_arrayRoomBackgroundPropsImages[i].sprite = roomPropsSprite[i];
		}
		_conveyorRailImage.sprite = ImageBank.Instance.GetRoomRail();
		_roomBottomBackgroundImage.sprite = ImageBank.Instance.GetBusinessSeparation();
		_roomLeftDoorMaskImage.sprite = ImageBank.Instance.GetRoomLeftDoor();
		_roomRightDoorMaskImage.sprite = ImageBank.Instance.GetRoomRigtDoor();
		Sprite roomItemSprite = ImageBank.Instance.GetRoomItemSprite(_indexRoom);
		for (int j = 0; j < _totalConveyorItems; j++)
		{
			_arrayConveyorItemsControllers[j].SetItemImage(roomItemSprite);
			_arrayConveyorItemsControllers[j].SetPulley();
			_arrayConveyorItemsControllers[j].SetRoomIndex(_indexRoom);
		}
	}

	/// <summary>
	/// Advances a non-continuous cycle. Progress is the elapsed share in percent; for example
	/// StartTime 100, FinishTime 110 and now 105 give 50, so the bar fills to 0.5. Progress is only
	/// recomputed when a supervisor is active or a cycle is running, so an idle room stays where it
	/// is.
	/// </summary>
	private void CustomUpdate()
	{
		if (AccountManager_Script.FinishFirstLoading && _isGeneratorLoaded && _generatorModel.Active && !_isCycleContinuous)
		{
			if (_generatorModel.SupervisorActive || _generatorModel.FinishTime > _generatorModel.StartTime)
			{
				_generatorModel.Progress = (float)((Renmera_script.GetSecondsNow() - _generatorModel.StartTime) * 100.0 / (_generatorModel.FinishTime - _generatorModel.StartTime));
				_cycleBarFilledImage.fillAmount = (float)_generatorModel.Progress / 100f;
			}
			// At 100 percent one payout is credited. A supervised room starts the next cycle at
			// once; otherwise the room goes idle (StartTime equals FinishTime) until the player
			// starts it again.
			if (_generatorModel.Progress >= 100.0)
			{
				AccountManager_Script.CurrentAmount += currentBenefit;
				AccountManager_Script.TotalAmount += currentBenefit;
				if (_generatorModel.SupervisorActive)
				{
					SetWorkCycleTime();
				}
				else
				{
					_generatorModel.StartTime = Renmera_script.GetSecondsNow();
					_generatorModel.FinishTime = _generatorModel.StartTime;
					TurnOffRoomLights();
					PauseConveyorHangerAnimator();
				}
				_generatorModel.Progress = 0.0;
				_cycleBarFilledImage.fillAmount = 0f;
			}
			if (_generatorModel.StartTime < _generatorModel.FinishTime)
			{
				_cycleCountdownText.text = Renmera_script.GetNiceTime(_generatorModel.FinishTime - Renmera_script.GetSecondsNow());
			}
			else
			{
				_cycleCountdownText.text = "-- : -- : --";
			}
		}
	}

	/// <summary>
	/// Half-second refresh. A locked room toggles its unlock look depending on whether the player
	/// can afford it; an unlocked room re-prices the upgrade button and updates the earnings label.
	/// It also runs CustomUpdate when a single timer is in use.
	/// </summary>
	private void CustomUpdateCalcs()
	{
		if (AccountManager_Script.FinishFirstLoading && _isGeneratorLoaded)
		{
			if (!_generatorModel.Active)
			{
				if (_generatorModel.CurrentCost > AccountManager_Script.CurrentAmount)
				{
					SetAvailable(active: false);
				}
				else
				{
					SetAvailable(active: true);
				}
			}
			else
			{
				CalcGlobalMultiplier();
				UpdateCycleBarEarningsText();
				if (!_isCycleContinuous && !_generatorModel.SupervisorActive)
				{
					_supervisorBuyButton.interactable = AccountManager_Script.CurrentAmount >= _generatorModel.SupervisorCost;
					_imgSupervisorGlow.enabled = _supervisorBuyButton.interactable;
				}
			}
			if (_useTheSameInvoke)
			{
				CustomUpdate();
			}
		}
	}

	private double CalcFinishTime()
	{
		return _generatorModel.StartTime + WorkCycleTime;
	}

	/// <summary>
	/// The cycle length is the base time divided by the speed achievement value; for example 60 s
	/// with a value of 4 gives 15 s. A value of 0 leaves the base time unchanged. Cycles of 100 s
	/// or more are checked only every half second.
	/// </summary>
	public void CalWorkCycleTime()
	{
		divider = AccountManager_Script.getAllAchievementsValues(Achievement.TargetType.SPEED, _indexRoom);
		time = ((divider != 0.0) ? (_generatorModel.CurrentTime / divider) : _generatorModel.CurrentTime);
		WorkCycleTime = time;
		if (WorkCycleTime >= 100.0)
		{
			_currentInvokeTime = _halfSecInvokeTime;
		}
		else
		{
			_currentInvokeTime = _minimumInvokeTime;
		}
		CheckTheInvoke();
		// A cycle already in progress keeps its start time, so a faster speed shortens the
		// remaining time and Progress is recomputed against the new finish.
		if (_generatorModel.Progress > 0.0)
		{
			_generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
			_generatorModel.Progress = (float)((Renmera_script.GetSecondsNow() - _generatorModel.StartTime) * 100.0 / (_generatorModel.FinishTime - _generatorModel.StartTime));
		}
	}

	/// <summary>
	/// Only starts when the room is idle, so repeated taps during a cycle do nothing.
	/// </summary>
	public void StartWorkCycle()
	{
		if (_generatorModel.FinishTime == _generatorModel.StartTime)
		{
			_generatorModel.Progress = 0.0;
			SetWorkCycleTime();
			SparksEffect.Play();
			SoundManager.instance.Play("TapMultiplier");
			TurnOnRoomLights(makeCycleButtonInteractable: false);
			UnpauseConveyorHangerAnimator();
		}
	}

	/// <summary>
	/// Unlocks the room if the player can pay for it. A room unlocked with no upgrades gets level 1
	/// so its benefit is not zero. It is left idle, and it reports tutorial, analytics and the rate
	/// screen for specific room indices and business levels.
	/// </summary>
	public void BuyGenerator()
	{
		if (_generatorModel.CurrentCost <= AccountManager_Script.CurrentAmount)
		{
			SoundManager.instance.Play("TapButton3");
			_generatorModel.Active = true;
			AccountManager_Script.CurrentAmount -= _generatorModel.CurrentCost;
			if (_generatorModel.TotalUpgrades == 0)
			{
				_generatorModel.TotalUpgrades = 1;
			}
			_currentLevelText.text = _generatorModel.TotalUpgrades.ToString();
			HandleRoomUnlocked();
			CalcCurrentBenefit();
			UpdateCycleBarEarningsText();
			AccountManager_Script.CheckAchievements(false, _indexRoom);
			AccountManager_Script.CheckAllAchievements(false);
			UpdateAchievementSlider();
			_generatorModel.StartTime = Renmera_script.GetSecondsNow();
			_generatorModel.FinishTime = _generatorModel.StartTime;
			CheckTheInvoke();
			if (_indexRoom == 7)
			{
				Tutorial_script.instance.SetTutorialStepDone(42);
			}
			if (_MainController.PData.BusinessLevel == 0 || _MainController.PData.BusinessLevel == 1)
			{
				if (_MainController.PData.BusinessLevel == 0)
				{
					AnalyticController.instance.SaveLevelOneBusiness(_indexRoom);
				}
				else if (_MainController.PData.Team == Renmera_script.TEAM.MAFIA)
				{
					AnalyticController.instance.SaveLevelTwoIllegalBusiness(_indexRoom);
				}
				else
				{
					AnalyticController.instance.SaveLevelTwoLegalBusiness(_indexRoom);
				}
			}
			if (_MainController.PData.BusinessLevel == 0 && _indexRoom == 9)
			{
				CanvasScreenRate_script.Instance.Show();
			}
		}
	}

	/// <summary>
	/// Adds upgrades without charging for them. Achievements, the level text and the slider update
	/// only for a positive count, while benefit and cycle time are always recomputed.
	/// </summary>
	public void AddSeller(int numSeller)
	{
		_generatorModel.TotalUpgrades += numSeller;
		if (numSeller > 0)
		{
			AccountManager_Script.CheckAchievements(false, _indexRoom);
			AccountManager_Script.CheckAllAchievements(false);
		}
		CalcCurrentBenefit();
		CalWorkCycleTime();
		if (numSeller > 0)
		{
			_currentLevelText.text = _generatorModel.TotalUpgrades.ToString();
			UpdateCycleBarEarningsText();
			UpdateAchievementSlider();
		}
	}

	/// <summary>
	/// Buys the number of upgrades in available at its geometric-series cost and returns without
	/// change if the player cannot afford it. The number of bill particles grows with the purchase
	/// mode (4 for x1, 7 for x10, otherwise 10). Crossing the room threshold while supervised
	/// switches to continuous mode.
	/// </summary>
	public void BuyUpgrade()
	{
		totalCostBuySeller = CalcCostNMultipliers(available);
		if (!(AccountManager_Script.CurrentAmount >= totalCostBuySeller))
		{
			return;
		}
		if (AccountManager_Script.GlobalMultiplier == 1)
		{
			BillsRain.Emit(4);
		}
		else if (AccountManager_Script.GlobalMultiplier == 10)
		{
			BillsRain.Emit(7);
		}
		else
		{
			BillsRain.Emit(10);
		}
		BillsRain.Play();
		SoundManager.instance.Play("TapButton2");
		_generatorModel.TotalUpgrades += available;
		AccountManager_Script.CurrentAmount -= totalCostBuySeller;
		_currentLevelText.text = _generatorModel.TotalUpgrades.ToString();
		CalcGlobalMultiplier();
		AccountManager_Script.CheckAchievements(false, _indexRoom);
		AccountManager_Script.CheckAllAchievements(false);
		UpdateAchievementSlider();
		CalWorkCycleTime();
		CalcCurrentBenefit();
		_upgradeCostTextAnimator.SetTrigger(Renmera_script.anim_launch);
		if (!_generatorModel.SupervisorActive)
		{
			_cycleBarEarningsTextAnimator.SetTrigger(Renmera_script.anim_launch);
		}
		if (_generatorModel.SupervisorActive && !_isCycleContinuous && _generatorModel.TotalUpgrades >= UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS[_indexRoom])
		{
			SetCycleAsContinuous();
			CheckTheInvoke();
		}
		UpdateCycleBarEarningsText();
		CanvasScreenRewards_script.Instance.CheckChallenges(MainChallengeModel.ChallengeType.UPGRADES);
	}

	/// <summary>
	/// If a cycle is under way, CalWorkCycleTime keeps its start time and progress; otherwise a new
	/// cycle starts now, because a supervisor keeps cycles running.
	/// </summary>
	public void BuySupervisor()
	{
		if (AccountManager_Script.CurrentAmount >= _generatorModel.SupervisorCost)
		{
			AccountManager_Script.CurrentAmount -= _generatorModel.SupervisorCost;
			_generatorModel.SupervisorActive = true;
			TurnOnRoomLights(makeCycleButtonInteractable: false);
			HandleSupervisorIsActive();
			SoundManager.instance.Play("BuySupervisor");
			if (_generatorModel.Progress > 0.0)
			{
				CalWorkCycleTime();
			}
			else
			{
				_generatorModel.StartTime = Renmera_script.GetSecondsNow();
				_generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
			}
			if (_generatorModel.SupervisorActive && _generatorModel.TotalUpgrades >= UPGRADES_NEED_TO_MADE_CYCLE_CONTINUOUS[_indexRoom])
			{
				SetCycleAsContinuous();
				CheckTheInvoke();
			}
			UnpauseConveyorHangerAnimator();
		}
	}

	/// <summary>
	/// Fills the level bar between the previous and the next milestone. Example: previous 25, next
	/// 50 and 30 upgrades give 1 - 20/25 = 0.2. A milestone of 25 is measured from zero; for
	/// example 10 upgrades give 1 - 15/25 = 0.4.
	/// </summary>
	public void UpdateAchievementSlider()
	{
		int currentAchievementIndex = AccountManager_Script.getCurrentAchievementIndex(_indexRoom);
		Achievement achievementByIndex = AccountManager_Script.getAchievementByIndex(currentAchievementIndex);
		_nextAchievementRewardNumber = achievementByIndex.sellerNumber;
		if (achievementByIndex.sellerNumber == 25)
		{
			_currentLevelFilledImage.fillAmount = 1f - (float)(achievementByIndex.sellerNumber - _generatorModel.TotalUpgrades) / (float)achievementByIndex.sellerNumber;
			return;
		}
		Achievement achievementByIndex2 = AccountManager_Script.getAchievementByIndex(currentAchievementIndex - 1);
		_currentLevelFilledImage.fillAmount = 1f - (float)(achievementByIndex.sellerNumber - _generatorModel.TotalUpgrades) / (float)(achievementByIndex.sellerNumber - achievementByIndex2.sellerNumber);
	}

	/// <summary>
	/// Decides how many upgrades one press buys: GlobalMultiplier 0 means as many as the player can
	/// afford, -1 means up to the next achievement milestone (or as many as affordable if that is
	/// already reached), and any other value is a fixed count. An amount of 0 is shown as 1,
	/// matching CalcCostNMultipliers, which prices 0 as 1.
	/// </summary>
	public void CalcGlobalMultiplier()
	{
		available = AccountManager_Script.GlobalMultiplier;
		if (AccountManager_Script.GlobalMultiplier == 0)
		{
			available = CalcAvailalbleMultipliers();
		}
		else if (AccountManager_Script.GlobalMultiplier == -1)
		{
			available = _nextAchievementRewardNumber - _generatorModel.TotalUpgrades;
			if (available <= 0)
			{
				available = CalcAvailalbleMultipliers();
			}
		}
		else
		{
			available = AccountManager_Script.GlobalMultiplier;
		}
		totalCostGlobalMultiplier = CalcCostNMultipliers(available);
		if (_generatorModel.Active)
		{
			_auxStringBuilder = new StringBuilder().Append(Language.GetText("WORD_OPEN")).Append(" ").Append((available == 0) ? 1 : available);
			_buyUpgradeAmountText.text = _auxStringBuilder.ToString();
			_upgradeCostText.text = Renmera_script.niceNumber(totalCostGlobalMultiplier, true, true, true, string.Empty, true);
			if (totalCostGlobalMultiplier > AccountManager_Script.CurrentAmount)
			{
				_buyUpgradeButton.interactable = false;
				_buyUpgradeAmountText.color = new Color32(100, 100, 100, byte.MaxValue);
				_buyUpgradeGlowImage.enabled = false;
			}
			else
			{
				_buyUpgradeButton.interactable = true;
				_buyUpgradeAmountText.color = Color.white;
				_buyUpgradeGlowImage.enabled = true;
			}
		}
	}

	/// <summary>
	/// Adds the cost of each next upgrade until the running total exceeds CurrentAmount, capped at
	/// 2500. Example: costs 10, 11 and 12.1 with 25 in hand give 10, then 21, then 33.1, which
	/// exceeds 25, so the result is 2. It also overwrites the available field.
	/// </summary>
	private int CalcAvailalbleMultipliers()
	{
		totalCostAvailableMultipliers = 0.0;
		available = 0;
		while (available < 2500)
		{
			totalCostAvailableMultipliers += individualCost * Math.Pow(_generatorModel.CurrentCoeficient, _generatorModel.TotalUpgrades - _MainController.PData.nBuyedUpgradesNoCost[_indexRoom] + available);
			if (totalCostAvailableMultipliers > AccountManager_Script.CurrentAmount)
			{
				break;
			}
			available++;
		}
		return available;
	}

	/// <summary>
	/// Closed-form sum of n geometric upgrade costs starting at the current level k = TotalUpgrades
	/// minus free upgrades: individualCost * c^k * (1 - c^n) / (1 - c). Example: cost 10, c = 1.1,
	/// k = 0, n = 2 gives 10 * 0.21 / 0.1 = 21, which is 10 + 11.
	/// </summary>
	private double CalcCostNMultipliers(int n)
	{
		totalCostNMultipliers = 0.0;
		if (n == 0)
		{
			n = 1;
		}
		totalCostNMultipliers = individualCost * (Math.Pow(_generatorModel.CurrentCoeficient, _generatorModel.TotalUpgrades - _MainController.PData.nBuyedUpgradesNoCost[_indexRoom]) * (1.0 - Math.Pow(_generatorModel.CurrentCoeficient, n))) / (1.0 - _generatorModel.CurrentCoeficient);
		return totalCostNMultipliers;
	}

	/// <summary>
	/// Per-upgrade benefit from AccountManager_Script times TotalUpgrades; for example 5 × 20 =
	/// 100. Passing false returns the value without replacing currentBenefit, which lets the
	/// offline calculation price boosted and unboosted cycles.
	/// </summary>
	public double CalcCurrentBenefit(bool overrideBenefit = true)
	{
		cbTotal = AccountManager_Script.GetCurrentBenefit(_indexRoom, _generatorModel.CurrentBenefit);
		cbTotal *= _generatorModel.TotalUpgrades;
		if (overrideBenefit)
		{
			currentBenefit = cbTotal;
		}
		return cbTotal;
	}

	public void CalcSellerIndividualCost()
	{
		individualCost = AccountManager_Script.CalcSellerIndividualCost(_generatorModel.CurrentCost, _indexRoom);
	}

	public Generator GetGenerator()
	{
		return _generatorModel;
	}

	/// <summary>
	/// Credits earnings for timeTravel seconds away. Only whole cycles count: 95 s at 10 s per
	/// cycle gives 9. For a deal or ad booster that outlasts the absence every cycle counts; if it
	/// expired during the absence, only the cycles before its expiry count. A negative timeTravel
	/// is ignored.
	/// </summary>
	public void ResumeGameGenerator(double timeTravel = 0.0)
	{
		if (timeTravel < 0.0)
		{
			return;
		}
		double adBoostedCycles = 0.0;
		double dealCycles = 0.0;
		float dealMultiplier = 0f;
		double benefit = 0.0;
		double secondsNow = Renmera_script.GetSecondsNow();
		if (_generatorModel.Active && _generatorModel.Progress > 0.0 || (_generatorModel.Active && _generatorModel.SupervisorActive))
		{
			double elapsedCycles = Math.Floor(timeTravel / WorkCycleTime);
			int i = 0;
			for (int count = AccountManager_Script.userDealList.Count; AccountManager_Script.userDealList != null && i < count; i++)
			{
				if (AccountManager_Script.userDealList[i].GeneratorIndex != _indexRoom || !(AccountManager_Script.userDealList[i].ExpireTime > 0.0))
				{
					continue;
				}
				if (_MainController.PData.TimeOnPause + timeTravel < AccountManager_Script.userDealList[i].ExpireTime)
				{
					dealCycles = elapsedCycles;
					dealMultiplier = 1f;	// still running: CalcCurrentBenefit counts it
				}
				else if (_MainController.PData.TimeOnPause < AccountManager_Script.userDealList[i].ExpireTime)
				{
					dealCycles = Math.Floor((AccountManager_Script.userDealList[i].ExpireTime - _MainController.PData.TimeOnPause) / WorkCycleTime);
					dealMultiplier = AccountManager_Script.userDealList[i].Multiplier;
				}
			}
			if (_MainController.PData.TimeOnPause + timeTravel < _MainController.PData.TimeFinishAdBooster)
			{
				adBoostedCycles = elapsedCycles;
			}
			else if (_MainController.PData.TimeOnPause < _MainController.PData.TimeFinishAdBooster)
			{
				adBoostedCycles = Math.Floor((_MainController.PData.TimeFinishAdBooster - _MainController.PData.TimeOnPause) / WorkCycleTime);
			}
			// A manual room mid-cycle earns at most one payout, because without a supervisor it
			// stops after one cycle, and then it goes idle.
			if (!_generatorModel.SupervisorActive && _generatorModel.Progress > 0.0)
			{
				if (elapsedCycles >= 1.0)
				{
					if (adBoostedCycles >= 1.0)
					{
						AccountManager_Script.AdMultiplier = _MainController.PData.Profile.userdata.admultiplier;
					}
					benefit = CalcCurrentBenefit(overrideBenefit: false);
					if (dealCycles >= 1.0)
					{
						benefit *= (double)dealMultiplier;
					}
					AccountManager_Script.CurrentAmount += benefit;
					AccountManager_Script.TotalAmount += benefit;
					AccountManager_Script.TotalAmountInPause += benefit;
					_generatorModel.Progress = 0.0;
					_generatorModel.StartTime = secondsNow;
					_generatorModel.FinishTime = _generatorModel.StartTime;
					TurnOffRoomLights();
					PauseConveyorHangerAnimator();
				}
				else if (timeTravel == 0.0)
				{
					_generatorModel.StartTime += WorkCycleTime * elapsedCycles;
					_generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
				}
			}
			else
			{
				// Supervised rooms split the cycles into ad-boosted and normal ones, pricing each
				// group with its own CalcCurrentBenefit call after AdMultiplier is set. Example:
				// 10 cycles, 4 boosted and no deal give 4 × the boosted benefit plus 6 × the
				// normal benefit.
				double boostedEarnings = 0.0;
				double normalEarnings = 0.0;
				double totalEarnings = 0.0;
				if (adBoostedCycles == elapsedCycles)
				{
					AccountManager_Script.AdMultiplier = _MainController.PData.Profile.userdata.admultiplier;
					benefit = CalcCurrentBenefit(overrideBenefit: false);
					if (dealCycles < adBoostedCycles)
					{
						boostedEarnings += benefit * dealCycles * (double)dealMultiplier;
					}
					else if (dealCycles == adBoostedCycles)
					{
						boostedEarnings += benefit * adBoostedCycles * (double)dealMultiplier;
					}
					boostedEarnings += benefit * Math.Abs(adBoostedCycles - dealCycles);
				}
				else
				{
					double remainingCycles = elapsedCycles;
					if (adBoostedCycles > 0.0)
					{
						AccountManager_Script.AdMultiplier = _MainController.PData.Profile.userdata.admultiplier;
						benefit = CalcCurrentBenefit(overrideBenefit: false);
						if (dealCycles < adBoostedCycles)
						{
							boostedEarnings += benefit * dealCycles * (double)dealMultiplier;
							remainingCycles -= adBoostedCycles;
						}
						else if (dealCycles == adBoostedCycles)
						{
							boostedEarnings += benefit * adBoostedCycles * (double)dealMultiplier;
							remainingCycles -= adBoostedCycles;
						}
						else
						{
							boostedEarnings += benefit * adBoostedCycles * (double)dealMultiplier;
							AccountManager_Script.AdMultiplier = 0;
							normalEarnings += CalcCurrentBenefit(overrideBenefit: false) * (dealCycles - adBoostedCycles) * (double)dealMultiplier;
							remainingCycles -= dealCycles;
						}
						boostedEarnings += benefit * Math.Max(adBoostedCycles - dealCycles, 0.0);
					}
					else if (dealCycles > 0.0 && dealCycles < elapsedCycles)
					{
						AccountManager_Script.AdMultiplier = 0;
						benefit = CalcCurrentBenefit(overrideBenefit: false);
						normalEarnings += benefit * dealCycles * (double)dealMultiplier;
						remainingCycles -= dealCycles;
					}
					AccountManager_Script.AdMultiplier = 0;
					benefit = CalcCurrentBenefit(overrideBenefit: false);
					normalEarnings += benefit * remainingCycles;
				}
				totalEarnings = boostedEarnings + normalEarnings;
				AccountManager_Script.CurrentAmount += totalEarnings;
				AccountManager_Script.TotalAmount += totalEarnings;
				AccountManager_Script.TotalAmountInPause += totalEarnings;
				// Moves the start forward by the whole cycles that were paid, clamped to now so a
				// cycle never starts in the future.
				if (elapsedCycles >= 1.0)
				{
					_generatorModel.StartTime += WorkCycleTime * elapsedCycles;
					if (_generatorModel.StartTime > secondsNow)
					{
						_generatorModel.StartTime = secondsNow;
					}
					_generatorModel.FinishTime = _generatorModel.StartTime + WorkCycleTime;
				}
			}
		}
		// AdMultiplier is global, so it is cleared to 0 in every path.
		AccountManager_Script.AdMultiplier = 0;
	}

	/// <summary>
	/// Returns the room to idle and stops its timers. Unpause followed by Pause saves the speed of
	/// 1 as the resume speed and leaves the conveyor stopped. With resetAll the supervisor, deal
	/// display and unlocked view are also removed.
	/// </summary>
	public void Reset(bool resetAll = true)
	{
		CancelInvoke("CustomUpdate");
		CancelInvoke("CustomUpdateCalcs");
		if (!_conveyorAnimator.isActiveAndEnabled)
		{
			_conveyorAnimator.enabled = true;
		}
		TurnOffRoomLights();
		_isCycleContinuous = false;
		DisableCycleBarStripes();
		_generatorModel.Progress = 0.0;
		_generatorModel.StartTime = Renmera_script.GetSecondsNow();
		_generatorModel.FinishTime = _generatorModel.StartTime;
		_counterSpeedAchievementsReached = 0;
		_conveyorAnimatorSpeedBeforePause = 1f;
		UnpauseConveyorHangerAnimator();
		PauseConveyorHangerAnimator();
		ShowCycleCountdown();
		if (resetAll)
		{
			_generatorModel.SupervisorActive = false;
			ShowSupervisorBuyButton();
			SetDealColor(enabled: false, toReset: true);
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
	/// Chooses the timers. Continuous rooms and active rooms with half-second cycles run one
	/// CustomUpdateCalcs timer that also calls CustomUpdate. Other active rooms get a separate
	/// CustomUpdate timer at _currentInvokeTime. Previous timers are cancelled first so they never
	/// run twice.
	/// </summary>
	private void CheckTheInvoke()
	{
		CancelInvoke("CustomUpdate");
		CancelInvoke("CustomUpdateCalcs");
		if (_isCycleContinuous)
		{
			_useTheSameInvoke = true;
			InvokeRepeating("CustomUpdateCalcs", 0f, _halfSecInvokeTime);
		}
		else if (_currentInvokeTime == _halfSecInvokeTime && _generatorModel.Active)
		{
			_useTheSameInvoke = true;
			InvokeRepeating("CustomUpdateCalcs", 0f, _halfSecInvokeTime);
		}
		else
		{
			if (_generatorModel.Active)
			{
				InvokeRepeating("CustomUpdate", 0f, _currentInvokeTime);
			}
			InvokeRepeating("CustomUpdateCalcs", 0f, _halfSecInvokeTime);
		}
	}

	private void ShowLockedRoom(bool isOnStart = false)
	{
		EnabledPanel.SetActive(value: false);
		_enabledPanelAnimator.enabled = false;
		DisabledPanel.SetActive(value: true);
		_lockedRoomShutterAnimator.Rebind();
	}

	/// <summary>
	/// On load the panels swap at once. On purchase the shutter animation plays first, and the swap
	/// happens after 0.35 s in HandleRoomUnlockedDelayed.
	/// </summary>
	private void HandleRoomUnlocked(bool isOnStart = false)
	{
		if (isOnStart)
		{
			EnabledPanel.SetActive(value: true);
			_enabledPanelAnimator.enabled = true;
			_enabledPanelAnimator.Rebind();
			DisabledPanel.SetActive(value: false);
			if (_generatorModel.SupervisorActive)
			{
				UnpauseConveyorHangerAnimator();
			}
		}
		else
		{
			_lockedRoomShutterAnimator.SetTrigger(Renmera_script.anim_hide);
			Invoke("HandleRoomUnlockedDelayed", 0.35f);
		}
	}

	/// <summary>
	/// Replays the deal multiplier badge if this room already had a deal while it was locked.
	/// </summary>
	private void HandleRoomUnlockedDelayed()
	{
		EnabledPanel.SetActive(value: true);
		_enabledPanelAnimator.enabled = true;
		_enabledPanelAnimator.Rebind();
		DisabledPanel.SetActive(value: false);
		UserDeal userDeal = AccountManager_Script.userDealList.Find((UserDeal item) => item.GeneratorIndex == _indexRoom);
		if (userDeal != null)
		{
			_cycleMultiplerAnimator.SetBool(Renmera_script.anim_hide, value: false);
			_cycleMultiplerAnimator.SetBool(Renmera_script.anim_show, value: true);
		}
	}

	/// <summary>
	/// Switches the locked view between the ready-to-unlock glow and the padlock, and recolors the
	/// name and shutter to match.
	/// </summary>
	private void SetAvailable(bool active)
	{
		_lockedRoomReadyToUnlockButtonGlowImage.enabled = (_lockedRoomReadyToUnlockButtonImage.enabled = active);
		_lockedRoomLockButtonImage.enabled = (_lockedRoomLockedLockImage.enabled = !active);
		if (active)
		{
			_lockedRoomRoomNameText.color = _colorTextUnlocked;
			_imgShutterBackground.color = _colorShutterUnlocked;
		}
		else
		{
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
	/// Fills the bar for good and shows animated stripes instead of the countdown; on load the
	/// countdown is hidden without animating.
	/// </summary>
	private void SetCycleAsContinuous(bool isOnStart = false)
	{
		_isCycleContinuous = true;
		_cycleBarFilledImage.fillAmount = 1f;
		EnableCycleBarStripes();
		if (isOnStart)
		{
			_cycleCountdownParentGO.SetActive(value: false);
		}
		else
		{
			_cycleCountdownAnimator.SetTrigger(Renmera_script.anim_hide);
		}
	}

	private void ShowMultiplierDelayed()
	{
		_cycleMultiplerAnimator.Rebind();
		_cycleMultiplerAnimator.SetBool(Renmera_script.anim_hide, value: false);
		_cycleMultiplerAnimator.SetBool(Renmera_script.anim_show, value: true);
	}

	private void ShowCycleCountdown()
	{
		_cycleCountdownParentGO.SetActive(value: true);
		_cycleCountdownAnimator.Rebind();
	}

	/// <summary>
	/// The buy panel hides after its 0.5 s animation unless the room is loading, in which case it
	/// is hidden at once.
	/// </summary>
	private void HandleSupervisorIsActive(bool isOnStart = false)
	{
		if (isOnStart)
		{
			_supervisorParentGO.SetActive(value: false);
		}
		else
		{
			_supervisorBuyButton.interactable = false;
			_imgSupervisorGlow.enabled = false;
			_supervisorParentAnimator.SetTrigger(Renmera_script.anim_hide);
			Invoke("DeactivateBuySupervisorGO", 0.5f);
		}
		TurnOnRoomLights(makeCycleButtonInteractable: false);
	}

	private void DeactivateBuySupervisorGO()
	{
		_supervisorParentGO.SetActive(value: false);
	}

	private void ShowSupervisorBuyButton()
	{
		_supervisorParentGO.SetActive(value: true);
		_supervisorParentAnimator.Rebind();
		_supervisorBuyButton.interactable = false;
		_imgSupervisorGlow.enabled = false;
	}

	/// <summary>
	/// Seeding Unity's shared random generator with the room index gives each room the same prop
	/// layout on every load, each prop having an even chance of showing.
	/// </summary>
	private void SetBackgroundProps()
	{
		UnityEngine.Random.InitState(_indexRoom);
		for (int i = 0; i < _totalRoomBackgroundProps; i++)
		{
			_arrayRoomBackgroundPropsImages[i].enabled = UnityEngine.Random.Range(0, 2) == 0;
		}
	}

	private void UnpauseConveyorHangerAnimator()
	{
		_conveyorAnimator.speed = _conveyorAnimatorSpeedBeforePause;
	}

	/// <summary>
	/// Saves the current speed before stopping so Unpause can restore it.
	/// </summary>
	private void PauseConveyorHangerAnimator()
	{
		_conveyorAnimatorSpeedBeforePause = _conveyorAnimator.speed;
		_conveyorAnimator.speed = 0f;
	}

	/// <summary>
	/// Speed rises linearly from 1 by 4 over 16 achievements; for example 8 achievements give 1 +
	/// 8/16 × 4 = 3. Without a supervisor the speed is stored for the next resume and applies now
	/// only if a cycle is running.
	/// </summary>
	public void UpdateConveyorHangerSpeed(int counterSpeedAchievements, bool isOnStart)
	{
		_counterSpeedAchievementsReached += counterSpeedAchievements;
		float newSpeed = 1f + (float)_counterSpeedAchievementsReached / 16f * 4f;
		if (!_generatorModel.SupervisorActive)
		{
			_conveyorAnimatorSpeedBeforePause = newSpeed;
			if (_isCycleActive)
			{
				_conveyorAnimator.speed = newSpeed;
			}
		}
		else
		{
			_conveyorAnimator.speed = newSpeed;
		}
	}

	/// <summary>
	/// Chooses which conveyor items show for each room; rooms 3 to 9 expect at least five items.
	/// </summary>
	private void UpdateNumberConveyorItems()
	{
		switch (_indexRoom)
		{
		case 3:
		case 4:
		case 5:
			_arrayConveyorItemsControllers[0].SetEnabled(enabled: false);
			_arrayConveyorItemsControllers[1].SetEnabled(enabled: true);
			_arrayConveyorItemsControllers[2].SetEnabled(enabled: true);
			_arrayConveyorItemsControllers[3].SetEnabled(enabled: true);
			_arrayConveyorItemsControllers[4].SetEnabled(enabled: true);
			break;
		case 6:
		case 7:
			_arrayConveyorItemsControllers[0].SetEnabled(enabled: true);
			_arrayConveyorItemsControllers[1].SetEnabled(enabled: false);
			_arrayConveyorItemsControllers[2].SetEnabled(enabled: true);
			_arrayConveyorItemsControllers[3].SetEnabled(enabled: false);
			_arrayConveyorItemsControllers[4].SetEnabled(enabled: true);
			break;
		case 8:
		case 9:
			_arrayConveyorItemsControllers[0].SetEnabled(enabled: false);
			_arrayConveyorItemsControllers[1].SetEnabled(enabled: true);
			_arrayConveyorItemsControllers[2].SetEnabled(enabled: false);
			_arrayConveyorItemsControllers[3].SetEnabled(enabled: true);
			_arrayConveyorItemsControllers[4].SetEnabled(enabled: false);
			break;
		default:
			{
				for (int i = 0; i < _totalConveyorItems; i++)
				{
					_arrayConveyorItemsControllers[i].SetEnabled(enabled: true);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Lights the room and marks the cycle as active; the start button is disabled by default
	/// because a cycle is running.
	/// </summary>
	private void TurnOnRoomLights(bool makeCycleButtonInteractable = true)
	{
		_roomBottomBackgroundImage.color = (_roomBackgroundImage.color = Color.white);
		for (int i = 0; i < _totalRoomBackgroundProps; i++)
		{
			_arrayRoomBackgroundPropsImages[i].color = Color.white;
		}
		_roomRightDoorMaskImage.color = (_roomLeftDoorMaskImage.color = Color.white);
		for (int j = 0; j < _totalConveyorItems; j++)
		{
			_arrayConveyorItemsControllers[j].TurnOnLight();
		}
		_conveyorRailImage.color = Color.white;
		_isCycleActive = true;
		_switchGreenLightImage.enabled = true;
		_switchRedLightImage.enabled = false;
		_startCycleButton.interactable = makeCycleButtonInteractable;
	}

	/// <summary>
	/// Dims the room to the inactive color and re-enables the start button so a new cycle can be
	/// started.
	/// </summary>
	private void TurnOffRoomLights()
	{
		_roomBottomBackgroundImage.color = (_roomBackgroundImage.color = Renmera_script.COLOR_ROOM_INACTIVE);
		for (int i = 0; i < _totalRoomBackgroundProps; i++)
		{
			_arrayRoomBackgroundPropsImages[i].color = Renmera_script.COLOR_ROOM_INACTIVE;
		}
		_roomRightDoorMaskImage.color = (_roomLeftDoorMaskImage.color = Renmera_script.COLOR_ROOM_INACTIVE);
		for (int j = 0; j < _totalConveyorItems; j++)
		{
			_arrayConveyorItemsControllers[j].TurnOffLight();
		}
		_conveyorRailImage.color = Renmera_script.COLOR_ROOM_INACTIVE;
		_isCycleActive = false;
		_switchGreenLightImage.enabled = false;
		_switchRedLightImage.enabled = true;
		_startCycleButton.interactable = true;
	}

	/// <summary>
	/// Unity calls this when the renderer leaves every camera; the conveyor and stripe animators
	/// are switched off while unseen, and OnBecameVisible turns them back on.
	/// </summary>
	private void OnBecameInvisible()
	{
		if (_conveyorAnimator.isActiveAndEnabled)
		{
			if (_isCycleContinuous)
			{
				_cycleBarStripesAnimator.enabled = false;
			}
			_conveyorAnimator.enabled = false;
		}
	}

	private void OnBecameVisible()
	{
		if (!_conveyorAnimator.isActiveAndEnabled)
		{
			if (_isCycleContinuous)
			{
				_cycleBarStripesAnimator.enabled = true;
			}
			_conveyorAnimator.enabled = true;
		}
	}
}

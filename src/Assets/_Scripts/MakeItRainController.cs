/*
 * Runs a timed tapping minigame on its own camera. Show resets the round and starts a countdown,
 * and the GUI's first-touch event starts GameLoop. Each bill sent by a ButtonBillController
 * arrives through SendingBill, which counts the tap, advances the reward tier and plays bill and
 * squirrel animations. UpdateTime, repeated by InvokeRepeating, ends the loop once the 30 second
 * budget runs out. SetEndGame then turns the tap count and tier into seconds of generator progress
 * for the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MakeItRainController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, and DontDestroyOnLoad keeps the controller alive across scene loads.
	/// </summary>
	public static MakeItRainController Instance;

	private Transform _myTransform;
	private GameObject _myGO;
	private GameObject _myCamera;
	private Camera _mainCamera;

	//BILL GO
	private GameObject _scrollBillsParent;
	private GameObject _buttonBillsParent;
	private ScrollBillController[] _scrollBills;
	private ButtonBillController[] _buttonBills;
	private Animator[] _animFlyingBills;
	private Animator[] _animSquirrels;

	private GUIController _myGUI;

	private const float TIME = 30f;
	private const int BALANCED_SCORE = 2;

	//GameLoop Variables
	private bool _endGame;
	private float _timeGamePlay;
	/// <summary>
	/// Countdown counter that Show sets to 4, so UpdateStartTime displays 3, 2, 1 and 0 as it
	/// decrements.
	/// </summary>
	private int _timeForStart;

	//CashRain Variables
	private int _currentTierLevel;
	/// <summary>
	/// Share of MAX_TAPS given to each of the four tiers; the shares add up to 100.
	/// </summary>
	private float[] _tiersPercent = new float[] { 6.60f, 13.40f, 26.60f, 53.40f };
	/// <summary>
	/// Cumulative tap counts that close each tier, filled in Start; the first is 6.6% of 225 =
	/// 14.85, rounded to 15.
	/// </summary>
	private float[] _tiersTaps = new float[4];
	/// <summary>
	/// Seconds-per-tap multiplier paid for ending in each tier, indexed by _currentTierLevel.
	/// </summary>
	private int[] _tiersRewards = new int[] { 1, 2, 5, 10 };
	private int _winReward;
	/// <summary>
	/// Multipliers drawn in SetEndGame once the player reaches MAX_TAPS; lower indexes are more
	/// likely.
	/// </summary>
	private int[] _randomRewards = new int[] { 20, 30, 50, 80, 100, 200 };

	private ParticleSystem[] _psSquirelBills;
	private ParticleSystem _psConfetti;
	private Animator _tutorialHandAnimator;
	private Animator _tutorialPopup;
	private Text _tutorialPopupText;

	private Transform _trBGBuilding;
	private Transform _trBills;
	private Transform _trTextCount;

	/// <summary>
	/// _randAnimationNumber is re-rolled to 0 or 1 after every tap, and _lastRandNumber keeps the
	/// pick used on the last tenth tap so the next one can alternate.
	/// </summary>
	private int _randAnimationNumber;
	private int _lastRandNumber;
	private int _numTaps;
	private const int MAX_TAPS = 225;
	private int _secondsWon;
	private float _sliderAmount;
	/// <summary>
	/// Holds the currency actually gained, read as the scene's amount after resuming generators
	/// minus the amount before; Show resets it to 0.
	/// </summary>
	public static double _score;


	/// <summary>
	/// All child lookups use fixed hierarchy paths, so if any of these children is renamed or
	/// moved, Find returns null and the chained calls throw.
	/// </summary>
	void Awake()
	{
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;

		_trBGBuilding = _myTransform.Find("Background/Background");
		_trBills = _myTransform.Find("BillPanel");
		_trTextCount = _myTransform.Find("UI/BillCount");

		_myCamera = _myTransform.Find("MiniGameCamera").gameObject;

		_scrollBillsParent = _myTransform.Find("BillPanel/BottomBill_GO/TopParentScroll").gameObject;
		_scrollBills = _myTransform.Find("BillPanel/BottomBill_GO/TopParentScroll").GetComponentsInChildren<ScrollBillController>();
		_buttonBillsParent = _myTransform.Find("BillPanel/BottomBill_GO/TopParentButton").gameObject;
		_buttonBills = _myTransform.Find("BillPanel/BottomBill_GO/TopParentButton").GetComponentsInChildren<ButtonBillController>();

		_animFlyingBills = _myTransform.Find("FlyingBillsPanel").GetComponentsInChildren<Animator>();
		_animSquirrels = _myTransform.Find("Squirrel/Sack").GetComponentsInChildren<Animator>();

		_myGUI = _myTransform.Find("UI").GetComponent<GUIController>();

		_tutorialHandAnimator = _myTransform.Find("Tutorial/Hand").GetComponent<Animator>();
		_tutorialPopup = _myTransform.Find("Squirrel/Sack/Popup").GetComponent<Animator>();
		_tutorialPopupText = _myTransform.Find("Squirrel/Sack/Popup/Text").GetComponent<Text>();

		_psSquirelBills = _myTransform.Find("Squirrel").GetComponentsInChildren<ParticleSystem>();
		_psConfetti = _myTransform.Find("Particles/Confetti").GetComponent<ParticleSystem>();

		DontDestroyOnLoad(this);
	}

	void Start()
	{
		_mainCamera = Camera.main;

		// The minigame camera and scroll-bill panel start hidden while the button bills stay
		// active; only the button bills are wired to SendingBill.
		_myCamera.SetActive(false);
		_scrollBillsParent.SetActive(false);
		_buttonBillsParent.SetActive(true);

		//SetUp Taps for each tier
		_tiersTaps[0] = Mathf.Round(_tiersPercent[0] * MAX_TAPS / 100);
		// Each later threshold adds the tier's rounded share to the previous total: 30.15 rounds
		// to 30 for 45, 59.85 to 60 for 105, and 120.15 to 120 for 225.
		_tiersTaps[1] = _tiersTaps[0] + Mathf.Round(_tiersPercent[1] * MAX_TAPS / 100);
		_tiersTaps[2] = _tiersTaps[1] + Mathf.Round(_tiersPercent[2] * MAX_TAPS / 100);
		_tiersTaps[3] = _tiersTaps[2] + Mathf.Round(_tiersPercent[3] * MAX_TAPS / 100);

		_tutorialPopupText.text = Language.GetText("POPUP_TUTORIALMINIGAME");

		// Layout change applied only for the aspect ratio values "200" and "12": the background is
		// stretched vertically, the bill panel raised by 50 and the count text lowered by 30.
		if(MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
		{
			_trBGBuilding.localScale = new Vector3 (1, 1.5f, 1);
			_trBills.position = new Vector2(_trBills.position.x, _trBills.position.y + 50);
			_trTextCount.position = new Vector2(_trTextCount.position.x, _trTextCount.position.y - 30);
		}

		// Stays hidden until Show; the object must be active at scene start for Start to run and
		// make the setup and event subscription.
		_myGO.SetActive(false);

		// Only the GUI's first-touch event starts the game loop; the countdown does not. The
		// subscription is made once, here.
		_myGUI.onFirstTouch += StartGameLoop;
	}

	public void Show()
	{
		// Re-fetched when the cached reference is null or has been destroyed.
		if(_mainCamera == null)
		{
			_mainCamera = Camera.main;
		}
		_mainCamera.enabled = false;
		_myCamera.SetActive(true);
		_myGO.SetActive(true);

		// Cancels invokes left from a previous round so that a second Show does not run two timers
		// or two countdowns at once.
		this.CancelInvoke("UpdateTime");
		this.CancelInvoke("UpdateStartTime");

		//Setting variables
		_timeForStart = 4;
		_timeGamePlay = TIME;
		_endGame = false;
		_numTaps = 0;
		_score = 0;
		_secondsWon = 0;
		_sliderAmount = 0;

		_currentTierLevel = 0;

		//call ui
		SetUpGUI();
		//Setting scrollbills
		SetUpScrollBills();
		//Setting anims
		SetUpAnims();

		//Start count down and show tutorial
		if (!MainController.instance.PData.FirstMiniGamePlayed)
		{
			// On the first play ever, the tutorial popup is shown and the countdown's first tick
			// waits 2 seconds instead of 1. Ticks then follow every 0.75 seconds.
			_tutorialPopup.SetTrigger(Renmera_script.anim_show);
			this.InvokeRepeating("UpdateStartTime", 2.0f, 0.75f);
		}
		else
		{
			_tutorialPopup.enabled = false;
			this.InvokeRepeating("UpdateStartTime", 1.0f, 0.75f);
		}

		this.Invoke("AnimateTutorialHand", 0.1f);
	}

	/// <summary>
	/// Relies on _mainCamera having been set by Start or Show.
	/// </summary>
	public void Hide()
	{
		_mainCamera.enabled = true;
		_myCamera.SetActive(false);
		_myGO.SetActive(false);
	}

	void DisableCanvasGO()
	{
		_myGO.SetActive(false);
	}

	public bool IsActive()
	{
		return _myGO.activeSelf;
	}

	public void CloseMiniGame()
	{
		_myGUI.Close();
	}

	void AnimateTutorialHand()
	{
		_tutorialHandAnimator.SetTrigger("PlayTap");
	}

	void SetUpGUI()
	{
		_myGUI.Init();
	}

	/// <summary>
	/// Despite its name, this initialises the button bills with their index and subscribes
	/// SendingBill. Removing the handler first stops each Show from adding a duplicate
	/// subscription, which would count every tap twice.
	/// </summary>
	void SetUpScrollBills()
	{
		for(int i = 0, length = _buttonBills.Length; i < length; ++i)
		{
			_buttonBills[i].Init(i);
			_buttonBills[i].onSendingBill -= SendingBill;
			_buttonBills[i].onSendingBill += SendingBill;
		}
	}

	/// <summary>
	/// Turning each animator object off and back on restarts its Animator from the default state,
	/// clearing animations left from the last round.
	/// </summary>
	void SetUpAnims()
	{
		for(int i = 0, length = _animFlyingBills.Length; i < length; ++i)
		{
			_animFlyingBills[i].gameObject.SetActive(false);
			_animFlyingBills[i].gameObject.SetActive(true);
		}
		for(int i = 0, length = _animSquirrels.Length; i < length; ++i)
		{
			_animSquirrels[i].gameObject.SetActive(false);
			_animSquirrels[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// UpdateTime ticks every 0.1 seconds after a 1 second delay, while this coroutine refreshes
	/// the GUI every frame. Once _endGame is set, the time is clamped to 0 for the final display
	/// before the timer is cancelled and the results are computed.
	/// </summary>
	IEnumerator GameLoop ()
	{
		this.InvokeRepeating("UpdateTime", 1.0f, 0.1f);
		while(!_endGame)
		{
			UpdateGUI();
			yield return null;
		}
		_timeGamePlay = 0f;
		UpdateGUI();

		this.CancelInvoke("UpdateTime");
		SetEndGame();
	}

	/// <summary>
	/// On a first-ever game, the first tick hides the tutorial popup. Reaching 0 hides the
	/// countdown and stops the repetition.
	/// </summary>
	void UpdateStartTime()
	{
		if (!MainController.instance.PData.FirstMiniGamePlayed && _timeForStart == 4)
		{
			_tutorialPopup.SetTrigger(Renmera_script.anim_hide);
		}

		_timeForStart--;
		_myGUI.UpdateCountdown(_timeForStart.ToString());
		if(_timeForStart <= 0)
		{
			_myGUI.DisableCountdown();
			this.CancelInvoke("UpdateStartTime");
		}
	}

	void StartGameLoop()
	{
		StartCoroutine(GameLoop());
	}

	/// <summary>
	/// Taking 0.1 per tick from 30 needs about 300 ticks before the value drops below zero.
	/// </summary>
	void UpdateTime()
	{
		_timeGamePlay -= 0.1f;

		if(_timeGamePlay < 0f)
		{
			_endGame = true;
		}
	}

	void UpdateGUI()
	{
		_myGUI.UpdateScoreBar(_sliderAmount);
		_myGUI.UpdateTime(_timeGamePlay);
	}

	void SetEndGame()
	{
		_tutorialHandAnimator.SetTrigger("Reset");
		if (_myGUI._tutorial.activeSelf)
		{
			_myGUI._tutorial.SetActive(false);
		}

		// With no taps, the round shows the loss screen and grants nothing.
		if (_numTaps == 0)
		{
			_myGUI.ShowLoose();
		}
		else
		{
			// Below MAX_TAPS the multiplier comes from the tier reached. For example, 50 taps
			// passes the 45 threshold into tier 2 and pays 5 per tap, giving 250 before balancing.
			if (_numTaps < MAX_TAPS)
			{
				_winReward = _tiersRewards[_currentTierLevel];
				_secondsWon = _numTaps * _tiersRewards[_currentTierLevel];
			}
			else
			{
				// Random.Range with ints returns 0 to 99. The values 61–99 and 0 give index 0 (40
				// values), 31–60 give index 1, 11–30 index 2, 6–10 index 3, 3–5 index 4 and 1–2
				// index 5.
				int rand = Random.Range(0, 100);
				int index = 0;
				if(rand <= 100 && rand > 60)
				{
					index = 0;
				}
				if(rand <= 60 && rand > 30)
				{
					index = 1;
				}
				if(rand <= 30 && rand > 10)
				{
					index = 2;
				}
				if(rand <= 10 && rand > 5)
				{
					index = 3;
				}
				if(rand <= 5 && rand > 2)
				{
					index = 4;
				}
				if(rand <= 2 && rand > 0)
				{
					index = 5;
				}

				_winReward = _randomRewards[index];
				_secondsWon = _numTaps * _randomRewards[index];

				if (!MainController.instance.PData.ArrMPlatformAchievements["CgkIkO6h7_wcEAIQEw"])
				{
					MPlatform_Achievements.Instance.UnlockAchievement("CgkIkO6h7_wcEAIQEw");
				}

				// Reaching the tap cap counts as a box won; in the home scene it also updates the
				// MGBOXES challenges.
				MainController.instance.PData.BoxesWonInMiniGame++;
				if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
				{
					CanvasScreenRewards_script.Instance.CheckChallenges(MainChallengeModel.ChallengeType.MGBOXES);
				}
			}

			// Integer division by BALANCED_SCORE halves the seconds and drops any remainder, so
			// 250 becomes 125 and 15 becomes 7.
			_secondsWon = _secondsWon / BALANCED_SCORE;
			double beforeAmount;
			int i = 0;
			// TimeOnPause is stamped before the generators resume with the won seconds. The reward
			// is then read back as the change in the scene's current amount instead of being
			// computed here.
			if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
			{
				beforeAmount = AccountManager_Script.CurrentAmount;
				MainController.instance.PData.TimeOnPause = Renmera_script.GetSecondsNow();
				for (int max = AccountManager_Script.instance.ArrGenerators.Length; i < max; ++i)
				{
					AccountManager_Script.instance.ArrGeneratorsScript[i].ResumeGameGenerator(_secondsWon);
				}
				_score = AccountManager_Script.CurrentAmount - beforeAmount;
				// FirstMiniGamePlayed is set only on a win in the home scene, so Show keeps
				// showing the tutorial popup until that happens.
				MainController.instance.PData.FirstMiniGamePlayed = true;
			}
			else
			{
				beforeAmount = NewLevelController.CurrentAmount;
				MainController.instance.PData.EventLevels[MainController.instance.levelID].TimeOnPause = Renmera_script.GetSecondsNow();
				for (int max = NewLevelController.instance.ArrGenerators.Length; i < max; ++i)
				{
					CSMain.instance.ArrGeneratorsScript[i].ResumeGameGenerator(_secondsWon, false);
				}
				_score = NewLevelController.CurrentAmount - beforeAmount;
			}
			
			_myGUI.ShowWin(_numTaps, _winReward, _secondsWon);

			AnalyticController.instance.SaveMinigameScore(_numTaps);
		}
	}

	/// <summary>
	/// Handles a button bill's onSendingBill event using that bill's index, which also selects the
	/// matching flying-bill animator.
	/// </summary>
	void SendingBill(int index)
	{
		_tutorialHandAnimator.SetTrigger("Reset");
		if (_myGUI._tutorial.activeSelf)
		{
			_myGUI._tutorial.SetActive(false);
		}
		CalcAmount();
		PlayBillAnimations(index);

		if (_numTaps < MAX_TAPS)
		{
			// The sack animation receives the current tier's percent and tap span, for example 6.6
			// and 14.85 in tier 0.
			_myGUI.SackAnimations(_tiersPercent[_currentTierLevel], _tiersPercent[_currentTierLevel] * MAX_TAPS / 100);
		}
	}

	void CalcAmount()
	{
		_numTaps++;
		_myGUI.UpdateBillCount(_numTaps.ToString("000"));

		// The tier advances on the tap after a threshold, so tap 16 moves from tier 0 to tier 1.
		// The _numTaps < MAX_TAPS check keeps the level at 3 or below, inside the four-entry
		// arrays.
		if (_numTaps < MAX_TAPS && _tiersTaps[_currentTierLevel] < _numTaps)
		{
			_currentTierLevel++;
			_psConfetti.Play();
			SoundManager.instance.Play("QuestAchieved");
		}
		else
		{
			SoundManager.instance.Play("TapButton");
		}

		if (_numTaps <= MAX_TAPS)
		{
			// Each tap adds a quarter bar divided by the tier's tap span, so each tier fills
			// roughly a quarter of the slider. Taps beyond MAX_TAPS add nothing.
			_sliderAmount += 0.25f / (_tiersPercent[_currentTierLevel] * MAX_TAPS / 100);
		}

		// Random.Range with ints excludes the upper bound, so the pick is 0 or 1.
		_randAnimationNumber = Random.Range(0, 2);
	}

	/// <summary>
	/// On every tenth tap the bill flies out to a squirrel instead of in. _randAnimationNumber also
	/// indexes _animSquirrels and _psSquirelBills, so both need at least two entries.
	/// </summary>
	void PlayBillAnimations(int index)
	{
		if((_numTaps % 10) == 0)
		{
			// When the random pick repeats the previous tenth-tap pick, it is flipped so the
			// squirrels alternate.
			if (_lastRandNumber == _randAnimationNumber)
			{
				if (_randAnimationNumber == 1)
				{
					_randAnimationNumber = 0;
				}
				else
				{
					_randAnimationNumber = 1;
				}
			}

			_lastRandNumber = _randAnimationNumber;

			if (_randAnimationNumber == 0)
			{
				_animFlyingBills[index].SetTrigger(Renmera_script.anim_flyout0);
			}
			else
			{
				_animFlyingBills[index].SetTrigger(Renmera_script.anim_flyout1);
			}

			SoundManager.instance.Play("BillFlying");
			_animSquirrels[_randAnimationNumber].SetTrigger(Renmera_script.anim_playanim);
			_psSquirelBills[_randAnimationNumber].Play();
		}
		else
		{
			if (_randAnimationNumber == 0)
			{
				_animFlyingBills[index].SetTrigger(Renmera_script.anim_flyin0);
			}
			else
			{
				_animFlyingBills[index].SetTrigger(Renmera_script.anim_flyin1);
			}

			SoundManager.instance.Play("BillFlying");
		}
	}
}

/*
 * Runs a timed pinata minigame. Show resets the round and shows a tutorial, and UpdateStartTime
 * waits for a touch before counting down. GameLoop then charges a power value that wraps between 0
 * and 1 while input is held. Each release goes through RegisterInput to GetPoints, which scores by
 * the power band, and SetMilestones maps the score to levels 0 to 4 against _scoreForPresent. When
 * 25 seconds have passed, SetEndGame converts score and milestone into seconds of generator
 * progress and shows the win after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PinataMinigameController : MonoBehaviour
{
	#region SINGLETON PATTERN
	
	[HideInInspector]
	public static PinataMinigameController instance;
	/// <summary>
	/// playingGame is true only while GameLoop runs, and GetPoints plays hit animations only when
	/// it is set.
	/// </summary>
	[HideInInspector]
	public static bool playingGame;
	
	#endregion
	
	#region PRIVATE_FIELDS
	
	private PinataMinigameGUIController _myGUI;
	private PinataMinigameInput _pinataInput;
	
	private Transform _myTransform;
	private GameObject _myGO;
	private GameObject _myCamera;
	private GameObject _timer;
	private GameObject _tutorial;
	private Camera _mainCamera;
	
	/// <summary>
	/// Score needed for the top milestone and the big prize; the lower milestones sit at 10%, 30%
	/// and 60% of it, which is 11.5, 34.5 and 69.
	/// </summary>
	private double _scoreForPresent = 115;
	
	private double _maxScore = 115;
	
	private float _timeForStart;
	private float _timeGamePlay;
	
	/// <summary>
	/// SetEndGame copies the hit score here before _score is replaced by the currency gained, so
	/// ShowWin and analytics still receive the hit score.
	/// </summary>
	private double _points;
	
	/// <summary>
	/// Holds the hit score during play and, after a win, the currency gained by resuming
	/// generators.
	/// </summary>
	public static double _score;
	private int _secondsWon;
	
	/// <summary>
	/// Charge level kept in [0, 1) by Mathf.Repeat; GetPoints scores the value at release.
	/// </summary>
	private float _power;
	private float _powerIncreaseFactor;
	
	private int _oldMilestoneLevel;
	private int _milestoneLevel;
	
	private int _combo;
	private int _hitValue;
	private int _winReward;
	private int[] _randomRewards = new int[]{20, 30, 50, 80, 100, 200};
	
	private int _hits;
	private int _highestHits;
	
	private bool _endGame;
	private bool _enableCharge;
	private bool _gotBigPrize;
	
	private const float TIME = 25.0f;
	private const int BALANCED_SCORE = 2;
	
	#endregion

	private Text _tutorialPopupText;

	private Transform _trBGBuilding;
	private Transform _trBGGround;

	#region MONOBEHAVIOUR_METHODS
	
	void Awake(){
		
		PinataMinigameController.instance = this;
		
		this._myGUI = this.GetComponent<PinataMinigameGUIController>();
		this._pinataInput = this.GetComponent<PinataMinigameInput>();
		
		this._myTransform = this.transform;
		this._myGO = this.gameObject;

		_trBGBuilding = _myTransform.Find("Background/Background");
		_trBGGround = _myTransform.Find("Background/Ground");

		this._tutorial = _myTransform.Find("Tutorial").gameObject;
		this._tutorialPopupText = _myTransform.Find("Tutorial/Popup/Text").GetComponent<Text>();
		this._timer = _myTransform.Find("UI/Countdown").gameObject;

		this._myCamera = _myTransform.Find("MiniGameCamera").gameObject;

		PinataMinigameController.playingGame = false;

		DontDestroyOnLoad(this);

	}
	
	void Start(){
		_tutorialPopupText.text = Language.GetText("PINATA_MINIGAME_TUTORIAL");

		if(MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
		{
			_trBGBuilding.localScale = new Vector3 (1f, 1.5f, 1f);
			_trBGGround.localScale = new Vector3 (1f, 1.1f, 1f);
		}

		_myCamera.SetActive(false);
		_mainCamera = Camera.main;
		// Hide runs after _mainCamera is set here, so it re-enables the main camera and keeps the
		// minigame hidden until Show.
		this.Hide();
		
	}

	#endregion
	
	#region PUBLIC_METHODS
	
	public void Show(){
		
		if(this._mainCamera == null){
			this._mainCamera = Camera.main;
		} 
		this._mainCamera.enabled = false;
		this._myCamera.SetActive(true);
		this._myGO.SetActive(true);
		this._tutorial.SetActive(true);
		
		// Clears timers left from a previous round so that a repeated Show does not stack
		// countdowns.
		this.CancelInvoke("UpdateTime");
		this.CancelInvoke("UpdateStartTime");
		
		//Setting variables
		this._timeForStart = 4f;
		this._timeGamePlay = TIME;
		this._endGame = false;
		this._gotBigPrize = false;
		this._milestoneLevel = 0;
		this._powerIncreaseFactor = 1.5f;
		this._power = 0;
		PinataMinigameController._score = 0;
		this._secondsWon = 0;
		this._enableCharge = true;
		
		//call ui
		this.SetUpGUI();
		this.UpdateGUI();
		this._myGUI.ShowTutorial();
		
		this.InvokeRepeating("UpdateStartTime", 1, 1);
		
	}
	
	public void Hide(){
		this._mainCamera.enabled = true;
		this._myCamera.SetActive(false);
		this._myGO.SetActive(false);
	}
	
	public bool IsActive(){
		return this._myGO.activeSelf;
	}
	
	public void CloseMiniGame(){
		this._myGUI.Close();
	}
	
	/// <summary>
	/// Ignored after the round ends. Charging is then blocked for 0.25 seconds and the power
	/// returns to 0 before the next charge.
	/// </summary>
	public void RegisterInput(){
		if(!this._endGame){
			this.GetPoints();
			this.DisableCharge();
			this.Invoke("ResetPower", 0.25f);
		}
	}

	#endregion
	
	#region PRIVATE_METHODS
	
	private void SetUpGUI(){
		this._myGUI.Init();
	}
	
	private IEnumerator GameLoop(){
		
		this.InvokeRepeating("UpdateTime", 1, 0.1f);
		while(!this._endGame){
			PinataMinigameController.playingGame = true;
			// Holding adds deltaTime × 1.5 per frame, so one full cycle takes about 0.67 seconds.
			// With pressure support the rate scales: a pressure of 1 gives half the base rate and
			// 5 gives 1.1 times it.
			if(this._pinataInput.Pushed && this._enableCharge){
				
				float amount = Time.deltaTime * this._powerIncreaseFactor;
				
				if(Input.touchPressureSupported){
					this._power += ((this._pinataInput.Pressure-1)/4) * (0.6f*amount) + (amount/2);
				}
				else{
					this._power += amount;
				}
				
				// Wrapping sends an overcharge back to the bottom, so holding too long passes
				// through the scoring bands again.
				this._power = Mathf.Repeat(this._power, 1);
			}
			
			UpdateGUI();
			
			yield return null;
		}
		
		PinataMinigameController.playingGame = false;
		UpdateGUI();
		this.CancelInvoke("UpdateTime");
		this.SetEndGame();
		
	}
	
	/// <summary>
	/// Called once per second. While the counter is still 4 and no finger is down, it returns
	/// without counting, so the countdown begins only on a touch.
	/// </summary>
	private void UpdateStartTime(){
		if(this._timeForStart == 4)
		{
			if(Input.touchCount == 0)
			{
				return;
			}
			else
			{
				this._myGUI.HideTutorial();
				this._timer.SetActive(true);
			}
		}

		this._timeForStart--;
		this._myGUI.UpdateCountdown(this._timeForStart.ToString());
		if(this._timeForStart <= 0){
			this._myGUI.DisableCountdown();
			this.CancelInvoke("UpdateStartTime");
			// The coroutine is started only if the object is still active, since Unity cannot
			// start a coroutine on an inactive GameObject.
			if(this._myGO.activeSelf){
				StartCoroutine(this.GameLoop());
			}
		}
	}
	
	/// <summary>
	/// Starting from 25 and taking 0.1 per tick, the round ends after about 250 ticks.
	/// </summary>
	private void UpdateTime(){
		this._timeGamePlay -= 0.1f;

		if(this._timeGamePlay < 0){
			this._endGame = true;
		}
	}
	
	private void UpdateGUI(){
		this._myGUI.UpdatePowerBar(this._power);
		this._myGUI.UpdateScoreText(PinataMinigameController._score);
		this._myGUI.UpdateTime(this._timeGamePlay);
		this._myGUI.UpdateProgressBar(PinataMinigameController._score, _scoreForPresent);
		this._myGUI.UpdateBills(PinataMinigameController._score, _maxScore);
	}
	
	private void SetEndGame()
	{
		if (this._myGUI.tutorial.activeSelf)
		{
			this._myGUI.tutorial.SetActive(false);
		}

		// A score of 0 at the end shows the loss screen and grants no reward.
		if(PinataMinigameController._score == 0)
		{
			this._myGUI.ShowLoose();
		}
		else
		{
			#region WIN GAME
			if (this._gotBigPrize)
			{
				// Same draw as the bills minigame: 0 to 99, where 61–99 and 0 give index 0 and 1–2
				// give the top reward at index 5.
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

				MainController.instance.PData.BoxesWonInMiniGame++;
				if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
				{
					CanvasScreenRewards_script.Instance.CheckChallenges(MainChallengeModel.ChallengeType.MGBOXES);
				}
			}
			else
			{
				// Milestone levels 0 to 3 pay 1, 2, 5 and 10 per point; level 4 occurs only
				// together with the big prize handled above.
				if (this._milestoneLevel == 0)
				{
					_winReward = 1;
				}
				else if(this._milestoneLevel == 1)
				{
					_winReward = 2;
				}
				else if (this._milestoneLevel == 2)
				{
					_winReward = 5;
				}
				else if (this._milestoneLevel == 3)
				{
					_winReward = 10;
				}
			}
			#endregion

			// For example, a score of 40 is milestone 2 and pays 5 per point, giving 200, which
			// integer division halves to 100 seconds.
			_secondsWon = (int)PinataMinigameController._score * _winReward;
			_secondsWon = _secondsWon/BALANCED_SCORE;
			_points = PinataMinigameController._score;
			double beforeAmount;
			int i = 0;
			// Stamps TimeOnPause, resumes the generators with the won seconds and records the gain
			// as the change in the scene's current amount.
			if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
			{
				beforeAmount = AccountManager_Script.CurrentAmount;
				MainController.instance.PData.TimeOnPause = Renmera_script.GetSecondsNow();
				for (int max = AccountManager_Script.instance.ArrGenerators.Length; i < max; ++i)
				{
					AccountManager_Script.instance.ArrGeneratorsScript[i].ResumeGameGenerator(_secondsWon);
				}
				_score = AccountManager_Script.CurrentAmount - beforeAmount;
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

			// With the big prize, the pinata is first updated to the final milestone and ShowWin
			// waits longer.
			if(this._gotBigPrize)
			{
				this._myGUI.UpdatePinata(this._milestoneLevel, this._endGame);
				this.Invoke("ShowWin", 2.5f);
			}
			else
			{
				this.Invoke("ShowWin", 1.2f);
			}

			AnalyticController.instance.SaveMinigameScore((int)_points);
		}
	}
	
	private void ShowWin(){
		this._myGUI.ShowWin(this._points, this._secondsWon, this._winReward, this._gotBigPrize);
	}
	
	/// <summary>
	/// Scoring by power band: below 0.294 or above 0.886 adds nothing. From 0.294 to below 0.518,
	/// or above 0.815, adds 1. From 0.518 to below 0.700, or above 0.760, adds 2. From 0.700 to
	/// 0.760 adds 5, so 0.6 adds 2 and 0.73 adds 5.
	/// </summary>
	public void GetPoints(){
		if(this._power < (float)0.294 || this._power > (float)0.886){
			PinataMinigameController._score = PinataMinigameController._score;
		}
		else if(this._power < (float)0.518 || this._power > (float)0.815){
			PinataMinigameController._score += 1;
			if(PinataMinigameController.playingGame){
				this._myGUI.Hit(this._milestoneLevel);
			}
		}
		else if(this._power < (float)0.700 || this._power > (float)0.760){
			PinataMinigameController._score += 2;
			if(PinataMinigameController.playingGame){
				this._myGUI.Hit(this._milestoneLevel);
			}
		}
		else if(this._power >= (float)0.700 || this._power <= (float)0.760){
			PinataMinigameController._score += 5;
			if(PinataMinigameController.playingGame){
				this._myGUI.Hit(this._milestoneLevel);
			}
		}
		
		this._points = PinataMinigameController._score;
		this.SetMilestones();
	}
	
	/// <summary>
	/// With the default 115, scores under 11.5 give level 0, under 34.5 level 1, under 69 level 2
	/// and under 115 level 3. A score of 115 or more gives level 4 and the big prize, and 12 points
	/// gives level 1.
	/// </summary>
	private void SetMilestones(){

		if(this._points < _scoreForPresent*0.10f)
		{
			this._milestoneLevel = 0;
			this._gotBigPrize = false;
		}
		else if(this._points >= _scoreForPresent*0.10f && PinataMinigameController._score < _scoreForPresent*0.30f)
		{
			this._milestoneLevel = 1;
			this._gotBigPrize = false;
		}
		else if(this._points >= _scoreForPresent*0.10f && PinataMinigameController._score < _scoreForPresent*0.60f)
		{
			this._milestoneLevel = 2;
			this._gotBigPrize = false;
		}
		else if(this._points >= _scoreForPresent*0.60f && PinataMinigameController._score < _scoreForPresent)
		{
			this._milestoneLevel = 3;
			this._gotBigPrize = false;
		}
		else
		{
			this._milestoneLevel = 4;
			this._gotBigPrize = true;
		}
		
		// Any change to a nonzero level plays confetti and a sound, but here the pinata art
		// changes only for levels 2 and 3.
		if (this._oldMilestoneLevel != this._milestoneLevel && this._milestoneLevel != 0)
		{
			if (this._milestoneLevel == 2)
			{
				this._myGUI.UpdatePinata(this._milestoneLevel, this._endGame);
			}
			else if (this._milestoneLevel == 3)
			{
				this._myGUI.UpdatePinata(this._milestoneLevel, this._endGame);
			}

			this._myGUI.PlayConfetti();
			SoundManager.instance.Play("QuestAchieved");
		}

		this._oldMilestoneLevel = this._milestoneLevel;
	}
	
	/// <summary>
	/// RegisterInput pairs DisableCharge with ResetPower through a 0.25 second Invoke.
	/// </summary>
	public void DisableCharge(){
		this._enableCharge = false;
	}
	
	public void ResetPower(){
		this._power = 0;
		this._enableCharge = true;
	}
	
	#endregion
	
}

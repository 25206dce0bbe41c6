/*
 * Drives the screens of the piñata minigame: the power bar, timer, score, progress bar, sack of
 * bills and piñata damage sprite during play, then the win, lose and reward-doubling screens.
 * Awake caches every child by its hierarchy path and wires the buttons, Start fills the fixed
 * localized texts, and Init resets flags and panels before a round. During play a caller feeds
 * values through the Update methods, Hit and UpdateCountdown, and the round ends with ShowWin or
 * ShowLoose. A win may first fly a present and wait for OpenPresent, then ShowScore runs the
 * count-up and enables Collect. Collect offers to double the reward by ad or diamonds before Close
 * returns to the home or event canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PinataMinigameGUIController : MonoBehaviour {

	[HideInInspector] public GameObject tutorial;
	
	/// <summary>
	/// Set once the timer reaches five seconds, so the blinking warning is scheduled only once per
	/// round; Init clears it.
	/// </summary>
	private bool			_boolWarning;
	
	private RectTransform	_frontBills;
	private RectTransform 	_backBills;
	private RectTransform	_smallPresentTransform;

	private GameObject		_timer;
	private GameObject		_endGameDarkPanel;

	private Transform 		_bigPresent;
	private GameObject 		_warningScreen;
	private Transform 		_littlePresent;

	private GameObject 		_squirrelBilly;
	private GameObject		_squirrelWilly;

	private Animator		_tutorialAnimator;
	private Animator		_squirrelAnimator;
	private Transform 		_myTransform;
	
	private RectTransform 	_powerBarIndicator;
	private Image			_scoreBarFill;
	private Image 			_pinata;

	public Sprite pinataNew;
	public Sprite pinataDamaged;
	public Sprite pinataVeryDamaged;
	public Sprite pinataBroken;

	private Text 			_scoreText;
	private Text 			_timeText;
	private Text 			_countDown;
	/// <summary>
	/// _score, _seconds and _multiplier are stored by ShowWin and read later by ScoreAnimations and
	/// ApplyDoubleBenefit.
	/// </summary>
	private double			_score;
	private int				_seconds;
	private int 			_multiplier;
	 
	/// <summary>
	/// Written by Hit and read by ParticleBills after its delay. UpdatePinata takes a parameter of
	/// the same name and does not use this field.
	/// </summary>
	private int				_milestoneLevel;

	private ParticleSystem 	_psBPresentExplosion;
	private ParticleSystem 	_psConfettiWin;
	private ParticleSystem 	_psConfetti;
	private ParticleSystem 	_psBillsLeft;
	private ParticleSystem 	_psBillsRight;

	private Animator 		_animBigPresent;
	private Animator		_scoreAnimator;

	private Button 			_buttonOpen;
	private Button 			_collectButton;
	private Button			_closeButton;

	private GameObject 		_goWin;
	private GameObject 		_goScorePanel;

	private Text 			_txtNumberOfTaps;
	private Text 			_txtCongratulations;
	private Text 			_txtBonusMultiplierStar;
	private Text 			_txtBonusMultiplier;
	private Text 			_txtSecondsToFuture;
	private Text 			_txtButtonCollect;
	private Text 			_txtButtonOpen;

	private Transform 		_secondsToFuture;
	private Text 			_txtTotalScore;
	private Transform		_myScoreLine;
	private Transform		_myShineLines;
	private Transform		_myShineLines2;

	private GameObject 		_goLoose;

	private Text 			_txtLooseTitle;
	private Text 			_txtLooseMessage;
	private Text 			_txtLooseButtonOK;
	private Button 			_buttonLooseOK;


	private const float	_addScale = 0.10f;
	private const float	_totalSteps = 20;



	//Pop up Confirm
	private GameObject 		_popupAdConfirm;
	private Button			_popupAdYesButton;
	private Button			_popupAdNoButton;
	private Button			_popupAdDiamondsButton;
	private Text			_popupAdYesText;
	private Text 			_popupAdDiamondText;
	private Text 			_popupMessageText;
	private const int 		VIDEOAD_DIAMONDS = 3;
	/// <summary>
	/// Marks that the doubling choice has been taken, so a later Collect press closes instead of
	/// showing the popup again.
	/// </summary>
	private bool			_isDoubleCollected;
	private Text			_txtNotEnoughDiamonds;

	/// <summary>
	/// Transform.Find returns null for a missing path, so every path here must exist under this
	/// object, or Awake throws. The listeners are added only here, so each button gets its handler
	/// once for the object's lifetime.
	/// </summary>
	void Awake () {
		_myTransform = transform;
		_squirrelBilly = _myTransform.Find ("Squirrel/Billy").gameObject;
		_squirrelWilly = _myTransform.Find ("Squirrel/Willy").gameObject;
		_psBillsLeft = _myTransform.Find ("Squirrel/Pinata/RopeTop/RopeMiddle/RopeBottom/Pinata/LeftBills").GetComponent<ParticleSystem> ();
		_psBillsRight = _myTransform.Find ("Squirrel/Pinata/RopeTop/RopeMiddle/RopeBottom/Pinata/RightBills").GetComponent<ParticleSystem> ();
		_psBPresentExplosion = _myTransform.Find ("UI/Win/PresentAnimation/Particles/psBPresentHalo").GetComponent<ParticleSystem> ();
		_psConfetti = _myTransform.Find ("Particles/Confetti").GetComponent<ParticleSystem> ();

		_psConfettiWin = _myTransform.Find ("UI/Win/PresentAnimation/Particles/psConfettiWin").GetComponent<ParticleSystem> ();

		_bigPresent = _myTransform.Find ("UI/Win/PresentAnimation/BigPresent");
		_animBigPresent = _bigPresent.gameObject.GetComponent<Animator> ();
		_buttonOpen = _myTransform.Find("UI/Win/PresentAnimation/ButtonOpen").GetComponent<Button>();

		_collectButton = _myTransform.Find ("UI/Win/ScorePanel/CollectButton").GetComponent<Button>();
		_closeButton = _myTransform.Find ("UI/CloseButton").GetComponent<Button>();

		_txtNumberOfTaps = _myTransform.Find ("UI/Win/ScorePanel/txtNumberTaps").GetComponent<Text>();
		_txtCongratulations = _myTransform.Find ("UI/Win/ScorePanel/Head/txtCongratulations").GetComponent<Text>();
		_txtBonusMultiplierStar = _myTransform.Find ("UI/Win/ScorePanel/Head/txtBonusStar").GetComponent<Text>();
		_txtSecondsToFuture = _myTransform.Find ("UI/Win/ScorePanel/txtSeconds").GetComponent<Text>();
		_txtBonusMultiplier = _myTransform.Find ("UI/Win/ScorePanel/txtBonus").GetComponent<Text>();
		_txtTotalScore = _myTransform.Find ("UI/Win/ScorePanel/txtScore").GetComponent<Text>();

		_txtButtonCollect = _myTransform.Find ("UI/Win/ScorePanel/CollectButton/Text").GetComponent<Text>();
		_txtButtonOpen = _myTransform.Find("UI/Win/PresentAnimation/ButtonOpen/Text").GetComponent<Text>();

		_secondsToFuture = _myTransform.Find ("UI/Win/ScorePanel/txtSeconds");
		_myScoreLine = _myTransform.Find ("UI/Win/ScorePanel/Line");
		_myShineLines = _myTransform.Find ("UI/Win/ScorePanel/Shines/Shine1");
		_myShineLines2 = _myTransform.Find ("UI/Win/ScorePanel/Shines/Shine2");

		_goWin = _myTransform.Find ("UI/Win").gameObject;
		_goScorePanel = _myTransform.Find ("UI/Win/ScorePanel").gameObject;
		_warningScreen = _myTransform.Find ("UI/WarningScreen").gameObject;
		_endGameDarkPanel = _myTransform.Find ("UI/Win/DarkPanel").gameObject;

		_frontBills = _myTransform.Find ("Squirrel/Sack/FrontBills").GetComponent<RectTransform>();
		_backBills = _myTransform.Find ("Squirrel/Sack/BackBills").GetComponent<RectTransform>();
		_pinata = _myTransform.Find ("Squirrel/Pinata/RopeTop/RopeMiddle/RopeBottom/Pinata").GetComponent<Image>();

		_timer = _myTransform.Find ("UI/Countdown").gameObject;
		_countDown = _myTransform.Find ("UI/Countdown").GetComponent<Text>();


		tutorial = _myTransform.Find("Tutorial").gameObject;
		_tutorialAnimator = _myTransform.Find("Tutorial").GetComponent<Animator>();
		_squirrelAnimator = _myTransform.Find("Squirrel").GetComponent<Animator>();

		_scoreAnimator = _myTransform.Find("UI/Score").GetComponent<Animator>();

		_powerBarIndicator = _myTransform.Find ("UI/PowerBar/BarHolder/Bar").GetComponent<RectTransform> ();
		_timeText = _myTransform.Find("UI/Timer/Text").GetComponent<Text>();
		_scoreText = _myTransform.Find("UI/Score").GetComponent<Text>();
		_scoreBarFill = _myTransform.Find("UI/ProgressBar/Fill").GetComponent<Image>();

		_littlePresent = _myTransform.Find("Squirrel/LittlePresent");
		_smallPresentTransform = _littlePresent.gameObject.GetComponent<RectTransform>();

		_goLoose = _myTransform.Find ("UI/Loose").gameObject;
		_txtLooseTitle = _myTransform.Find("UI/Loose/ScorePanel/Title").GetComponent<Text>();
		_txtLooseMessage = _myTransform.Find("UI/Loose/ScorePanel/Text").GetComponent<Text>();
		_txtLooseButtonOK = _myTransform.Find("UI/Loose/ScorePanel/OkButton/Text").GetComponent<Text>();
		_buttonLooseOK = _myTransform.Find("UI/Loose/ScorePanel/OkButton").GetComponent<Button>();

		//Pop up configuration
		_popupAdConfirm = _myTransform.Find("UI/PopupConfirmAd").gameObject;
		_popupAdYesButton = _myTransform.Find("UI/PopupConfirmAd/ImageMessage/ButtonYes").GetComponent<Button>();
		_popupAdNoButton = _myTransform.Find("UI/PopupConfirmAd/ImageMessage/ButtonNo").GetComponent<Button>();
		_popupAdDiamondsButton = _myTransform.Find("UI/PopupConfirmAd/ImageMessage/ButtonDiamonds").GetComponent<Button>();
		_popupAdYesText = _myTransform.Find("UI/PopupConfirmAd/ImageMessage/ButtonYes/Text").GetComponent<Text>();
		_popupAdDiamondText = _myTransform.Find("UI/PopupConfirmAd/ImageMessage/ButtonDiamonds/Text").GetComponent<Text>();
		_popupMessageText = _myTransform.Find("UI/PopupConfirmAd/ImageMessage/TextMessage").GetComponent<Text>();
		_txtNotEnoughDiamonds = _myTransform.Find("UI/PopupConfirmAd/ImageMessage/txtNotEnoughDiamonds").GetComponent<Text>();


		_popupAdYesButton.onClick.AddListener(ViewAdd);
		_popupAdNoButton.onClick.AddListener(Close);
		_popupAdDiamondsButton.onClick.AddListener(DoubleBenefitWithDiamonds);

		_buttonLooseOK.onClick.AddListener(Close);
		_closeButton.onClick.AddListener(Close);
		_collectButton.onClick.AddListener(() => { ButtonClose();});
		_buttonOpen.onClick.AddListener(() => { OpenPresent();});


	}

	/// <summary>
	/// Only texts that never change between rounds are set here; the round texts are set in Init.
	/// </summary>
	public void Start(){
		_popupAdYesText.text = Language.GetText("FREE");
		_popupAdDiamondText.text = "x" + VIDEOAD_DIAMONDS;
		_popupMessageText.text = Language.GetText("DOUBLE_BENEFIT");
		_txtNotEnoughDiamonds.text = Language.GetText("NOT_ENOUGH_DIAMONDS");

		_txtLooseTitle.text = Language.GetText("WORD_OUCH");
		_txtLooseMessage.text = Language.GetText("EVENT_OVER_DO_IT_BETTER");
		_txtLooseButtonOK.text = Language.GetText("RAND_OKBUTTON_04");
	}

	/// <summary>
	/// Must run before each round. The big present's animator is frozen at speed 0 until
	/// OpenPresent sets it to 1. The little present starts at the back bills' x, at y 149, with
	/// zero scale.
	/// </summary>
	public void Init(){
		_boolWarning = false;
		_collectButton.interactable = false;
		_isDoubleCollected = false;

		_popupAdConfirm.SetActive(false);
		_goScorePanel.SetActive(false);
		_txtNotEnoughDiamonds.gameObject.SetActive(false);

		_animBigPresent.speed = 0;
		// The little present starts at the back bills' x and y 149, with zero scale.
		_smallPresentTransform.anchoredPosition = new Vector2 (_backBills.anchoredPosition.x, 149);
		_smallPresentTransform.localScale = new Vector3 (0, 0, 1);

		UpdatePinata(0,false);

		// Only the squirrel of the player's team is shown.
		if (MainController.instance.PData.Team == GameConstants.TEAMS.TEAM_WILLY){
			_squirrelWilly.SetActive(true);
			_squirrelBilly.SetActive(false);
		}else{
			_squirrelWilly.SetActive(false);
			_squirrelBilly.SetActive(true);
		}

		_txtCongratulations.text 	  = Language.GetText ("CT_CONGRATULATIONS");
		_txtButtonCollect.text 		  = Language.GetText ("BUTTON_COLLECT");
		_txtButtonOpen.text 		  = Language.GetText ("BUTTON_OPEN");
	}

	/// <summary>
	/// Reveals the result in steps: taps, a shrink of the score line, the bonus multiplier, a
	/// second shrink, then the count-up of seconds and total. Collect stays disabled until the end,
	/// so the player cannot close mid-animation.
	/// </summary>
	IEnumerator ScoreAnimations(){

		float speed = 0.001f;
		float firstScale  = 0.55f;
		float secondScale = 0.31f;

		yield return Renmera_script.Wait1Secs;

		_txtNumberOfTaps.text = _score.ToString ();
		SoundManager.instance.Play("TapButton3");

		// Slerp's fraction starts at 0.001 and grows by 0.0005 each frame, so the line eases in
		// faster and faster. The loop stops within 0.05 of the target and then snaps to the exact
		// scale.
		do {
			_myScoreLine.localScale = Vector3.Slerp (_myScoreLine.localScale, new Vector3 (1, firstScale, 1), speed);
			speed += 0.0005f;

			yield return null;
		} while (Mathf.Abs(_myScoreLine.localScale.y - firstScale) > 0.05f);
		_myScoreLine.localScale = new Vector3 (1, firstScale, 1);

		yield return new WaitForSeconds (0.75f);

		speed = 0.001f;
		SoundManager.instance.Play("TapButton3");
		_txtBonusMultiplier.text = Language.GetText ("MIR_BONUS", _multiplier.ToString ());

		do {
			_myScoreLine.localScale = Vector3.Slerp (_myScoreLine.localScale, new Vector3 (1, secondScale, 1), speed);
			speed += 0.0005f;

			yield return null;
		} while (Mathf.Abs(_myScoreLine.localScale.y - secondScale) > 0.05f);
		_myScoreLine.localScale = new Vector3 (1, secondScale, 1);

		yield return new WaitForSeconds (0.75f);

		_txtTotalScore.text = Renmera_script.niceNumber (0); 

		_txtTotalScore.gameObject.SetActive (true);

		// The seconds come from ShowWin, but the amount is read from
		// PinataMinigameController._score, not from the local _score.
		yield return StartCoroutine (IncrementTotalScore (_seconds,PinataMinigameController._score));

		SoundManager.instance.Play("SellEmpireSuccess");
		SoundManager.instance.StopPlayLoop();
		
		_collectButton.interactable = true;

	}

	/// <summary>
	/// Counts the seconds and the amount up over frames, then writes the exact final values. With
	/// finalScore 45, the integer step is 45/20 = 2, so 23 frames pass before currentTotal reaches
	/// 46. The last lines then show 45 and finalAmount exactly, which hides the overshoot.
	/// </summary>
	IEnumerator IncrementTotalScore (int finalScore,double finalAmount){

		float currentTotal = 0;
		double currentAmount = 0;

		// Requiring more than 20 keeps the integer step at least 1 so the loop ends. At 20 or
		// below the final values are shown at once.
		if (finalScore > 20) {
			SoundManager.instance.PlayLoop ("TapButton2");
			do {
				currentTotal += (finalScore / 20);
				currentAmount += (finalAmount / 20);

				_txtSecondsToFuture.text = Language.GetText ("MIR_SECONDS", currentTotal.ToString ());
				_txtTotalScore.text = Renmera_script.niceNumber (currentAmount);

				yield return null;

			} while (currentTotal < finalScore);

			SoundManager.instance.StopPlayLoop ();
		}

		_txtSecondsToFuture.text = Language.GetText ("MIR_SECONDS", finalScore.ToString ());
		_txtTotalScore.text = Renmera_script.niceNumber (finalAmount);

	}

	/// <summary>
	/// Moves the little present toward the big one with a growing Slerp fraction. It stops once the
	/// vertical gap is under 10 units, then swaps in the big present and the Open button.
	/// </summary>
	IEnumerator SendFlyingPresent(){
		_littlePresent.gameObject.SetActive(true);
		float _moveSpeed = 0.01f;

		do {
			_littlePresent.position = Vector3.Slerp (_littlePresent.position, _bigPresent.position, _moveSpeed);
			_moveSpeed += 0.005f;
			yield return null;
		} while (Mathf.Abs (_littlePresent.position.y - _bigPresent.position.y) > 10);
		
		_littlePresent.gameObject.SetActive(false);
		_psBPresentExplosion.Play();
		SoundManager.instance.Play("PresentStars");
		EnableDisableBigPresent(true);

	}

	/// <summary>
	/// Places a thin band 0.005 tall at the fraction _power of the bar's height, using anchors
	/// only. Zeroing the offsets makes the rect match the anchors exactly.
	/// </summary>
	public void UpdatePowerBar(float _power){

		_powerBarIndicator.anchorMax = new Vector2(1f, _power + 0.005f);
		_powerBarIndicator.anchorMin = new Vector2(0f, _power);
		_powerBarIndicator.offsetMin = new Vector2(0f, 0f);
		_powerBarIndicator.offsetMax = new Vector2(0f, 0f);
	}

	public void UpdateScoreText(double _score){

		_scoreText.text = _score.ToString();
	}

	/// <summary>
	/// Shows the time with one decimal.
	/// </summary>
	public void UpdateTime(float _time){
		
		_timeText.text = _time.ToString("F1");

		// At five seconds or less, WarningScreen toggles every 0.5 s, so the screen shows and
		// plays a sound once per second until it is cancelled.
		if (_time <= 5 && !_boolWarning) {
			_boolWarning = true;
			InvokeRepeating("WarningScreen",0,0.5f);
		}
	}

	/// <summary>
	/// Maps the score onto four equal quarters of the bar, which end at 10%, 30%, 60% and 100% of
	/// maxScore. With maxScore 1000 and score 200, the second branch gives
	/// (200-100)/(300-100)*0.25+0.25 = 0.375.
	/// </summary>
	public void UpdateProgressBar(double score, double maxScore){
		float temp = 0;
		if (score < maxScore *0.1f) {
			temp = (float)(score * 0.25f / (maxScore * 0.1f));
		} else if (score >= maxScore * 0.1f && score < maxScore * 0.3f) {
			temp = (float)((score - maxScore * 0.1f) / (maxScore * 0.3f - maxScore * 0.1f) * 0.25f + 0.25f);
		} else if (score >= maxScore * 0.1f && score < maxScore * 0.6f) {
			temp = (float)((score - maxScore * 0.3f) / (maxScore * 0.6f - maxScore * 0.3f) * 0.25f + 0.5f);
		} else {
			temp = (float)((score - maxScore * 0.6f) / (maxScore - maxScore * 0.6f) * 0.25f + 0.75f);
		} 

		_scoreBarFill.fillAmount = temp;
	}

	/// <summary>
	/// Raises both bill layers by the share of maxScore reached. Mathf.Lerp clamps its fraction to
	/// 0..1. At half the score, the back layer sits at -191.5 and the front at -217.
	/// </summary>
	public void UpdateBills(double _score, double _maxScore){
		float temp = (float)(_score / _maxScore);
		_backBills.anchoredPosition = new Vector2(_backBills.anchoredPosition.x,Mathf.Lerp(-271,-112,temp));
		_frontBills.anchoredPosition = new Vector2(_frontBills.anchoredPosition.x,Mathf.Lerp(-271,-163,temp));

	}

	/// <summary>
	/// Level 1, and level 4 without _endGame, leave the current sprite unchanged, so the broken
	/// sprite only appears when the game ends.
	/// </summary>
	public void UpdatePinata(int _milestoneLevel, bool _endGame){
		
		if (_milestoneLevel == 0) {
			_pinata.sprite = pinataNew;
		} else if (_milestoneLevel == 2) {
			_pinata.sprite = pinataDamaged;
		} else if (_milestoneLevel == 3) {
			_pinata.sprite = pinataVeryDamaged ;
		} else if (_milestoneLevel == 4 && _endGame) {
			_pinata.sprite = pinataBroken;
		}
	}

	public void UpdateCountdown(string value){
		_countDown.text = value;
		SoundManager.instance.Play("TapButton2");

	}

	void WarningScreen(){
		if (_warningScreen.activeSelf) {
			_warningScreen.SetActive (false);
		} else {
			_warningScreen.SetActive (true);
			SoundManager.instance.Play("TapButton2");
		}
	}

	public void PlayConfetti(){
		// Stopping first restarts the burst even when the previous one is still playing.
		_psConfetti.Stop ();
		_psConfetti.Play ();
	}

	/// <summary>
	/// Handles the Collect button. Before any doubling it opens the ad/diamond popup and hides a
	/// stale "not enough diamonds" note; after doubling it closes.
	/// </summary>
	void ButtonClose(){
		
		if (_isDoubleCollected) {
			Close ();
		} else {
			_txtNotEnoughDiamonds.gameObject.SetActive (false);
			_popupAdConfirm.SetActive (true);
		}
	}

	/// <summary>
	/// Ends the minigame from any state. It stops sound loops, clears the score texts, cancels the
	/// warning and shine repeats, and drops ad callbacks. It also stops the controller's UpdateTime
	/// repeat, shows the canvas for the current scene, hides the minigame and turns off the result
	/// panels.
	/// </summary>
	public void Close(){

		SoundManager.instance.StopPlayLoop();
		_myScoreLine.localScale = new Vector3 (1, 1, 1);
		_txtNumberOfTaps.text = string.Empty;
		_txtTotalScore.text = string.Empty;
		_txtSecondsToFuture.text = string.Empty;

		_txtTotalScore.gameObject.SetActive (false);
		CancelInvoke ("WarningScreen");
		CancelInvoke ("CustomUpdate");
		UnSubscribeEvents ();
		PinataMinigameController.instance.CancelInvoke ("UpdateTime");

		if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME) {
			CanvasScreenCanvas_script.Instance.Show();
		} else {
			CSMain.instance.Show();
		}

		PinataMinigameController.instance.Hide();

		_goLoose.SetActive (false);
		_goWin.SetActive (false);
		_goScorePanel.SetActive (false);

	}

	/// <summary>
	/// Disabling the button first prevents a second press from restarting the timers. The sound
	/// comes 1 s in and the score panel 3.5 s in, while the present animation plays.
	/// </summary>
	public void OpenPresent(){

		_buttonOpen.interactable = false;
		_animBigPresent.speed = 1;
		Invoke ("OpenPresentSound", 1);
		_psConfettiWin.Play ();

		Invoke ("ShowScore", 3.5f);

	}

	private void OpenPresentSound(){
		SoundManager.instance.Play("PresentOpened");
	}

	/// <summary>
	/// Hides the big present and starts the score sequence. The shine rotation runs as a 0.05 s
	/// repeat until Close cancels it.
	/// </summary>
	private void ShowScore(){
		EnableDisableBigPresent (false);

		CancelInvoke ("WarningScreen");
		
		_goScorePanel.SetActive (true);

		InvokeRepeating ("CustomUpdate", 0, 0.05f);

		StartCoroutine (ScoreAnimations ());
	}

	/// <summary>
	/// The shines turn at 12 and -6 degrees per second, scaled by the frame time.
	/// </summary>
	void CustomUpdate(){
		_myShineLines.Rotate (new Vector3 (0, 0, 12) * Time.deltaTime);
		_myShineLines2.Rotate (new Vector3 (0, 0, -6) * Time.deltaTime);
	}


	void EnableDisableBigPresent(bool flag){
		_bigPresent.gameObject.SetActive (flag);
		_buttonOpen.gameObject.SetActive (flag);
		_buttonOpen.interactable = flag;

	}

	public void DisableCountdown(){
		_timer.SetActive (false);
	}

	/// <summary>
	/// The bills burst 0.25 s after the hit.
	/// </summary>
	public void Hit(int milestoneLevel){
		_milestoneLevel = milestoneLevel;
		_squirrelAnimator.SetTrigger ("Hit");
		_scoreAnimator.SetTrigger ("Play");
		Invoke ("ParticleBills",0.25f);
	}

	/// <summary>
	/// Below level 2 only the sound plays. Level 2 bursts the right bills, and level 3 or more
	/// bursts both sides.
	/// </summary>
	void ParticleBills(){

		if (_milestoneLevel == 2) {
			_psBillsRight.Play ();
		} else if (_milestoneLevel >= 3) {
			_psBillsRight.Play ();
			_psBillsLeft.Play ();
		}
		SoundManager.instance.Play("TapButton3");
	}

	public void ShowTutorial(){
		_tutorialAnimator.SetTrigger ("Show");
	}

	public void StartWithoutTutorial(){
		// Jumps straight to the NoTuto state at its start, with no transition.
		_tutorialAnimator.PlayInFixedTime ("NoTuto", 0, 0);
	}

	public void HideTutorial(){
		_tutorialAnimator.SetTrigger ("Hide");
	}


	/// <summary>
	/// Stops the blinking and forces the warning screen off, because the toggle could leave it
	/// visible.
	/// </summary>
	public void ShowLoose(){

		_goLoose.SetActive (true);

		CancelInvoke ("WarningScreen");
		_warningScreen.SetActive (false);

	}

	/// <summary>
	/// Stores the result for the score sequence, stops the warning blink and shows the multiplier
	/// star. With bigPrize, the score waits for the flying present and the Open press. Otherwise it
	/// starts at once.
	/// </summary>
	public void ShowWin(double score, int seconds, int multiplier, bool bigPrize){
		_score = score;
		_seconds = seconds;
		_multiplier = multiplier;
		
		_endGameDarkPanel.SetActive (true);

		CancelInvoke ("WarningScreen");
		_warningScreen.SetActive (false);

		_txtBonusMultiplierStar.text = "x" + _multiplier.ToString ();

		if (bigPrize) {
			StartCoroutine (SendFlyingPresent());

		} else {
			ShowScore ();
		}
		_goWin.SetActive (true);
	}

	/***************************************************/
	/* Methods after ending minigame
	/***************************************************/

	private void DoubleBenefitWithDiamonds(){
		//validate materials
		if (MainController.instance.PData.Profile.userdata.diamonds >= VIDEOAD_DIAMONDS) {
			// The HUD that shows diamonds differs between the event scene and the rest, so the one
			// for the current scene is refreshed.
			MainController.instance.PData.Profile.userdata.diamonds-=VIDEOAD_DIAMONDS;
			if (MainController.instance.currentScene == Renmera_script.LEVELS.EVENT) {
				CSMain.instance.RefreshDiamondsAndBoosters();
			} else {
				CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
			}
			_isDoubleCollected = true;
			ApplyDoubleBenefit();
			
			AnalyticController.instance.SaveInvestments(MainController.instance.PData.BusinessLevel,"Minigame doouble benefit","MinigameDoubleBenefit");
		} else {
			_txtNotEnoughDiamonds.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The flag is set before the ad plays, so Collect will close from now on. Removing each
	/// handler before adding it keeps at most one subscription, even after repeated presses.
	/// </summary>
	private void ViewAdd(){
		if (MainController.instance.InternetAvailable) {
			_isDoubleCollected = true;

			SoundManager.instance.PauseMusic (true);
			MainController.instance.doingAd = true;
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += onAdFailed;
			AdControllerIronSource.Instance.doAdReward ();
		} else {
			Renmera_script.PopupAndLogError ("no_internet");
		}
	}

	/// <summary>
	/// Also clears the controller's doingAd flag.
	/// </summary>
	private void UnSubscribeEvents(){
		MainController.instance.doingAd = false;
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
	}

	/// <summary>
	/// Restores the music, grants the doubled reward and drops both callbacks, so a later ad does
	/// not pay again.
	/// </summary>
	private void onAdFinished(IronSourcePlacement placement = null){
		SoundManager.instance.PauseMusic (false);
		ApplyDoubleBenefit ();
		UnSubscribeEvents ();
		AnalyticController.instance.SaveAdShow("MINIGAME");
	}

	private void onAdFailed(IronSourceError error = null){
		SoundManager.instance.PauseMusic (false);
		UnSubscribeEvents ();
		CanvasScreenMessage_script.Instance.Show (Language.GetText ("ERROR_ADNOTAVAILABLE"));
	}

	/// <summary>
	/// Closes the popup and adds PinataMinigameController._score to the current and total amounts
	/// of the current scene's account. It then reruns the count-up with twice the seconds and twice
	/// the score, which sets the doubled values shown on the panel.
	/// </summary>
	private void ApplyDoubleBenefit(){
		
		_popupAdConfirm.SetActive (false);

		if (MainController.instance.currentScene == Renmera_script.LEVELS.EVENT) {
			NewLevelController.CurrentAmount+= PinataMinigameController._score;
			NewLevelController.TotalAmount += PinataMinigameController._score;
		} else {
			AccountManager_Script.CurrentAmount += PinataMinigameController._score;
			AccountManager_Script.TotalAmount += PinataMinigameController._score;
		}
		StartCoroutine (IncrementTotalScore (2*_seconds,PinataMinigameController._score*2));
	}
	


}

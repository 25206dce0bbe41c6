/*
 * Runs the splash screen, which has two layouts. When the previous scene was EVENT, it shows the
 * event background with a loading bar. Otherwise it shows the home background, with the title
 * adjusted to the aspect ratio and localized, wired buttons. In both cases a random localized
 * phrase and loading-bar growth are shown every 1.5 seconds until Hide or ManageButtons cancels
 * them. ManageButtons then picks either the single play button or the Facebook and guest pair.
 * Both play buttons lead to PlayGame; the Facebook button starts the game and then logs in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System.Text;

public class CanvasScreenSplash_script : MonoBehaviour {

	/// <summary>
	/// Static handle set in Awake, so the most recently awakened instance is the one referenced.
	/// </summary>
	public static CanvasScreenSplash_script	Instance;					

	private GameObject						_myGO;
	private Transform						_myTransform;	
	private RectTransform					_titleTransform;
	private GameObject						_backgroundHOMEGO;
	private Transform						_trBgHome;
	private Text							_txtFbButtonLogin;
	private Text							_txtFbButtonBubble;
	private Text							_txtPlayGuestButton;
	private Text							_txtPlayButton;
	private Button							_guestButton;
	private Button							_playButton;
	private Button							_facebookButton;
	private GameObject						_guestButtonGO;
	private GameObject						_playButtonGO;
	private GameObject						_facebookButtonGO;
	private GameObject						_backgroundEVENTGO;
	private Image							_loadingBar;
	private Text							_txtLoadingMessage;
	private GameObject						_txtLoadingMessageGO;

	string[] RandomSplashPhrases;

	/// <summary>
	/// Children are looked up by fixed hierarchy paths, so renaming any of them in the scene makes
	/// these lookups fail.
	/// </summary>
	void Awake(){

		Instance				= this;

		_myGO					= gameObject;
		_myTransform			= transform;

		_trBgHome				= _myTransform.Find("BackGround_HOME/BackGround");
		_backgroundHOMEGO		= _myTransform.Find("BackGround_HOME").gameObject;
		_titleTransform			= _myTransform.Find("BackGround_HOME/Title").GetComponent<RectTransform>();
		_txtFbButtonLogin		= _myTransform.Find("BackGround_HOME/FBLoginButton/Text").GetComponent<Text>();
		_txtFbButtonBubble		= _myTransform.Find("BackGround_HOME/FBLoginButton/Bubble/TextBubble").GetComponent<Text>();
		_txtPlayButton			= _myTransform.Find("BackGround_HOME/PlayButton/Text").GetComponent<Text>();
		_txtPlayGuestButton		= _myTransform.Find("BackGround_HOME/GuestButton/Text").GetComponent<Text>();
		_guestButton			= _myTransform.Find("BackGround_HOME/GuestButton").GetComponent<Button>();
		_playButton				= _myTransform.Find("BackGround_HOME/PlayButton").GetComponent<Button>();
		_facebookButton			= _myTransform.Find("BackGround_HOME/FBLoginButton").GetComponent<Button>();
		_guestButtonGO			= _myTransform.Find("BackGround_HOME/GuestButton").gameObject;
		_playButtonGO			= _myTransform.Find("BackGround_HOME/PlayButton").gameObject;
		_facebookButtonGO		= _myTransform.Find("BackGround_HOME/FBLoginButton").gameObject;

		_backgroundEVENTGO		= _myTransform.Find("BackGround_EVENT").gameObject;
		_loadingBar				= _myTransform.Find("BackGround_EVENT/LoadingBar").GetComponent<Image>();

		_txtLoadingMessage		= _myTransform.Find("LoadingMessage/TxtLoading").GetComponent<Text>();
		_txtLoadingMessageGO	= _myTransform.Find("LoadingMessage").gameObject;

	}//Awake

	void Start () {
	
        if (MainController.instance.lastScene == Renmera_script.LEVELS.EVENT) {
            _backgroundEVENTGO.SetActive(true);
            _backgroundHOMEGO.SetActive(false);
            // The event layout starts the bar at 0.2; the home layout keeps whatever fill the bar
            // already has.
            _loadingBar.fillAmount = 0.2f;
        } else {

            _backgroundEVENTGO.SetActive(false);
            _backgroundHOMEGO.SetActive(true);

            // Aspect ratio arrives as a string key, and any key not listed leaves the title and
            // background untouched.
            switch (MainController.instance.CurrentAspectRatio) {
                case "169":     //16:9

                    _titleTransform.anchoredPosition = new Vector2(0f, -47f);
                    _titleTransform.localScale = new Vector3(1.4f, 1.4f, 1f);

                    break;
                case "1610":        //16:10
                case "32":          //3:2

                    _titleTransform.anchoredPosition = new Vector2(0f, -25f);
                    _titleTransform.localScale = new Vector3(1.3f, 1.3f, 1f);

                    break;
				case "200": //20:10
				case "12":  //1:2
                    // This case shifts the world-space position down by 20 units instead of
                    // setting the anchored position as the other cases do.
                    _titleTransform.position = new Vector2(_titleTransform.position.x, _titleTransform.position.y - 20f);
                    _trBgHome.localScale = new Vector3(1.2f, 1.3f, 1f);
                break;
            }//switch

			_txtFbButtonLogin.text		= Language.GetText("BUTTON_LOGIN");
			// The Facebook client rate is shown as a percentage, so 0.25 becomes "25".
			_txtFbButtonBubble.text			= Language.GetText("FB_SPLASH_BUBBLE", (AccountManager_Script.ClientRateFB * 100f).ToString());

            _txtPlayButton.text             = Language.GetText("BUTTON_PLAY");
            _txtPlayGuestButton.text        = Language.GetText("BUTTON_PLAY");

            // Buttons are wired only in the home layout; in the event layout they get neither
            // listeners nor texts.
            _guestButton.onClick.AddListener(()     => { PlayGame(); });
            _playButton.onClick.AddListener(()      => { PlayGame(); });
            _facebookButton.onClick.AddListener(()  => { FBLoginAndStartGame(); });
        }//if
	
		RandomSplashPhrases = new string[]
		{
			Language.GetText("RAND_SPLASH_01"),
			Language.GetText("RAND_SPLASH_02"),
			Language.GetText("RAND_SPLASH_03"),
			Language.GetText("RAND_SPLASH_04"),
			Language.GetText("RAND_SPLASH_05"),
			Language.GetText("RAND_SPLASH_06"),
			Language.GetText("RAND_SPLASH_07"),
			Language.GetText("RAND_SPLASH_08"),
			Language.GetText("RAND_SPLASH_09"),
			Language.GetText("RAND_SPLASH_10"),
			Language.GetText("RAND_SPLASH_11"),
			Language.GetText("RAND_SPLASH_12"),
			Language.GetText("RAND_SPLASH_13"),
			Language.GetText("RAND_SPLASH_14"),
			Language.GetText("RAND_SPLASH_15"),
			Language.GetText("RAND_SPLASH_16"),
			Language.GetText("RAND_SPLASH_17"),
			Language.GetText("RAND_SPLASH_18"),
			Language.GetText("RAND_SPLASH_19"),
			Language.GetText("RAND_SPLASH_20"),
			Language.GetText("RAND_SPLASH_21"),
			Language.GetText("RAND_SPLASH_22"),
			Language.GetText("RAND_SPLASH_23"),
			Language.GetText("RAND_SPLASH_24"),
			Language.GetText("RAND_SPLASH_25"),
			Language.GetText("RAND_SPLASH_26"),
			Language.GetText("RAND_SPLASH_27"),
			Language.GetText("RAND_SPLASH_28"),
			Language.GetText("RAND_SPLASH_29"),
			Language.GetText("RAND_SPLASH_30"),
			Language.GetText("RAND_SPLASH_31"),
			Language.GetText("RAND_SPLASH_32")
		};

		// The first phrase appears immediately, and a new one follows every 1.5 seconds.
		InvokeRepeating("SplashRandomPhrases", 0f, 1.5f);

	}//Start

	//____________________________________________________
    public void Show() {
        _myGO.SetActive(true);
    }//Show

	//____________________________________________________
	public void Hide(){
		// Stopping the phrase loop before deactivating ensures it does not keep rotating.
		CancelInvoke("SplashRandomPhrases");
		_myGO.SetActive(false);
	}//Hide

	//____________________________________________________
	public bool IsActive(){
		return _myGO.activeSelf;
	}//IsActive

	//________________________________________________
	private void SplashRandomPhrases(){
		
		StringBuilder sb = new StringBuilder();
		// Range with integer bounds excludes the upper bound, so any of the 32 phrases can be
		// chosen and the index never overruns.
		sb.Append(RandomSplashPhrases[UnityEngine.Random.Range(0,RandomSplashPhrases.Length)]).Append("...");
		_txtLoadingMessage.text = sb.ToString();

		// Image clamps fillAmount to 0..1, so starting from 0.2 the bar reads 0.35 on the first
		// call and is full by the sixth call, at 7.5 seconds.
		_loadingBar.fillAmount = _loadingBar.fillAmount + 0.15f;

	}//SplashRandomPhrases

	//_____________________________
	void FBLoginAndStartGame(){

		AnalyticController.instance.FirstSteps(Renmera_script.FIRST_STEP_FB_BUTTON);

		// The game is started before the Facebook login request is made.
		AccountManager_Script.instance.StartGame();
		AccountManager_Script.instance.FBLogin(false);
	}//FBLoginAndStartGame
	//..........................................
	public void ManageButtons(){
		
		// Ends the loading phase: stops phrase rotation and hides the loading message before the
		// buttons appear.
		CancelInvoke("SplashRandomPhrases");
		_txtLoadingMessageGO.SetActive(false);

		// Shows only the play button when CheckStepState(1) is false or the user is logged in to
		// Facebook; otherwise it offers the Facebook and guest buttons.
		if (( !(Tutorial_script.instance.CheckStepState(1)) ) || MainController.instance.BackEnd.IsUserFBLogged()){
			_playButtonGO.SetActive(true);
			_facebookButtonGO.SetActive(false);
			_guestButtonGO.SetActive(false);
		}else{
			_playButtonGO.SetActive(false);
			_facebookButtonGO.SetActive(true);
			_guestButtonGO.SetActive(true);
		}//if

	}//ManageButtons

	//_____________________________
	public void PlayGame(){
		AnalyticController.instance.FirstSteps(Renmera_script.FIRST_STEP_PLAY_BUTTON);
		AccountManager_Script.instance.StartGame();
	}//PlayGame
    //..........................................

}//CanvasScreenSplash_script

/*
 * Drives a profile screen on a UI canvas. It caches its child widgets by hierarchy path, fills
 * their labels with localized text, wires button clicks and switches between the profile panel and
 * a nested credits panel. Awake resolves every widget and publishes the component through the
 * static Instance. Start then adds listeners, sets the text, adjusts layout from the controller's
 * aspect-ratio string, disables the canvas and schedules two delayed calls. Show refreshes the
 * FB-login and avatar state, decides which test buttons to reveal, and then enables the canvas and
 * the object; ButtonClose and Hide reverse that. The sound, share, help-mail and privacy actions
 * hand off to shared singletons or to Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;
using Fabric.Crashlytics;
using System;
using System.Text;

public class CanvasScreenProfile_script : MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no check for an existing value, so if several instances exist, the last
	/// one to wake is the one reachable here.
	/// </summary>
	public static CanvasScreenProfile_script Instance;
	
	private GameObject _myGO;
	private Transform _myTransform;
	/// <summary>
	/// Disabled at the end of Start and enabled only in Show, so the screen draws nothing until
	/// Show runs, even while its GameObject is still active.
	/// </summary>
	private Canvas _myCanvas; 
	
	private GameObject _screenProfilePanel;
	
	private Button _shareButton;
	private Button _soundButton;
	/// <summary>
	/// The ON and OFF sliders are kept in opposite states, and ToggleSound reads the ON slider's
	/// activeSelf as the current sound state instead of asking SoundManager.
	/// </summary>
	private GameObject _soundButtonON;
    private GameObject _soundButtonOFF;
    private Button _resetGameButton;
	private Button _webButton;
	private Button _twitterButton;
	private Button _closeButton;
	private Button _sendHelpEmail;
	private Button _loginFBButton;
	private Button _logoutFBButton;
	private GameObject _myProfileFBButton;
	private GameObject _myProfileFBButtonLogout;
    private Button _myCrashButton;
    private Button _myCrashExceptionButton;
    private Button _btnRestorePurchases;
    private Button _btnPrivacyPolicy;
    /// <summary>
    /// Time.time of the last accepted share. Start seeds it, so the first share is accepted only
    /// more than 5 seconds after Start.
    /// </summary>
    private float _lastTimeShareButton = 0;
    private GameObject _gameCenterGO;
	private Button _gameCenterButton;

	private GameObject _googlePlayGO;
	private Button _googlePlayButton;
	
	private Text _myName;
    private Text _myTitle;
    private Text _txtFollowUs;
	private Text _txtFacebook;
	private Text _txtSound;
	private Text _txtBonds;
	private Text _txtLifetimeBonds;
	private Text _txtBondsInPocket;
	private Text _txtCashInfo;
	private Text _txtCashInPocket;
	private Text _txtLifetimeCash;
	private Text _txtStats;
	private Text _txtStatsLifetimeCash;
	private Text _txtStatsLifetimeSeconds;
	private Text _txtStatsRanking;
	private Text _txtNeedHelp;
	private Text _txtSendMail;
	private Text _txtAppVersion;
	private Text _txtAppVersionNumber;
    private Text _textGamedoniaID;
    private Text _txtShareButton;
	private Text _txtCloseButton;
	private Text _txtGooglePlayButton;
	private Text _txtGameCenterButton;
	private Text _txtLoginFBButton;
	private Text _txtLogoutFBButton;
    private Text _txtGamedoniaID;
    private Text _txtRankPosition;
    private Text _txtBTNPrivacyPolicy;

    private Button _showCreditsButton;
    private Text _txtCreditsButton;
    private GameObject _screenCreditsPanel;
    private Transform _creditsPanel;
    private Text _txtTitleCredits;
    private Text _txtTitleRenmera;
    private Text _txtTitleMusic;
    private Text _txtTitleGraphis;
    private Text _txtTitleThanks;
    private Text _txtTitleBirths;
    private Button _closeCreditsButton;

    private MainController _MainController;
	
	void Awake ()
	{
		Instance = this;
		
		_myGO = transform.gameObject;
		_myTransform = transform;
		_myCanvas    = GetComponent<Canvas>();
		
		// PROFILE                       
		_screenProfilePanel = _myTransform.Find("ScreenProfile").gameObject;

        // Every Find below uses a fixed hierarchy path. If an object is renamed or moved, Find
        // returns null and the chained GetComponent or .gameObject throws a NullReferenceException
        // in Awake, which leaves all later fields unset.
        _shareButton  = _myTransform.Find("ScreenProfile/Scroller/Background/SharePanel/ShareButton").GetComponent<Button>();
		_soundButton  = _myTransform.Find("ScreenProfile/Scroller/Background/ActivateSound/ButtonSound").GetComponent<Button>();
		_soundButtonON  = _myTransform.Find("ScreenProfile/Scroller/Background/ActivateSound/OnSlider").gameObject;
        _soundButtonOFF = _myTransform.Find("ScreenProfile/Scroller/Background/ActivateSound/OffSlider").gameObject;
        _sendHelpEmail  = _myTransform.Find("ScreenProfile/Scroller/Background/NeedHelp/SendEmailButton").GetComponent<Button>();
		_closeButton    = _myTransform.Find("ScreenProfile/ButtonClose").GetComponent<Button>();
		_loginFBButton  = _myTransform.Find("ScreenProfile/Scroller/Background/FacebookLogin/LoginFbButton").GetComponent<Button>();
		_logoutFBButton = _myTransform.Find("ScreenProfile/Scroller/Background/FacebookLogin/LogedFb").GetComponent<Button>();
		// These two fetch the same objects as the login and logout Button fields above, kept as
		// GameObjects so UpdateProfile can switch which of the pair is visible.
		_myProfileFBButton = _myTransform.Find("ScreenProfile/Scroller/Background/FacebookLogin/LoginFbButton").gameObject;
		_myProfileFBButtonLogout = _myTransform.Find("ScreenProfile/Scroller/Background/FacebookLogin/LogedFb").gameObject;
        _myCrashButton = _myTransform.Find("ScreenProfile/Scroller/Background/ButtonCrashAPP").GetComponent<Button>();
        _myCrashExceptionButton = _myTransform.Find("ScreenProfile/Scroller/Background/ButtonCrashException").GetComponent<Button>();
        _btnRestorePurchases = _myTransform.Find("ScreenProfile/Scroller/Background/ButtonRestorePurchases").GetComponent<Button>();
        _btnPrivacyPolicy = _myTransform.Find("ScreenProfile/Scroller/Background/PrivacyPolicy/ButtonPrivacy").GetComponent<Button>();
		
		_gameCenterGO = _myTransform.Find("ScreenProfile/Scroller/Background/GameCenter").gameObject;
		_gameCenterButton = _myTransform.Find("ScreenProfile/Scroller/Background/GameCenter/Button").GetComponent<Button>();

        _googlePlayGO = _myTransform.Find("ScreenProfile/Scroller/Background/GooglePlay").gameObject;
		_googlePlayButton = _myTransform.Find("ScreenProfile/Scroller/Background/GooglePlay/Button").GetComponent<Button>();
		
		_myTitle    				= _myTransform.Find("Title/Text").GetComponent<Text>();
		_myName   					= _myTransform.Find("ScreenProfile/Scroller/Background/Portrait/ProfileNameText").GetComponent<Text>();
		_txtFacebook				= _myTransform.Find("ScreenProfile/Scroller/Background/FacebookLogin/txtFacebook").GetComponent<Text>();
        _txtFollowUs                = _myTransform.Find("ScreenProfile/Scroller/Background/FollowUs/txtFollowUs").GetComponent<Text>();
        _txtSound					= _myTransform.Find("ScreenProfile/Scroller/Background/ActivateSound/txtSound").GetComponent<Text>();
		_txtBonds					= _myTransform.Find("ScreenProfile/Scroller/Background/ClientsInfo/Panel/txtBonds").GetComponent<Text>();
		_txtLifetimeBonds			= _myTransform.Find("ScreenProfile/Scroller/Background/ClientsInfo/Panel/txtLifetimeBonds").GetComponent<Text>();
		_txtBondsInPocket			= _myTransform.Find("ScreenProfile/Scroller/Background/ClientsInfo/Panel/txtBondsInPocket").GetComponent<Text>();
		_txtCashInfo				= _myTransform.Find("ScreenProfile/Scroller/Background/CashInfo/txtCashInfo").GetComponent<Text>();
		_txtCashInPocket			= _myTransform.Find("ScreenProfile/Scroller/Background/CashInfo/txtCashInPocket").GetComponent<Text>();
		_txtLifetimeCash			= _myTransform.Find("ScreenProfile/Scroller/Background/CashInfo/txtLifetimeCash").GetComponent<Text>();
		_txtStats					= _myTransform.Find("ScreenProfile/Scroller/Background/LifetimeInfo/txtStats").GetComponent<Text>();
		_txtStatsLifetimeCash		= _myTransform.Find("ScreenProfile/Scroller/Background/LifetimeInfo/txtLifetimeCash").GetComponent<Text>();
		_txtStatsLifetimeSeconds	= _myTransform.Find("ScreenProfile/Scroller/Background/LifetimeInfo/txtLifetimeSeconds").GetComponent<Text>();
		_txtStatsRanking			= _myTransform.Find("ScreenProfile/Scroller/Background/LifetimeInfo/txtRanking").GetComponent<Text>();
		_txtNeedHelp				= _myTransform.Find("ScreenProfile/Scroller/Background/NeedHelp/txtNeedHelp").GetComponent<Text>();
		_txtSendMail				= _myTransform.Find("ScreenProfile/Scroller/Background/NeedHelp/SendEmailButton/txtSendMail").GetComponent<Text>();
		_txtAppVersion				= _myTransform.Find("ScreenProfile/Scroller/Background/AppVersion/txtVersion").GetComponent<Text>();
		_txtAppVersionNumber		= _myTransform.Find("ScreenProfile/Scroller/Background/AppVersion/txtVersionNumber").GetComponent<Text>();
		_textGamedoniaID            = _myTransform.Find("ScreenProfile/Scroller/Background/GamedoniaID/txtGamedoniaID").GetComponent<Text>();
		_txtShareButton 			= _myTransform.Find("ScreenProfile/Scroller/Background/SharePanel/ShareButton/Text").GetComponent<Text>();
		_txtCloseButton 			= _myTransform.Find("ScreenProfile/ButtonClose/Text").GetComponent<Text>();
		_txtGooglePlayButton 		= _myTransform.Find("ScreenProfile/Scroller/Background/GooglePlay/Button/Text").GetComponent<Text>();
		_txtGameCenterButton 		= _myTransform.Find("ScreenProfile/Scroller/Background/GameCenter/Button/Text").GetComponent<Text>();
		_txtLoginFBButton 			= _myTransform.Find("ScreenProfile/Scroller/Background/FacebookLogin/LoginFbButton/Text").GetComponent<Text>();
		_txtLogoutFBButton 			= _myTransform.Find("ScreenProfile/Scroller/Background/FacebookLogin/LogedFb/Text").GetComponent<Text>();
        _txtGamedoniaID             = _myTransform.Find("ScreenProfile/Scroller/Background/GamedoniaID/txtGamedonia").GetComponent<Text>();
        _txtRankPosition = _myTransform.Find("ScreenProfile/Scroller/Background/LifetimeInfo/Positiontext").GetComponent<Text>();
        _txtBTNPrivacyPolicy = _myTransform.Find("ScreenProfile/Scroller/Background/PrivacyPolicy/ButtonPrivacy/Text").GetComponent<Text>();

        _showCreditsButton = _myTransform.Find("ScreenProfile/Scroller/Background/Credits/ButtonShowCredits").GetComponent<Button>();
        _txtCreditsButton = _myTransform.Find("ScreenProfile/Scroller/Background/Credits/ButtonShowCredits/Text").GetComponent<Text>();
        _screenCreditsPanel = _myTransform.Find("ScreenCredits").gameObject;
        // The credits close Button sits on the ScreenCredits root itself, not on a child, so a
        // click that reaches the credits screen's root hides it.
        _closeCreditsButton = _myTransform.Find("ScreenCredits").GetComponent<Button>();
        _creditsPanel = _myTransform.Find("ScreenCredits/CreditsPanel");

        _txtTitleRenmera = _myTransform.Find("ScreenCredits/CreditsPanel/TitleRenmera").GetComponent<Text>();
        _txtTitleMusic = _myTransform.Find("ScreenCredits/CreditsPanel/TitleMusic").GetComponent<Text>();
        _txtTitleGraphis = _myTransform.Find("ScreenCredits/CreditsPanel/TitleGraphics").GetComponent<Text>();
        _txtTitleThanks = _myTransform.Find("ScreenCredits/CreditsPanel/TitleThanks").GetComponent<Text>();
        _txtTitleBirths = _myTransform.Find("ScreenCredits/CreditsPanel/TitleBirths").GetComponent<Text>();
    }
	
  	void Start ()
	{
		// Looked up in Start rather than Awake, which depends on MainController.instance being
		// assigned by the time Start runs. Most later methods dereference _MainController without
		// a null check.
		_MainController = MainController.instance;
		
		_myCrashExceptionButton.onClick.AddListener(() => { CrashException(); });
		_myCrashButton.onClick.AddListener(() => { CrashTheApp(); });
        _btnRestorePurchases.onClick.AddListener(() => { InAppPurchasesUnity.instance.RestorePurchases(); });
		_btnPrivacyPolicy.onClick.AddListener(() => { GoToPrivacyPolicy(); });
        _txtBTNPrivacyPolicy.text = Language.GetText("PRIVACY_POLICY");

        _shareButton.onClick.AddListener(()        => { ShareMyProfile(); });
		_soundButton.onClick.AddListener(()        => { ToggleSound();    });
		_closeButton.onClick.AddListener(()        => { ButtonClose();    });
		_sendHelpEmail.onClick.AddListener(()      => { SendHelpEmail();  });
		_loginFBButton.onClick.AddListener(()      => { AccountManager_Script.instance.FBLogin( true ); });
		_logoutFBButton.onClick.AddListener(()     => { AccountManager_Script.instance.FBLogout( "profile" ); });
		_gameCenterButton.onClick.AddListener(()   => { MPlatform_Achievements.Instance.ShowAllAchievements(); });
		_googlePlayButton.onClick.AddListener(()   => { MPlatform_Achievements.Instance.ShowAllAchievements(); });
		
		// Nothing in this class turns _gameCenterGO back on. InitGCGPAchievements activates only
		// the GooglePlay entry, although both buttons call the same ShowAllAchievements.
		_gameCenterGO.SetActive(false);
		_googlePlayGO.SetActive(false);
		
		_myTitle.text = Language.GetText("SCREEN_TITLE_PROFILE");
        _txtFollowUs.text = Language.GetText("PROFILE_FOLLOW_US");
        _txtFacebook.text = Language.GetText("PROFILE_FACEBOOK");
		_txtSound.text								= Language.GetText("PROFILE_SOUND");
		_txtBonds.text 								= Language.GetText("PROFILE_BONDS");
		_txtLifetimeBonds.text  					= Language.GetText("PROFILE_LIFETIME_BONDS");
		_txtBondsInPocket.text 						= Language.GetText("PROFILE_BONDS_IN_POCKET");
		_txtCashInfo.text							= Language.GetText("PROFILE_CASH_INFO");
		_txtCashInPocket.text 						= Language.GetText("PROFILE_CASH_IN_POCKET");
		_txtLifetimeCash.text 						= Language.GetText("PROFILE_LIFETIME_CASH");
		_txtStats.text 								= Language.GetText("PROFILE_STATS");
		_txtStatsLifetimeCash.text 					= Language.GetText("PROFILE_LIFETIME_CASH");
		_txtStatsLifetimeSeconds.text				= Language.GetText("PROFILE_LIFETIME_SECONDS");
		_txtStatsRanking.text 						= Language.GetText("PROFILE_RANKING");
		_txtNeedHelp.text							= Language.GetText("PROFILE_NEED_HELP");
		_txtSendMail.text							= Language.GetText("PROFILE_SEND_EMAIL");
		_txtAppVersion.text							= Language.GetText("PROFILE_APP_VERSION");
		// The version label is filled from Renmera_script rather than from a language key, and
		// SendHelpEmail later reads this label's text back for the mail body.
		_txtAppVersionNumber.text					= Renmera_script.GetAPPVersion();
        _txtRankPosition.text                       = Language.GetText("PROFILE_RANKING");
		_txtShareButton.text 						= Language.GetText("BUTTON_SHARE");
		_txtCloseButton.text 						= Language.GetText("CT_CLOSE");
		_txtGooglePlayButton.text 					= Language.GetText("GOOGLE_PLAY");
		_txtGameCenterButton.text 					= Language.GetText("GAME_CENTER");
		_txtLoginFBButton.text 						= Language.GetText("BUTTON_LOGIN");
		_txtLogoutFBButton.text 					= Language.GetText("BUTTON_LOGOUT");
		_txtGamedoniaID.text 						= Language.GetText("PROFILE_GAMEDONIA_ID");

        _showCreditsButton.onClick.AddListener(ShowCredits);
        _txtCreditsButton.text = Language.GetText("CREDITS_BUTTON");
        _txtTitleRenmera.text = Language.GetText("CREDITS_TITLE_RENMERA");
        _txtTitleMusic.text = Language.GetText("CREDITS_TITLE_MUSIC");
        _txtTitleGraphis.text = Language.GetText("CREDITS_TITLE_GRAPHICS");
        _txtTitleThanks.text = Language.GetText("CREDITS_TITLE_THANKS");
        _txtTitleBirths.text = Language.GetText("CREDITS_TITLE_BIRTHS");
        _screenCreditsPanel.SetActive(false);

        _closeCreditsButton.onClick.AddListener(HideCredits);

        // The aspect-ratio string picks a layout tweak. "43" scales the credits panel to 0.7 in x
        // and y. "12" and "200" move the title 18 units down and the credits panel 100 units up.
        // Any other value leaves the layout unchanged.
        switch (_MainController.CurrentAspectRatio)
        {
            case "43":
                _creditsPanel.localScale = new Vector3(0.7f, 0.7f, 1);
                break;
            case "12":
            case "200":
                // Assigning a Vector2 to transform.position converts it to a Vector3 with z set to
                // 0, so both objects also lose any z offset they had.
                _myTitle.transform.position = new Vector2(_myTitle.transform.position.x, _myTitle.transform.position.y - 18);
                _screenCreditsPanel.transform.position = new Vector2(_screenCreditsPanel.transform.position.x, _screenCreditsPanel.transform.position.y + 100);
                break;
        }

        // The canvas is hidden immediately, while the GameObject stays active long enough for the
        // two delayed calls below to run.
        _myCanvas.enabled = false;
        // Invoke looks these methods up by name, so renaming GetProfileSettings or HideInit breaks
        // the delayed calls without a compile error. At 4 s the sound sliders are synced; at 4.5 s
        // the object is deactivated unless Show has cancelled HideInit first.
        Invoke("GetProfileSettings", 4f);
		Invoke("HideInit", 4.5f);
        _lastTimeShareButton = Time.time;
    }

    void GetProfileSettings()
    {
        // Copies the stored sound setting into the slider pair. Until this runs, ToggleSound acts
        // on whatever slider states the scene started with.
        _soundButtonON.SetActive  ( SoundManager.instance.SoundEnabled );
        _soundButtonOFF.SetActive ( !SoundManager.instance.SoundEnabled );
    }

    public void InitGCGPAchievements()
    {
		_googlePlayGO.SetActive (true);
    }
	
	public void ShareMyProfile()
	{
		// exploit protection, not any more than once each 5 s. can be share.
		if( _lastTimeShareButton+5f < Time.time )
		{
			_lastTimeShareButton = Time.time;
			StartCoroutine( Renmera_script.PostScreenshot() );
		}
	}

    void ToggleSound()
    {
        // The new state is the inverse of the ON slider's current visibility: an active ON slider
        // gives false, and an inactive one gives true.
        bool stat = _soundButtonON.activeSelf ? false : true;
        _soundButtonON.SetActive(stat);
        _soundButtonOFF.SetActive(!stat);

        EnableGameSound( stat );
    }
	
	void EnableGameSound( bool enable )
	{
		// The flag is set first so that the main FX and background-music calls that follow run
		// with the new setting. The main FX call is given the player's business level.
		SoundManager.instance.SoundEnabled = enable;
        SoundManager.instance.SetMainFX(_MainController.PData.BusinessLevel);
        SoundManager.instance.PlayBackgroundMusic();
	}
	
	public void SendHelpEmail()
	{	
		// EscapeURL encodes spaces as '+', and a mailto URI does not decode '+' to a space. A
		// literal '+' in the input is already escaped as %2B, so this Replace changes only the
		// encoded spaces, turning "Magnate Help" into "Magnate%20Help".
		string Subject = WWW.EscapeURL("Magnate Help").Replace("+","%20");
		
		StringBuilder bodyMessage = new StringBuilder();

		// The player ID line is added only when beuid is non-empty. Both bodies use HTML tags for
		// bold text and line breaks.
		if( string.IsNullOrEmpty( _MainController.PData.Profile.beuid ) )
			bodyMessage.Append("Magnate version: <b>").Append(_txtAppVersionNumber.text).Append("</b><br/>*********************<br/><br/>I need help with: <br/>");
		else
			bodyMessage.Append("PLAYER ID: <b>").Append(_MainController.PData.Profile.beuid).Append("</b>, Magnate version: <b>").Append(_txtAppVersionNumber.text).Append("</b><br/>*********************<br/><br/>I need help with: <br/>");

		string Body = WWW.EscapeURL(bodyMessage.ToString()).Replace("+","%20");
		
		Application.OpenURL( "mailto:help@support.example?subject=" + Subject + "&body=" + Body );
	}
	
	void GoToPrivacyPolicy()
	{
		Application.OpenURL( "http://www.publisher.example/legal/privacy/" );
	}
	
	public void Show ()
	{
		BackgroundManager.instance.SetBackground( BackgroundManager.BG_TYPE.MENU );
		
		// Only a non-empty fbid equal to one of the two listed values reveals the crash and
		// restore buttons. A null fbid also passes this test but fails both comparisons, so it
		// falls into the hiding branch like any other id.
		if ( _MainController.PData.Profile.fbid != string.Empty )
		{
			if( _MainController.PData.Profile.fbid == "DEVELOPER_FBID_1" || _MainController.PData.Profile.fbid == "DEVELOPER_FBID_2" )
			{
                _myCrashButton.gameObject.SetActive(true);
                _myCrashExceptionButton.gameObject.SetActive(true);
                _btnRestorePurchases.gameObject.SetActive(true);
			}
			else
			{
                _myCrashButton.gameObject.SetActive(false);
                _myCrashExceptionButton.gameObject.SetActive(false);
                _btnRestorePurchases.gameObject.SetActive(false);
			}
		}
		else
		{
            _myCrashButton.gameObject.SetActive(false);
            _myCrashExceptionButton.gameObject.SetActive(false);
            _btnRestorePurchases.gameObject.SetActive(false);
		}
        // Cancels the pending 4.5 s deactivation from Start. Without this, a Show within the first
        // 4.5 s would be undone when HideInit fires.
        CancelInvoke("HideInit");
        // Forces the profile panel, not the credits panel, to be visible on every open, and resets
        // the title to the profile title.
        HideCredits();
        UpdateProfile();

		_myName.text = _MainController.PData.Profile.name;

		InitGCGPAchievements();
        
		// When there is no beuid, the label shows " -- " in place of the ID.
		_textGamedoniaID.text 					= string.IsNullOrEmpty ( _MainController.PData.Profile.beuid ) ? " -- " : _MainController.PData.Profile.beuid;
        _myCanvas.enabled = true;

        _myGO.SetActive(true);
    }
	
	public void ButtonClose()
	{
		// The other canvas is shown before this one hides, and Hide plays the tap sound.
		CanvasScreenCanvas_script.Instance.Show ();
		Hide();
	}
		
	public void Hide ()
	{
		// Plays the tap sound on every Hide, unlike HideInit, which deactivates the object
		// silently.
		SoundManager.instance.Play("TapButton");
		
        _myGO.SetActive(false);
    }

    void ShowCredits()
    {
        _screenProfilePanel.SetActive(false);
        _screenCreditsPanel.SetActive(true);
        _myTitle.text = Language.GetText("CREDITS_TITLE");
    }

    void HideCredits()
    {
        _screenProfilePanel.SetActive(true);
        _screenCreditsPanel.SetActive(false);
        _myTitle.text = Language.GetText("SCREEN_TITLE_PROFILE");
    }

    /// <summary>
    /// Uses activeSelf, so the result reflects this object's own flag even when a parent is
    /// inactive. It also ignores the canvas enabled state that Start and Show change.
    /// </summary>
    public bool IsActive ()
	{
		return _myGO.activeSelf;
	}

	void HideInit()
	{
        _myGO.SetActive(false);
    }
		
	public void ReloadCanvasProfile()
	{
		// UpdateProfile runs synchronously, so the loader is turned on and off again within the
		// same call.
		Renmera_script.ShowLoader(true);
		UpdateProfile();
		Renmera_script.ShowLoader(false);
	}
	
	void UpdateProfile()
	{
		// The avatar is reset first to the RobotAvatars entry at index 6. It is replaced only when
		// the user is FB-logged and player_photo is non-null, so a logged-in user without a photo
		// keeps the robot avatar.
		AccountManager_Script.instance.ProfileImage.sprite = ImageBank.Instance.RobotAvatars[6];
		
		if ( _MainController.BackEnd.IsUserFBLogged() )
		{
			// Exactly one of the login and logout buttons is visible, chosen by the backend's
			// login state.
			_myProfileFBButton.SetActive(false);
            _myProfileFBButtonLogout.SetActive(true);
			if( _MainController.BackEnd.player_photo != null )
			{
				AccountManager_Script.instance.ProfileImage.sprite = _MainController.BackEnd.player_photo;
			}
		}
		else
		{
			_myProfileFBButton.SetActive(true);
            _myProfileFBButtonLogout.SetActive(false);
		}
	}
	
	public void CrashTheApp()
	{
		Debug.Log("CRASHING THE APP");
		// Reachable only through _myCrashButton, which Show reveals only for the two listed fbid
		// values.
		Crashlytics.Crash();
	}

    public void CrashException()
    {
        Debug.Log("CRASH EXCEPTION!");
        // The exception is thrown and caught here, so the app keeps running and Crashlytics
        // records it as a custom exception with the caught stack trace.
        try {
            throw new UnityException("Catched Exception");
        } catch (Exception ex)
        {        
            Crashlytics.RecordCustomException("myexception", "test exception", ex.StackTrace);
        }
    }
}

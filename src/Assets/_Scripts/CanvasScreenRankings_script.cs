/*
 * Drives a ranking screen with three list views (global, friends and weekly tournament) and a
 * badges view, all filled from lists on MainController.instance.BackEnd and player data in PData.
 * Awake caches every child by fixed path. Start wires the buttons to SelectSection, localizes
 * texts, scales the panels for the current aspect-ratio key and hides the screen. ShowRanks opens
 * it on the weekly view, and SelectSection toggles section objects and calls the matching
 * Show*Ranking method, which runs ListRanking over a shared pool of RankingElement rows and
 * records where the local player appears. While the weekly view is open, a repeating
 * UpdateWeeklyTime counts down; at zero, the EndingWeeklyRanking coroutine polls the backend until
 * a new tournament list arrives, and Show and Hide stop or restart that work.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using RalreTro.ClientModels;

public class CanvasScreenRankings_script:MonoBehaviour {

	//This script will controll our Ranking screen, it will fill the Ranking with data from the
	//BackEnd, it will wait for a new tournament when the current one ends
	//and it will tell us if there is an internet connection, also, it will show each player and the time to see
	//wich position they have reach

	private Transform _myTransform;
	/// <summary>
	/// _myGO is the object whose activeSelf decides IsActive, and the one Show and Hide switch on
	/// and off.
	/// </summary>
	private GameObject _myGO;

	/// <summary>
	/// These hold the 1-based row of the local player found by the last ListRanking run; each
	/// Show*Ranking method zeroes the field it reads before listing, so zero afterwards means the
	/// player was not in that list.
	/// </summary>
	private int PositionTop100;
	private int PositionTopFriends;
	private int PositionTopWeekly;
	private Transform _basePanelRanking,_basePanelBadges,_basePanelBackground;

	private ScrollRect _scrollRectTop;
    private ScrollRect _scrollRectBadges;

	private GameObject _goSectionRanking, _goSectionBadges, _goGlobalRankingButtons;
	private GameObject _goWeeklyTime;
	private Text _txtWeeklyTime, _txtWeeklyEnds;
	private Button _btnWeeklyButton, _btnRankingButton, _btnBadgesButton;
	private Text _txtWeeklyButton, _txtRankingButton, _txtBadgesButton;

	/// <summary>
	/// Set in Awake to the latest instance; other scripts reach the screen through it, and a second
	/// instance would replace the reference.
	/// </summary>
	public static CanvasScreenRankings_script Instance;

	/// <summary>
	/// Pooled row elements found under the scroll content in Awake; ListRanking fills them from
	/// index 0 upward and treats the first inactive one as the end of the filled rows, so active
	/// rows must stay a contiguous prefix.
	/// </summary>
	private RankingElement[] _usersList;
	/// <summary>
	/// Four fixed placeholder objects inside the list content, shown only in the friends view and
	/// hidden in the global and weekly views.
	/// </summary>
	private GameObject[] _dummyPosition;

    /// <summary>
    /// Reward rows live in the same scroll content as the ranking rows; the global branch of
    /// SelectSection and ShowWeeklyRanking index the first four directly, so at least four must
    /// exist.
    /// </summary>
    private WeeklyRewardElementGUI[] _weeklyRewardsPosition;

	Image _playerPhoto;
	//UI text for amount is private, for Ranking uses listeners, for show the same text of your local amount on Ranking, to avoid problems of not generated Ranking
	Text _playerTotalAmount;
	Text _playerPosition;
	/// <summary>
	/// Amount text built by ShowWeeklyRanking from the player's weekly total; the global and
	/// friends views show whatever this last held, or null before a weekly list has been shown.
	/// </summary>
	string _currentAmountText;

	private enum _sectionName{GLOBAL,FRIENDS,WEEKLY,BADGES};

    private Button _shareButton, _closeButton, _top100ListButton, _friendListButton;

	private BadgeChallengeGUI[] _challengeList;
	private Image _myEquipedBadge;
	private Text _myWonPlayedTitleText, _myWonPlayedValueText;
	private Text _myTop25PlayedTitleText, _myTop25PlayedValueText;
	//Texts to be translated
	private Text _topRankingButtonText,
				 _yourPositionText, _lifeTimeEarningsText,
				_mySeeListText;
    private Text _txtTitleGlobalRanking, _txtTitleFriendsRanking, _txtTitleWeeklyRanking;
	private GameObject _goTitleGlobalRanking, _goTitleFriendsRanking, _goTitleWeeklyRanking;
    //Defined using codified text on Start;
    private Text _mytxtMessage,
                _myButtonCloseText, _myButtonShareText, _myButtonFriendListText, _myButtonTop100ListText;

	//Triggers the end of tournament. Sets to false when the eventstatus is active to avoid performing twice.
	private bool _flag_tournamentEndProcessing;
	//Controls the waiting for the tournament to start
	private bool _flag_waitingForTournament;
    /// <summary>
    /// Holds the running EndingWeeklyRanking enumerator so that Show, Hide and UpdateWeeklyTime can
    /// stop it before starting another; the coroutine clears it when it finishes.
    /// </summary>
    private IEnumerator _waitForTournamentCoroutine;

    private Transform _trTopButton;

	/// <summary>
	/// Set by SelectSection before it calls ShowGlobalRanking or ShowFriendsRanking and cleared at
	/// the end of those methods, so a nested GLOBAL or FRIENDS selection during that call does
	/// nothing.
	/// </summary>
	private bool _flag_switchingGlobalFriends;

    //Called to awake ,search for several components when this GameObject
    #region AWAKE
    void Awake() {
        Instance = this;

        _myTransform = transform;
        _myGO = gameObject;

		// Every lookup uses a fixed child path; Transform.Find returns null for a missing path,
		// and the chained GetComponent or gameObject access then throws, so renaming any child in
		// the prefab breaks Awake.
		_basePanelRanking=_myTransform.Find("SectionRanking/Base");
		_basePanelBadges=_myTransform.Find("SectionBadges/Base");
		_basePanelBackground=_myTransform.Find("Background");

		_scrollRectTop = _myTransform.Find("SectionRanking/Base/Top100/ScrollPanel")
										.GetComponent<ScrollRect>();
        _scrollRectBadges = _myTransform.Find("SectionBadges/Base/Scroll/ScrollPanel")
                                        .GetComponent<ScrollRect>();

		_mytxtMessage=_myTransform.Find("SectionRanking/Base/txtMessage").GetComponent<Text>();

		_btnWeeklyButton = _myTransform.Find("Background/MainButtons/btnWeekly").GetComponent<Button>();
        _btnRankingButton=_myTransform.Find("Background/MainButtons/btnRanking").GetComponent<Button>();
        _btnBadgesButton=_myTransform.Find("Background/MainButtons/btnBadges").GetComponent<Button>();

		_txtWeeklyButton=_myTransform.Find("Background/MainButtons/btnWeekly/Text")
										.GetComponent<Text>();
		_txtRankingButton = _myTransform.Find("Background/MainButtons/btnRanking/Text")
										.GetComponent<Text>();
        _txtBadgesButton = _myTransform.Find("Background/MainButtons/btnBadges/Text")
                                        .GetComponent<Text>();

        _closeButton=_myTransform.Find("ButtonClose").GetComponent<Button>();
        _top100ListButton = _myTransform.Find("SectionRanking/Base/Profile/GlobalRankButtons/Top100ListButton")
												.GetComponent<Button>();
        _friendListButton = _myTransform.Find("SectionRanking/Base/Profile/GlobalRankButtons/FriendListButton")
												.GetComponent<Button>();
		_myButtonCloseText=_myTransform.Find("ButtonClose/Text").GetComponent<Text>();
		_myButtonFriendListText = _myTransform.Find("SectionRanking/Base/Profile/GlobalRankButtons/FriendListButton/Text")
												.GetComponent<Text>();
		_myButtonTop100ListText = _myTransform.Find("SectionRanking/Base/Profile/GlobalRankButtons/Top100ListButton/Text")
												.GetComponent<Text>();
		_mySeeListText = _myTransform.Find("SectionRanking/Base/Profile/GlobalRankButtons/bgButtons/ChangeListText")
										.GetComponent<Text>();

		_txtTitleGlobalRanking = _myTransform.Find("SectionRanking/Base/Top100/TitleGlobal/txtTitle")
											.GetComponent<Text>();
		_txtTitleFriendsRanking = _myTransform.Find("SectionRanking/Base/Top100/TitleFriends/txtTitle")
											.GetComponent<Text>();
		_txtTitleWeeklyRanking=_myTransform.Find("SectionRanking/Base/Top100/TitleWeekly/txtTitle")
										.GetComponent<Text>();

		_goTitleGlobalRanking = _myTransform.Find("SectionRanking/Base/Top100/TitleGlobal").gameObject;
		_goTitleFriendsRanking = _myTransform.Find("SectionRanking/Base/Top100/TitleFriends").gameObject;
		_goTitleWeeklyRanking = _myTransform.Find("SectionRanking/Base/Top100/TitleWeekly").gameObject;

		_topRankingButtonText = _myTransform.Find("TopButton/RankButton/RankButtonText").GetComponent<Text>();

		_yourPositionText = _myTransform.Find("SectionRanking/Base/Profile/bgPosition/txtPosition")
										.GetComponent<Text>();
		_playerPosition = _myTransform.Find("SectionRanking/Base/Profile/bgPosition/txtPositionValue")
										.GetComponent<Text>();

		_playerPhoto = _myTransform.Find("SectionRanking/Base/Profile/ProfileMask/UserPhoto")
										.GetComponent<Image>();

		_playerTotalAmount = _myTransform.Find("SectionRanking/Base/Profile/bgLifeTimeEarnings/txtLifetimeEarningsValue")
										.GetComponent<Text>();

		_lifeTimeEarningsText = _myTransform.Find("SectionRanking/Base/Profile/bgLifeTimeEarnings/txtLifetimeEarnings")
											.GetComponent<Text>();

		_usersList = _myTransform.Find("SectionRanking/Base/Top100/ScrollPanel/ScrollContent")
											.GetComponentsInChildren<RankingElement>();

		// Each pooled row is initialized once here, before Start or any listing touches it.
		for(int i = 0, max = _usersList.Length; i < max; i++) 
			_usersList[i].Init();

        //Badges List stuff
        _myEquipedBadge = _myTransform.Find("SectionBadges/Base/StatsPanel/CurrentBadge/Badge").GetComponent<Image>();
		_myWonPlayedTitleText = _myTransform.Find("SectionBadges/Base/StatsPanel/TournamentsWon/TitleText")
										.GetComponent<Text>();
		_myWonPlayedValueText = _myTransform.Find("SectionBadges/Base/StatsPanel/TournamentsWon/ValueText")
										.GetComponent<Text>();
		_myTop25PlayedTitleText = _myTransform.Find("SectionBadges/Base/StatsPanel/TournamentsTop25/TitleText")
										.GetComponent<Text>();
		_myTop25PlayedValueText = _myTransform.Find("SectionBadges/Base/StatsPanel/TournamentsTop25/ValueText")
										.GetComponent<Text>();
		_challengeList = _myTransform.Find("SectionBadges/Base/Scroll/ScrollPanel/ScrollContent")
										.GetComponentsInChildren<BadgeChallengeGUI>();
		for(int i= 0, max = _challengeList.Length; i < max; i++) 
		{
			_challengeList[i].Init();
		}

		// The dummies are fetched by the names Dummy1 to Dummy4, and this array length of 4 also
		// bounds the loops in SelectSection that index _weeklyRewardsPosition with the same
		// counter.
		_dummyPosition=new GameObject[4];
		_dummyPosition[0] = _myTransform.Find("SectionRanking/Base/Top100/ScrollPanel/ScrollContent/Dummy1").gameObject;
        _dummyPosition[1] = _myTransform.Find("SectionRanking/Base/Top100/ScrollPanel/ScrollContent/Dummy2")
											.gameObject;
        _dummyPosition[2] = _myTransform.Find("SectionRanking/Base/Top100/ScrollPanel/ScrollContent/Dummy3")
											.gameObject;
        _dummyPosition[3] = _myTransform.Find("SectionRanking/Base/Top100/ScrollPanel/ScrollContent/Dummy4")
											.gameObject;

        _weeklyRewardsPosition = _myTransform.Find("SectionRanking/Base/Top100/ScrollPanel/ScrollContent")
														.GetComponentsInChildren<WeeklyRewardElementGUI>();
        for(int i = 0, max = _weeklyRewardsPosition.Length; i < max; i++) 
			_weeklyRewardsPosition[i].Init();

        _goSectionRanking = _myTransform.Find("SectionRanking").gameObject;
        _goSectionBadges = _myTransform.Find("SectionBadges").gameObject;
        _goGlobalRankingButtons = _myTransform.Find("SectionRanking/Base/Profile/GlobalRankButtons").gameObject;

        _goWeeklyTime = _myTransform.Find("SectionRanking/Base/Profile/Time").gameObject;
        _txtWeeklyTime = _myTransform.Find("SectionRanking/Base/Profile/Time/imgClock/txtTime")
                                    .GetComponent<Text>();
        _txtWeeklyEnds = _myTransform.Find("SectionRanking/Base/Profile/Time/txtTournamentEnds")
                                    .GetComponent<Text>();
    }
    #endregion AWAKE

    //Called on scene load, sets up the buttons, the texts and the panel scale, then hides the panel
    void Start () 
	{
        // PositionTopFriends starts at 1 while the others start at 0; ShowFriendsRanking resets it
        // to 0 before reading it.
        PositionTopFriends = 1;
        PositionTop100 = 0;
		PositionTopWeekly = 0;
		// Starting true lets the first weekly selection show the list and start the countdown;
		// EndingWeeklyRanking sets it false, so SelectSection shows the loading state until a new
		// tournament is reported.
		_flag_tournamentEndProcessing = true;

		_flag_switchingGlobalFriends = false;

        //init buttons
        _closeButton.onClick.AddListener (() => {
			Hide();
		});

		_top100ListButton.onClick.AddListener (() => {
			SelectSection(_sectionName.GLOBAL);
        });

        _friendListButton.onClick.AddListener(() => 
		{
			SelectSection(_sectionName.FRIENDS);
        });

        _btnRankingButton.onClick.AddListener(() => {
            SelectSection(_sectionName.GLOBAL);
        });

        _btnWeeklyButton.onClick.AddListener(() =>
        {
			SelectSection(_sectionName.WEEKLY);
        });

        _btnBadgesButton.onClick.AddListener(() =>
        {
			SelectSection(_sectionName.BADGES);
        });

		//Init text from codes
		_mytxtMessage.text=Language.GetText("");
		_myButtonCloseText.text=Language.GetText("CT_CLOSE");
		
		_myButtonFriendListText.text=Language.GetText("RANKING_FRIENDS");
		_myButtonTop100ListText.text=Language.GetText("RANKING_TOP100");

		_txtTitleGlobalRanking.text=Language.GetText("TITLE_GLOBAL_RANKING");
		_txtTitleFriendsRanking.text=Language.GetText("TITLE_FRIENDS_RANKING");
		_txtTitleWeeklyRanking.text=Language.GetText("TITLE_WEEKLY_RANKING");

		_topRankingButtonText.text= Language.GetText("PROFILE_RANKING");
		
		_yourPositionText.text=Language.GetText("RANKING_POSITION");
		_lifeTimeEarningsText.text=Language.GetText("RANKING_LIFETIME");

        _txtWeeklyButton.text = Language.GetText("WORD_WEEKLY");
        _txtRankingButton.text=Language.GetText("PROFILE_RANKING").ToUpper();
        _txtBadgesButton.text = Language.GetText("WORD_BADGES");

		_txtWeeklyEnds.text = Language.GetText("TOURNAMENT_ENDS_IN");

		_myWonPlayedTitleText.text = Language.GetText("BADGES_TOURNAMENTS_WON");
		_myTop25PlayedTitleText.text = Language.GetText("BADGES_TOURNAMENTS_TOP25");

		// Scales the three base panels by a factor chosen per aspect-ratio key: for example "43"
		// gives 0.706 and "1610" gives 0.884; a key not listed leaves the panels at their prefab
		// scale and position.
		switch(MainController.instance.CurrentAspectRatio) {
			case "32":
			_basePanelRanking.localScale=new Vector3(0.816f,0.816f,1);
			_basePanelBadges.localScale=new Vector3(0.816f,0.816f,1);
			_basePanelBackground.localScale=new Vector3(0.816f,0.816f,1);
			break;
			case "1610":
			_basePanelRanking.localScale=new Vector3(0.884f,0.884f,1);
			_basePanelBadges.localScale=new Vector3(0.884f,0.884f,1);
			_basePanelBackground.localScale=new Vector3(0.884f,0.884f,1);
			break;
			case "43":
			_basePanelRanking.localScale=new Vector3(0.706f,0.706f,1);
			_basePanelBadges.localScale=new Vector3(0.706f,0.706f,1);
			_basePanelBackground.localScale=new Vector3(0.706f,0.706f,1);
			break;
			// These two keys keep scale 1 and instead move the background to world y -280 and the
			// ranking and badge panels to y -300.
			case "200":
			case "12":
			_basePanelRanking.localScale=new Vector3(1f,1f,1);
			_basePanelBadges.localScale=new Vector3(1f,1f,1);
			_basePanelBackground.localScale=new Vector3(1f,1f,1);
			//Fit the free space between floating banner and UI elements in background
			_trTopButton=_myTransform.Find("TopButton");
			_basePanelBackground.position = new Vector3(_basePanelBackground.position.x,-280f);
			_basePanelRanking.position = new Vector3(_basePanelRanking.position.x,-300f);
			_basePanelBadges.position = new Vector3(_basePanelRanking.position.x,-300f);
			break;
		}

		// Hide runs last, so the screen starts closed after its listeners and texts are ready;
		// Show reactivates the same object later.
		Hide();
	}

	//Shows the Global list of Ranking
	public void ShowGlobalRanking () 
	{
		_mytxtMessage.gameObject.SetActive(false);
		_playerTotalAmount.text=_currentAmountText;
		
		// Zeroing before ListRanking makes a nonzero value afterwards mean the player was found;
		// for example, a player at list index 3 gives PositionTop100 = 4 and the text "#4".
		PositionTop100=0;
		ListRanking (MainController.instance.BackEnd.GlobalRankList);

		// When the player is outside the listed rows, the stored LastRankingGlobalPosition is
		// shown instead.
		if (PositionTop100 != 0)
			_playerPosition.text = "#" + PositionTop100;
		else
			_playerPosition.text = "#" + MainController.instance.PData.LastRankingGlobalPosition;

		// Clearing the flag here ends the guard that SelectSection set for the GLOBAL branch.
		_flag_switchingGlobalFriends = false;
		// The scroll reset runs 0.02 seconds later through Invoke rather than in this call, unlike
		// ShowFriendsRanking, which scrolls at once.
		Invoke("DoScrollTop", 0.02f);
	}

	public void ShowFriendsRanking () 
	{
		_playerTotalAmount.text=_currentAmountText;

		// ListRanking sets PositionTopFriends to the player's 1-based row when the player is in
		// the friends list; otherwise it stays 0 and the text below reads "#0".
		PositionTopFriends=0;
		ListRanking (MainController.instance.BackEnd.FriendsRankList);

        // A null or empty friends list shows a prompt message in place of rows; ListRanking has
        // already cleared the rows in that case.
        if (MainController.instance.BackEnd.FriendsRankList != null &&
           MainController.instance.BackEnd.FriendsRankList.Count > 0)
        {
            _mytxtMessage.gameObject.SetActive(false);
        }
        else 
        {
            _mytxtMessage.gameObject.SetActive(true);
            _mytxtMessage.text = Language.GetText("RANKING_TXTMESSAGE_GOTOCHIPS");
        }
        _playerPosition.text = "#"+PositionTopFriends;

		_flag_switchingGlobalFriends = false;
		DoScrollTop();
	}

    //Shows the Ranking and updates the data if there is internet connection
    //Also, makes sure that if there is not net connection, it would inform the
    //player that the ranking feature/mode is not available
    public void ShowRanks() 
	{
        // Opening needs internet and a non-empty global list; each failure path shows a message
        // and calls Hide, so the panel ends up closed.
        if (MainController.instance.InternetAvailable)
        {
            if (MainController.instance.BackEnd.GlobalRankList != null && 
                    MainController.instance.BackEnd.GlobalRankList.Count>0)
            {
                // Calling ShowRanks while the panel is open closes it, so the method acts as a
                // toggle.
                if (IsActive())
                {
                    Hide();
                }
                else 
				{
					// The avatar comes from the backend photo, with a fixed robot avatar as the
					// fallback when that photo is null.
					_playerPhoto.sprite=MainController.instance.BackEnd.player_photo;

					//Default avatar in case we don't have one already set in first_backend_login
					if(_playerPhoto.sprite == null)
						_playerPhoto.sprite = ImageBank.Instance.RobotAvatars[6];

					// Tutorial step 10 is shown only when CheckStepState reports it false.
					if(Tutorial_script.instance.CheckStepState(10)==false)
						Tutorial_script.instance.ShowTutorialStep(10,null);

					// The weekly section is selected before Show, so when a tournament end is
					// still pending, SelectSection shows the loading state and Show then restarts
					// the waiting coroutine.
					SelectSection(_sectionName.WEEKLY);

					Show ();
				}
            }
            else
            {
                CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_WAITINGDATA"));
                Hide();
            }
        }
        else
        {
            Renmera_script.PopupAndLogError("no_internet");
            Hide();
        }
    }

	public void PrepareWeeklyRewards () 
	{
		// Fills reward row i from backend reward i, then marks the last reward row as having no
		// reward; with four rows and three rewards, rows 0 to 2 get values and row 3 gets
		// SetNoReward. The backend list must not be longer than the row array.
		for(int i=0, max = MainController.instance.BackEnd.WeeklyRewardsList.Count; i < max; i++) 
		{
			_weeklyRewardsPosition[i]
					.SetValues(MainController.instance.BackEnd.WeeklyRewardsList[i]);
		}

		_weeklyRewardsPosition[_weeklyRewardsPosition.Length-1].SetNoReward();
	}

	private void ShowWeeklyRanking()
	{
		// A null or empty weekly list sends the screen to the global section instead.
		if (MainController.instance.BackEnd.WeeklyRankList != null &&
			MainController.instance.BackEnd.WeeklyRankList.Count > 0)
		{
			_mytxtMessage.gameObject.SetActive(false);

			// The weekly amount is the player's TotalAmountSecond, formatted the same way as every
			// row amount and followed by a slash and the localized seconds abbreviation.
			_currentAmountText = Renmera_script.niceNumber(
										MainController.instance.PData.TotalAmountSecond,
										_pointCommaInDual:true, _addGray:true)+
										"/"+Language.GetText("ABREV_SECONDS");

			_playerTotalAmount.text=_currentAmountText;
			
			PositionTopWeekly=0;
			ListRanking (MainController.instance.BackEnd.WeeklyRankList, true);

			// A found position is saved to PData.LastRankingPosition, so it can still be shown
			// when the player later falls outside the listed rows.
			if (PositionTopWeekly != 0) {
				_playerPosition.text = "#" + PositionTopWeekly;
				MainController.instance.PData.LastRankingPosition = PositionTopWeekly;
			}
			else
				_playerPosition.text = "#" + MainController.instance.PData.LastRankingPosition;

			//Set proper location inside the ranklist for the rewards
			_weeklyRewardsPosition[0].SetSiblingIndex(0);
			// The indices 0, 2, 7 and 28 leave one, four and twenty slots between successive
			// reward rows, the same sizes as the tournament colour bands in ListRanking: position
			// 1, positions 2 to 5 and positions 6 to 25.
			_weeklyRewardsPosition[1].SetSiblingIndex(2);
			_weeklyRewardsPosition[2].SetSiblingIndex(7);
			_weeklyRewardsPosition[3].SetSiblingIndex(28);
			
			Invoke("DoScrollTop", 0.02f);
		}
		else
		{
			SelectSection(_sectionName.GLOBAL);
			ShowGlobalRanking();
		}
	}

	private void UpdateWeeklyTime()
	{
		// Runs every second from the InvokeRepeating started in the weekly branch of
		// SelectSection.
		if(MainController.instance.InternetAvailable)
		{
			//Updates the time counter
			MainController.instance.PData.WeeklyCurrentTime 
				= Renmera_script.DateToTimestamp (MainController.instance.PData.WeeklyDateEnd)
						- Renmera_script.GetSecondsNowFromServer ();

			// Remaining time is the end timestamp minus the server time; with an end of 1000 and a
			// server time of 400, 600 seconds are formatted for display.
			if (MainController.instance.PData.WeeklyCurrentTime > 0) 
			{
				_txtWeeklyTime.text= Renmera_script.GetNiceTimeDays (MainController.instance.PData.WeeklyCurrentTime);
			} 
			else if(_flag_waitingForTournament == false)
			{
				// Once time runs out and no wait is in progress, the countdown cancels itself, the
				// rows go into the loading state and EndingWeeklyRanking starts;
				// _flag_waitingForTournament keeps a second start from happening while the first
				// is still waiting.
				CancelInvoke("UpdateWeeklyTime");
				SetLoadingUIWeeklyRanking();

				if(_waitForTournamentCoroutine != null)
					StopCoroutine(_waitForTournamentCoroutine);

				_waitForTournamentCoroutine = EndingWeeklyRanking();
				StartCoroutine(_waitForTournamentCoroutine);
			}
		}
		else
		{
			// Without internet the countdown shows dashes, and no end handling is triggered.
			_txtWeeklyTime.text = "--:--:--";
		}
	}

    IEnumerator EndingWeeklyRanking () 
	{
		// Clearing _flag_tournamentEndProcessing makes any weekly selection during the wait show
		// the loading state, and setting _flag_waitingForTournament makes Show restart this
		// coroutine if Hide stopped it.
		_flag_tournamentEndProcessing = false;
		_flag_waitingForTournament = true;

		// Subscribing before the first status request lets the reply reach GetEventStatus, which
		// sets the flag that ends the polling loop.
		BackEndManager.onGettingEventStatus += GetEventStatus;

		Debug.Log("Waiting for the new tournament to start...");

		// The loop waits first and then requests the global event status, so at least one request
		// is sent; it repeats until GetEventStatus has seen status 1.
		do 
		{
			yield return Renmera_script.Wait3Secs;
			MainController.instance.BackEnd.GetEventStatus("global");
		} while (_flag_tournamentEndProcessing==false);

		Debug.Log("New tournament has started...");

		// The weekly list is replaced with an empty one, and the frame loop below waits until this
		// list is non-empty.
		MainController.instance.BackEnd.WeeklyRankList = new List<RankingItemResult>();

		// NewTournamentFound clears _flag_waitingForTournament when the weekly info event fires;
		// the subscription is made before the score update request that follows.
		BackEndManager.onGetWeeklyInfo += NewTournamentFound;
		MainController.instance.BackEnd.UpdateUserScore("global", null);

		Debug.Log("Retrieving new tournament list...");
		//Wait for the new tournament list and info
		do 
		{
			// Checked once per frame; the coroutine continues only when the weekly list is
			// non-empty and the waiting flag has been cleared.
			yield return null;
		} while (MainController.instance.BackEnd.WeeklyRankList.Count == 0 
					|| _flag_waitingForTournament == true);

		//Show End Tournament Popup with our really last position in weekly Ranking
		CanvasScreenPopUpTournamentEnd.Instance.ShowResult();

		_mytxtMessage.text = string.Empty;

		// Reselecting the weekly section now finds _flag_tournamentEndProcessing true, so it
		// restarts the countdown and lists the new tournament.
		SelectSection (_sectionName.WEEKLY);

		// Both handlers are removed before the reference is cleared, so later backend events no
		// longer change the flags.
		BackEndManager.onGetWeeklyInfo -= NewTournamentFound;
		BackEndManager.onGettingEventStatus -= GetEventStatus;

		_waitForTournamentCoroutine=null;
	}

	/// <summary>
	/// Only status 1 ends the polling in EndingWeeklyRanking; other statuses and the event ID are
	/// ignored.
	/// </summary>
	void GetEventStatus(int status, string eventID)
	{
		if(status == 1)
			_flag_tournamentEndProcessing = true;
	}

	void NewTournamentFound()
	{
		_flag_waitingForTournament = false;
	}

	void SetLoadingUIWeeklyRanking()
	{
		// Clears the active rows, stopping at the first inactive one, then hides every reward row,
		// the weekly title and the timer, and shows the loading message; used when a tournament
		// ends and when the weekly section is picked during the wait.
		for(int i=0,max=_usersList.Length; i < max; i++)
		{
			if(_usersList[i].IsActive())
				_usersList[i].PrepareForList();
			else
				break;
		}

		for(int i=0,max=_weeklyRewardsPosition.Length; i < max; i++)
			_weeklyRewardsPosition[i].Hide();

		EnableDisableGO (_goTitleWeeklyRanking, false);
		EnableDisableGO (_goWeeklyTime, false);

		_mytxtMessage.gameObject.SetActive(true);
		_mytxtMessage.text = Language.GetText("RANKING_TXTMESSAGE_LOADINGLIST");
	}

	//Uses a list to know by order what amount each number got, and adds it to every UI element
	//defined on Awake to be filled, with player name, a badge, and the amount (in numbers string)
	private void ListRanking(List<RankingItemResult> top100List,bool isTournament=false)
	{
		//Reset UI elements
		for(int i=0,max=_usersList.Length;i<max;i++)
		{
			// The reset stops at the first inactive row, because rows are only enabled from index
			// 0 upward in the loop below.
			if(_usersList[i].IsActive())
				_usersList[i].PrepareForList();
			else
				break;
		}

		if(top100List!=null && top100List.Count>0)
		{
			for(int i=0,max=top100List.Count;i<max;i++)
			{
				//Show no more than the first 100 positions
				if(i >= 100) 
					break;

				//Assign the Backend Id to the user element
				_usersList[i].user_id = top100List[i].id;

                //Give silver and bronze colors to the next positions after the first one
                if (!isTournament)
                {
                    // Outside tournaments, rows 2 and 3 get silver and bronze, and every other
                    // row, including the first, gets the normal colour.
                    if (i == 1)
                        _usersList[i].SetSilverColor();
                    else if (i == 2)
                        _usersList[i].SetBronzeColor();
                    else
                        _usersList[i].SetNormalColor();
                }
                else
                {
                    // In tournaments, indices 1 to 4 are silver, 5 to 24 bronze and 25 onward
                    // normal; index 0 matches no branch and gets no colour call here.
                    if (i >= 1 && i <= 4)
                        _usersList[i].SetSilverColor();
                    else if (i >= 5 && i <= 24)
                        _usersList[i].SetBronzeColor();
                    else if (i >= 25)
                        _usersList[i].SetNormalColor();
				}

				// The local player's row is recoloured after its band colour, so the player colour
				// wins; all three position fields receive the same 1-based index, and each caller
				// reads only the one it zeroed.
				if (top100List[i].id == MainController.instance.PData.Profile.id)
				{
					_usersList[i].SetPlayerColor();
					PositionTop100 = i + 1;
					PositionTopFriends = PositionTop100;

					PositionTopWeekly = PositionTop100;

					_playerTotalAmount.text=_currentAmountText;
				}

				// Each row gets the username, the amount formatted with the seconds suffix, its
				// 1-based position, and the badge and last position from the backend item.
				_usersList[i].SetRankingElement( top100List[i].username,
													Renmera_script.niceNumber(top100List[i].amount, 
																_pointCommaInDual:true, _addGray:true)
																		+"/"+Language.GetText("ABREV_SECONDS"),
													i + 1,
													top100List[i].badge,
													top100List[i].lastposition);
				
				// Enabling the row here keeps the active rows contiguous from index 0, which the
				// reset loops rely on.
				_usersList[i].EnableUser();
			}
		}

	}

	//Switches between the Ranking sections
	private void SelectSection(_sectionName section)
	{
		// GLOBAL and FRIENDS are skipped while _flag_switchingGlobalFriends is set; WEEKLY and
		// BADGES run on every call.
		switch(section)
		{
			case _sectionName.GLOBAL:
			
                    if (!_flag_switchingGlobalFriends)
                    {
						_flag_switchingGlobalFriends = true;

						// In the global branch, the ranking main button is disabled as the current
						// choice, and the friends list button is shown in place of the top 100
						// button.
						_btnRankingButton.interactable=false;
						_btnBadgesButton.interactable=true;
						_btnWeeklyButton.interactable=true;

						EnableDisableGO (_friendListButton.gameObject, true);
						EnableDisableGO (_top100ListButton.gameObject, false);

						EnableDisableGO (_goTitleGlobalRanking, true);
						EnableDisableGO (_goTitleFriendsRanking, false);
						EnableDisableGO (_goTitleWeeklyRanking, false);

						EnableDisableGO (_goSectionRanking, true);
        				EnableDisableGO (_goSectionBadges, false);

		            	EnableDisableGO (_goGlobalRankingButtons, true);
		            	EnableDisableGO (_goWeeklyTime, false);

						_mySeeListText.text = Language.GetText ("EVENT_RANKING_SEEFRIENDS");

						//Hide Weekly Modes
		                for (int i=0, max = _dummyPosition.Length; i<max; i++)
		                {
		                    // Hides the dummies and the first four reward rows; the dummy count
		                    // bounds the indexing of both arrays.
		                    _dummyPosition[i].SetActive(false);
		                    _weeklyRewardsPosition[i].Hide();
		                }

		                ShowGlobalRanking();
					}
				break;

			case _sectionName.FRIENDS:

					if (!_flag_switchingGlobalFriends)
					{
						_flag_switchingGlobalFriends = true;

						// This branch leaves the main buttons and section objects as they are; it
						// is only called from the friends list button's listener.
						EnableDisableGO (_friendListButton.gameObject, false);
						EnableDisableGO (_top100ListButton.gameObject, true);

						EnableDisableGO (_goTitleGlobalRanking, false);
						EnableDisableGO (_goTitleFriendsRanking, true);
						EnableDisableGO (_goTitleWeeklyRanking, false);

						_mySeeListText.text = Language.GetText ("EVENT_RANKING_SEETOP100");

						// The friends view shows all four dummy objects.
						for (int i=0, max = _dummyPosition.Length; i<max; i++)
		                    _dummyPosition[i].SetActive(true);

						ShowFriendsRanking ();
					}
				break;

			case _sectionName.WEEKLY:

					_btnRankingButton.interactable = true;
					_btnBadgesButton.interactable = true;
					_btnWeeklyButton.interactable = false;
					
					EnableDisableGO (_goTitleGlobalRanking, false);
					EnableDisableGO (_goTitleFriendsRanking, false);
					EnableDisableGO (_goTitleWeeklyRanking, true);

					EnableDisableGO (_goSectionRanking, true);
        			EnableDisableGO (_goSectionBadges, false);

		            EnableDisableGO (_goGlobalRankingButtons, false);
		            EnableDisableGO (_goWeeklyTime, true);

					// With no tournament end pending, the reward rows are shown and a one-second
					// repeating UpdateWeeklyTime starts before the list is filled; during a
					// pending end, only the loading state is shown.
					if(_flag_tournamentEndProcessing)
					{
						//Show Weekly Modes
						for (int i=0, max = _dummyPosition.Length; i<max; i++)
		                {
		                    _dummyPosition[i].SetActive(false);
		                    _weeklyRewardsPosition[i].Show();
		                }

						InvokeRepeating("UpdateWeeklyTime", 0f, 1f);
						
						ShowWeeklyRanking();
					}
					else
						SetLoadingUIWeeklyRanking();
						
				break;

			case _sectionName.BADGES:
					_btnRankingButton.interactable = true;
					_btnBadgesButton.interactable = false;
					_btnWeeklyButton.interactable = true;
					
					EnableDisableGO (_goSectionRanking, false);
					EnableDisableGO (_goSectionBadges, true);

					// The equipped badge index in TournamentStats picks the icon, and the two
					// stats show counts over tournaments played; for example, 3 won of 10 reads
					// "3/10".
					_myEquipedBadge.sprite = ImageBank.Instance.BadgeIcons[MainController.instance.PData.TournamentStats["BADGE"]];
					_myWonPlayedValueText.text=MainController.instance.PData.TournamentStats["WON"]+"/"+MainController.instance.PData.TournamentStats["PLAYED"];
		            _myTop25PlayedValueText.text=MainController.instance.PData.TournamentStats["TOP25"]+"/"+MainController.instance.PData.TournamentStats["PLAYED"];

					Renmera_script.ScrollOnTop (_scrollRectBadges);
				break;
		}
	}

	/// <summary>
	/// Calls SetActive only when the requested state differs from activeSelf.
	/// </summary>
	void EnableDisableGO(GameObject go,bool value)
	{
		if(value && !go.activeSelf)
		{
			go.SetActive(true);
		}
		else if(!value && go.activeSelf)
		{
			go.SetActive(false);
		}
	}

	
	/// <summary>
	/// Target of the delayed Invoke calls in the global and weekly views.
	/// </summary>
	void DoScrollTop()
	{
		Renmera_script.ScrollOnTop (_scrollRectTop);
	}

	public void LoadTournamentChallenges()
	{
		// Cancelling first keeps at most one pending retry; when the user challenge list is empty,
		// the method schedules itself again after 5 seconds.
		CancelInvoke ("LoadTournamentChallenges");

		if (_challengeList != null) 
		{
			if (_challengeList.Length != 0)
			{
				// All challenge rows are hidden and then refilled; a challenge whose first reward
				// is not a badge leaves the row at its own index hidden, because rows are matched
				// by index.
				for(int i= 0, max = _challengeList.Length; i < max; i++) 
					_challengeList[i].Hide();
				//Loop through the challenges on our list
				if (MainController.instance.BackEnd.MainUserChallengesList.Count > 0)
				{
					// Row i is set from challenge i's badge reward value, target value, current
					// value and language token, so the row array must be at least as long as the
					// challenge list.
					for(int i = 0, max = MainController.instance.BackEnd.MainUserChallengesList.Count; i < max; ++i) { 
						if(MainController.instance.BackEnd.MainUserChallengesList[i].rewards[0].type=="BADGE")
						{
							_challengeList[i].Set(MainController.instance.BackEnd.MainUserChallengesList[i].rewards[0].value,
								MainController.instance.BackEnd.MainUserChallengesList[i].value,
								MainController.instance.BackEnd.MainUserChallengesList[i].currentvalue,
								MainController.instance.BackEnd.MainUserChallengesList[i].langtoken);
						}
					}
				}
				else
					Invoke ("LoadTournamentChallenges", 5f);
			}
		}
		else
			Invoke ("LoadTournamentChallenges", 5f);
	}

	/// <summary>
	/// Stores the badge index in TournamentStats, shows its icon at once, then rebuilds the
	/// challenge rows.
	/// </summary>
	public void EquipBadge(int badge)
	{
		MainController.instance.PData.TournamentStats["BADGE"]=badge;
		_myEquipedBadge.sprite = ImageBank.Instance.BadgeIcons[badge];

		LoadTournamentChallenges();
	}

	//Set active UI Ranking panel
	public void Show()
	{
		// The object is activated first because StartCoroutine needs an active object. If Hide
		// stopped a pending tournament wait, _flag_waitingForTournament is still true and the wait
		// restarts from the beginning; otherwise, the end popup appears when PData says the last
		// position has not been shown.
		_myGO.SetActive(true);
 		if(_flag_waitingForTournament)
		{
			CancelInvoke("UpdateWeeklyTime");

			if(_waitForTournamentCoroutine != null)
				StopCoroutine(_waitForTournamentCoroutine);

			_waitForTournamentCoroutine = EndingWeeklyRanking();
			StartCoroutine(_waitForTournamentCoroutine);
		}
		else if(MainController.instance.PData.WeeklyLasPositionShown == false)
			CanvasScreenPopUpTournamentEnd.Instance.ShowResult();
	}
	//Set Inactive UI Ranking panel
	public void Hide()
	{
		// Stops the countdown and any tournament wait; the event-status handler is removed here
		// because a stopped coroutine never reaches its own cleanup.
		CancelInvoke("UpdateWeeklyTime");

		if(_waitForTournamentCoroutine != null)
		{
			BackEndManager.onGettingEventStatus -= GetEventStatus;
			StopCoroutine(_waitForTournamentCoroutine);
		}

		_myGO.SetActive(false);
	}

    public bool IsActive() 
	{
		// Uses activeSelf, so a screen whose parent is inactive still counts as active.
		return _myGO.activeSelf;
	}
}

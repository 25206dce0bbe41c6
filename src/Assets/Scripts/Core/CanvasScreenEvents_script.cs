/*
 * Runs a two-tab screen: one tab lists live event levels and the other lists claimable rewards,
 * both built from pooled GUI rows found under /Pool/Events in Awake. Start wires the buttons and
 * localized labels. 1.5 seconds later, CheckAspectRatio moves the pooled rows into either the
 * standard or the IPAD scroll content, resets the scroll positions and hides the screen. While the
 * events tab is open, CustomUpdate runs once a second to refresh active rows, toggle the loading
 * text and raise claim or end-of-event popups; switching to claims or hiding cancels it. _myEvents
 * maps level IDs to their assigned pooled rows; PrepareLevelEvent fills it, and CheckForSomeNews
 * and RemoveLevel empty it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine.Serialization;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CanvasScreenEvents_script : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so other scripts reach the screen through it; if several instances wake,
	/// the last one wins.
	/// </summary>
	public static CanvasScreenEvents_script Instance;

	private Transform _myTransform;
	private GameObject _myGO;

	/// <summary>
	/// Parents for the pooled rows; CheckAspectRatio decides which of each pair is used.
	/// </summary>
	private Transform _myClaimsContainer, _myClaimsContainerIPAD;

	private Transform _myEventsContainer, _myEventsContainerIPAD;

	private ScrollRect _myScreenClaimSR;
	private ScrollRect _myScreenEventsSR;

	private Button _myScreenCloseButton;
	private Button _myClaimsButton;
	private Button _myEventsButton;
	private Button _myBoosterHelpButton;

	private GameObject _frameEventsGO, _frameClaimsGO;


    /// <summary>
    /// Pool rows collected once in Awake. A claim row's array index is the index passed to
    /// SetParent and Show and later received by ClaimReward.
    /// </summary>
    private ClaimElementGUI[] _claimElementsGO;
    private EventLevelGUI[] _eventElementsGO;

    private Text _myCurrenBoosterText;
	private Text _myCurrentDiamondsText;
    private Text _myCloseButtonText;

    private GameObject _myClaimsPanelGO, _myClaimsPanelIPADGO;
    private GameObject _myClaimsGO;
    /// <summary>
    /// Placeholders inside the standard claims content whose visibility LoadClaims sets from the
    /// claim count.
    /// </summary>
    private GameObject _myClaimDummyPosition1, _myClaimDummyPosition2, _myClaimDummyPosition3, _myClaimDummyPosition4;


    private GameObject _myEventsPanelGO, _myEventsPanelIPADGO;

    private GameObject _myEventsGO;
    private Text _txtLoading;
    private GameObject _goTxtLoading;

    /// <summary>
    /// Level ID to the pooled row showing that level; CustomUpdate reads its Count to decide
    /// whether the loading text shows.
    /// </summary>
    private Dictionary<string, EventLevelGUI> _myEvents;

    private Text _myTitleShop;
    private Text _myTitleEventsEnabled, _myTitleEventsDisabled, _myTitleClaimsEnabled, _myTitleClaimsDisabled;

    private Transform _trTitle;
    private RectTransform _rtSectionEvents, _rtSectionClaims;
    private RectTransform _rtEventsScrollRect, _rtClaimsScrollRect;
    private Transform _trDiamondsButton, _trMultipliersButton;



    public delegate void EventIsDoneAndRewarded();

    public static event EventIsDoneAndRewarded onEventIsDoneAndRewarded;

    void Awake()
	{
		Instance = this;

		_myTransform = transform;
		_myGO = gameObject;

		// Every lookup uses a fixed hierarchy path; if a child is renamed, Find returns null and
		// the chained GetComponent call throws.
		_trTitle = _myTransform.Find("Title/Title");
        _rtSectionEvents = _myTransform.Find("Title/SectionClaims").GetComponent<RectTransform>();
        _rtSectionClaims = _myTransform.Find("Title/SectionEvents").GetComponent<RectTransform>();
        _rtEventsScrollRect = _myTransform.Find("Events").GetComponent<RectTransform>();
        _rtClaimsScrollRect = _myTransform.Find("Claims").GetComponent<RectTransform>();
        _trDiamondsButton = _myTransform.Find("Title/Diamonds");
        _trMultipliersButton = _myTransform.Find("Title/Multipliers");

        _myScreenCloseButton = _myTransform.Find("ButtonClose").GetComponent<Button>();
        _myCloseButtonText = _myTransform.Find("ButtonClose/Text").GetComponent<Text>();
        _myClaimsButton = _myTransform.Find("Title/SectionEvents/Claims").GetComponent<Button>();
        _myEventsButton = _myTransform.Find("Title/SectionClaims/Events").GetComponent<Button>();
        _myBoosterHelpButton = _myTransform.Find("Title/Multipliers").GetComponent<Button>();

        _frameEventsGO = _myTransform.Find("Title/SectionEvents").gameObject;
        _frameClaimsGO = _myTransform.Find("Title/SectionClaims").gameObject;
        _myCurrenBoosterText = _myTransform.Find("Title/Multipliers/CurrentBoostersText").GetComponent<Text>();
		_myCurrentDiamondsText = _myTransform.Find("Title/Diamonds/CurrentDiamondsText").GetComponent<Text>();

        _myClaimsGO = _myTransform.Find("Claims").gameObject;
        _myClaimsPanelGO = _myTransform.Find("Claims/ScrollRect").gameObject;
        _myClaimsPanelIPADGO = _myTransform.Find("Claims/ScrollRectIPAD").gameObject;
        _myClaimsContainer = _myTransform.Find("Claims/ScrollRect/ScrollContent");
        _myClaimsContainerIPAD = _myTransform.Find("Claims/ScrollRectIPAD/ScrollContentIPAD");
        _myClaimDummyPosition1 = _myTransform.Find("Claims/ScrollRect/ScrollContent/Dummy1").gameObject;
        _myClaimDummyPosition2 = _myTransform.Find("Claims/ScrollRect/ScrollContent/Dummy2").gameObject;
        _myClaimDummyPosition3 = _myTransform.Find("Claims/ScrollRect/ScrollContent/Dummy3").gameObject;
        _myClaimDummyPosition4 = _myTransform.Find("Claims/ScrollRect/ScrollContent/Dummy4").gameObject;


        _myEventsGO = _myTransform.Find("Events").gameObject;
		_myEventsPanelGO = _myTransform.Find("Events/ScrollRect").gameObject;
		_myEventsPanelIPADGO = _myTransform.Find("Events/ScrollRectIPAD").gameObject;
		_myEventsContainer = _myTransform.Find("Events/ScrollRect/ScrollContent");
		_myEventsContainerIPAD = _myTransform.Find("Events/ScrollRectIPAD/ScrollContentIPAD");
		_txtLoading = _myTransform.Find("Events/txtLoading").GetComponent<Text>();
		_goTxtLoading = _myTransform.Find("Events/txtLoading").gameObject;

		_myTitleShop = _myTransform.Find("Title/Title/Text").GetComponent<Text>();
		_myTitleEventsEnabled = _myTransform.Find("Title/SectionEvents/Events/Text").GetComponent<Text>();
        _myTitleEventsDisabled = _myTransform.Find("Title/SectionClaims/Events/Text").GetComponent<Text>();
        _myTitleClaimsEnabled = _myTransform.Find("Title/SectionClaims/Claims/Text").GetComponent<Text>();
        _myTitleClaimsDisabled = _myTransform.Find("Title/SectionEvents/Claims/Text").GetComponent<Text>();

        // A leading '/' makes Find search from the scene root. This GetComponentsInChildren
        // overload skips inactive objects, so a pool row inactive at Awake never enters the array.
        _claimElementsGO = _myTransform.Find("/Pool/Events/Claims").GetComponentsInChildren<ClaimElementGUI>();
        _eventElementsGO = _myTransform.Find("/Pool/Events/Events").GetComponentsInChildren<EventLevelGUI>();

        // Starts empty, so the events tab shows the loading text until the first
        // PrepareLevelEvent.
        _myEvents = new Dictionary<string, EventLevelGUI>();
    }

	void Start () {
		_myBoosterHelpButton.onClick.AddListener(ScreenShopButtonHelp);
		_myScreenCloseButton.onClick.AddListener(ButtonClose);
		_myClaimsButton.onClick.AddListener(ShowClaims);
		_myEventsButton.onClick.AddListener (ShowEvents);
		
		_myCloseButtonText.text = Language.GetText ("CT_CLOSE");
		_myTitleShop.text = Language.GetText ("SCREEN_TITLE_EVENTS_TAB");
		_myTitleEventsEnabled.text = Language.GetText ("SCREEN_TITLE_EVENTS_TAB");
		_myTitleEventsDisabled.text = Language.GetText ("SCREEN_TITLE_EVENTS_TAB");
		_myTitleClaimsEnabled.text = Language.GetText ("SCREEN_TITLE_CLAIM_TAB");
		_myTitleClaimsDisabled.text = Language.GetText ("SCREEN_TITLE_CLAIM_TAB");
		_txtLoading.text = Language.GetText("WORD_LOADING");

        // Both ScrollRect fields are assigned only in CheckAspectRatio, so until this delayed call
        // has run they are null when passed to ScrollOnTop.
        Invoke("CheckAspectRatio", 1.5f);
    }


    private void CheckAspectRatio()
    {
        // "43" selects the IPAD scroll views; every other ratio uses the standard ones, and "200"
        // and "12" also get extra offsets below.
        if (MainController.instance.CurrentAspectRatio == "43")
        {
            _myClaimsPanelGO.SetActive(false);
            _myClaimsPanelIPADGO.SetActive(true);
            _myScreenClaimSR = _myTransform.Find("Claims/ScrollRectIPAD/").GetComponent<ScrollRect>();

            _myEventsPanelGO.SetActive(false);
            _myEventsPanelIPADGO.SetActive(true);
            _myScreenEventsSR = _myTransform.Find("Events/ScrollRectIPAD").GetComponent<ScrollRect>();

            for (int i = 0, iMax = _claimElementsGO.Length; i < iMax; i++)
            {
                // Claim rows receive their pool index along with the parent; event rows below
                // receive only the parent.
                _claimElementsGO[i].SetParent(_myClaimsContainerIPAD, i);
            }
            for (int i = 0, iMax = _eventElementsGO.Length; i < iMax; i++)
            {
                _eventElementsGO[i].SetParent(_myEventsContainerIPAD);
            }

            // The dummies move with the claim rows, so LoadClaims toggles them inside whichever
            // content is in use.
            _myClaimDummyPosition1.transform.SetParent(_myClaimsContainerIPAD);
            _myClaimDummyPosition2.transform.SetParent(_myClaimsContainerIPAD);
            _myClaimDummyPosition3.transform.SetParent(_myClaimsContainerIPAD);
            _myClaimDummyPosition4.transform.SetParent(_myClaimsContainerIPAD);
        }
        else
        {
            _myScreenClaimSR = _myTransform.Find("Claims/ScrollRect").GetComponent<ScrollRect>();
            _myScreenEventsSR = _myTransform.Find("Events/ScrollRect").GetComponent<ScrollRect>();

            for (int i = 0, iMax = _claimElementsGO.Length; i < iMax; i++)
            {
                _claimElementsGO[i].SetParent(_myClaimsContainer, i);
            }
            for (int i = 0, iMax = _eventElementsGO.Length; i < iMax; i++)
            {
                _eventElementsGO[i].SetParent(_myEventsContainer);
            }

            #region XPAD
            if (MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
            {
                // Moves the title 23 units down in world space. The offsetMax assignments set each
                // top edge a fixed distance below its anchors, for example -110 for the section
                // frames, whatever the prefab had.
                _trTitle.position = new Vector2(_trTitle.position.x, _trTitle.position.y - 23);
                _rtSectionEvents.offsetMax = new Vector2(_rtSectionEvents.offsetMax.x, -110);
                _rtSectionClaims.offsetMax = new Vector2(_rtSectionClaims.offsetMax.x, -110);
                _rtEventsScrollRect.offsetMax = new Vector2(_rtEventsScrollRect.offsetMax.x, -50);
                _rtClaimsScrollRect.offsetMax = new Vector2(_rtClaimsScrollRect.offsetMax.x, -50);

                // x is set to an absolute world value of plus or minus 130.32, not shifted; only y
                // moves relative to the current place, by 35 units down.
                _trDiamondsButton.position = new Vector2(130.32f, _trDiamondsButton.position.y - 35);
                _trMultipliersButton.position = new Vector2(-130.32f, _trMultipliersButton.position.y - 35);
            }
            #endregion
        }

        Renmera_script.ScrollOnTop(_myScreenClaimSR);
        Renmera_script.ScrollOnTop(_myScreenEventsSR);

        // Layout is done; the screen stays hidden until Show activates it again.
        SimpleHide();
    }

    /// <summary>
    /// InvokeRepeating in ShowEvents calls this every second. Only rows whose GameObject is active
    /// are refreshed.
    /// </summary>
    public void CustomUpdate()
    {
        foreach (var _e in _myEvents)
        {
            if (_myEvents[_e.Key].GOIsActive())
            {
                _myEvents[_e.Key].Refresh();
            }
        }

        // With no mapped level, for example before any PrepareLevelEvent or after the last one is
        // removed, the loading or no-events text is shown.
        if (_myEvents.Count <= 0)
        {
            ActiveLoading(true);
        }
        else
        {
            ActiveLoading(false);
        }

        // Runs after the loop, since it may remove finished levels from _myEvents, and removing
        // during the foreach would invalidate its enumerator.
        CheckForSomeNews();
    }

    public void ButtonClose()
    {
        // Passing true makes Hide bring the main canvas back.
        Hide(true);
    }

	void ScreenShopButtonHelp(){
		// Shows the localized booster help text in the shared message screen.
		CanvasScreenMessage_script.Instance.Show(Language.GetText("BOOSTERS_HELP"), null);
	}

    public void ShowClaims()
    {
        // Rebuilds the claim rows from player data every time the tab opens.
        LoadClaims();

        // Stops the one-second update, so event rows stop refreshing and news popups stop while
        // claims are shown.
        CancelInvoke("CustomUpdate");

        _myEventsGO.SetActive(false);
        _myClaimsGO.SetActive(true);

        _frameEventsGO.SetActive(false);
        _frameClaimsGO.SetActive(true);

        Renmera_script.ScrollOnTop(_myScreenClaimSR);
    }

    public void ShowEvents()
    {
        // Without internet, the screen falls back to the claims tab and shows the no_internet
        // message instead of opening events.
        if (!MainController.instance.InternetAvailable)
        {
            ShowClaims();
            Renmera_script.ShowMessage("no_internet");
            return;
        }

        // Cancelling first keeps repeated calls from stacking two schedules; the 0-second delay
        // makes the first update run immediately.
        CancelInvoke("CustomUpdate");
        InvokeRepeating("CustomUpdate", 0f, 1f);

        _myEventsGO.SetActive(true);
        _myClaimsGO.SetActive(false);

        _frameEventsGO.SetActive(true);
        _frameClaimsGO.SetActive(false);

        // Orders rows by event start date each time the tab opens.
        RefreshEventOrder();

        Renmera_script.ScrollOnTop(_myScreenEventsSR);

    }

    /// <summary>
    /// claims true opens the claims tab and hides the main canvas; the default opens events, which
    /// itself may fall back to claims when offline.
    /// </summary>
    public void Show(bool claims = false)
    {
        BackgroundManager.instance.SetBackground(BackgroundManager.BG_TYPE.EVENTS);
        RefreshCurrentDiamondsAndBoosters();

        if (!claims)
        {
            ShowEvents();
        }
        else
        {
            CanvasScreenCanvas_script.Instance.Hide();
            ShowClaims();
        }
        // The screen is activated only after the tab is chosen, and both lists are then reset to
        // the top.
        _myGO.SetActive(true);
        Renmera_script.ScrollOnTop(_myScreenEventsSR);
        Renmera_script.ScrollOnTop(_myScreenClaimSR);
        
    }

    public void Hide(bool showMainCanvas = true)
    {
        // Stops the repeating update before deactivation; with nothing scheduled, CancelInvoke has
        // no effect.
        CancelInvoke("CustomUpdate");
        if (showMainCanvas)
        {
            CanvasScreenCanvas_script.Instance.Show();
        }
        // The tap sound plays whether or not the main canvas is restored.
        SoundManager.instance.Play("TapButton");

        _myGO.SetActive(false);
    }

    /// <summary>
    /// Hides without a sound, without restoring the main canvas and without cancelling the update;
    /// CheckAspectRatio calls it to close the screen after layout.
    /// </summary>
    public void SimpleHide()
    {
        _myGO.SetActive(false);
        _myClaimsGO.SetActive(false);
    }

    public bool IsActive()
    {
        return _myGO.activeSelf;
    }

	public void RefreshCurrentDiamondsAndBoosters(){
		// "N0" adds group separators and no decimals; for example, 12345 shows as "12,345" under
		// an en-US culture.
		_myCurrenBoosterText.text = MainController.instance.PData.Profile.userdata.multiplier.ToString("N0");
		_myCurrentDiamondsText.text = MainController.instance.PData.Profile.userdata.diamonds.ToString("N0");
	}

	/// <summary>
	/// SetActive is called only when the requested state differs from the current one.
	/// </summary>
	public void ActiveLoading (bool active){
		if (active && !_goTxtLoading.activeSelf) {
			_goTxtLoading.SetActive (true);
		} else if(!active && _goTxtLoading.activeSelf) {
			_goTxtLoading.SetActive(false);
		}
	}

    #region Claims
    /// <summary>
    /// Hides every claim row, then gives each claim of each event level the first row whose
    /// ClaimActive is false. Claims beyond the pool size get no row but are still counted in
    /// _totalClaims.
    /// </summary>
    public void LoadClaims()
    {
        int _totalClaims = 0;
        for (int i = 0; i < _claimElementsGO.Length; i++)
        {
            _claimElementsGO[i].Hide();
        }

        foreach (var _e in MainController.instance.PData.EventLevels)
        {
            

            // Levels with null Claims are skipped before counting, so Count is never read on null.
            if (MainController.instance.PData.EventLevels[_e.Key].Claims == null)
            {
                continue;
            }
            foreach (var _c in MainController.instance.PData.EventLevels[_e.Key].Claims)
            {
                for (int i = 0; i < _claimElementsGO.Length; i++)
                {
                    if (!_claimElementsGO[i].ClaimActive())
                    {
                        _claimElementsGO[i].Show(MainController.instance.PData.EventLevels[_e.Key].Claims[_c.Key], i);
                        break;
                       
                    }
                }
            }

            // Counts every claim of the level; levels with 2 and 1 claims give a total of 3.
            _totalClaims+=MainController.instance.PData.EventLevels[_e.Key].Claims.Count;
        }

        #region XPAD
        if(MainController.instance.CurrentAspectRatio == "43")
        {
            _myClaimDummyPosition1.SetActive(false);
            _myClaimDummyPosition2.SetActive(false);
        }
        else
        {
            // Worked example: 3 claims show Dummy1 (3 < 5) and Dummy2 (3 < 4), while Dummy3 and
            // Dummy4 stay hidden.
            _myClaimDummyPosition1.SetActive((_totalClaims < 5));
            _myClaimDummyPosition2.SetActive((_totalClaims < 4));
        }
        #endregion

        // These two follow the count on every ratio: 1 claim shows both, 2 claims show only
        // Dummy3, and 3 or more show neither.
        _myClaimDummyPosition3.SetActive((_totalClaims < 3));
        _myClaimDummyPosition4.SetActive((_totalClaims < 2));
    }

	/// <summary>
	/// claimIndex is the pool index the row received in LoadClaims. The reward type is matched
	/// against enum names as strings; a type matching none of the four branches still removes the
	/// claim below.
	/// </summary>
	public void ClaimReward (int claimIndex) {
		string _type = _claimElementsGO [claimIndex].rewardType;
		int _val = _claimElementsGO [claimIndex].rewardValue;
		if (_type == EventRewardModel.RewardType.DIAMONDS.ToString ()) {
            // Diamonds are added to the profile, the main canvas counters are refreshed, and
            // CheckLocalHasPriority runs afterwards.
            MainController.instance.PData.Profile.userdata.diamonds += _val;
            CanvasScreenPopupReward.Instance.Show(Language.GetText("POPUP_BUYDIAMONDS", _val.ToString()), ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus,_claimElementsGO[claimIndex].eventTheme), ImageBank.Instance.RewardDiamonds, ImageBank.Instance.RewardDiamondsIcon, "x"+ _val);
			CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters ();
            MainController.instance.PData.CheckLocalHasPriority();
        }
        else if (_type == EventRewardModel.RewardType.CHIPS.ToString ()){
            MainController.instance.PData.Profile.userdata.chips += _val;
            CanvasScreenPopupReward.Instance.Show(Language.GetText("POPUP_BUYCHIPS", _val.ToString()), ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus, _claimElementsGO[claimIndex].eventTheme), ImageBank.Instance.RewardChips, ImageBank.Instance.RewardChipsIcon, "x"+ _val);
		    MainController.instance.PData.CheckLocalHasPriority();
        }
		else if (_type == EventRewardModel.RewardType.MULTIPLIER.ToString ()) {
			
			MainController.instance.PData.Profile.userdata.multiplier += _val;
            CanvasScreenPopupReward.Instance.Show(Language.GetText("POPUP_BUYBOOSTER", _val.ToString()), ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus, _claimElementsGO[claimIndex].eventTheme), ImageBank.Instance.RewardMultiplier, ImageBank.Instance.RewardMultiplierIcon, "x"+ _val);
			// After the multiplier changes, each generator recomputes its benefit.
			for (int i = 0, iMax = AccountManager_Script.instance.ArrGeneratorsScript.Length; i < iMax; i++) {
				AccountManager_Script.instance.ArrGeneratorsScript [i].CalcCurrentBenefit (true);
			}
			CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters ();
            MainController.instance.PData.CheckLocalHasPriority();
        }
		else if (_type == EventRewardModel.RewardType.HOURS.ToString ()) {
			// Pays the reward by advancing generators by _val hours (2 gives 7200 seconds). The
			// popup shows the gain as CurrentAmount after the advance minus the amount saved here.
			double _lastAmount = AccountManager_Script.CurrentAmount;
			double _timeInSeconds = _val * 60 * 60;
			MainController.instance.PData.TimeOnPause = Renmera_script.GetSecondsNow();
			for (int i = 0, iMax = AccountManager_Script.instance.ArrGenerators.Length; i < iMax; i++) {

				AccountManager_Script.instance.ArrGeneratorsScript [i].ResumeGameGenerator (_timeInSeconds);
			}
            CanvasScreenPopupReward.Instance.Show(Language.GetText("WORD_YOUWON") + " " + Renmera_script.niceNumber(AccountManager_Script.CurrentAmount - _lastAmount), ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus, _claimElementsGO[claimIndex].eventTheme), ImageBank.Instance.RewardTime, ImageBank.Instance.RewardTimeIcon, _val + Language.GetText("ABREV_HOURS")  );
		}

        // Removes the claim from player data by the row's event and claim IDs, then hides only
        // that row; the other rows are not re-laid out.
        MainController.instance.PData.EventLevels[_claimElementsGO[claimIndex].eventID].Claims.Remove(_claimElementsGO[claimIndex].claimID);
        
        _claimElementsGO[claimIndex].Hide();
	}
    #endregion


    /// <summary>
    /// A level that already has a row is reactivated only when IsEventActive is false. A new level
    /// takes the first pooled row whose GameObject is inactive, and when all rows are busy it is
    /// not added.
    /// </summary>
    public void PrepareLevelEvent(string levelID, bool isActive)
    {      
        if (_myEvents.ContainsKey(levelID))
        {
            
            if (!_myEvents[levelID].IsEventActive())
            {
                ActivateLevelEvent(levelID);
                _myEvents[levelID].EventActive(isActive);
            }
        }
        else
        {
            for (int i = 0, iMax = _eventElementsGO.Length; i < iMax; i++)
            {
                if (!_eventElementsGO[i].GOIsActive())
                {
                    _myEvents.Add(levelID, _eventElementsGO[i]);
                    ActivateLevelEvent(levelID);
                    _myEvents[levelID].EventActive(isActive);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Order matters: the row is marked not completed and filled with level data before it is
    /// shown.
    /// </summary>
    private void ActivateLevelEvent(string levelID)
    {
        _myEvents[levelID].LevelIsNotCompleted();
        _myEvents[levelID].FillData(levelID);
        _myEvents[levelID].Show();
    }

    /// <summary>
    /// NewClaims flags are cleared as they are read, so a batch of new claims raises the challenge
    /// popup once. A finished but unrewarded level is dropped from _myEvents and keeps raising the
    /// end-of-event screen on every tick until EventRewarded becomes true.
    /// </summary>
    public void CheckForSomeNews()
    {
        bool _someClaims = false;
        bool _eventFinished = false;
        foreach (var _e in MainController.instance.PData.EventLevels)
        {
            if (MainController.instance.PData.EventLevels[_e.Key].NewClaims)
            {
                MainController.instance.PData.EventLevels[_e.Key].NewClaims = false;
                _someClaims = true;
            }

            if (MainController.instance.PData.EventLevels[_e.Key].EventFinished && !MainController.instance.PData.EventLevels[_e.Key].EventRewarded)
            {
                _eventFinished = true;
                if (_myEvents.ContainsKey(_e.Key))
                {
                    _myEvents.Remove(_e.Key);
                }
            }
        }

        if (_someClaims)
        {
            CanvasScreenChallengeWin.Instance.Show();
        }

        if (_eventFinished)
        {
            CanvasScreenEndEvent.Instance.Show();
        }
    }

    /// <summary>
    /// Sorts the current level events by dateinit, earliest first, and gives each mapped row its
    /// rank; dates 30, 10 and 20 give orders 2, 0 and 1. Unmapped events still take a rank, so
    /// orders can have gaps, and equal dates have no fixed order.
    /// </summary>
    public void RefreshEventOrder()
    {
        EventModel[] _arrEvents = EventController.instance.currentLevelsEvent.Values.ToArray();

        Array.Sort(_arrEvents, delegate (EventModel e1, EventModel e2)
        {
            if (e1.EventData.dateinit < e2.EventData.dateinit) return -1;
            if (e1.EventData.dateinit > e2.EventData.dateinit) return 1;
            return 0;
        }
        );
        for (int i = 0, iMax = _arrEvents.Length; i < iMax; i++)
        {
            if (_myEvents.ContainsKey(_arrEvents[i].EventData.eventid))
            {
                _myEvents[_arrEvents[i].EventData.eventid].SetOrder(i);
            }
        }
    }

    public void SetNoEventsText()
    {
        // Replaces the loading wording; ActiveLoading shows this text while _myEvents is empty.
        _txtLoading.text = Language.GetText("NO_EVENTS_CURRENTLY");
    }

    /// <summary>
    /// Hides the level's row and frees it for reuse by PrepareLevelEvent; unknown keys are ignored.
    /// </summary>
    public void RemoveLevel(string key)
    {
        if (_myEvents.ContainsKey(key))
        {
            _myEvents[key].Hide(true);
            _myEvents.Remove(key);
        }
    }


}

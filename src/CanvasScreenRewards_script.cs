/*
 * Drives the rewards screen, which has an achievements tab and a challenges tab. At startup it
 * picks the scroll views and layout for the current aspect ratio. LoadChallenges binds pooled GUI
 * elements to AccountManager_Script.ArrChallenges, restores each challenge's saved state from
 * PData.CurrentMainChallenges and shows one new challenge per type run. CheckChallenges then
 * measures the visible active challenge of a given type against its goal, and either completes it
 * and promotes the next one by priority or saves its progress. Amount challenges are polled every
 * five seconds; the other types are checked on load or when something calls CheckChallenges.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CanvasScreenRewards_script : MonoBehaviour {
	public static CanvasScreenRewards_script Instance;
	private Transform _myTransform;
	private GameObject _myGO;
	private Text _myTitle;
	private GameObject _myAchievementsGO;
	private ScrollRect _myAchievementsScrollRect;
	private GameObject _myAchievementsGOIPAD;
	private ScrollRect _myAchievementsScrollRectIPAD;
	private GameObject _myCurrentAchievementGO;
	private ScrollRect _myCurrentAchievementScrollRect;
	
	private ScrollRect _myChallengesScrollRect;
	private GameObject _myChallengesGO;
	
	private ScrollRect _myChallengesScrollRectIPAD;
	private GameObject _myChallengesGOIPAD;
	
	private GameObject _myCurrentChallengesGO;
	private ScrollRect _myCurrentChallengesScrollRect;
	private Transform _myChallengesTransform;
	private Transform _myChallengesTransformIPAD;
	private Transform _myCurrentChallengesTransform;
	
	private GameObject _myChallengesSection;
	private GameObject _myAchievementsSection;
	
	private Button _myButtonClose;
	private Button _myShowChallengeButton;
	private Button _myShowAchievementButton;
	private Text _myBtChallengeText;
	private Text _myBtAchievementText;
	private Text _myBtChallengeDisabledText;
	private Text _myBtAchievementDisabledText;

	private Text _myButtonCloseText;
	
	/// <summary>
	/// Pooled challenge widgets, matched by index to ArrChallenges, so the pool needs at least as
	/// many elements as there are challenges.
	/// </summary>
	private MainChallengeElementGUI[] _myAllChallengesGO;
	
	private MainChallengeModel _tempChallenge;
	/// <summary>
	/// Rebuilt by each LoadChallenges call and holds every challenge that is not DISABLED,
	/// completed ones included; CheckChallenges does nothing while it is null.
	/// </summary>
	private List<MainChallengeModel> _myActiveChallengesList;

	private Transform _trTitle;
	private RectTransform _rtSectionChallenges;
	private RectTransform _rtSectionAchievements;
	private RectTransform _rtChallengesScrollRect;
	private RectTransform _rtAchievementsScrollRect;

	/// <summary>
	/// Guards the InvokeRepeating call so that loading challenges again does not start a second
	/// polling loop.
	/// </summary>
	private bool _customUpdateIsEnabled;
	
	private AccountManager_Script _AccountManager;
	private MainController _MainController;

	void Awake () {
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;
		_myTitle = _myTransform.Find ("Title/Title/Text").GetComponent<Text>();
		_trTitle = _myTransform.Find ("Title/Title");
		_rtSectionChallenges = _myTransform.Find ("Title/SectionChallenges").GetComponent<RectTransform>();
		_rtSectionAchievements = _myTransform.Find ("Title/SectionAchievements").GetComponent<RectTransform>();
		_rtChallengesScrollRect = _myTransform.Find ("Challenges").GetComponent<RectTransform>();
		_rtAchievementsScrollRect = _myTransform.Find ("Achievement").GetComponent<RectTransform>();
		_myAchievementsGO = _myTransform.Find ("Achievement/ScrollRect").gameObject;
		_myAchievementsGOIPAD = _myTransform.Find ("Achievement/ScrollRectIPAD").gameObject;
		_myAchievementsScrollRect = _myTransform.Find ("Achievement/ScrollRect").GetComponent<ScrollRect>();
		_myChallengesSection = _myTransform.Find ("Title/SectionChallenges").gameObject;
		_myAchievementsSection = _myTransform.Find ("Title/SectionAchievements").gameObject;
		_myChallengesGO = _myTransform.Find ("Challenges/ScrollRect").gameObject;
		_myChallengesGOIPAD = _myTransform.Find ("Challenges/ScrollRectIPAD").gameObject;
		_myChallengesScrollRect = _myTransform.Find ("Challenges/ScrollRect").GetComponent<ScrollRect>();
		_myChallengesTransform = _myTransform.Find ("Challenges/ScrollRect/ScrollContent");
		_myButtonClose = _myTransform.Find ("ButtonClose").GetComponent<Button>();
		_myButtonCloseText = _myTransform.Find ("ButtonClose/Text").GetComponent<Text>();
		_myShowChallengeButton = _myTransform.Find ("Title/SectionAchievements/Challenges").GetComponent<Button>();
		_myShowAchievementButton = _myTransform.Find ("Title/SectionChallenges/Achievements").GetComponent<Button>();
		_myBtChallengeText = _myTransform.Find ("Title/SectionAchievements/Challenges/Text").GetComponent<Text>();
		_myBtAchievementDisabledText = _myTransform.Find ("Title/SectionAchievements/Achievements/Text").GetComponent<Text>();
		_myBtAchievementText = _myTransform.Find ("Title/SectionChallenges/Achievements/Text").GetComponent<Text>();
		_myBtChallengeDisabledText = _myTransform.Find ("Title/SectionChallenges/Challenges/Text").GetComponent<Text>();
		// The leading slash makes this path start at a scene root rather than under this screen.
		_myAllChallengesGO = _myTransform.Find ("/Pool/MainChallenges").GetComponentsInChildren<MainChallengeElementGUI>();
	}

	void Start () {
		_AccountManager = AccountManager_Script.instance;
		_MainController = MainController.instance;
		
		_myButtonClose.onClick.AddListener(Hide);
		_myShowChallengeButton.onClick.AddListener(ShowChallenges);
		_myShowAchievementButton.onClick.AddListener(ShowAchievements);
		
		_myButtonCloseText.text = Language.GetText ("CT_CLOSE");
		_myTitle.text = Language.GetText ("SCREEN_TITLE_REWARDS");
		_myBtChallengeText.text = Language.GetText("WORD_CHALLENGES");
		_myBtAchievementText.text = Language.GetText ("WORD_ACHIEVEMENTS");
		_myBtChallengeDisabledText.text = Language.GetText("WORD_CHALLENGES");
		_myBtAchievementDisabledText.text = Language.GetText ("WORD_ACHIEVEMENTS");
		
		// For "43" the iPad scroll views are used and their challenge content is scaled to 0.9;
		// the _myCurrent* fields then point at whichever variant is active.
		if(_MainController.CurrentAspectRatio == "43"){
			_myAchievementsGO.SetActive (false);
			_myAchievementsGOIPAD.SetActive (true);
			_myAchievementsScrollRectIPAD = _myTransform.Find ("Achievement/ScrollRectIPAD").GetComponent<ScrollRect>();
			_myCurrentAchievementGO = _myAchievementsGOIPAD;
			_myCurrentAchievementScrollRect = _myAchievementsScrollRectIPAD;
			
			_myChallengesGO.SetActive (false);
			_myChallengesGOIPAD.SetActive (true);
			_myChallengesScrollRectIPAD = _myTransform.Find ("Challenges/ScrollRectIPAD").GetComponent<ScrollRect>();
			_myChallengesTransformIPAD = _myTransform.Find ("Challenges/ScrollRectIPAD/ScrollContentIPAD");
			_myChallengesTransformIPAD.localScale = new Vector3(0.9f,0.9f,1);
			
			_myCurrentChallengesGO = _myChallengesGOIPAD;
			_myCurrentChallengesScrollRect = _myChallengesScrollRectIPAD;
			_myCurrentChallengesTransform = _myChallengesTransformIPAD;
		}
		else{
			_myAchievementsGO.SetActive (true);
			_myAchievementsGOIPAD.SetActive (false);
			_myCurrentAchievementGO = _myAchievementsGO;
			_myCurrentAchievementScrollRect = _myAchievementsScrollRect;
			
			_myChallengesGO.SetActive (true);
			_myChallengesGOIPAD.SetActive (false);
			_myCurrentChallengesGO = _myChallengesGO;
			_myCurrentChallengesScrollRect = _myChallengesScrollRect;
			_myCurrentChallengesTransform = _myChallengesTransform;

			// ! hacky custom move stuff ! //
			if (_MainController.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12") {
				_trTitle.position = new Vector2(_trTitle.position.x, _trTitle.position.y - 21);
				_rtSectionChallenges.offsetMax = new Vector2(_rtSectionChallenges.offsetMax.x, -150);
				_rtSectionAchievements.offsetMax = new Vector2(_rtSectionAchievements.offsetMax.x, -150);
				_rtChallengesScrollRect.offsetMax = new Vector2(_rtChallengesScrollRect.offsetMax.x, -10);
				_rtAchievementsScrollRect.offsetMax = new Vector2(_rtAchievementsScrollRect.offsetMax.x, -10);
			}
		}
		// Polling starts only from LoadChallenges, so the flag begins false here.
		_customUpdateIsEnabled = false;
		_myGO.SetActive (false);
	}
	
	/// <summary>
	/// Achievements are refreshed first so the achievements tab shows current values when it opens.
	/// </summary>
	public void Show(bool goToChallenges = false){
		// Refresh to get values in achievements screen
		_AccountManager.UpdateAchievementsScreen ();
		
		_myGO.SetActive (true);
		if(goToChallenges){
			ShowChallenges();
		}
		else{
			ShowAchievements();
		}
	}
	
	#region show hide functions
	public void Hide () {
		// Closing returns to the main canvas screen rather than simply hiding this one.
		CanvasScreenCanvas_script.Instance.Show();
		SoundManager.instance.Play("TapButton");
		_myGO.SetActive (false);
	}
		
	public bool IsActive(){
		return _myGO.activeSelf;
	}
	#endregion
	
	/// <summary>
	/// Called every five seconds by InvokeRepeating; CheckChallenges cancels this polling once no
	/// visible active amount challenge is left.
	/// </summary>
	private void CustomUpdate () {
		// check state for challenges with  current amout
		CheckChallenges(MainChallengeModel.ChallengeType.AMOUNT);
	}
	
	#region show challenges
	/// <summary>
	/// Toggles the section headers and the current scroll views together, then resets the scroll
	/// position so the tab opens at its top.
	/// </summary>
	private void ShowChallenges(){
		_myChallengesSection.SetActive (true);
		_myAchievementsSection.SetActive (false);
		_myCurrentChallengesGO.SetActive (true);
		_myCurrentAchievementGO.SetActive (false);
		Renmera_script.ScrollOnTop(_myCurrentChallengesScrollRect);
	}
	
	private void ShowAchievements(){
		_myChallengesSection.SetActive (false);
		_myAchievementsSection.SetActive (true);
		_myCurrentChallengesGO.SetActive (false);
		_myCurrentAchievementGO.SetActive (true);
		Renmera_script.ScrollOnTop(_myCurrentAchievementScrollRect);
	}
	#endregion
	
	#region challenges
	// LOAD CHALLENGES
	public void LoadChallenges () {
		if(!_customUpdateIsEnabled){
			// Zero delay, then a call every 5 seconds.
			InvokeRepeating ("CustomUpdate", 0, 5); 
			_customUpdateIsEnabled = true;
		}

		MainChallengeModel.ChallengeType _tempChallengeType = MainChallengeModel.ChallengeType.UPGRADES;
		// True means the next new challenge in the current type run may be shown. It starts true,
		// is set true again when the type changes and after a saved completed or disabled entry,
		// and is cleared once a challenge is active or shown.
		bool _hideRemainingActiveChallenges = true;
		int challenges = _AccountManager.ArrChallenges.Length;
		
		_myActiveChallengesList = new List<MainChallengeModel>();
		
		// set challenges gui parent
		for (int j = 0; j < challenges; j++) {
			// Every widget is moved under the content transform chosen in Start before any of them
			// is bound.
			_myAllChallengesGO[j].SetParent (_myCurrentChallengesTransform);
		}

		// proccess challenges
		for (int i = 0; i < challenges; i++) {
			// reset the needs to show single challenge since a new challenge type flag
			if(i==0){
				_tempChallengeType = _AccountManager.ArrChallenges[i].challengeType;
			}
			// Compares only with the previous entry, so a type counts as a run only while its
			// challenges sit next to each other in ArrChallenges.
			if(i != 0 && _tempChallengeType != _AccountManager.ArrChallenges[i].challengeType){
				_hideRemainingActiveChallenges = true;
			}
			
			// assign index and GUI
			_AccountManager.ArrChallenges[i].index = i;
			_myAllChallengesGO[i].SetChallenge(_AccountManager.ArrChallenges[i]);
			_AccountManager.ArrChallenges[i].myGUI = _myAllChallengesGO[i];
			
			// load state if exists in local param
			if (_MainController.PData.CurrentMainChallenges != null && _MainController.PData.CurrentMainChallenges.ContainsKey(_AccountManager.ArrChallenges[i].ID)) {
				// active challenges
				if(String.Compare(_MainController.PData.CurrentMainChallenges[_AccountManager.ArrChallenges[i].ID][0], MainChallengeModel.ChallengeState.ACTIVE.ToString()) == 0){
					// Saved entries are string arrays: [0] is the state name and [1] is the
					// progress, which is parsed back as an int.
					_AccountManager.ArrChallenges[i].SetActive(int.Parse(_MainController.PData.CurrentMainChallenges[_AccountManager.ArrChallenges[i].ID][1]));
					_hideRemainingActiveChallenges = false;
				}
				else{
					if(String.Compare(_MainController.PData.CurrentMainChallenges[_AccountManager.ArrChallenges[i].ID][0], MainChallengeModel.ChallengeState.COMPLETED.ToString()) == 0){
						_AccountManager.ArrChallenges[i].SetCompleted();
					}
					else if(String.Compare(_MainController.PData.CurrentMainChallenges[_AccountManager.ArrChallenges[i].ID][0], MainChallengeModel.ChallengeState.DISABLED.ToString()) == 0){
						_AccountManager.ArrChallenges[i].SetDisabled();
						_myAllChallengesGO[i].SetToDisabled();
					}
					// A completed or disabled entry lets the next new challenge of the run become
					// the visible one.
					_hideRemainingActiveChallenges = true;
				}
			}
			else{
				// new challenges set them as active		
				_AccountManager.ArrChallenges[i].challengeState = MainChallengeModel.ChallengeState.ACTIVE;
				// Example: a run of three challenges where the first is saved as COMPLETED and the
				// other two have no saved state. The first sets the flag true, the second is shown
				// and clears the flag, and the third stays hidden until ActivateNextChallenge
				// promotes it.
				if(_hideRemainingActiveChallenges){
					_hideRemainingActiveChallenges = false;
					_AccountManager.ArrChallenges[i].SetVisible(true);
				}
				else{
					_AccountManager.ArrChallenges[i].myGUI.Hide();
					_AccountManager.ArrChallenges[i].SetVisible(false);
				}
			}
			
			// add active challenges to list
			if (string.Compare (_AccountManager.ArrChallenges[i].challengeState.ToString(), MainChallengeModel.ChallengeState.DISABLED.ToString()) != 0) {
				_myActiveChallengesList.Add (_AccountManager.ArrChallenges[i]);
			}

			// Records this entry's type so the next iteration can detect the start of a new run.
			_tempChallengeType =  _AccountManager.ArrChallenges[i].challengeType;
		}

		// init challenges
		InitChallenges();
	}
	
	/// <summary>
	/// Amount challenges are left out here because the CustomUpdate polling covers them.
	/// </summary>
	private void InitChallenges(){
		// check if friends challenged is achieved
		CheckChallenges (MainChallengeModel.ChallengeType.FRIENDS);
		
		// check if minigame challenges is achieved
		CheckChallenges (MainChallengeModel.ChallengeType.MGBOXES);

		// start checks if some else already achieved at start
		CheckChallenges (MainChallengeModel.ChallengeType.UPGRADES);
	}
	
	/// <summary>
	/// Acts only on the first challenge of the given type that is ACTIVE and visible, so each type
	/// has at most one live goal at a time.
	/// </summary>
	public void CheckChallenges (MainChallengeModel.ChallengeType type) {
        if (_myActiveChallengesList != null) {
            _tempChallenge = new MainChallengeModel ();
            _tempChallenge = _myActiveChallengesList.Find(item => item.challengeType == type && item.challengeState == MainChallengeModel.ChallengeState.ACTIVE && item.isVisible);
            if (_tempChallenge != null) {
                // Verify current goal
                switch (type) {
                    case MainChallengeModel.ChallengeType.AMOUNT:
                        if (AccountManager_Script.TotalAmount >= _tempChallenge.valueToGet) {
                            SetChallengeToComplete (_tempChallenge.index);
                        }
                        else {
                            // Progress is a percentage: a TotalAmount of 250 against a valueToGet
                            // of 1000 gives (int)(250 * 100 / 1000) = 25.
                            UpdateChallenge (_tempChallenge.index, _tempChallenge.ID, (int)(AccountManager_Script.TotalAmount * (double)100 / _tempChallenge.valueToGet));
                        }
                    break;
                    case MainChallengeModel.ChallengeType.UPGRADES:
                        int _cnt = 0;
                        // Counts the generators whose TotalUpgrades reach the goal; the challenge
                        // completes only when every generator does, and the count itself is the
                        // progress.
                        for (int i = 0, len = _AccountManager.ArrGenerators.Length; i < len; i++) {
                            if (_AccountManager.ArrGenerators [i].TotalUpgrades >= (int)_tempChallenge.valueToGet) {
                                _cnt++;
                            }
                        }
                        // With an empty ArrGenerators the count is 0, which equals the length, so
                        // the challenge completes.
                        if (_cnt == _AccountManager.ArrGenerators.Length) {
                            SetChallengeToComplete (_tempChallenge.index);
                        }
                        else {
                            UpdateChallenge (_tempChallenge.index, _tempChallenge.ID, _cnt);
                        }
                    break;
                    case MainChallengeModel.ChallengeType.FRIENDS:
                        int _cntFriends = GetNumberOfFriends ();
                        if (_tempChallenge.valueToGet <= _cntFriends) {
                            SetChallengeToComplete (_tempChallenge.index);
                        }
                        else {
                            UpdateChallenge (_tempChallenge.index, _tempChallenge.ID, _cntFriends);
                        }
                    break;
                    case MainChallengeModel.ChallengeType.MGBOXES:
					if (_tempChallenge.valueToGet <= _MainController.PData.BoxesWonInMiniGame) {
						SetChallengeToComplete (_tempChallenge.index);
						// The mini-game box counter is reset after completion, so the next box
						// challenge counts from zero.
						_MainController.PData.BoxesWonInMiniGame = 0;
					}
					else {
						UpdateChallenge (_tempChallenge.index, _tempChallenge.ID, _MainController.PData.BoxesWonInMiniGame);
					}
					break;
				}
			}
			else {
				// Without a visible active amount challenge, polling has nothing left to do and is
				// stopped.
				if(type == MainChallengeModel.ChallengeType.AMOUNT){
					CancelInvoke("CustomUpdate"); 
				}
			}
		}
	}
	
	/// <summary>
	/// Marks the challenge complete, promotes the next one in its type, triggers the new-reward
	/// alerts on the menu and canvas screens, and removes the challenge from the active list.
	/// </summary>
	private void SetChallengeToComplete(int index){
		_AccountManager.ArrChallenges[index].SetCompleted ();
		// The next challenge is the one at priority + 1; promoting it calls CheckChallenges again,
		// so goals that are already met can complete one after another.
		ActivateNextChallenge(_AccountManager.ArrChallenges[index].challengeType, _AccountManager.ArrChallenges[index].priority + 1);

        CanvasScreenMenu_script.Instance.NewRewardsAlertAnimation (true);
        CanvasScreenCanvas_script.Instance.NewMenuAlertAnimation (true);
        _myActiveChallengesList.Remove (_AccountManager.ArrChallenges [index]);
    }
    
    public void SetChallengeToDisabled (int index) {
		_AccountManager.ArrChallenges[index].SetDisabled ();
	}
	
	/// <summary>
	/// Writes the progress as an ACTIVE save entry and refreshes the widget, skipping any part
	/// whose target is missing.
	/// </summary>
	private void UpdateChallenge (int index, string challengeID, int value) {
		string[] tmpChallenge = new string[] { MainChallengeModel.ChallengeState.ACTIVE.ToString (), value.ToString () };
		// Only IDs already in CurrentMainChallenges are overwritten; this method never adds new
		// keys.
		if (!string.IsNullOrEmpty(challengeID) && _MainController.PData.CurrentMainChallenges.ContainsKey(challengeID)) {
			_MainController.PData.CurrentMainChallenges[challengeID] = tmpChallenge;
		}
		if (_AccountManager.ArrChallenges[index] != null && _AccountManager.ArrChallenges[index].myGUI != null) {
			_AccountManager.ArrChallenges[index].myGUI.RefreshStatus (value);
		}
	}
	
	private void ActivateNextChallenge (MainChallengeModel.ChallengeType type, int priority) {
		_tempChallenge = new MainChallengeModel ();
		// Looks for a hidden, still-ACTIVE challenge of the same type at exactly the given
		// priority; if none is found, that type's chain simply ends.
		_tempChallenge = _myActiveChallengesList.Find(item => item.challengeType == type && item.challengeState == MainChallengeModel.ChallengeState.ACTIVE && !item.isVisible && item.priority == priority);
		if (_tempChallenge != null) {
			// Activates it with a progress of 0, then runs the type check again against the newly
			// promoted goal.
			_AccountManager.ArrChallenges[_tempChallenge.index].SetActive(0);
			CheckChallenges(type);
		}
	}
	#endregion
	
	/// <summary>
	/// Example: a friends list of 10 that contains the player's own profile and 3 of the built-in
	/// bot names gives 10 - 1 - 3 = 6. Each name reduces the count at most once, however many
	/// matching entries there are.
	/// </summary>
	private int GetNumberOfFriends(){
		// do not take into account the current user and the built-in bot friends
		int _temp = _MainController.BackEnd.players_friendsList.Count;
		
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.id ==_MainController.PData.Profile.id))
		{
			_temp --;
		}
		
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.name == _MainController.BackEnd.Magnatus.name))
		{
			_temp --;
		}
		
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.name == _MainController.BackEnd.MarkZuckthebill.name))
		{
			_temp --;
		}
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.name == _MainController.BackEnd.QueenIsabot.name))
		{
			_temp --;
		}
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.name == _MainController.BackEnd.Robofeller.name))
		{
			_temp --;
		}
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.name == _MainController.BackEnd.BillRates.name))
		{
			_temp --;
		}
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.name == _MainController.BackEnd.SteveBots.name))
		{
			_temp --;
		}
		if(_MainController.BackEnd.players_friendsList.Exists(item => item.name == _MainController.BackEnd.Squirrel.name))
		{
			_temp --;
		}
		
		return _temp;
	}
}

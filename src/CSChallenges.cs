/*
 * Runs the event challenges screen. Awake caches the screen's UI parts. Start localizes the
 * labels, wires the close and help buttons, binds each challenge of the current level to a pooled
 * ChallengeElementGUI through LoadChallenges, and then hides the screen. While the screen is
 * shown, CustomUpdate refreshes the cash, clock, lifetime and ranking figures once per second.
 * CheckChallenges takes a challenge type and finds the one visible, unfinished challenge of that
 * type. It either saves its progress through UpdateChallenge or completes it through
 * SetChallengeToDone, which reveals the next challenge of the same type by priority. All progress
 * data is read from and written to MainController, EventController and NewLevelController for the
 * current levelID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using System.Linq;

public class CSChallenges : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this object has woken.
    /// </summary>
    public static CSChallenges instance;

    private Transform _myTransform;
    private GameObject _myGO;

    private ScrollRect _myScrollRect;
    private Transform _myScrollTransform;

    private Button _myCloseButton;
    private Text _myCloseButtonText;

    private Text _myTotalCashText;
    private Text _myClockText;

    //// Event UI ////
    private Button _myHelpButton;

    private Image _myRankingPanelImage1;
    private Image _myRankingPanelImage2;
    private Image _myRankingPanelImage3;
    private Image _myRankingPanelImage4;
    private Image _myRankingPanelImage5;
    private Image _myRankingPanelImage6;
    private Image _myMagnateIconEvent;

    private Text _myLblRankingText;
    private Text _my1stDescriptionText;
    private Text _my2ndDescriptionText;
    private Text _my3rdDescriptionText;
    private Text _myLblPrize1Text;
    private Text _myLblPrize2Text;
    private Text _myLblPrize3Text;
    private Text _my1stPrizeValueText;
    private Text _my2ndPrizeValueText;
    private Text _my3rdPrizeValueText;
    private Text _myLblYourPositionText;
    private Text _myPositionText;
    private Text _myAmountText;
    private Text _myChallengesTitleText;
    private Text _myAmountLblText;
    private Text _myLifeTimeText;
    private Text _myLifeTimeLblText;
    /// <summary>
    /// Pooled challenge widgets. LoadChallenges pairs challenge i with element i, so there must be
    /// at least as many elements as the level has challenges.
    /// </summary>
    private ChallengeElementGUI[] _myChallengesGO;

    /// <summary>
    /// Holds every challenge of the current level, not only active ones. These are the same objects
    /// as in EventController's challenges array, and each lookup filters them by isDone and
    /// isVisible.
    /// </summary>
    private List<EventChallengeModel> _myActiveChallengesList;
    /// <summary>
    /// Scratch reference shared by CheckChallenges and ActivateNextChallenge. Each lookup
    /// overwrites it, so it carries no meaning between calls.
    /// </summary>
    private EventChallengeModel _tempChallenge;

    /// <summary>
    /// Last computed cash per second since the level was first played; it is set to 0 while
    /// offline.
    /// </summary>
    private double _tempAmountPerSecond;

    /***************************************/
    void Awake()
    {
        instance = this;
        _myTransform = transform;
        _myGO = gameObject;

        _myScrollRect = _myTransform.Find("ScreenCash/ScrollRect").GetComponent<ScrollRect>();
        _myScrollTransform = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent");

        _myCloseButton = _myTransform.Find("ScreenCash/ButtonClose").GetComponent<Button>();
        _myCloseButtonText = _myTransform.Find("ScreenCash/ButtonClose/Text").GetComponent<Text>();

        _myTotalCashText = _myTransform.Find("ScreenCash/TotalCashImage/BusinessTotalCashText").GetComponent<Text>();
        _myClockText = _myTransform.Find("ScreenCash/TotalCashImage/ClockBackground/ClockText").GetComponent<Text>();
        //// Event UI ////
        _myHelpButton = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/HelpButton").GetComponent<Button>();
        _myRankingPanelImage1 = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Background1").GetComponent<Image>();
        _myRankingPanelImage2 = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Background2").GetComponent<Image>();
        _myRankingPanelImage3 = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Background3").GetComponent<Image>();
        _myRankingPanelImage4 = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Background4").GetComponent<Image>();
        _myRankingPanelImage5 = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Background5").GetComponent<Image>();
        _myRankingPanelImage6 = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Background6").GetComponent<Image>();
        _myMagnateIconEvent = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/PlayerPosition/MagnateEvent").GetComponent<Image>();
        _myLblRankingText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Title/Ranking/Text").GetComponent<Text>();
        _my1stDescriptionText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/1stPrize/DescriptionText").GetComponent<Text>();
        _my2ndDescriptionText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/2ndPrize/DescriptionText").GetComponent<Text>();
        _my3rdDescriptionText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/3rdPrize/DescriptionText").GetComponent<Text>();
        _myLblPrize1Text = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/1stPrize/Prize/PrizeText").GetComponent<Text>();
        _myLblPrize2Text = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/2ndPrize/Prize/PrizeText").GetComponent<Text>();
        _myLblPrize3Text = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/3rdPrize/Prize/PrizeText").GetComponent<Text>();
        _my1stPrizeValueText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/1stPrize/Prize/RewardValue").GetComponent<Text>();
        _my2ndPrizeValueText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/2ndPrize/Prize/RewardValue").GetComponent<Text>();
        _my3rdPrizeValueText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/Prizes/3rdPrize/Prize/RewardValue").GetComponent<Text>();
        _myLblYourPositionText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/PlayerPosition/YourPositionImage/YourPositionText").GetComponent<Text>();
        _myPositionText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/PlayerPosition/PlayerPositionText").GetComponent<Text>();
        _myAmountText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/PlayerPosition/AmountBackground/PlayerAmountText").GetComponent<Text>();
        _myAmountLblText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/PlayerPosition/AmountBackground/AmountLblText").GetComponent<Text>();
        _myChallengesTitleText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/ChallengesTitle/TitleBG/Text").GetComponent<Text>();
        _myLifeTimeText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/PlayerPosition/LifetimeBackground/PlayerLifeTimeText").GetComponent<Text>();
        _myLifeTimeLblText = _myTransform.Find("ScreenCash/ScrollRect/ScrollContent/RankingPanel/PlayerPosition/LifetimeBackground/LifetimeLblText").GetComponent<Text>();

        // Collects the widgets from the shared pool, which lies outside this screen's hierarchy.
        // This GetComponentsInChildren overload skips components on inactive objects, so only
        // active pooled elements get a slot.
        _myChallengesGO = _myTransform.Find("/Pool/Events/Challenges").GetComponentsInChildren<ChallengeElementGUI>();
    }

    /***************************************/
    // Use this for initialization
    void Start()
    {
        _myCloseButtonText.text = Language.GetText("CT_CLOSE");

        //// Event UI ////
        _myLblRankingText.text = Language.GetText("PROFILE_RANKING");
        _my1stDescriptionText.text = Language.GetText("EVENT_RANKING_1ST_PRICE_DESCRIPTION");
        _my2ndDescriptionText.text = Language.GetText("EVENT_RANKING_2ND_PRICE_DESCRIPTION");
        _my3rdDescriptionText.text = Language.GetText("EVENT_RANKING_3RD_PRICE_DESCRIPTION");
        _myLblPrize1Text.text = Language.GetText("WORD_PRIZE");
        _myLblPrize2Text.text = Language.GetText("WORD_PRIZE");
        _myLblPrize3Text.text = Language.GetText("WORD_PRIZE");
        _myLblYourPositionText.text = Language.GetText("WORD_YOUR_POSITION");
        _myChallengesTitleText.text = Language.GetText("WORD_CHALLENGES");
        _myAmountLblText.text = Language.GetText("RANKING_LIFETIME");
        _myLifeTimeLblText.text = Language.GetText("PROFILE_LIFETIME_SECONDS");


        _myCloseButton.onClick.AddListener(CloseAction);
        _myHelpButton.onClick.AddListener(ShowExplanation);
        // Runs after the buttons are wired and before Hide. It moves the pooled widgets into the
        // scroll content, links them to their challenges and fills in the three prize values.
        LoadChallenges();

        // One background sprite is fetched once and shared by all six ranking panel images.
        _myRankingPanelImage1.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BusinessBack, null);
        _myRankingPanelImage2.sprite = _myRankingPanelImage1.sprite;
        _myRankingPanelImage3.sprite = _myRankingPanelImage1.sprite;
        _myRankingPanelImage4.sprite = _myRankingPanelImage1.sprite;
        _myRankingPanelImage5.sprite = _myRankingPanelImage1.sprite;
        _myRankingPanelImage6.sprite = _myRankingPanelImage1.sprite;
        _myMagnateIconEvent.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus, null);

        // When the reported aspect ratio is "43", the scroll content is drawn at 70% size on x and
        // y.
        if (MainController.instance.CurrentAspectRatio == "43")
        {
            _myScrollTransform.localScale = new Vector3(0.7f, 0.7f, 1);
        }

        // The screen starts hidden once it is set up; Show opens it again.
        Hide();
    }

    /***************************************/
    public void Show()
    {
        // Calls CustomUpdate at once and then every second. Each call to Show schedules its own
        // repetition, and Hide cancels all of them by name.
        InvokeRepeating("CustomUpdate", 0, 1);
        _myGO.SetActive(true);
        Renmera_script.ScrollOnTop(_myScrollRect);
    }

    /***************************************/
    public void Hide()
    {
        CancelInvoke("CustomUpdate");
        _myGO.SetActive(false);
    }

    /***************************************/
    public void CloseAction()
    {
        SoundManager.instance.Play("TapButton");
        // Opens the main screen before hiding this one.
        CSMain.instance.Show();
        Hide();
    }
    /***************************************/
    // EVENTS

    /***************************************/
    public void ShowExplanation()
    {

        // Help shows the ranking explanation in the shared message popup, with no callback.
        CSMessage.Instance.Show(Language.GetText("EVENT_RANKING_AMOUNT_EXPLANATION"), null);

    }

    /***************************************/
    public bool IsActive()
    {
        // Reports this object's own active flag, not whether it is visible through its parents.
        return _myGO.activeSelf;
    }

    /***************************************/
    void CustomUpdate()
    {
        _myTotalCashText.text = Renmera_script.niceNumber(NewLevelController.TotalAmount, true, true, true, string.Empty, true);
        _myClockText.text = NewLevelController.instance.chronoTimeString;


        // Lifetime is the server time now minus the level's TimeFirstPlay, in seconds, followed by
        // the localized word for second. It is refreshed even while offline.
        _myLifeTimeText.text = new StringBuilder().Append(Renmera_script.niceNumber(Renmera_script.GetSecondsNowFromServer() - MainController.instance.PData.EventLevels[MainController.instance.levelID].TimeFirstPlay, true, true, false, string.Empty, false)).Append(" ").Append(Language.GetText("WORD_SECOND")).ToString();

        //////// Event UI ////////
        if (MainController.instance.InternetAvailable)
        {
            // A RankingPosition of -1 means no position is known, so only "#" is shown; a position
            // of 12 shows "#12".
            if (MainController.instance.PData.EventLevels[MainController.instance.levelID].RankingPosition == -1)
            {
                _myPositionText.text = new StringBuilder().Append("#").ToString();
            }
            else
            {
                _myPositionText.text = new StringBuilder().Append("#").Append(MainController.instance.PData.EventLevels[MainController.instance.levelID].RankingPosition).ToString();
            }



            // Average earnings per second since first play. For example, a TotalAmount of 3000
            // after 600 seconds gives 5, shown as the formatted number, then "/" and the localized
            // seconds abbreviation.
            _tempAmountPerSecond = NewLevelController.TotalAmount / (Renmera_script.GetSecondsNowFromServer() - MainController.instance.PData.EventLevels[MainController.instance.levelID].TimeFirstPlay);
            _myAmountText.text = new StringBuilder().Append(Renmera_script.niceNumber(_tempAmountPerSecond, true, true, true, string.Empty, true)).Append("/").Append(Language.GetText("ABREV_SECONDS")).ToString();

        }
        else {
            // While offline, the position reads "#-", the rate reads "---" per second, and the
            // stored rate is reset to 0.
            _myPositionText.text = new StringBuilder().Append("#").Append("-").ToString();
            _tempAmountPerSecond = 0;
            _myAmountText.text = new StringBuilder().Append("---").Append("/").Append(Language.GetText("ABREV_SECONDS")).ToString();
        }



    }
    /***************************************/
    void LoadChallenges()
    {
        // Holds the previous challenge's type so that a change of type starts a new group. It is
        // replaced at index 0 before it is first compared.
        EventChallengeModel.ChallengeType _tempType = EventChallengeModel.ChallengeType.UPGRADE;
        // Becomes true once the current group has one visible, unfinished challenge; any later
        // unfinished challenges in that group stay hidden.
        bool _isChallengeUnlocked = false;

        _myActiveChallengesList = new List<EventChallengeModel>();
        for (int i = 0; i < EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges.Length; i++)
        {
            if (i == 0)
            {
                _tempType = EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].type;
            }

            // Groups follow runs of equal type in array order. For example, the types UPGRADE,
            // UPGRADE, UPGRADE, MANAGER, with only the first one done, end up done, visible,
            // disabled, visible. If a type appears again after another type, it starts a fresh
            // group with its own visible challenge.
            if (i != 0 && _tempType != EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].type)
            {
                _isChallengeUnlocked = false;
            }

            // Element i is moved into the scroll content and placed according to the challenge's
            // priority.
            _myChallengesGO[i].SetParent(_myScrollTransform);
            _myChallengesGO[i].SetPosition(EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].priority);
            // index records the array slot. Lookups through the list use it to reach back into the
            // challenges array and the linked myGUI.
            EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].index = i;
            _myChallengesGO[i].SetCommonChallenge(EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i]);
            _myActiveChallengesList.Add(EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i]);
            EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].myGUI = _myChallengesGO[i];

            // A challenge counts as done only if the saved ArrChallengesDone list exists and
            // contains its ID; with a null list, every challenge starts unfinished.
            if (MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrChallengesDone != null && MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrChallengesDone.Exists(item => item == EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].ID))
            {
                // Done challenges leave the unlock flag alone, so the first unfinished challenge
                // after them in the group still becomes visible.
                EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].SetToDone(true);
            }
            else {
                EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].isDone = false;
                if (!_isChallengeUnlocked)
                {
                    _isChallengeUnlocked = true;
                    EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].isVisible = true;
                }
                else {
                    // Every further unfinished challenge in the group is disabled and hidden until
                    // ActivateNextChallenge reveals it.
                    _myChallengesGO[i].SetToDisable();
                    EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].isVisible = false;
                }
            }
            _tempType = EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[i].type;
        }



        // Requires at least three RankingPrizes entries; only the first three are shown.
        _my1stPrizeValueText.text = MainController.instance.PData.EventLevels[MainController.instance.levelID].RankingPrizes[0].ToString();
        _my2ndPrizeValueText.text = MainController.instance.PData.EventLevels[MainController.instance.levelID].RankingPrizes[1].ToString();
        _my3rdPrizeValueText.text = MainController.instance.PData.EventLevels[MainController.instance.levelID].RankingPrizes[2].ToString();

    }
    /***************************************/
    public void CheckChallenges(EventChallengeModel.ChallengeType type)
    {
        // Types other than the four below do nothing. Each case checks only the first unfinished,
        // visible challenge of the given type in list order, and does nothing when there is none.
        switch (type)
        {
            case EventChallengeModel.ChallengeType.EMPIRE:
                _tempChallenge = new EventChallengeModel();
                _tempChallenge = _myActiveChallengesList.Find(item => item.type == type && !item.isDone && item.isVisible == true);
                if (_tempChallenge != null)
                {
                    // Completes once the saved numSellEmpire reaches the target value. The isDone
                    // test reads the same object through the challenges array. Otherwise the
                    // current count is saved as progress: a target of 5 with 3 sells records 3.
                    if (_tempChallenge.value <= MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire && !EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[_tempChallenge.index].isDone)
                    {
                        SetChallengeToDone(_tempChallenge.index);
                    }
                    else {
                        UpdateChallenge(_tempChallenge.index, _tempChallenge.ID, MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire);
                    }
                }
                break;
            case EventChallengeModel.ChallengeType.UPGRADE:
                _tempChallenge = new EventChallengeModel();
                _tempChallenge = _myActiveChallengesList.Find(item => item.type == type && !item.isDone && item.isVisible == true);
                if (_tempChallenge != null)
                {
                    int _tempNum = 0;
                    // Counts the generators whose TotalUpgrades reaches the target value, and that
                    // count is the progress. For example, with 5 generators and a target of 25,
                    // three generators at 25 or more record 3.
                    for (int i = 0; i < NewLevelController.instance.ArrGenerators.Length; i++)
                    {
                        if (NewLevelController.instance.ArrGenerators[i].TotalUpgrades >= _tempChallenge.value)
                        {
                            _tempNum++;
                        }
                    }

                    // Completes only when every generator qualifies. With no generators, the count
                    // 0 equals the length 0, so the challenge completes at once.
                    if (_tempNum == NewLevelController.instance.ArrGenerators.Length)
                    {
                        SetChallengeToDone(_tempChallenge.index);
                    }
                    else {
                        UpdateChallenge(_tempChallenge.index, _tempChallenge.ID, _tempNum);
                    }
                }
                break;
            case EventChallengeModel.ChallengeType.MANAGER:
                _tempChallenge = new EventChallengeModel();
                _tempChallenge = _myActiveChallengesList.Find(item => item.type == type && !item.isDone && item.isVisible == true);
                if (_tempChallenge != null)
                {
                    int _tempNum = 0;
                    // Same rule as UPGRADE, but it counts generators with SupervisorActive set.
                    for (int i = 0; i < NewLevelController.instance.ArrGenerators.Length; i++)
                    {
                        if (NewLevelController.instance.ArrGenerators[i].SupervisorActive)
                        {
                            _tempNum++;
                        }
                    }
                    if (_tempNum == NewLevelController.instance.ArrGenerators.Length)
                    {
                        SetChallengeToDone(_tempChallenge.index);
                    }
                    else {
                        UpdateChallenge(_tempChallenge.index, _tempChallenge.ID, _tempNum);
                    }
                }
                break;
            case EventChallengeModel.ChallengeType.OPEN:
                _tempChallenge = new EventChallengeModel();
                _tempChallenge = _myActiveChallengesList.Find(item => item.type == type && !item.isDone && item.isVisible == true);
                if (_tempChallenge != null)
                {
                    int _tempNum = 0;
                    // Same rule again, counting generators with Active set.
                    for (int i = 0; i < NewLevelController.instance.ArrGenerators.Length; i++)
                    {
                        if (NewLevelController.instance.ArrGenerators[i].Active)
                        {
                            _tempNum++;
                        }
                    }
                    if (_tempNum == NewLevelController.instance.ArrGenerators.Length)
                    {
                        SetChallengeToDone(_tempChallenge.index);
                    }
                    else {
                        UpdateChallenge(_tempChallenge.index, _tempChallenge.ID, _tempNum);
                    }
                }
                break;
        }
    }

    /***************************************/
    void SetChallengeToDone(int index)
    {
        // Reveals the hidden, unfinished challenge of the same type whose priority is exactly one
        // higher, then marks this one done. If no challenge has that priority, nothing new becomes
        // visible.
        ActivateNextChallenge(EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[index].type, EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[index].priority + 1);
        EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[index].SetToDone(false);

        CSMain.instance.NewChallengeAlertAnimation(true);
        // Stores the exported rewards under the challenge ID in the level's Claims and raises
        // NewClaims.
        MainController.instance.PData.EventLevels[MainController.instance.levelID].Claims.Add(EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[index].ID, EventController.instance.currentLevelsEvent[MainController.instance.levelID].ExportChallengeRewards(EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[index].ID));
        MainController.instance.PData.EventLevels[MainController.instance.levelID].NewClaims = true;

        AnalyticController.instance.EventAction(AnalyticController.gameEventAction.CHALLENGE, 1, EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[index].titleID);
    }
    /***************************************/
    void UpdateChallenge(int index, string challengeID, int value)
    {
        // Saves the progress under the challenge ID in the level's save data, then refreshes the
        // widget linked in LoadChallenges. index and challengeID must refer to the same challenge.
        MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrChallengesCurrent[challengeID] = value;
        EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[index].myGUI.RefreshStatus(value);
    }

    /***************************************/
    void ActivateNextChallenge(EventChallengeModel.ChallengeType type, int priority)
    {
        _tempChallenge = new EventChallengeModel();
        // Matches on type, hidden, unfinished and exact priority. Overwriting _tempChallenge here
        // does not affect CheckChallenges, which has already passed its own index by value.
        _tempChallenge = _myActiveChallengesList.Find(item => item.type == type && !item.isDone && item.isVisible == false && item.priority == priority);
        if (_tempChallenge != null)
        {
            EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[_tempChallenge.index].isVisible = true;
            EventController.instance.currentLevelsEvent[MainController.instance.levelID].challenges[_tempChallenge.index].myGUI.SetToEnable();
            // Only EMPIRE progress is pushed here, from numSellEmpire; other types show their
            // progress on the next CheckChallenges call for that type.
            if (_tempChallenge.type == EventChallengeModel.ChallengeType.EMPIRE)
            {
                UpdateChallenge(_tempChallenge.index, _tempChallenge.ID, MainController.instance.PData.EventLevels[MainController.instance.levelID].numSellEmpire);
            }
        }
    }
}

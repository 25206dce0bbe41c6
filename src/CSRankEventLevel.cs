/*
 * Runs the ranking panel for the current event level, showing the backend's top-100 list or the
 * player's friends list, the three prize tiers, and the player's position and amount. Awake caches
 * every widget by hierarchy path and initialises the pooled row elements. Start wires the buttons,
 * fills the localised labels and prize amounts, adjusts layout by aspect ratio, and then hides the
 * panel. Show resets to the top-100 view and calls PrepareTopRanking, which fills the rows at once
 * if the backend list already has entries, or otherwise polls once a second until it does.
 * ChangeList toggles between the two lists, which reuse the same row pool and placeholder rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSRankEventLevel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start only while still null, so the first instance to run Start keeps it and it
    /// stays null before then.
    /// </summary>
    public static CSRankEventLevel Instance;
    private Transform _myTransform;
    private GameObject _myGO;
    private Transform _myContainer;
    private GameObject _topTrophiesGO;
    private GameObject _topFriendsGO;
    private ScrollRect _myScrollRect;
    private Button _closeButton;
    private Button _top100ListButton;
    private Button _friendListButton;
    private Button _shareButton;
    private Button _helpButton;
    /// <summary>
    /// Time of the last accepted share press. Start sets it to Time.time, so presses in the first
    /// five seconds after Start are ignored.
    /// </summary>
    private float _lastTimeShareButton;
    private Text _playerTotalAmountText;
    private Text _playerPositionText;
    private Text _mytxtMessage;
    private Text _myButtonCloseText;
    private Text _myButtonFriendListText;
    private Text _myButtonTop100ListText;
    private Text _myTitleText;
    private Text _myGoldPositionsText;
    private Text _mySilverPositionsText;
    private Text _myBronzePositionsText;
    private Text _myGoldDiamondsText;
    private Text _mySilverDiamondsText;
    private Text _myBronzeDiamondsText;
    private Text _myYourPositionText;
    private Text _myShareButtonText;
    private Text _myTotalAmountTitleText;
    private Text _mySeeListText;
    private Image _myMagnatusIcon;
    private Image _myEventDecoration;
    private Image _myEventDecorationSmall;
    private Image _myEventProfileBackground;

    /// <summary>
    /// Row pool shared by both lists. Row i shows list entry i, so list position and row index are
    /// the same.
    /// </summary>
    RankingElementGUI[] _usersList;
    /// <summary>
    /// Three placeholder rows. The top-100 view hides them all, and the friends view shows some of
    /// them when the friend list is short.
    /// </summary>
    GameObject[] _myDummyPositions;
    /// <summary>
    /// 1-based positions of the player in each list, or 0 while the player has not been found
    /// there.
    /// </summary>
    int PositionTop100;
    int PositionFriends;
    /// <summary>
    /// Amount shown in the profile area. PrepareTopRanking builds it from the stored total, and a
    /// list replaces it with the backend amount when it finds the player.
    /// </summary>
    string _currentAmountText;

    /// <summary>
    /// True while the top-100 view is shown. Only ChangeList flips it, and Show resets it.
    /// </summary>
    bool _showingTop100;

    MainController _MainController;

    private void Awake()
    {
        _myTransform = gameObject.transform;
        _myGO = gameObject;
        _topTrophiesGO = _myTransform.Find("Background/Base/TopTrophies").gameObject;
        _topFriendsGO = _myTransform.Find("Background/Base/TopFriends").gameObject;
        _myScrollRect = _myTransform.Find("Background/Base/Top100/ScrollPanel").GetComponent<ScrollRect>();
        _myContainer = _myTransform.Find("Background");
        _closeButton = _myTransform.Find("ButtonClose").GetComponent<Button>();
        _top100ListButton = _myTransform.Find("Background/Base/Profile/Top100ListButton").GetComponent<Button>();
        _friendListButton = _myTransform.Find("Background/Base/Profile/FriendListButton").GetComponent<Button>();
        _shareButton = _myTransform.Find("SharePanel/ShareButton").GetComponent<Button>();
        _helpButton = _myTransform.Find("Background/Base/Profile/HelpButton").GetComponent<Button>();
        _playerTotalAmountText = _myTransform.Find("Background/Base/Profile/TotalAmountText").GetComponent<Text>();
        _playerPositionText = _myTransform.Find("Background/Base/Profile/PositionText").GetComponent<Text>();
        _mytxtMessage = _myTransform.Find("Background/Base/txtMessage").GetComponent<Text>();
        _myButtonCloseText = _myTransform.Find("ButtonClose/Text").GetComponent<Text>();
        _myButtonFriendListText = _myTransform.Find("Background/Base/Profile/FriendListButton/Text").GetComponent<Text>();
        _myButtonTop100ListText = _myTransform.Find("Background/Base/Profile/Top100ListButton/Text").GetComponent<Text>();
        _myTitleText = _myTransform.Find("Background/Base/TopTitle/BackgroundTitle/Title").GetComponent<Text>();
        _myGoldPositionsText = _myTransform.Find("Background/Base/TopTrophies/GoldText").GetComponent<Text>();
        _mySilverPositionsText = _myTransform.Find("Background/Base/TopTrophies/SilverText").GetComponent<Text>();
        _myBronzePositionsText = _myTransform.Find("Background/Base/TopTrophies/BronzeText").GetComponent<Text>();
        _myGoldDiamondsText = _myTransform.Find("Background/Base/TopTrophies/DiamondsGoldText").GetComponent<Text>();
        _mySilverDiamondsText = _myTransform.Find("Background/Base/TopTrophies/DiamondsSilverText").GetComponent<Text>();
        _myBronzeDiamondsText = _myTransform.Find("Background/Base/TopTrophies/DiamondsBronzeText").GetComponent<Text>();
        _myYourPositionText = _myTransform.Find("Background/Base/Profile/PositionTitle").GetComponent<Text>();
        _myShareButtonText = _myTransform.Find("SharePanel/ShareButton/Text").GetComponent<Text>();
        _myTotalAmountTitleText = _myTransform.Find("Background/Base/Profile/TotalAmountTitleText").GetComponent<Text>();
        _mySeeListText = _myTransform.Find("Background/Base/Profile/ChangeListText").GetComponent<Text>();
        _myMagnatusIcon = _myTransform.Find("Background/Base/Profile/EventMagnatusIcon").GetComponent<Image>();
        _myEventDecoration = _myTransform.Find("EventDecorationBottom").GetComponent<Image>();
        _myEventDecorationSmall = _myTransform.Find("Background/Base/TopFriends/EventDecorationSmall").GetComponent<Image>();
        _myEventProfileBackground = _myTransform.Find("Background/Base/Profile/BackgroundEvent").GetComponent<Image>();

        // With no argument, GetComponentsInChildren returns only components on active objects, in
        // hierarchy order, so rows must be active when Awake runs to be pooled.
        _usersList = _myTransform.Find("Background/Base/Top100/ScrollPanel/ScrollContent").GetComponentsInChildren<RankingElementGUI>();

        _myDummyPositions = new GameObject[3];
        _myDummyPositions[0] = _myTransform.Find("Background/Base/Top100/ScrollPanel/ScrollContent/DummyPosition1").gameObject;
        _myDummyPositions[1] = _myTransform.Find("Background/Base/Top100/ScrollPanel/ScrollContent/DummyPosition2").gameObject;
        _myDummyPositions[2] = _myTransform.Find("Background/Base/Top100/ScrollPanel/ScrollContent/DummyPosition3").gameObject;

        // Each row gets Init once here, before any list fills or resets it.
        for (int i = 0, count = _usersList.Length; i < count; i++)
        {
            _usersList[i].Init();
        }
    }

    // Use this for initialization
    void Start()
    {
        _MainController = MainController.instance;

        if (Instance == null)
        {
            Instance = this;
        }

        // "43" shrinks the container to 75 percent. "200" and "12" move it up 100 units in world
        // position. Any other ratio leaves the layout as it is.
        switch (_MainController.CurrentAspectRatio)
        {
            case "43":
                _myContainer.localScale = new Vector3(0.75f, 0.75f, 1.0f);
                break;
            case "200":
            case "12":
                _myContainer.position = new Vector2(_myContainer.position.x, _myContainer.position.y+100);
                break;
        }

        _showingTop100 = true;

        PositionTop100 = 0;
        PositionFriends = 0;

        // Listeners are added once, here. Both list buttons call the same toggle, and ChangeList
        // keeps only one of them visible at a time.
        _closeButton.onClick.AddListener(() => { Hide(); });
        _top100ListButton.onClick.AddListener(() => { ChangeList(); });
        _friendListButton.onClick.AddListener(() => { ChangeList(); });
        _shareButton.onClick.AddListener(() => { ShareScreen(); });
        _helpButton.onClick.AddListener(() => { HelpPopup(); });

        _mytxtMessage.text = string.Empty;
        _myButtonCloseText.text = Language.GetText("CT_CLOSE");
        _myShareButtonText.text = Language.GetText("BUTTON_SHARE");
        _myButtonFriendListText.text = Language.GetText("RANKING_FRIENDS");
        _myButtonTop100ListText.text = Language.GetText("RANKING_TOP100");
        _myYourPositionText.text = Language.GetText("RANKING_POSITION");
        _myTitleText.text = Language.GetText("PROFILE_RANKING");
        _myTotalAmountTitleText.text = Language.GetText("RANKING_LIFETIME");

        // Prize amounts are read for the levelID current at Start. Show does not refresh them.
        _myGoldDiamondsText.text = _MainController.PData.EventLevels[_MainController.levelID].RankingPrizes[0].ToString();
        _mySilverDiamondsText.text = _MainController.PData.EventLevels[_MainController.levelID].RankingPrizes[1].ToString();
        _myBronzeDiamondsText.text = _MainController.PData.EventLevels[_MainController.levelID].RankingPrizes[2].ToString();

        _myGoldPositionsText.text = Language.GetText("EVENT_RANKING_1ST_PRICE_POSITIONS");
        _mySilverPositionsText.text = Language.GetText("EVENT_RANKING_2ND_PRICE_POSITIONS");
        _myBronzePositionsText.text = Language.GetText("EVENT_RANKING_3RD_PRICE_POSITIONS");

        _myMagnatusIcon.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallMagnatus, null);
        _myEventDecoration.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.KeyArtBottom, null);
        _myEventDecorationSmall.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.KeyArtTop, null);
        _myEventProfileBackground.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BusinessBack, null);

        // The panel hides itself after setup, and Show activates it again.
        _myGO.SetActive(false);
        _lastTimeShareButton = Time.time;
    }

    public void PrepareTopRanking()
    {
        // Default profile text is the player's stored TotalAmountSecond, formatted, then "/", then
        // the localised seconds abbreviation. ListRanking may replace it with the backend figure.
        _currentAmountText = Renmera_script.niceNumber(_MainController.PData.EventLevels[_MainController.levelID].TotalAmountSecond, true, true, true, string.Empty, true) + "/" + Language.GetText("ABREV_SECONDS");

        // A null list and an empty list are both treated as not loaded yet.
        if (_MainController.BackEnd.Top100RankEventLevelList != null && _MainController.BackEnd.Top100RankEventLevelList.Count > 0)
        {
            _mytxtMessage.text = string.Empty;

            RefreshTop100List();
        }
        else
        {
            _mytxtMessage.text = Language.GetText("RANKING_TXTMESSAGE_LOADINGLIST");
            // Polls after 1 second and then every second. CancelInvoke by name later stops every
            // pending repeat, including any started by earlier Show calls.
            InvokeRepeating("CheckRankingTop100Loaded", 1, 1);
        }
    }

    void RefreshTop100List()
    {
        // Sets the default amount first, so it stays if ListRanking finds no entry for the player.
        _playerTotalAmountText.text = _currentAmountText;

        ListRanking();
        Renmera_script.ScrollOnTop(_myScrollRect);
    }

    /// <summary>
    /// Polling callback from PrepareTopRanking, using the same null-or-empty test.
    /// </summary>
    private void CheckRankingTop100Loaded()
    {
        if (_MainController.BackEnd.Top100RankEventLevelList != null && _MainController.BackEnd.Top100RankEventLevelList.Count > 0)
        {
            CancelInvoke("CheckRankingTop100Loaded");
            // Here the message object is deactivated, while the immediate path in
            // PrepareTopRanking only clears its text.
            _mytxtMessage.gameObject.SetActive(false);

            RefreshTop100List();
        }
    }

    /// <summary>
    /// Fills the other list first, then flips the flag, then swaps the headers. The trophy block
    /// goes with the top-100 view, the friends decoration goes with the friends view, and the
    /// visible button always leads to the list not shown.
    /// </summary>
    void ChangeList()
    {
        if (_showingTop100)
        {
            ListFriends();

            _mySeeListText.text = Language.GetText("EVENT_RANKING_SEETOP100");
        }
        else
        {
            ListRanking();

            _mySeeListText.text = Language.GetText("EVENT_RANKING_SEEFRIENDS");
        }

        _showingTop100 = !_showingTop100;

        _topTrophiesGO.SetActive(_showingTop100);
        _topFriendsGO.SetActive(!_showingTop100);
        _friendListButton.gameObject.SetActive(_showingTop100);
        _top100ListButton.gameObject.SetActive(!_showingTop100);

        // The scroll reset runs 0.02 seconds later through Invoke by method name, so
        // ScrollOnTopDelayed must keep that exact name.
        Invoke("ScrollOnTopDelayed", 0.02f);
    }

    void ScrollOnTopDelayed()
    {
        Renmera_script.ScrollOnTop(_myScrollRect);
    }

    /// <summary>
    /// Fills the rows from the top-100 list and updates the stored ranking position. When the list
    /// is null or empty, the rows are left untouched and only the position text is rewritten.
    /// </summary>
    public void ListRanking()
    {
        if (_MainController.BackEnd.Top100RankEventLevelList != null && _MainController.BackEnd.Top100RankEventLevelList.Count > 0)
        {
            // Resets active rows and stops at the first inactive one, so only a leading run of
            // active rows is reset.
            for (int i = 0, count = _usersList.Length; i < count; i++)
            {
                if (_usersList[i].IsActive())
                {
                    _usersList[i].PrepareForList();
                }
                else
                {
                    break;
                }
            }

            bool isPlayer = false;
            for (int i = 0, countResults = _MainController.BackEnd.Top100RankEventLevelList.Count; i < countResults; i++)
            {
                // At most 100 entries are shown even if the backend returns more.
                if (i >= 100)
                {
                    break;
                }

                _usersList[i].EnableUser();
                _usersList[i].user_id = _MainController.BackEnd.Top100RankEventLevelList[i].id;

                // The player's entry sets PositionTop100, stores it in the level's
                // RankingPosition, and uses the backend amount for both the row and the profile
                // text.
                if (_MainController.BackEnd.Top100RankEventLevelList[i].id == _MainController.PData.Profile.id)
                {
                    isPlayer = true;
                    PositionTop100 = i + 1;
                    _MainController.PData.EventLevels[_MainController.levelID].RankingPosition = PositionTop100;
                    _currentAmountText = Renmera_script.niceNumber(_MainController.BackEnd.Top100RankEventLevelList[i].amount, true, true, true, string.Empty, true) + "/" + Language.GetText("ABREV_SECONDS");

                    _usersList[i].SetRankingElement(_MainController.BackEnd.Top100RankEventLevelList[i].username, _currentAmountText, (i + 1), false);
                    _playerTotalAmountText.text = _currentAmountText;
                }
                else
                {
                    isPlayer = false;
                    _usersList[i].SetRankingElement(_MainController.BackEnd.Top100RankEventLevelList[i].username, Renmera_script.niceNumber(_MainController.BackEnd.Top100RankEventLevelList[i].amount, true, true, true, string.Empty, true) + "/" + Language.GetText("ABREV_SECONDS"), (i + 1), false);
                }

                // The first row gets no tier call. Rows 2 to 10 (i = 1 to 9) get silver, and row
                // 11 onward gets bronze. For example, position 5 (i = 4) is silver and position 12
                // (i = 11) is bronze.
                if (i > 0)
                {
                    if (i >= 1 && i <= 9)
                    {
                        _usersList[i].SetSilverColor();
                    }
                    else if (i >= 10)
                    {
                        _usersList[i].SetBronzeColor();
                    }
                }

                // Player colour is applied after the tier colour, so it overrides it.
                if (isPlayer)
                {
                    _usersList[i].SetPlayerColor();
                }
            }

            // Placeholders are only used for short friend lists, so they are hidden whenever the
            // top-100 list has entries.
            _myDummyPositions[0].SetActive(false);
            _myDummyPositions[1].SetActive(false);
            _myDummyPositions[2].SetActive(false);
        }

        // Shows the stored RankingPosition. If the player is not in the list, the value from an
        // earlier fill or from saved data stays.
        _playerPositionText.text = "#" + _MainController.PData.EventLevels[_MainController.levelID].RankingPosition;
    }

    /// <summary>
    /// Fills the rows from the friends list. Unlike ListRanking, it resets rows even when the list
    /// is empty, and it does not write the position into the level data.
    /// </summary>
    void ListFriends()
    {
        for (int i = 0, count = _usersList.Length; i < count; i++)
        {
            if (_usersList[i].IsActive())
            {
                _usersList[i].PrepareForList();
            }
            else
            {
                break;
            }
        }

        // Rows are reset above regardless, so an empty friends list leaves no rows filled.
        if (_MainController.BackEnd.FriendsRankEventLevelList != null && _MainController.BackEnd.FriendsRankEventLevelList.Count > 0)
        {
            bool isPlayer = false;
            int count2 = _MainController.BackEnd.FriendsRankEventLevelList.Count;
            for (int i = 0; i < count2; i++)
            {
                if (i >= 100)
                {
                    break;
                }

                _usersList[i].EnableUser();
                _usersList[i].user_id = _MainController.BackEnd.FriendsRankEventLevelList[i].id;

                if (_MainController.BackEnd.FriendsRankEventLevelList[i].id == _MainController.PData.Profile.id)
                {
                    isPlayer = true;
                    PositionFriends = i + 1;
                    _currentAmountText = Renmera_script.niceNumber(_MainController.BackEnd.FriendsRankEventLevelList[i].amount, true, true, true, string.Empty, true) + "/" + Language.GetText("ABREV_SECONDS");

                    _usersList[i].SetRankingElement(_MainController.BackEnd.FriendsRankEventLevelList[i].username, _currentAmountText, (i + 1), true);
                    _playerTotalAmountText.text = _currentAmountText;
                }
                else
                {
                    isPlayer = false;
                    _usersList[i].SetRankingElement(_MainController.BackEnd.FriendsRankEventLevelList[i].username, Renmera_script.niceNumber(_MainController.BackEnd.FriendsRankEventLevelList[i].amount, true, true, true, string.Empty, true) + "/" + Language.GetText("ABREV_SECONDS"), (i + 1), true);
                }

                // Friend tiers are per position: i = 1 is silver, i = 2 is bronze, and i > 2 is
                // reset to normal. The first row gets no tier call.
                if (i > 0)
                {
                    if (i == 1)
                    {
                        _usersList[i].SetSilverColor();
                    }
                    else if (i == 2)
                    {
                        _usersList[i].SetBronzeColor();
                    }
                    else if (i > 2)
                    {
                        _usersList[i].SetNormalColor();
                    }
                }

                // Player colour is set last, overriding the tier colour.
                if (isPlayer)
                {
                    _usersList[i].SetPlayerColor();
                }
            }

            // Placeholders fill the gaps up to four rows. With 1 friend, all three show. With 2
            // friends, the first two show. With 3 friends, only the first shows. With 4 or more,
            // none show. When the list is empty, this step is skipped and the placeholders keep
            // their last state.
            _myDummyPositions[0].SetActive(count2 < 4);
            _myDummyPositions[1].SetActive(count2 < 3);
            _myDummyPositions[2].SetActive(count2 < 2);
            
        }

        // Shows "#0" if the player was never found in a friends list.
        _playerPositionText.text = "#" + PositionFriends;
    }

    /// <summary>
    /// Always reopens on the top-100 view with matching headers, whatever view was shown when the
    /// panel was closed.
    /// </summary>
    public void Show()
    {
        _topTrophiesGO.SetActive(true);
        _topFriendsGO.SetActive(false);
        _friendListButton.gameObject.SetActive(true);
        _top100ListButton.gameObject.SetActive(false);

        _mySeeListText.text = Language.GetText("EVENT_RANKING_SEEFRIENDS");

        _showingTop100 = true;

        // Runs before activation, so the list is filled or polling has started by the time the
        // panel appears.
        PrepareTopRanking();
        _myGO.SetActive(true);

        Renmera_script.ScrollOnTop(_myScrollRect);
    }

    public void Hide()
    {
        // Shows the main screen before deactivating this panel.
        CSMain.instance.Show();
        _myGO.SetActive(false);
    }

    public bool IsActive()
    {
        return _myGO.activeSelf;
    }

    void ShareScreen()
    {
        // Five-second cooldown with a strict comparison. After a press at 10.0, a press at 15.0 is
        // ignored and one at 15.1 posts a screenshot.
        float _buttoninterval = 5f;
        if (_lastTimeShareButton + _buttoninterval < Time.time)
        {
            _lastTimeShareButton = Time.time;
            StartCoroutine(Renmera_script.PostScreenshot());
        }
    }

    void HelpPopup()
    {
        // Opens the shared message popup with the localised explanation of the ranking amount.
        CSMessage.Instance.Show(Language.GetText("EVENT_RANKING_AMOUNT_EXPLANATION"), null);
    }
}

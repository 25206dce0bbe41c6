/*
 * Drives the social overlay canvas with three panels: deals, chips sent to and collected from
 * friends, and friend requests. It fills pooled UI slots from the lists held by
 * _MainController.BackEnd. BackEndManager events and RefreshChipsScreen trigger the reloads, and
 * profile photos are then loaded one at a time by coroutines that share SpriteLoader.instance.
 * While the canvas is shown, CustomUpdate runs once a second to refresh the chip total and the
 * bot-chip countdowns, and to enable the send-all and collect-all buttons. Bot friends and bot
 * chips are kept locally, in players_friendsList and in PData's NextBotChip timestamps, rather
 * than loaded as server requests.
 */
using System;
using UnityEngine;
using RalreTro.ClientModels;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Awake must run before Start, because Start uses the transforms, buttons and pooled slots that
/// Awake finds by hierarchy path; a renamed child makes Find return null and the chained
/// GetComponent call throw.
/// </summary>
public class CanvasScreenSocial_script : MonoBehaviour {
	/// <summary>
	/// Set by the first instance to wake; a later instance keeps the first one here but still
	/// subscribes itself to the events.
	/// </summary>
	public static CanvasScreenSocial_script instance;
	private Transform _myTransform;
	private GameObject _myGO;
	private Canvas _myCanvas;
	private GraphicRaycaster _myGraphicRaycaster;

	private GameObject _mySocialDealsPanel;
	private GameObject _mySocialChipsPanel;
	private GameObject _mySocialFriendsPanel;

	private Button _mySendAllChipsButton;
	private Button _myChipsButton;
	private Button _myFriendsButton;
	private Button _myDealsButton;
	private Button _myCloseButton;
	private Button _myRequestFriendsButton;
	private Button _myCollectAllButton;
	private Button _myFacebookTabButton;

	/// <summary>
	/// Fixed pools of chip rows, taken from the children of the Pool objects; index i of each array
	/// is also the sibling index under its scroll content, and the index that SetFriendPhoto writes
	/// to.
	/// </summary>
	private ChipsGUI[] _myReceivedChiplist;
	private ChipsGUI[] _mySentChiplist;
	/// <summary>
	/// Chips credited per friend chip sent; the send-all reward is the success count times this
	/// value.
	/// </summary>
	[HideInInspector]
	public static int CHIPS_SEND_REWARD = 20;
	/// <summary>
	/// Chips credited per collected chip or bot chip; collect-all multiplies it by the number of
	/// items collected.
	/// </summary>
	[HideInInspector]
	public static int CHIPS_COLLECT_REWARD = 20;

	/// <summary>
	/// Deal slots found under the deals scroll; there are only as many deals as slots, because
	/// LoadDeals fills slot i from deal i.
	/// </summary>
	private Deal_script[] DealGUIList;

	/// <summary>
	/// Friend request rows, with received ones under the request panel and sent ones under the
	/// add-friends tab, filled by index from the backend lists.
	/// </summary>
	private List<FriendGUI> RequestsReceived;
	private List<FriendGUI> RequestsSent;

	private ScrollRect _myScrollChipsSend;
	private ScrollRect _myScrollChipsCollect;
	private ScrollRect _myScrollDeals;
	private ScrollRect _myScrollFriendsRequest;

	private Transform _myScrollContentChipsSend;
	private Transform _myScrollContentChipsCollect;
	private Transform _myScrollContentDeals;

	private Text _myTotalChipsText;
	private Text _myRequestFriendText;
	private Text _myTotalRewardChipsText;
	private Text _mytxtYourID;
	private Text _mytxtNoReceivedRequests;
	private Text _mytxtNoSentRequests;
	private Text _mytxtLoadingDeals;

	private Animator _myTopButtonAnimator;
	private Animator _myTopRewardChipAnimator;

	/// <summary>
	/// Rows for bot friend requests, shown by LoadAllRequests and hidden again by
	/// AcceptBotFriendRequest.
	/// </summary>
	private GameObject _mySquirrelRequest;
	private GameObject _myMagnatusRequest;
	private GameObject _myBillRatessRequest;
	private GameObject _myMarkZuckthebillRequest;
	private GameObject _mySteveBotsRequest;
	private GameObject _myQueenIsabotRequest;
	private GameObject _myRobofellerRequest;

	[HideInInspector]
	public Image _mySquirrelRequestIcon;

	/// <summary>
	/// Rows for bot chips, shown by LoadChipsScreen when a bot's NextBotChip time has passed, and
	/// hidden again by AcceptBotChips.
	/// </summary>
	private GameObject _mySquirrelCollect;
	private GameObject _myMagnatusCollect;
	private GameObject _myBillRatessCollect;
	private GameObject _myMarkZuckthebillCollect;
	private GameObject _mySteveBotsCollect;
	private GameObject _myQueenIsabotCollect;
	private GameObject _myRobofellerCollect;

	private Button _mySquirrelCollectButton;
	private Button _myMagnatusCollectButton;
	private Button _myBillRatessCollectButton;
	private Button _myMarkZuckthebillCollectButton;
	private Button _mySteveBotsCollectButton;
	private Button _myQueenIsabotCollectButton;
	private Button _myRobofellerCollectButton;

	[HideInInspector]
	public Image _mySquirrelCollectIcon;

	private Text _mySquirrelCollectTimeText;
	private Text _myMagnatusCollectTimeText;
	private Text _myBillRatessCollectTimeText;
	private Text _myMarkZuckthebillCollectTimeText;
	private Text _mySteveBotsCollectTimeText;
	private Text _myQueenIsabotCollectTimeText;
	private Text _myRobofellerCollectTimeText;

	private GameObject _myChipsNewAlert;
	private GameObject _myFriendslNewAlert;
	
	private Text _friendRequestText;
	private Text _addFriendsTabText;
	private Text _addFBFriendsTabText;
	private Text _requestButtonText;
	private Text _namePlaceholderText;
	private Text _sentRequestText;
	private Text _dealsTabButtonText;
	private Text _chipsTabButtonText;
	private Text _friendsTabButtonText;
	private Text _closeButtonText;
	
	private Text _sendChipsText;
	private Text _sendChipsDescriptionText;
	private Text _sendAllButtonText;
	
	private Text _collectChipsText;
	private Text _collectChipsDescriptionText;
	private Text _collectAllButtonText;
	
	private Transform _myRewardChipSent;
	private Transform _myRewardChipSentEnding;

	private List<Request> requestSent_List;
	private List<Deal> deal_List;
	private bool flag_dealsloaded;
	private bool enableCollectAll = false;
	private bool enableSendAll = false;
	/// <summary>
	/// Lifetime of a bot chip, in seconds as given by GetSecondsNowFromServer: 604800 (seven days),
	/// counted from its NextBotChip time.
	/// </summary>
	private int _MAX_LIFETIME_CHIP = 60 * 60 * 24 * 7;
	/// <summary>
	/// Delay in seconds (86400, one day) before a bot chip shows again after it is collected or
	/// after its lifetime has run out.
	/// </summary>
	private int _TIME_EXPIRE_CHIP = 60 * 60 * 24 * 1;
	/// <summary>
	/// Kept so that ShowPanel can stop a photo-loading coroutine that is still running before it
	/// switches panels.
	/// </summary>
	private IEnumerator LoadSentChipsImgsCoroutine;
	private IEnumerator LoadRequestsImgsCoroutine;
	private bool launchFBFriendsList = true;
	private Transform _trTopButton;
	private Transform _trBackground;
	private Transform _trBasePanel;

	private MainController _MainController;

	/// <summary>
	/// Subscribes to static events here and unsubscribes in OnDestroy, so the handlers always come
	/// in matched pairs.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		}

		_myTransform = transform;
		_myGO = gameObject;
		_myCanvas = _myTransform.GetComponent<Canvas>();
		_myGraphicRaycaster = _myTransform.GetComponent<GraphicRaycaster>();

		// The backend raises these when requests or chips finish loading, and each reloads its
		// panel straight from the backend lists.
		BackEndManager.onRequestLoaded += LoadAllRequests;
		BackEndManager.onChipsLoaded += LoadChipsScreen;
		CanvasScreenInputText_Script.OnInputConfirmed += SetName;

		_trBackground = _myTransform.Find("Background");
		_trBasePanel = _myTransform.Find("Background/Base");
		_trTopButton = _myTransform.Find("TopButton");

		//MAIN PANELS
		_mySocialChipsPanel = _myTransform.Find("Background/Base/ChipsScreen").gameObject;
		_mySocialDealsPanel = _myTransform.Find("Background/Base/DealsScreen").gameObject;
		_mySocialFriendsPanel = _myTransform.Find("Background/Base/FriendsScreen").gameObject;

		//CHIPS
		_myScrollChipsSend = _myTransform.Find("Background/Base/ChipsScreen/SendScroll").GetComponent<ScrollRect>();
		_myScrollContentChipsSend =  _myTransform.Find("Background/Base/ChipsScreen/SendScroll/ScrollContent");
		// The chip row pools are read from the Pool hierarchy and get moved under the scroll
		// contents in Start.
		_mySentChiplist = _myTransform.Find("/Pool/SendChips").GetComponentsInChildren<ChipsGUI>();

		_myScrollChipsCollect = _myTransform.Find("Background/Base/ChipsScreen/CollectScroll").GetComponent<ScrollRect>();
		_myScrollContentChipsCollect =  _myTransform.Find("Background/Base/ChipsScreen/CollectScroll/ScrollContent");
		_myReceivedChiplist = _myTransform.Find("/Pool/CollectChips").GetComponentsInChildren<ChipsGUI>();

		//DEALS
		Transform tempTr = _mySocialDealsPanel.transform.Find("DealScroll");
		_myScrollDeals = tempTr.GetComponent<ScrollRect>();
		// GetComponentsInChildren skips inactive children by default, so only the deal slots
		// active at Awake get into the array.
		DealGUIList = tempTr.GetComponentsInChildren<Deal_script>();

		//FRIENDS
		tempTr = _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll");
		_myScrollFriendsRequest = tempTr.GetComponent<ScrollRect>();
		// Copied into Lists so that ForEach can later be used to hide every row.
		RequestsReceived = new List<FriendGUI>(tempTr.GetComponentsInChildren<FriendGUI>());
		tempTr = _mySocialFriendsPanel.transform.Find("AddFriendsTab/Scroll");
		RequestsSent = new List<FriendGUI>(tempTr.GetComponentsInChildren<FriendGUI>());
		//FRIENDS REQUEST BOTS
		_mySquirrelRequest =  _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll/ScrollContent/RequestSquirrel").gameObject;
		_myMagnatusRequest =  _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll/ScrollContent/RequestMagnatus").gameObject;
		_myBillRatessRequest =  _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll/ScrollContent/RequestBillRates").gameObject;
		_myMarkZuckthebillRequest =  _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll/ScrollContent/RequestMarkZuckthebill").gameObject;
		_mySteveBotsRequest =  _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll/ScrollContent/RequestSteveBots").gameObject;
		_myQueenIsabotRequest =  _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll/ScrollContent/RequestQueenIsabot").gameObject;
		_myRobofellerRequest =  _mySocialFriendsPanel.transform.Find("FriendsRequestPanel/Scroll/ScrollContent/RequestRobofeller").gameObject;
		_mySquirrelRequestIcon = _mySquirrelRequest.transform.Find("ProfileMask/UserIcon").GetComponent<Image>();

		//CHIPS LOAN BOTS
		_mySquirrelCollect =  _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanSquirrel").gameObject;
		_myMagnatusCollect =  _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanMagnatus").gameObject;
		_myBillRatessCollect =  _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanBillRates").gameObject;
		_myMarkZuckthebillCollect =  _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanMarkZuckthebill").gameObject;
		_mySteveBotsCollect =  _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanSteveBots").gameObject;
		_myQueenIsabotCollect =  _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanQueeIsabot").gameObject;
		_myRobofellerCollect =  _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanRobofeller").gameObject;

		//CHIP LOAN BOTS BUTTON
		_mySquirrelCollectButton = _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanSquirrel/Background/Button").GetComponent<Button>();
		_myMagnatusCollectButton = _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanMagnatus/Background/Button").GetComponent<Button>();
		_myBillRatessCollectButton = _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanBillRates/Background/Button").GetComponent<Button>();
		_myMarkZuckthebillCollectButton = _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanMarkZuckthebill/Background/Button").GetComponent<Button>();
		_mySteveBotsCollectButton = _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanSteveBots/Background/Button").GetComponent<Button>();
		_myQueenIsabotCollectButton = _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanQueeIsabot/Background/Button").GetComponent<Button>();
		_myRobofellerCollectButton = _mySocialChipsPanel.transform.Find("CollectScroll/ScrollContent/CollectLoanRobofeller/Background/Button").GetComponent<Button>();

		//CHIP LOAN BOTS ICON
		_mySquirrelCollectIcon = _mySquirrelCollect.transform.Find("Background/ProfileMask/UserIcon").GetComponent<Image>();
		_mySquirrelCollectTimeText = _mySquirrelCollect.transform.Find("Background/ExpireTime").GetComponent<Text>();
		_myMagnatusCollectTimeText = _myMagnatusCollect.transform.Find("Background/ExpireTime").GetComponent<Text>();
		_myBillRatessCollectTimeText = _myBillRatessCollect.transform.Find("Background/ExpireTime").GetComponent<Text>();
		_myMarkZuckthebillCollectTimeText = _myMarkZuckthebillCollect.transform.Find("Background/ExpireTime").GetComponent<Text>();
		_mySteveBotsCollectTimeText = _mySteveBotsCollect.transform.Find("Background/ExpireTime").GetComponent<Text>();
		_myQueenIsabotCollectTimeText = _myQueenIsabotCollect.transform.Find("Background/ExpireTime").GetComponent<Text>();
		_myRobofellerCollectTimeText = _myRobofellerCollect.transform.Find("Background/ExpireTime").GetComponent<Text>();

		//TOP REWARD - TOP BUTTON
		_myTotalRewardChipsText = _myTransform.Find("TopReward/ChipAnimParent/RewardChips/Text").GetComponent<Text>();
		_myTotalChipsText = _myTransform.Find("TopButton/LoansTopButton/LoansButtonText").GetComponent<Text>();
		_myRewardChipSent = _myTransform.Find("TopReward/RewardChipSent").transform;
		// RewardChipSent starts its flight from the tapped button, and the TopReward transform is
		// the point it flies to.
		_myRewardChipSentEnding = _myTransform.Find("TopReward").transform;

		_myChipsNewAlert = _myTransform.Find("Background/Base/NewAlertChips").gameObject;
		_myFriendslNewAlert = _myTransform.Find("Background/Base/NewAlertFriends").gameObject;

		//BUTTONS
		_myChipsButton = _myTransform.Find("Background/Base/ChipsButton").GetComponent<Button>();
		_myFriendsButton = _myTransform.Find("Background/Base/FriendsButton").GetComponent<Button>();
		_myDealsButton = _myTransform.Find("Background/Base/DealsButton").GetComponent<Button>();
		_myCloseButton = _myTransform.Find("CloseButton").GetComponent<Button>();

		//ANIMATOR
		_myTopButtonAnimator = _myTransform.Find("TopButton").GetComponent<Animator>();
		_myTopRewardChipAnimator = _myTransform.Find("TopReward/ChipAnimParent/RewardChips").GetComponent<Animator>();

		//FRIENDS
		_myRequestFriendsButton = _mySocialFriendsPanel.transform.Find("AddFriendsTab/RequestButton").GetComponent<Button>();
		_myRequestFriendText = _mySocialFriendsPanel.transform.Find("AddFriendsTab/SearchText").GetComponent<Text>();
		_mytxtYourID = _mySocialFriendsPanel.transform.Find("txtYourID").GetComponent<Text>();
		_mytxtNoReceivedRequests = _mySocialFriendsPanel.transform.Find("txtNoReceivedRequests").GetComponent<Text>();
		_mytxtNoSentRequests = _mySocialFriendsPanel.transform.Find("txtNoSentRequests").GetComponent<Text>();
		_myFacebookTabButton = _mySocialFriendsPanel.transform.Find("FacebookTabButton").GetComponent<Button>();

		//CHIPS
		_mySendAllChipsButton = _mySocialChipsPanel.transform.Find("BaseTitleSendChips/SendAllButton").GetComponent<Button>();
		_myCollectAllButton = _mySocialChipsPanel.transform.Find("BaseTitleCollectChips/CollectAllButton").GetComponent<Button>();

		//DEALS
		_mytxtLoadingDeals = _mySocialDealsPanel.transform.Find("txtLoadingDeals").GetComponent<Text>();

		_friendRequestText = _myTransform.Find("Background/Base/FriendsScreen/FriendsRequestPanel/friendrequeststext").GetComponent<Text>();
		_addFriendsTabText = _myTransform.Find("Background/Base/FriendsScreen/AddFriendsTab/Addfriends").GetComponent<Text>();
		_addFBFriendsTabText = _myTransform.Find("Background/Base/FriendsScreen/AddFriendsTab/Addfacebookfriends").GetComponent<Text>();
		_requestButtonText = _myTransform.Find("Background/Base/FriendsScreen/AddFriendsTab/RequestButton/RequestText").GetComponent<Text>();
		_namePlaceholderText = _myTransform.Find("Background/Base/FriendsScreen/AddFriendsTab/SearchText/Placeholder").GetComponent<Text>();
		_sentRequestText = _myTransform.Find("Background/Base/FriendsScreen/AddFriendsTab/SentRequests").GetComponent<Text>();
		_dealsTabButtonText = _myTransform.Find("Background/Base/DealsButton/DealsText").GetComponent<Text>();
		_chipsTabButtonText = _myTransform.Find("Background/Base/ChipsButton/ChipsText").GetComponent<Text>();
		_friendsTabButtonText = _myTransform.Find("Background/Base/FriendsButton/FriendsText").GetComponent<Text>();
		
		_sendChipsText = _myTransform.Find("Background/Base/ChipsScreen/BaseTitleSendChips/SendLoansTitle/sendchipstext").GetComponent<Text>();
		_sendChipsDescriptionText = _myTransform.Find("Background/Base/ChipsScreen/BaseTitleSendChips/TextSendLoans").GetComponent<Text>();
		_sendAllButtonText = _myTransform.Find("Background/Base/ChipsScreen/BaseTitleSendChips/SendAllButton/sendalltext").GetComponent<Text>();
		
		_collectChipsText = _myTransform.Find("Background/Base/ChipsScreen/BaseTitleCollectChips/CollectLoansTitle/collectchipstext").GetComponent<Text>();
		_collectChipsDescriptionText = _myTransform.Find("Background/Base/ChipsScreen/BaseTitleCollectChips/TextCollectLoans").GetComponent<Text>();
		_collectAllButtonText = _myTransform.Find("Background/Base/ChipsScreen/BaseTitleCollectChips/CollectAllButton/collectalltext").GetComponent<Text>();
		_closeButtonText = _myTransform.Find("CloseButton/Text").GetComponent<Text>();
	}

	public delegate void NewFriendAlert();

	public static event NewFriendAlert onNewFriendAlert;

	/// <summary>
	/// Reads MainController.instance here rather than in Awake, so other objects have had their
	/// Awake first; the method ends hidden, with every panel, bot row and pooled slot inactive.
	/// </summary>
	void Start() {
		_MainController = MainController.instance;
		//BUTTONS
		_myChipsButton.onClick.AddListener(() => ButtonChips());
		_myFriendsButton.onClick.AddListener(() => ButtonFriends());
		_myDealsButton.onClick.AddListener(() => ButtonDeals());
		_myCloseButton.onClick.AddListener(() => ButtonClose());

		_myRequestFriendsButton.onClick.AddListener(() => SendRequest());

		_mySendAllChipsButton.onClick.AddListener(() => SendAllChips());
		_myCollectAllButton.onClick.AddListener(() => CollectAllChips());

		_myFacebookTabButton.onClick.AddListener(() => NONPlayerFB());

		// Each bot collect button passes its own index to AcceptBotChips: 1 to 6 pick Magnatus
		// through Robofeller, and Squirrel uses 7, which lands in the final else branch.
		_mySquirrelCollectButton.onClick.AddListener(()=> AcceptBotChips(7, true));
		_myMagnatusCollectButton.onClick.AddListener(()=> AcceptBotChips(1, true));
		_myBillRatessCollectButton.onClick.AddListener(()=> AcceptBotChips(2, true));
		_myMarkZuckthebillCollectButton.onClick.AddListener(()=> AcceptBotChips(3, true));
		_mySteveBotsCollectButton.onClick.AddListener(()=> AcceptBotChips(4, true));
		_myQueenIsabotCollectButton.onClick.AddListener(()=> AcceptBotChips(5, true));
		_myRobofellerCollectButton.onClick.AddListener(()=> AcceptBotChips(6, true));

		//DISABLE BOTS
		_mySquirrelRequest.SetActive(false);
		_myMagnatusRequest.SetActive(false);
		_myBillRatessRequest.SetActive(false);
		_myMarkZuckthebillRequest.SetActive(false);
		_mySteveBotsRequest.SetActive(false);
		_myQueenIsabotRequest.SetActive(false);
		_myRobofellerRequest.SetActive(false);

		_mySquirrelCollect.SetActive(false);
		_myMagnatusCollect.SetActive(false);
		_myBillRatessCollect.SetActive(false);
		_myMarkZuckthebillCollect.SetActive(false);
		_mySteveBotsCollect.SetActive(false);
		_myQueenIsabotCollect.SetActive(false);
		_myRobofellerCollect.SetActive(false);

		//NEW ALERTS
		_myChipsNewAlert.SetActive(false);
		_myFriendslNewAlert.SetActive(false);

		//SCREENS
		_mySocialChipsPanel.SetActive(false);
		_mySocialDealsPanel.SetActive(false);
		_mySocialFriendsPanel.SetActive(false);

		//DISABLE CHIPS
		for (int i = 0, n = _myReceivedChiplist.Length; i < n; i++) {
			_myReceivedChiplist[i].gameObject.SetActive(false);
		}

		//DISABLE DEALS
		for (int i = 0, n = DealGUIList.Length; i < n; i++) {
			DealGUIList[i].gameObject.SetActive(false);
		}

		//CHIP POOL SYSTEM
		for (int i = 0, n = _mySentChiplist.Length; i < n; i++) {
			_mySentChiplist[i].myTransform.SetParent(_myScrollContentChipsSend);
			_mySentChiplist[i].myTransform.localScale = new Vector3(1f, 1f, 1f);
			_mySentChiplist[i].myTransform.SetSiblingIndex (i);
		}

		for (int i = 0, n = _myReceivedChiplist.Length; i < n; i++) {
			_myReceivedChiplist[i].myTransform.SetParent(_myScrollContentChipsCollect);
			_myReceivedChiplist[i].myTransform.localScale = new Vector3(1f, 1f, 1f);
			_myReceivedChiplist[i].myTransform.SetSiblingIndex (i);
		}

		RequestsReceived.ForEach((FriendGUI obj) => obj.gameObject.SetActive(false));
		RequestsSent.ForEach((FriendGUI obj) => obj.gameObject.SetActive(false));

		//TEXTS FRIENDS
		_friendRequestText.text = Language.GetText("SOCIAL_FRIEND_REQUEST");
		_addFriendsTabText.text = Language.GetText("SOCIAL_ADD_FRIENDS");
		_addFBFriendsTabText.text = Language.GetText("SOCIAL_ADD_FB_FRIENDS");
		_requestButtonText.text = Language.GetText("WORD_REQUEST");
		_namePlaceholderText.text = Language.GetText("SOCIAL_SEARCH_PLACEHOLDER");
		_sentRequestText.text = Language.GetText("SOCIAL_SENT_REQUESTS");
		_dealsTabButtonText.text = Language.GetText("WORD_DEALS");
		_chipsTabButtonText.text = Language.GetText("WORD_CHIPS");
		_friendsTabButtonText.text = Language.GetText("WORD_FRIENDS");
		
		//TEXTS CHIPS
		_sendChipsText.text = Language.GetText("SOCIAL_SEND_CHIPS");
		_sendChipsDescriptionText.text = Language.GetText("SOCIAL_SEND_CHIPS_DESCRIPTION");
		_sendAllButtonText.text = Language.GetText("SOCIAL_SEND_ALL");
		
		_collectChipsText.text = Language.GetText("SOCIAL_COLLECT_CHIPS");
		_collectChipsDescriptionText.text = Language.GetText("SOCIAL_COLLECT_CHIPS_DESCRIPTION");
		_collectAllButtonText.text = Language.GetText("SOCIAL_COLLECT_ALL");
		_closeButtonText.text = Language.GetText("CT_CLOSE");

		// Scales the base panel for each value of CurrentAspectRatio; two of the values also reset
		// the background scale and move both transforms to fixed y positions.
		switch(_MainController.CurrentAspectRatio){
			case "32":
				_trBasePanel.localScale = new Vector3(.816f, .816f, 1f);
				break;
			case "1610":
				_trBasePanel.localScale = new Vector3(.875f, .875f, 1f);
				break;
			case "43":
				_trBasePanel.localScale = new Vector3(.706f, .706f, 1f);
				break;
			case "200":
			case "12":
				_trBasePanel.localScale = new Vector3(1f, 1f, 1f);
				_trBackground.localScale = new Vector3(1f, 1f, 1f);
				_trBackground.position = new Vector3(_trBackground.position.x, -270f);
				_trBasePanel.position = new Vector3(_trBasePanel.position.x, -290f);
				break;
			default:
				_trBasePanel.localScale = new Vector3(1f, 1f, 1f);
				break;
		}

		// Hiding also cancels CustomUpdate, so no per-second refresh runs until Show is called.
		Hide();
	}

	/// <summary>
	/// Called once a second by InvokeRepeating from Show. It shows the profile chip count and
	/// updates each visible bot-chip countdown. Example: NextBotChipMagnatus = 1000 and now = 2000
	/// gives 1000 + 604800 - 2000 = 603800 seconds left. Once now passes 605800, the timestamp
	/// becomes now + 86400, which pushes the countdown forward.
	/// </summary>
	public void CustomUpdate() {
		_myTotalChipsText.text = _MainController.PData.Profile.userdata.chips.ToString();

		if (_mySquirrelCollect.activeSelf) {
			if (Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipSquirrel + _MAX_LIFETIME_CHIP) {
				_MainController.PData.NextBotChipSquirrel = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			}

			_mySquirrelCollectTimeText.text = Renmera_script.GetNiceTime(_MainController.PData.NextBotChipSquirrel + _MAX_LIFETIME_CHIP - Renmera_script.GetSecondsNowFromServer());
		}
		if (_myMagnatusCollect.activeSelf) {
			if (Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipMagnatus + _MAX_LIFETIME_CHIP) {
				_MainController.PData.NextBotChipMagnatus = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			}

			_myMagnatusCollectTimeText.text = Renmera_script.GetNiceTime(_MainController.PData.NextBotChipMagnatus + _MAX_LIFETIME_CHIP - Renmera_script.GetSecondsNowFromServer());
		}
		if (_myBillRatessCollect.activeSelf) {
			if (Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipBillRates + _MAX_LIFETIME_CHIP) {
				_MainController.PData.NextBotChipBillRates = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			}

			_myBillRatessCollectTimeText.text = Renmera_script.GetNiceTime(_MainController.PData.NextBotChipBillRates + _MAX_LIFETIME_CHIP - Renmera_script.GetSecondsNowFromServer());
		}
		if (_myMarkZuckthebillCollect.activeSelf) {
			if (Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipMarkZuckthebill + _MAX_LIFETIME_CHIP) {
				_MainController.PData.NextBotChipMarkZuckthebill = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			}

			_myMarkZuckthebillCollectTimeText.text = Renmera_script.GetNiceTime(_MainController.PData.NextBotChipMarkZuckthebill + _MAX_LIFETIME_CHIP - Renmera_script.GetSecondsNowFromServer());
		}
		if (_mySteveBotsCollect.activeSelf) {
			if (Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipSteveBots + _MAX_LIFETIME_CHIP) {
				_MainController.PData.NextBotChipSteveBots = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			}

			_mySteveBotsCollectTimeText.text = Renmera_script.GetNiceTime(_MainController.PData.NextBotChipSteveBots + _MAX_LIFETIME_CHIP - Renmera_script.GetSecondsNowFromServer());
		}
		if (_myQueenIsabotCollect.activeSelf) {
			if (Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipQueenIsabot + _MAX_LIFETIME_CHIP) {
				_MainController.PData.NextBotChipQueenIsabot = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			}

			_myQueenIsabotCollectTimeText.text = Renmera_script.GetNiceTime(_MainController.PData.NextBotChipQueenIsabot + _MAX_LIFETIME_CHIP - Renmera_script.GetSecondsNowFromServer());
		}
		if (_myRobofellerCollect.activeSelf) {
			if (Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipRobofeller + _MAX_LIFETIME_CHIP) {
				_MainController.PData.NextBotChipRobofeller = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			}

			_myRobofellerCollectTimeText.text = Renmera_script.GetNiceTime(_MainController.PData.NextBotChipRobofeller + _MAX_LIFETIME_CHIP - Renmera_script.GetSecondsNowFromServer());
		}

		// Both flags are rebuilt from scratch on every tick; while the chips panel is hidden they
		// only get reset, and the buttons stay as they were.
		enableCollectAll = false;
		enableSendAll = false;

		if(_myCanvas.enabled) {
			if (_mySocialChipsPanel.activeSelf) {
				// During a send-all the button is kept disabled; otherwise it is enabled when any
				// slot has a chip assigned that is not yet running.
				if(!_flag_sendingAllChips){
				//SEND ALL
					for (int i = 0, n = _mySentChiplist.Length; i < n; i++){
						if(_mySentChiplist[i].ChipAssigned && !_mySentChiplist[i].ChipRunning){
							enableSendAll = true;
							break;
						}
					}
				}

				// Collect-all is enabled when any pooled received-chip row is active or any bot
				// chip row is showing, unless a collect-all is still in progress.
				if(!_flag_collectinAllChips){
					//COLLECT ALL CHIPS
					for (int i = 0, n = _myReceivedChiplist.Length; i < n; i++) {
						if(_myReceivedChiplist[i].gameObject.activeSelf){
							enableCollectAll = true;
							break;
						}
					}

					if(_myMagnatusCollect.activeSelf || _myBillRatessCollect.activeSelf || _myMarkZuckthebillCollect.activeSelf || _mySteveBotsCollect.activeSelf|| _myQueenIsabotCollect.activeSelf || _myRobofellerCollect.activeSelf || _mySquirrelCollect.activeSelf){
						enableCollectAll = true;
					}
				}
			
				_myCollectAllButton.interactable = enableCollectAll;
				_mySendAllChipsButton.interactable = enableSendAll;
			}
		}
	}

	/// <summary>
	/// Stops both photo coroutines first, so that loads for the panel being left do not keep
	/// writing sprites. The three known panel names each activate exactly one panel; any other
	/// string leaves the panels as they are but still calls Show.
	/// </summary>
	public void ShowPanel(string panel) {
		if(LoadSentChipsImgsCoroutine != null)
			StopCoroutine(LoadSentChipsImgsCoroutine);

		if(LoadRequestsImgsCoroutine != null)
			StopCoroutine(LoadRequestsImgsCoroutine);
		
		if (panel == "deals") {
			CheckDealsStatus();
			_mySocialDealsPanel.SetActive(true);
			_mySocialChipsPanel.SetActive(false);
			_mySocialFriendsPanel.SetActive(false);
			Renmera_script.ScrollOnTop(_myScrollDeals);
		} else if (panel == "loans") {
			// Opening the chips panel clears its new-item alert and starts loading the photos of
			// the sent-chip rows.
			_myChipsNewAlert.SetActive(false);
			_mySocialDealsPanel.SetActive(false);
			_mySocialChipsPanel.SetActive(true);
			_mySocialFriendsPanel.SetActive(false);
			LoadSentChipsImgsCoroutine = LoadSentChipsImgs();
			StartCoroutine(LoadSentChipsImgsCoroutine);
			Renmera_script.ScrollOnTop(_myScrollChipsSend);
			Renmera_script.ScrollOnTop(_myScrollChipsCollect);

		} else if (panel == "friends") {
			_mySocialDealsPanel.SetActive(false);
			_mySocialChipsPanel.SetActive(false);
			_mySocialFriendsPanel.SetActive(true);
			Renmera_script.ScrollOnTop(_myScrollFriendsRequest);
		}
		Show();
	}

	/// <summary>
	/// Does nothing new if the friends panel is already open. Otherwise it shows the player's name
	/// and opens the panel, and if the profile name is still "Guest" it opens the name input popup,
	/// whose confirmation goes to SetName. Tutorial step 8 is shown on every call until that step
	/// is marked done.
	/// </summary>
	public void ShowFriendsScreen() {
		try {
			if (!_mySocialFriendsPanel.activeSelf) {
				_mytxtYourID.text = Language.GetText("SOCIAL_YOUR_NAME_ID") + " " + _MainController.PData.Profile.name;
				ShowPanel("friends");
				if (_MainController.PData.Profile.name == "Guest")
					CanvasScreenInputText_Script.ShowCanvas(Language.GetText("SOCIAL_YOUR_NAME_ID"), string.Empty);
			}
			
			if(!Tutorial_script.instance.CheckStepState(8)){
				Tutorial_script.instance.ShowTutorialStep(8);
			}
		} catch (Exception e) {
			Renmera_script.PopupAndLogError("no_operation", e.StackTrace + ", " + e.Message);
		}
	}

	// The name typed in the name popup, once no other player has it.
	private void SetName(string username) {
		// Result code 0 means the name is free; 1 gives the duplicate-name warning, and any other
		// code gives a generic warning, with the popup left open each time.
		_MainController.BackEnd.SearchDuplicates(username, (int resultCode) => {
			if (resultCode != 0) {
				CanvasScreenInputText_Script.SetWarning(Language.GetText(resultCode == 1 ? "POPUP_ASKINPUT_ERROR2" : "no_operation"));
				return;
			}
			// The name is written to both PData.Name and the profile, then saved to the backend
			// before the popup closes.
			_MainController.PData.Name = _MainController.PData.Profile.name = username;
			_MainController.BackEnd.UpdateUserProfileDB(true);
			CanvasScreenInputText_Script.HideCanvas();
			_mytxtYourID.text = Language.GetText("SOCIAL_YOUR_NAME_ID") + " " + username;
		});
	}

	/// <summary>
	/// Hands the request coroutine a callback that reports success or failure as a message.
	/// </summary>
	public void NONPlayerFB() {
		StartCoroutine(_MainController.BackEnd.SendFBRequest((bool sendFBsuccess) => {
			if (sendFBsuccess) {
				Renmera_script.ShowMessage("request_sent");
			} else {
				Renmera_script.ShowMessage("no_operation");
			}
		}));
	}

	/// <summary>
	/// Validates the typed name in order: not empty; not "Guest", not the player's own name and
	/// within the allowed character set (both name checks ignore case); friends list below
	/// MAX_NUM_FRIENDS; no request already sent to that name. A request that is already pending
	/// ends the method with no message.
	/// </summary>
	public void SendRequest() {
		string username = _myRequestFriendText.text.Trim();
		if (string.IsNullOrEmpty (username)) {
			Renmera_script.ShowMessage ("empty_friend");
			return;
		}
		if(string.Compare(username, "Guest", true) == 0 || string.Compare(username, _MainController.PData.Name, true) == 0 || !Renmera_script.ValidTextFormat(username, "^[a-zA-Z0-9 _-]*$")){
			Renmera_script.ShowMessage("POPUP_ASKINPUT_ERROR2");
			return;
		}
		if (_MainController.BackEnd.players_friendsList.Count >= BackEndManager.MAX_NUM_FRIENDS) {
			Renmera_script.ShowMessage("POPUP_FRIEND_LIMIT");
			return;
		}
		bool alreadySent = false;
		if (_MainController.BackEnd.requestListSent != null && _MainController.BackEnd.requestListSent.Count > 0) {
			for (int i = 0, n = _MainController.BackEnd.requestListSent.Count; i < n; i++) {
				// Names are compared in lower case, so "Bob" and "bob" count as the same
				// recipient.
				if (_MainController.BackEnd.requestListSent[i].receiver.name.ToLower() == username.ToLower()) {
					alreadySent = true;
					break;
				}
			}
		}
		if (!alreadySent) {
			Renmera_script.ShowLoader(true);
			
			// The loader stays up until the server callback runs; every result code, handled or
			// not, hides it at the end.
			_MainController.BackEnd.SaveRequestToServer (username, (int resultCode) => {
				switch (resultCode) {
					case 0: // OK
					username = string.Empty;
					Renmera_script.ShowMessage ("request_sent");
					// On success the request lists are fetched again and the chip and request
					// panels reload through the debounced RefreshChipsScreen; CallUpdateImgs runs
					// three seconds later.
					_MainController.BackEnd.GetFriendsRequest ((bool success) => {
						RefreshChipsScreen();
					});
					Invoke("CallUpdateImgs", 3);
					break;
					case 1: // NOT FOUND
					Renmera_script.ShowMessage ("no_friend_found");
					break;
					case 2: // PENDING
					Renmera_script.ShowMessage ("request_sent");
					break;
					default:
					Renmera_script.ShowMessage ("no_operation");
					break;
				}
				Renmera_script.ShowLoader (false);
			});
		}
	}

	/// <summary>
	/// Starts LoadSentChipsImgs and stores it in LoadRequestsImgsCoroutine, so that ShowPanel stops
	/// it along with any request photo load.
	/// </summary>
	private void CallUpdateImgs(){
		LoadRequestsImgsCoroutine = LoadSentChipsImgs();
		StartCoroutine(LoadRequestsImgsCoroutine);
	}

	/// <summary>
	/// Event handler and reload step. It clears every request row, fills sent rows i from
	/// requestListSent[i], shows bot requests the player qualifies for, fills received rows, and
	/// then starts loading photos. Row i holds list item i, so the number of rows caps how many
	/// requests can be shown.
	/// </summary>
	private void LoadAllRequests() {
		_mytxtNoReceivedRequests.text = Language.GetText("NO_FRIENDS_REQUEST");

		// RESET STATUS
		for (int i = 0; i < RequestsSent.Count; i++) {
			RequestsSent[i].Unset();
		}
		for (int i = 0; i < RequestsReceived.Count; i++) {
			RequestsReceived[i].Unset();
		}

		// SEND NEW REQUESTS
		if (_MainController.BackEnd.requestListSent != null && _MainController.BackEnd.requestListSent.Count > 0) {
			_mytxtNoSentRequests.text = string.Empty;
			for (int i = 0, n = _MainController.BackEnd.requestListSent.Count; i < n; i++) {
				object fbid;
				// A row gets a picture URL only when the user has an fbid; null means there is no
				// remote photo to load.
				if (!string.IsNullOrEmpty(_MainController.BackEnd.requestListSent[i].receiver.fbid)) {
					fbid = Renmera_script.FB_GRAPH_URL + _MainController.BackEnd.requestListSent[i].receiver.fbid + "/picture?type=square";
				} else {
					fbid = null;
				}
				RequestsSent[i].Set(_MainController.BackEnd.requestListSent[i].id, _MainController.BackEnd.requestListSent[i].receiver.name, _MainController.BackEnd.requestListSent[i].receiver.beuid, fbid);
			}
		} else {
			_mytxtNoSentRequests.text = Language.GetText("NO_FRIENDS_REQUEST_SENT");
		}

		//BOTS
		if (_MainController.PData.Team != Renmera_script.TEAM.NONE) {
			bool newFriend = false;
			//MAGNATUS
			if (_MainController.PData.BusinessLevel >= 0) {
				var bot = _MainController.BackEnd.Magnatus;
				var idx = _MainController.BackEnd.players_friendsList.FindIndex (x => x.beuid == bot.beuid);
				if (idx == -1) {
					newFriend = true;
					_myMagnatusRequest.SetActive(true);
					_mytxtNoReceivedRequests.text = string.Empty;
				}
			}
			//BILLRATES
			if (_MainController.PData.BusinessLevel >= 1) {
				var bot = _MainController.BackEnd.BillRates;
				var idx = _MainController.BackEnd.players_friendsList.FindIndex (x => x.beuid == bot.beuid);
				if (idx == -1) {
					newFriend = true;
					_myBillRatessRequest.SetActive(true);
					_mytxtNoReceivedRequests.text = string.Empty;
				}
			}
			//MARK ZUCKTHEBILL
			if (_MainController.PData.BusinessLevel >= 2) {
				var bot = _MainController.BackEnd.MarkZuckthebill;
				var idx = _MainController.BackEnd.players_friendsList.FindIndex (x => x.beuid == bot.beuid);
				if (idx == -1) {
					newFriend = true;
					_myMarkZuckthebillRequest.SetActive(true);
					_mytxtNoReceivedRequests.text = string.Empty;
				}
			}
			//STEVEBOTS
			if (_MainController.PData.BusinessLevel >= 3) {
				var bot = _MainController.BackEnd.SteveBots;
				var idx = _MainController.BackEnd.players_friendsList.FindIndex (x => x.beuid == bot.beuid);
				if (idx == -1) {
					newFriend = true;
					_mySteveBotsRequest.SetActive(true);
					_mytxtNoReceivedRequests.text = string.Empty;
				}
			}

			if (newFriend) {
				EnableNewAlertFriends();
				if (onNewFriendAlert != null) {
					onNewFriendAlert();
				}
			}
		}

		//RECEIVED
		if (_MainController.BackEnd.requestListReceived != null && _MainController.BackEnd.requestListReceived.Count > 0) {
			_mytxtNoReceivedRequests.text = string.Empty;
			for (int i = 0, n = _MainController.BackEnd.requestListReceived.Count; i < n; i++) {
				object fbid;
				if (!string.IsNullOrEmpty(_MainController.BackEnd.requestListReceived[i].sender.fbid)) {
					fbid = Renmera_script.FB_GRAPH_URL + _MainController.BackEnd.requestListReceived[i].sender.fbid + "/picture?type=square";
				} else {
					fbid = null;
				}
				RequestsReceived[i].Set(_MainController.BackEnd.requestListReceived[i].id, _MainController.BackEnd.requestListReceived[i].sender.name, _MainController.BackEnd.requestListReceived[i].sender.beuid, fbid);
			}
		}
		
		LoadRequestsImgsCoroutine = LoadRequestsImgs();
		StartCoroutine(LoadRequestsImgsCoroutine);
	}

	/// <summary>
	/// Loads sent-request photos and then received-request photos one after another, waiting for
	/// each; each loop stops at the first unset row, because rows are filled from index 0 upward.
	/// </summary>
	private IEnumerator LoadRequestsImgs() {
		//SENT
		for (int i = 0, n = RequestsSent.Count; i < n; i++) {
			if (RequestsSent[i].IsSet()) {
				if (RequestsSent[i].TempImage != null) {
					yield return (StartCoroutine(SetFriendPhoto("RequestsSent", i, RequestsSent[i].TempImage)));
				}
			} else {
				break;
			}
		}

		//RECEIVED
		for (int i = 0, n = RequestsReceived.Count; i < n; i++) {
			if (RequestsReceived[i].IsSet()) {
				if (RequestsReceived[i].TempImage != null) {
					yield return (StartCoroutine(SetFriendPhoto("RequestsReceived", i, RequestsReceived[i].TempImage)));
				}
			} else {
				break;
			}
		}
	}
	
	/// <summary>
	/// Opens the chips panel only when it is not already open, and shows tutorial step 9 until it
	/// is marked done; an exception turns into an error popup.
	/// </summary>
	public void ShowChipsScreen() {
		try {
			if (!_mySocialChipsPanel.activeSelf) {
				ShowPanel("loans");
				
				if(!Tutorial_script.instance.CheckStepState(9)){
					Tutorial_script.instance.ShowTutorialStep(9);
				}
			}
		} catch (Exception e) {
			Renmera_script.PopupAndLogError("no_chips_loaded", e.StackTrace + ", " + e.Message);
		}
	}

	/// <summary>
	/// Debounces reloads: each call cancels any pending reload and schedules both reloads one
	/// second later, so several calls within a second give a single reload.
	/// </summary>
	public void RefreshChipsScreen() {
		CancelInvoke("LoadChipsScreen");
		CancelInvoke("LoadAllRequests");
		Invoke("LoadAllRequests", 1f);
		Invoke("LoadChipsScreen", 1f);
	}
	
	/// <summary>
	/// Resets every pooled chip row, then fills sent row i for friend i and received rows for
	/// collectable chips, shows bot chips whose time has come, and starts loading the received-chip
	/// photos.
	/// </summary>
	private void LoadChipsScreen() {

		Chip temp;

		//RESET
		for (int i = 0, n = _myReceivedChiplist.Length; i < n; i++) {
			_myReceivedChiplist[i].Reset();
		}
		for (int i = 0, n = _mySentChiplist.Length; i < n; i++) {
			_mySentChiplist[i].Reset();
		}

		//SENT
		for (int i = 0, n = _MainController.BackEnd.players_friendsList != null ? _MainController.BackEnd.players_friendsList.Count : 0; i < n; i++) {
			if (i == _mySentChiplist.Length) break;
			temp = new Chip();
			if (_MainController.BackEnd.SentChips.Count > 0) {
				// The sent chip for a friend is matched by destiny_id == friend id; when no match
				// exists a new Chip is used in its place.
				temp = _MainController.BackEnd.SentChips.Find ((Chip item) => item.destiny_id == _MainController.BackEnd.players_friendsList [i].id);
			}
				
			if (temp == null) {
				temp = new Chip ();
			}

			// A chip with no destination becomes a pre-send chip for this friend, with id and both
			// expiry times at 0, so the row offers sending.
			if (temp.destiny_id == 0) {
				temp.id = 0;
				temp.status = (int)Renmera_script.CHIP_STATUS.PRE_SEND;
				temp.time_expires = 0;
				temp.time_collect_expires = 0;
				temp.destiny_id = _MainController.BackEnd.players_friendsList [i].id;
			}
			_mySentChiplist [i].SetChip (temp);
			_mySentChiplist[i].SetSendChip();
			_mySentChiplist[i].ChipFriendName.text = _MainController.BackEnd.players_friendsList[i].name;
			// Bot friends are matched by name and get an avatar from ImageBank.RobotAvatars, with
			// no remote photo; other friends get a picture URL only if they have an fbid.
			if (_MainController.BackEnd.players_friendsList[i].name == _MainController.BackEnd.Squirrel.name) {
				_mySentChiplist[i].TempImage = ImageBank.Instance.RobotAvatars[4];
			} else if (_MainController.BackEnd.players_friendsList[i].name == _MainController.BackEnd.Magnatus.name) {
				_mySentChiplist[i].TempImage = ImageBank.Instance.RobotAvatars[0];
			} else if (_MainController.BackEnd.players_friendsList[i].name == _MainController.BackEnd.BillRates.name) {
				_mySentChiplist[i].TempImage = ImageBank.Instance.RobotAvatars[1];
			} else if (_MainController.BackEnd.players_friendsList[i].name == _MainController.BackEnd.MarkZuckthebill.name) {
				_mySentChiplist[i].TempImage = ImageBank.Instance.RobotAvatars[2];
			} else if (_MainController.BackEnd.players_friendsList[i].name == _MainController.BackEnd.SteveBots.name) {
				_mySentChiplist[i].TempImage = ImageBank.Instance.RobotAvatars[3];
			} else if (!string.IsNullOrEmpty(_MainController.BackEnd.players_friendsList[i].fbid)) {
				_mySentChiplist[i].TempImage = Renmera_script.FB_GRAPH_URL + _MainController.BackEnd.players_friendsList[i].fbid + "/picture?type=square";
			}
		}

		//COLLECT
		Friend friend;
		// Only chips in WAIT_COLLECT status whose sender is in the friends list take a row, so
		// they are packed into consecutive slots. Example: received chips [A waiting, B other
		// status, C waiting] fill rows 0 and 1.
		int indexChip = 0; //INDEX HELPER

		for (int i = 0, n = _MainController.BackEnd.ReceivedChips != null ? _MainController.BackEnd.ReceivedChips.Count : 0; _MainController.BackEnd.ReceivedChips != null && i < n; i++) {
			if (i == _myReceivedChiplist.Length) break;
			if (_MainController.BackEnd.ReceivedChips [i].status == (int)Renmera_script.CHIP_STATUS.WAIT_COLLECT) {
				friend = _MainController.BackEnd.players_friendsList.Find ((Friend local_f) => local_f.id == _MainController.BackEnd.ReceivedChips [i].sender_id);
				if (friend != null) {
					_myReceivedChiplist[indexChip].ChipFriendName.text = friend.name;
					if (!string.IsNullOrEmpty(friend.fbid)) {
						_myReceivedChiplist[indexChip].TempImage = Renmera_script.FB_GRAPH_URL + friend.fbid + "/picture?type=square";
					}
					_myReceivedChiplist[indexChip].SetChip(_MainController.BackEnd.ReceivedChips[i]);
					_myReceivedChiplist[indexChip].SetCollectChip();
					_myReceivedChiplist[indexChip].gameObject.SetActive(true);
					indexChip++;
				}
			}
		}

		//BOTS CHIPS
		if (_MainController.PData.NextBotChipMagnatus != 0 && Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipMagnatus) {
			_myMagnatusCollect.SetActive(true);
		}
		if (_MainController.PData.NextBotChipBillRates != 0 && Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipBillRates) {
			_myBillRatessCollect.SetActive(true);
		}
		if (_MainController.PData.NextBotChipMarkZuckthebill != 0 && Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipMarkZuckthebill) {
			_myMarkZuckthebillCollect.SetActive(true);
		}
		if (_MainController.PData.NextBotChipSteveBots != 0 && Renmera_script.GetSecondsNowFromServer() > _MainController.PData.NextBotChipSteveBots) {
			_mySteveBotsCollect.SetActive(true);
		}

		StartCoroutine(LoadReceivedChipsImgs());
	}

	/// <summary>
	/// Loads each active sent-chip row's photo one after another, stopping at the first inactive
	/// row, so it depends on active rows being contiguous from index 0.
	/// </summary>
	private IEnumerator LoadSentChipsImgs() {
		for (int i = 0, n = _mySentChiplist.Length; i < n; i++) {
			if(_mySentChiplist[i].gameObject.activeSelf) {
				if (_mySentChiplist[i].TempImage != null) {
					yield return(StartCoroutine(SetFriendPhoto("SendChips", i, _mySentChiplist[i].TempImage)));
				}
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// Same sequential loading for the received-chip rows, which LoadChipsScreen packs from index
	/// 0.
	/// </summary>
	private IEnumerator LoadReceivedChipsImgs() {
		for (int i = 0, n = _myReceivedChiplist.Length; i < n; i++) {
			if(_myReceivedChiplist[i].gameObject.activeSelf) {
				if (_myReceivedChiplist[i].TempImage != null) {
					yield return(StartCoroutine(SetFriendPhoto("CollectChips", i, _myReceivedChiplist[i].TempImage)));
				}
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// Requires an internet connection. It sets the sending flag, so CustomUpdate keeps the button
	/// disabled, shows the loader and runs the send 0.1 s later.
	/// </summary>
	public void SendAllChips() {
		if (MainController.instance.InternetAvailable) {
			_flag_sendingAllChips = true;
			_mySendAllChipsButton.interactable = false;
			Renmera_script.ShowLoader(true);
			Invoke("DelayedSendAllChips", 0.1f);
			Invoke("DelayedRestoreCollectingFlag", 5f);
		} else {
			Renmera_script.ShowMessage("no_internet");
		}
	}
	
	/// <summary>
	/// Gathers the destination id of every row that has a chip assigned that is not running or
	/// sending, and sends them in one backend call. With nothing to send it clears the flag and
	/// re-enables the button at once.
	/// </summary>
	private void DelayedSendAllChips() {
		List<int> fidList = new List<int>();
		for (int i = 0, n = _mySentChiplist.Length; i < n; i++) {
			if(_mySentChiplist[i].ChipAssigned && !_mySentChiplist[i].ChipRunning && !_mySentChiplist[i].ChipSending){
				fidList.Add (_mySentChiplist [i].GetChip().destiny_id);
			}
		}
		if (fidList.Count > 0) {
			// Only when at least one chip was sent does it reload user chips; the reward animation
			// then shows count times CHIPS_SEND_REWARD, e.g. 3 successes give +60.
			_MainController.BackEnd.SendMultipleChip (fidList, (int numChipsSuccess) => {
				if (numChipsSuccess > 0) {
					_MainController.BackEnd.GetUserChips ((bool success) => {
						_flag_sendingAllChips = false;
						Renmera_script.ShowLoader (false);
						if (success) {
							SendChipToMyScore (_mySendAllChipsButton.transform, numChipsSuccess * CHIPS_SEND_REWARD);
						} else {
							Renmera_script.ShowMessage ("no_operation");
						}
					});
				} else {
					_flag_sendingAllChips = false;
					Renmera_script.ShowLoader (false);
				}
			});
		} else {
			_flag_sendingAllChips = false;
			_mySendAllChipsButton.interactable = true;
			Renmera_script.ShowLoader(false);
		}
	}

	/// <summary>
	/// Set while a send-all or collect-all is under way, so that CustomUpdate does not re-enable
	/// the matching button.
	/// </summary>
	private bool _flag_sendingAllChips = false;
	private bool _flag_collectinAllChips = false;

	/// <summary>
	/// Requires an internet connection; it disables the button and shows the loader, and
	/// DelayedCollectAllChips then runs 0.1 s later.
	/// </summary>
	public void CollectAllChips() {
		if (MainController.instance.InternetAvailable) {
			_flag_collectinAllChips = true;
			_myCollectAllButton.interactable = false;
			Renmera_script.ShowLoader(true);
			Invoke("DelayedCollectAllChips", 0.1f);
		} else {
			Renmera_script.ShowMessage("no_internet");
		}
	}

	private void DelayedRestoreCollectingFlag(){
		_flag_collectinAllChips = false;
	}

	/// <summary>
	/// Collects every active friend chip row and every visible bot chip without animating each one,
	/// counting them into n, then plays one combined reward. Example: two friend chips and one bot
	/// chip give n = 3, shown as +60.
	/// </summary>
	private void DelayedCollectAllChips() {
		int n = 0;
		for (int i = 0, n2 = _myReceivedChiplist.Length; i < n2; i++) {
			if(_myReceivedChiplist[i].gameObject.activeSelf) {
				++n;
				_myReceivedChiplist[i].CollectChip(false);
			}
		}

		if(_myMagnatusCollect.activeSelf){
			AcceptBotChips(1, false);
			n++;
		}
		if(_myBillRatessCollect.activeSelf){
			AcceptBotChips(2, false);
			n++;
		}
		if(_myMarkZuckthebillCollect.activeSelf){
			AcceptBotChips(3, false);
			n++;
		}
		if(_mySteveBotsCollect.activeSelf){
			AcceptBotChips(4, false);
			n++;
		}
		if(_myQueenIsabotCollect.activeSelf){
			AcceptBotChips(5, false);
			n++;
		}
		if(_myRobofellerCollect.activeSelf){
			AcceptBotChips(6, false);
			n++;
		}
		if(_mySquirrelCollect.activeSelf){
			AcceptBotChips(7, false);
			n++;
		}
		Renmera_script.ShowLoader(false);
		if (n > 0) {
			SendChipToMyScore (_myCollectAllButton.transform, n * CHIPS_COLLECT_REWARD);
		}
		_flag_collectinAllChips = false;
	}

	/// <summary>
	/// Moves the flying chip and the reward label to the source transform, shows the total and
	/// starts the flight; the chips are added to the local profile only when the flight ends.
	/// </summary>
	public void SendChipToMyScore(Transform tr, int totalReward){
		_myRewardChipSent.position = tr.position;
		_myTopRewardChipAnimator.transform.parent.position = tr.position;
		_myTotalRewardChipsText.text = "+" + totalReward.ToString ();
		_myTopRewardChipAnimator.SetTrigger(Renmera_script.anim_launch);
		StartCoroutine(SendFlyingChips(totalReward));
	}

	/// <summary>
	/// Each frame slerps towards the TopReward position with a fraction that starts at 0.01 and
	/// grows by 0.005. The fraction reaches 1 by the 199th frame, which puts the chip on the
	/// target, so the loop ends then if not sooner, when the vertical gap is 10 or less.
	/// </summary>
	IEnumerator SendFlyingChips(int reward)
	{
		float _moveSpeed = 0.01f;
		_myRewardChipSent.gameObject.SetActive(true);
		do
		{
			_myRewardChipSent.position = Vector3.Slerp(_myRewardChipSent.position, _myRewardChipSentEnding.position, _moveSpeed);
			_moveSpeed += 0.005f;
			yield return null;
		} while (Mathf.Abs(_myRewardChipSent.position.y - _myRewardChipSentEnding.position.y) > 10);
		_myRewardChipSent.gameObject.SetActive(false);
		_myTopButtonAnimator.SetTrigger(Renmera_script.anim_launch);
		// Adds the reward to the local profile count, which CustomUpdate then shows; this is the
		// point where the displayed total changes.
		_MainController.PData.Profile.userdata.chips += reward;
	}

	/// <summary>
	/// Opens the deals panel if it is not already open. Tutorial step 27 is offered only after step
	/// 9 is done and until step 27 is done.
	/// </summary>
	public void ShowDealsTab() {
		try {
			if (!_mySocialDealsPanel.activeSelf) {
				Show();
				ShowPanel("deals");
				
				if(Tutorial_script.instance.CheckStepState(9)){
					if(!Tutorial_script.instance.CheckStepState(27)){
						Tutorial_script.instance.ShowTutorialStep(27);
					}
				}
			}
		} catch (Exception e) {
			Renmera_script.PopupAndLogError("no_operation", e.StackTrace + ", " + e.Message);
		}
	}

	/// <summary>
	/// Toggle entry point for the deals screen, which needs internet and a non-empty
	/// availableDealList. Until tutorial step 8 is done it opens the friends screen instead;
	/// otherwise it hides the canvas if it is shown, and shows it on deals if it is not.
	/// </summary>
	public void ShowDealsScreen() {
		if (_MainController.InternetAvailable) {
			if(_MainController.BackEnd.availableDealList != null && _MainController.BackEnd.availableDealList.Count > 0){
				if (!Tutorial_script.instance.CheckStepState(8)) {
					_myFriendslNewAlert.SetActive(false);
					Show();
					ShowFriendsScreen();
				} else if (IsActive()) {
					Hide();
				} else {
					try {
						Show();
						ShowPanel("deals");
					} catch (Exception e) {
						Renmera_script.PopupAndLogError("no_operation", e.StackTrace + ", " + e.Message);
						Hide();
					}
				}
			} else {
				CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_WAITINGDATA"), null);
				Hide();
			}
		} else {
			Renmera_script.PopupAndLogError("no_internet");
			Hide();
		}
	}

	/// <summary>
	/// Slot i gets availableDealList[i]; slots without a deal stay hidden. A deal's expiry comes
	/// from the first user deal whose DealId equals the deal's dealtoken, and stays unchanged when
	/// none matches.
	/// </summary>
	public void LoadDeals() {
		for (int i = 0, n = DealGUIList.Length; i < n; i++) {
			DealGUIList[i].gameObject.SetActive(false);
			if(_MainController.BackEnd.availableDealList != null && i < _MainController.BackEnd.availableDealList.Count){
				DealGUIList[i].deal = _MainController.BackEnd.availableDealList[i];
				DealGUIList[i].DealIcon.sprite = ImageBank.Instance.GetBusinessIconSprite (DealGUIList[i].deal.businesindex);

				if(AccountManager_Script.userDealList != null){
					for(int j = 0; j < AccountManager_Script.userDealList.Count; j++){
						if(DealGUIList[i].deal.dealtoken == AccountManager_Script.userDealList[j].DealId){
							DealGUIList[i].DealExpireTime = AccountManager_Script.userDealList[j].ExpireTime;
							break;
						}
					}
				}

				DealGUIList[i].Initialization();
				DealGUIList[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// With no deal slots the loading text is shown; otherwise the text is cleared and each slot
	/// checks its own status.
	/// </summary>
	public void CheckDealsStatus()
	{
		if(DealGUIList.Length == 0)
		{
			_mytxtLoadingDeals.text = Language.GetText("LOADING_DEALS");
		}else{
			_mytxtLoadingDeals.text = string.Empty;
			for (int i = 0, n = DealGUIList.Length; i < n; i++)
			{
				DealGUIList[i].CheckDealStatus();
			}
		}
	}

	public void ResetDeals(){
		for(int i = 0, n = DealGUIList.Length; i < n; i++){
			DealGUIList[i].DealExpireTime = 0;
		}
	}

	#region Scroll_Pictures

	/// <summary>
	/// Waits for SpriteLoader to load the image, then copies its shared sp sprite into the named
	/// tab's row and cleans the loader. The callers yield on each call, so loads never overlap on
	/// the shared loader; an unknown tab name drops the sprite.
	/// </summary>
	private IEnumerator SetFriendPhoto(string tab, int index, System.Object image) {
		yield return(StartCoroutine(SpriteLoader.instance.LoadSprite(image)));

		if (tab == "RequestsSent") {
			RequestsSent[index].SetFriendImage(SpriteLoader.instance.sp);
		} else if (tab == "RequestsReceived") {
			RequestsReceived[index].SetFriendImage(SpriteLoader.instance.sp);
		} else if (tab == "SendChips") {
			_mySentChiplist[index].ChipIcon.sprite = SpriteLoader.instance.sp;
		} else if (tab == "CollectChips") {
			_myReceivedChiplist[index].ChipIcon.sprite = SpriteLoader.instance.sp;
		}
		SpriteLoader.instance.Clean();
	}

	/// <summary>
	/// Starts a seven-second timeout that hides the loader and shows an error unless CancelWaiting
	/// runs first.
	/// </summary>
	private void Waiting() {
		Invoke("CheckWaiting", 7.0f);
	}

	private void CheckWaiting() {
		Renmera_script.ShowLoader(false);
		Renmera_script.PopupAndLogError("no_operation");
	}

	private void CancelWaiting() {
		CancelInvoke("CheckWaiting");
	}

	#endregion

	#region BOTS_PROCESS
	/// <summary>
	/// Adds the chosen bot to the local friends list and hides its request row. Index 1 reloads
	/// both panels at once; the other indexes reload through the debounced RefreshChipsScreen, and
	/// any index other than 1 to 6 adds Squirrel.
	/// </summary>
	public void AcceptBotFriendRequest (int index){
		if(index == 1){
			_MainController.BackEnd.players_friendsList.Add (_MainController.BackEnd.Magnatus);
			_myMagnatusRequest.SetActive(false);
			LoadChipsScreen();
			LoadAllRequests();
		} else {
			if(index == 2){
				_MainController.BackEnd.players_friendsList.Add (_MainController.BackEnd.BillRates);
				_myBillRatessRequest.SetActive(false);
			} else if(index == 3){
				_MainController.BackEnd.players_friendsList.Add (_MainController.BackEnd.MarkZuckthebill);
				_myMarkZuckthebillRequest.SetActive(false);
			}else if(index == 4){
				_MainController.BackEnd.players_friendsList.Add (_MainController.BackEnd.SteveBots);
				_mySteveBotsRequest.SetActive(false);
			}else if(index == 5){
				_MainController.BackEnd.players_friendsList.Add (_MainController.BackEnd.QueenIsabot);
				_myQueenIsabotRequest.SetActive(false);
			}else if(index == 6){
				_MainController.BackEnd.players_friendsList.Add (_MainController.BackEnd.Robofeller);
				_myRobofellerRequest.SetActive(false);
			}else{
				_MainController.BackEnd.players_friendsList.Add (_MainController.BackEnd.Squirrel);
				_mySquirrelRequest.SetActive(false);
			}

			RefreshChipsScreen();
		}
	}

	/// <summary>
	/// Hides the bot's chip row and sets its NextBotChip time to now + 86400, so LoadChipsScreen
	/// shows it again a day later. Example: collected at 1000, it shows again after 87400.
	/// Collect-all passes false to skip the per-bot animation, and any index other than 1 to 6
	/// picks Squirrel.
	/// </summary>
	public void AcceptBotChips(int index, bool launchTopRewardAnim = true){
		if(index == 1){
			_myMagnatusCollect.SetActive(false);
			_MainController.PData.NextBotChipMagnatus = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			if(launchTopRewardAnim)
				SendChipToMyScore(_myMagnatusCollect.transform, CHIPS_COLLECT_REWARD);
		}else if(index == 2){
			_myBillRatessCollect.SetActive(false);
			_MainController.PData.NextBotChipBillRates = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			if(launchTopRewardAnim)
				SendChipToMyScore(_myBillRatessCollect.transform, CHIPS_COLLECT_REWARD);
		}else if(index == 3){
			_myMarkZuckthebillCollect.SetActive(false);
			_MainController.PData.NextBotChipMarkZuckthebill = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			if(launchTopRewardAnim)
				SendChipToMyScore(_myMarkZuckthebillCollect.transform, CHIPS_COLLECT_REWARD);
		}else if(index == 4){
			_mySteveBotsCollect.SetActive(false);
			_MainController.PData.NextBotChipSteveBots = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			if(launchTopRewardAnim)
				SendChipToMyScore(_mySteveBotsCollect.transform, CHIPS_COLLECT_REWARD);
		}else if(index == 5){
			_myQueenIsabotCollect.SetActive(false);
			_MainController.PData.NextBotChipQueenIsabot = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			if(launchTopRewardAnim)
				SendChipToMyScore(_myQueenIsabotCollect.transform, CHIPS_COLLECT_REWARD);
		}else if(index == 6){
			_myRobofellerCollect.SetActive(false);
			_MainController.PData.NextBotChipRobofeller = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			if(launchTopRewardAnim)
				SendChipToMyScore(_myRobofellerCollect.transform, CHIPS_COLLECT_REWARD);
		}else{
			_mySquirrelCollect.SetActive(false);
			_MainController.PData.NextBotChipSquirrel = Renmera_script.GetSecondsNowFromServer() + _TIME_EXPIRE_CHIP;
			if(launchTopRewardAnim)
				SendChipToMyScore(_mySquirrelCollect.transform, CHIPS_COLLECT_REWARD);
		}
	}
	#endregion

	/// <summary>
	/// The chips alert is not shown while the chips panel is already open.
	/// </summary>
	public void EnableNewAlertChips(){
		if(!_myChipsNewAlert.activeSelf && !_mySocialChipsPanel.activeSelf){
			_myChipsNewAlert.SetActive(true);
		}
	}

	public void DisableNewAlertChips(){
		if(_myChipsNewAlert.activeSelf){
			_myChipsNewAlert.SetActive(false);
		}
	}

	public void EnableNewAlertFriends(){
		if(!_myFriendslNewAlert.activeSelf){
			_myFriendslNewAlert.SetActive(true);
		}
	}

	public void DisableNewAlertFriends(){
		if(_myFriendslNewAlert.activeSelf){
			_myFriendslNewAlert.SetActive(false);
		}
	}

	private void ButtonChips() {
		ShowChipsScreen();
		DisableNewAlertChips();
	}

	private void ButtonFriends() {
		ShowFriendsScreen();
		DisableNewAlertFriends();
	}

	private void ButtonDeals() {
		ShowDealsTab();
	}

	/// <summary>
	/// Resets the canvas to the deals panel before hiding it, so the next Show opens on deals.
	/// </summary>
	public void ButtonClose() {
		ShowPanel("deals");
		Hide();
	}

	/// <summary>
	/// Cancels any earlier CustomUpdate schedule before starting a new one, so repeated Show calls
	/// never stack up several one-second refreshes.
	/// </summary>
	public void Show() {
		CancelInvoke("CustomUpdate");
		InvokeRepeating("CustomUpdate", 0f, 1f);
		_myCanvas.enabled = true;
		_myGraphicRaycaster.enabled = true;
	}

	/// <summary>
	/// Disabling the canvas and the raycaster hides the overlay and stops it taking input, while
	/// the object and its coroutines stay active.
	/// </summary>
	public void Hide() {
		CancelInvoke("CustomUpdate");
		_myCanvas.enabled = false;
		_myGraphicRaycaster.enabled = false;
	}

	public bool IsActive() {
		return _myCanvas.enabled;
	}

	/// <summary>
	/// Removes the handlers from the static events; without this, the events would keep a reference
	/// to the destroyed component and still call its methods.
	/// </summary>
	void OnDestroy() {
		BackEndManager.onRequestLoaded -= LoadAllRequests;
		BackEndManager.onChipsLoaded -= LoadChipsScreen;
		CanvasScreenInputText_Script.OnInputConfirmed -= SetName;
	}
}

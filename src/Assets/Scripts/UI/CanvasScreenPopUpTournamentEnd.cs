/*
 * Runs the end-of-tournament popup, which shows the player's final weekly position, moves any
 * unfinished tournament challenges forward and grants the weekly reward for that position. Awake
 * finds every text, image and button by a fixed child path, and Start fills in the localized
 * labels, wires the button to Hide and hides the popup. PrepareInfo does all the work for one
 * result. It reads the challenge and reward lists from MainController's BackEnd, changes the
 * profile's diamonds or chips, then calls Show, which marks the result as seen and asks the
 * backend for the user's challenges again. ShowResult only asks the backend for the last position
 * and does not open the popup itself.
 */
using UnityEngine;
using UnityEngine.UI;
using RalreTro.ClientModels;

public class CanvasScreenPopUpTournamentEnd : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance to wake, so a later copy of this popup never replaces it.
	/// </summary>
	public static CanvasScreenPopUpTournamentEnd Instance;

	private GameObject _myGO;
	private Transform _myTransform;

	private Text _txtTitle;
	private Text _txtDescription;
	private Text _txtNewBadge;
	private Text _txtPosition;
	private Text _txtUserName;
	private Text _txtReward;
	private Text _txtNoreward;
	private Text _txtRewardValue;
	private Text _txtButton;

	private GameObject _goNewBadge;
	private GameObject _goReward;
	private GameObject _goNoReward;

	private Image _imgBadge;
	private Image _imgBGUserName;
	private Image _imgBGPosition;
	private Image _imgBGReward;
	private Image _imgArrow;
	private Image _imgRewardIcon;

	private Button _btnCollect;

	private MainController _MainController;


	// Use this for initialization
	void Awake()
	{
		if (Instance == null)
			Instance = this;

		_myGO = gameObject;
		_myTransform = transform;

		// Every path must match the prefab hierarchy, since Find returns null for a missing child
		// and the GetComponent call on it then throws inside Awake.
		this._txtTitle = (Text)_myTransform.Find("ImageMessage/Elements/txtTitle").GetComponent<Text>();
		this._txtDescription = (Text)_myTransform.Find("ImageMessage/Elements/txtDescription").GetComponent<Text>();
		this._txtNewBadge = (Text)_myTransform.Find("ImageMessage/NewBadge/txtNewBadge").GetComponent<Text>();
		this._txtPosition = (Text)_myTransform.Find("ImageMessage/User/txtPosition").GetComponent<Text>();
		this._txtUserName = (Text)_myTransform.Find("ImageMessage/User/txtUserName").GetComponent<Text>();
		this._txtReward = (Text)_myTransform.Find("ImageMessage/Reward/WithReward/txtReward").GetComponent<Text>();
		this._txtNoreward = (Text)_myTransform.Find("ImageMessage/Reward/NoReward/txtNoReward").GetComponent<Text>();
		this._txtRewardValue = (Text)_myTransform.Find("ImageMessage/Reward/WithReward/imgBGReward/txtRewardValue").GetComponent<Text>();
		this._txtButton = (Text)_myTransform.Find("ImageMessage/Button/txtButton").GetComponent<Text>();

		this._goNewBadge = _myTransform.Find("ImageMessage/NewBadge").gameObject;
		this._goReward = _myTransform.Find("ImageMessage/Reward/WithReward").gameObject;
		this._goNoReward = _myTransform.Find("ImageMessage/Reward/NoReward").gameObject;

		this._imgBadge = (Image)_myTransform.Find("ImageMessage/NewBadge/imgBadge").GetComponent<Image>();
		this._imgBGUserName = (Image)_myTransform.Find("ImageMessage/User/imgBackgroundName").GetComponent<Image>();
		this._imgBGPosition = (Image)_myTransform.Find("ImageMessage/User/imgBackground").GetComponent<Image>();
		this._imgBGReward = (Image)_myTransform.Find("ImageMessage/Reward/imgBackground").GetComponent<Image>();
		this._imgArrow = (Image)_myTransform.Find("ImageMessage/Reward/imgArrow").GetComponent<Image>();
		this._imgRewardIcon = (Image)_myTransform.Find("ImageMessage/Reward/WithReward/imgBGReward/imgReward").GetComponent<Image>();

		this._btnCollect = (Button)_myTransform.Find("ImageMessage/Button").GetComponent<Button>();
	}

	// Use this for initialization
	void Start()
	{
		// Read in Start rather than Awake, and every later method uses this field, so PrepareInfo
		// must not run before Start.
		_MainController = MainController.instance;

		this._txtTitle.text = Language.GetText("TOURNAMENT_FINISHED");
		this._txtNewBadge.text = Language.GetText("BADGE_UNLOCKED");
		this._txtReward.text = Language.GetText("WORD_REWARD");
		this._txtNoreward.text = Language.GetText("NO_REWARD");

		this._btnCollect.onClick.AddListener(
			() =>
			{
				Hide();
			});

		// The popup starts hidden; PrepareInfo is what fills it and opens it.
		Hide();
	}

	public void PrepareInfo(int _lastPosition)
	{
		// Cleared first so that a result with no reward shows no value left over from an earlier
		// call.
		this._txtRewardValue.text = string.Empty;
		this._txtUserName.text = _MainController.PData.Profile.name;
		this._txtPosition.text = _lastPosition.ToString();

		// 100 marks "no reward"; only positions 1 to 25 replace it with an index of 0, 1 or 2, and
		// the rewIndex < 3 test below depends on this.
		int rewIndex = 100;

		// Hidden before the challenge loop, so the badge panel shows only if this call completes a
		// challenge.
		ShowNewBadge(false);

		Debug.Log("///////////// END TOURNAMENT!!! ****POSITION:" + _lastPosition);

		for (int c = 0, clenght = _MainController.BackEnd.MainUserChallengesList.Count; c < clenght; c++)
		{
			// Only challenges not yet complete (currentvalue below value) are moved forward.
			if (_MainController.BackEnd.MainUserChallengesList[c].value > _MainController.BackEnd.MainUserChallengesList[c].currentvalue)
			{
				// The groups are cumulative, not exclusive: position 3 advances T_WIN_POS100 and
				// also the <=5 and <=25 groups, while position 40 advances only T_WIN_POS100.
				if (_lastPosition <= 100 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS100")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}

				//POS 1
				if (_lastPosition == 1 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS1_1")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}
				else if (_lastPosition == 1 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS1_2")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}
				else if (_lastPosition == 1 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS1_3")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}

				//POS 2 a 5
				if (_lastPosition <= 5 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS2_1")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}
				else if (_lastPosition <= 5 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS2_2")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}
				else if (_lastPosition <= 5 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS2_3")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}

				//POS 6 a 25
				if (_lastPosition <= 25 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS3_1")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}
				else if (_lastPosition <= 25 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS3_2")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}
				else if (_lastPosition <= 25 && _MainController.BackEnd.MainUserChallengesList[c].challengeid == "T_WIN_POS3_3")
				{
					CheckChallenge(_MainController.BackEnd.MainUserChallengesList[c]);
				}
			}
		}

		// Position 1 sets no colour, so both backgrounds keep whatever colours they already had. A
		// position of 0 or below matches no branch, so the reward panels and the description also
		// keep their earlier state.
		if (_lastPosition == 1)
		{
			rewIndex = 0;
			
			ShowReward(true);
		}
		else if (_lastPosition >= 2 && _lastPosition <= 5)
		{
			rewIndex = 1;
			
			SetSilverColor();
			ShowReward(true);
		}
		else if (_lastPosition >= 6 && _lastPosition <= 25)
		{
			rewIndex = 2;
			
			SetBronzeColor();
			ShowReward(true);
		}
		else if (_lastPosition >= 26)
		{
			SetNormalColor();
			
			ShowReward(false);
		}

		if (rewIndex < 3)
		{
			// Reads entry 0, 1 or 2 of WeeklyRewardsList, so that list needs at least three
			// entries whenever a reward applies.
			this._txtRewardValue.text = _MainController.BackEnd.WeeklyRewardsList[rewIndex].value.ToString();
			// Only DIAMONDS and CHIPS change the icon and credit the profile. Any other type shows
			// the value text but adds nothing and keeps the previous icon.
			switch (_MainController.BackEnd.WeeklyRewardsList[rewIndex].type)
			{
				case "DIAMONDS":
					this._imgRewardIcon.sprite = ImageBank.Instance.RewardDiamondsIcon;
					_MainController.PData.Profile.userdata.diamonds += _MainController.BackEnd.WeeklyRewardsList[rewIndex].value;
					break;
				case "CHIPS":
					this._imgRewardIcon.sprite = ImageBank.Instance.RewardChipsIcon;
					_MainController.PData.Profile.userdata.chips += _MainController.BackEnd.WeeklyRewardsList[rewIndex].value;
					break;
			}
			// Redraws the currency display so the amount credited above appears at once.
			CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
		}

		Show();
	}

	/// <summary>
	/// Sends currentvalue + 1 to the backend but leaves the local Challenge object unchanged. For
	/// example, with value 3 and currentvalue 2 the new count is 3, so the challenge completes and
	/// the badge is shown.
	/// </summary>
	private void CheckChallenge(Challenge challenge)
	{
		_MainController.BackEnd.UpdateChallenge("global", challenge.challengeid, challenge.currentvalue + 1);

		if (challenge.currentvalue + 1 >= challenge.value)
		{
			// The badge sprite is picked by the first reward's value. If several challenges
			// complete in one call, the last one checked sets the sprite.
			this._imgBadge.sprite = ImageBank.Instance.BadgeIcons[challenge.rewards[0].value];
			ShowNewBadge(true);
		}
	}

	private void ShowReward(bool show)
	{
		// Exactly one of the two reward panels is active at a time.
		this._goReward.SetActive(show);
		this._goNoReward.SetActive(!show);

		if (show)
		{
			this._txtDescription.text = Language.GetText("TOURNAMENT_COLLECT_REWARD");
		}
		else
		{
			this._txtDescription.text = Language.GetText("TOURNAMENT_TRY_AGAIN");
		}
	}

	private void ShowNewBadge(bool show)
	{
		// Calls SetActive only when the requested state differs from the current one.
		if (!this._goNewBadge.activeSelf && show)
		{
			this._goNewBadge.SetActive(true);
		}
		else if (this._goNewBadge.activeSelf && !show)
		{
			this._goNewBadge.SetActive(false);
		}
	}

	public void ShowResult()
	{
		_MainController.BackEnd.GetLastPosition("global");
	}

	void Show()
	{
		// Records that the last weekly position has been shown to the player before the popup
		// appears.
		_MainController.PData.WeeklyLasPositionShown = true;
		_myGO.SetActive(true);

		// Asks for the challenge list again after the updates sent by CheckChallenge.
		_MainController.BackEnd.GetUserChallenges("global");
	}

	public void Hide()
	{
		_myGO.SetActive(false);
	}

	public bool IsActive()
	{
		return _myGO.activeSelf;
	}

	public void SetPlayerColor()
	{
		// Colours only the name background; the position background keeps its colour.
		this._imgBGUserName.color = Renmera_script.PlayerNameColor;
	}

	public void SetSilverColor()
	{
		this._imgBGPosition.color = Renmera_script.SilverColor;
		this._imgBGUserName.color = Renmera_script.SilverNameColor;
	}

	public void SetBronzeColor()
	{
		this._imgBGPosition.color = Renmera_script.BronzeColor;
		this._imgBGUserName.color = Renmera_script.BronzeNameColor;
	}

	public void SetNormalColor()
	{
		this._imgBGPosition.color = Renmera_script.NormalColor;
		this._imgBGUserName.color = Renmera_script.NormalNameColor;
	}
}

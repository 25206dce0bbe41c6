/*
 * Shows one main challenge card. SetChallenge picks the icon, the progress scale, the reward and
 * the texts from a MainChallengeModel, and restores saved progress from PData. RefreshStatus draws
 * the bar and counter against that scale. SetToCompleted switches to the Done panel with an active
 * Collect button. CollectReward credits the diamonds, tells the rewards screen which index to
 * disable, and hides the card. LEAGUE challenges are never shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class MainChallengeElementGUI : MonoBehaviour {
	
	private Transform _myTransform;			// Transform, por motivos de optimizaciun
	private GameObject _myGO;				// GameObject, por los mismos motivos

	private Image _myProgressBarImage;

	private Image _myChallengeImage;

	private Text _myProgressBarText;
	private Text _myDescriptionText;
	private Text _myCompleteText;
	private Text _myPrizeValueText;
	private Text _myNumberText;
	private Text _myCollectText;
	private Text _myUpgradeNumberText;

	private GameObject _myDonePanel;
	private GameObject _myActivePanel;

	private Button _myCollectButton;

	private Image _myBackgroundImage;

	[HideInInspector]
	public int position;
	[HideInInspector]
	public bool isDone;

	private double _fillAmountValue;

	private int _sliderMaxValue;

	private MainChallengeModel.ChallengeType _myType;

	private int _myDiamondsReward;

	private int _myIndex;

	private Image[] _myImages;

	/// <summary>
	/// Background tint used for a completed card, and the greyed text colour used while Collect is
	/// off.
	/// </summary>
	private Color32 _myBackgroundCompletedColor = new Color32(121, 184, 98, 255);
	private Color32 _myBackgroundDisabledColor = new Color32(133, 133, 133, 255);


	/// <summary>
	/// AWAKE de Unity. Si queremos inicializar elementos pero que se ejecute antes que todo, se ejecuta Awake
	/// </summary>
	private void Awake()
	{
		_myTransform = transform;
		_myGO = gameObject;

		// Referencias a componentes del Object
		_myProgressBarImage = _myTransform.Find("Active/ProgressBar/BackgroundSlider/Slider").GetComponent<Image>();

		_myChallengeImage = _myTransform.Find("imgChallenge").GetComponent<Image>();

		_myProgressBarText = _myTransform.Find("Active/ProgressBar/ProgressBarText").GetComponent<Text>();
		_myDescriptionText = _myTransform.Find("Texts/txtDescription").GetComponent<Text>();
		_myCompleteText = _myTransform.Find("Done/txtComplete").GetComponent<Text>();
		_myPrizeValueText = _myTransform.Find("Texts/txtPrize").GetComponent<Text>();
		_myNumberText = _myTransform.Find("Texts/txtNumber").GetComponent<Text>();
		_myUpgradeNumberText = _myTransform.Find("Texts/txtUpgradeNumber").GetComponent<Text>();
		_myCollectText = _myTransform.Find("btnCollect/txtCollect").GetComponent<Text>();

		_myCollectButton = _myTransform.Find("btnCollect").GetComponent<Button>();

		_myActivePanel = _myTransform.Find("Active").gameObject;
		_myDonePanel = _myTransform.Find("Done").gameObject;

		_myBackgroundImage = _myTransform.Find("imgBackground").GetComponent<Image>();

		_myImages = _myTransform.GetComponentsInChildren<Image>();
	}

	// Use this for initialization
	void Start () {
		_myUpgradeNumberText.gameObject.SetActive(false);
		_myCompleteText.gameObject.SetActive(false);

		_myCompleteText.text = Language.GetText("WORD_COMPLETE");
		_myCollectText.text = Language.GetText("BUTTON_COLLECT");

		_myCollectText.color = _myBackgroundDisabledColor;


		//------COLLECT BUTTON--------
		_myCollectButton.onClick.AddListener(delegate {
				CollectReward();
		});
	}
	
	public void SetChallenge(MainChallengeModel challenge)
	{
		// LEAGUE returns before anything changes, so the card keeps its previous state and
		// visibility.
		if (challenge.challengeType == MainChallengeModel.ChallengeType.LEAGUE) {
			return;
		}

		_myGO.SetActive(true);

		// Progress scale: 10 for UPGRADES, 100 for AMOUNT (whose progress is a percentage), and
		// otherwise the challenge's own target cut to an int.
		if (challenge.challengeType == MainChallengeModel.ChallengeType.UPGRADES)
			_sliderMaxValue = 10;
		else
		if (challenge.challengeType == MainChallengeModel.ChallengeType.AMOUNT)
			_sliderMaxValue = 100;
		else
			_sliderMaxValue = (int)challenge.valueToGet;

			// Types with no case keep whatever sprite was set before. Only UPGRADES shows the
			// extra number text.
			switch (challenge.challengeType) {
			case MainChallengeModel.ChallengeType.AMOUNT:
				_myChallengeImage.sprite = ImageBank.Instance.GLChallengeAmount;
				break;
			case MainChallengeModel.ChallengeType.FRIENDS:
				_myChallengeImage.sprite = ImageBank.Instance.GLChallengeFriends;
				break;
			case MainChallengeModel.ChallengeType.MGBOXES:
				_myChallengeImage.sprite = ImageBank.Instance.GLChallengeMiniGame;
				break;
			case MainChallengeModel.ChallengeType.UPGRADES:
				_myUpgradeNumberText.text = challenge.valueToGet.ToString();
				_myUpgradeNumberText.gameObject.SetActive(true);
				_myChallengeImage.sprite = ImageBank.Instance.GLChallengeUpgrades;
				break;
			}

		_myType = challenge.challengeType;
		_myDiamondsReward = challenge.diamondReward;
		_myIndex = challenge.index;

		_myPrizeValueText.text = "x" + challenge.diamondReward.ToString();

		CalculateFillAmountValue (_sliderMaxValue);

		// The saved entry's second element is either "ok" for a completed challenge or a progress
		// count, which is parsed as an int.
		if (MainController.instance.PData.CurrentMainChallenges.ContainsKey(challenge.ID) && string.Compare(MainController.instance.PData.CurrentMainChallenges [challenge.ID] [1], "ok") != 0) {
			// El reto no está completado. Devuelve el progreso
			RefreshStatus(int.Parse(MainController.instance.PData.CurrentMainChallenges [challenge.ID] [1]));
		}else{
			// El reto no está iniciado o ya está completado. Devuelve progreso a 0
			RefreshStatus(0);
		}

		_myActivePanel.SetActive(true);
		_myDonePanel.SetActive(false);

		// Shows the challenge's priority over the total count for its type, for example 2/5.
		_myNumberText.text = new StringBuilder().Append(challenge.priority).Append("/").Append(AccountManager_Script.instance.TotalChallengesNumber[challenge.challengeType]).ToString();

		_myDescriptionText.text = Language.GetText (challenge.textKEY, new object[] { Renmera_script.niceNumber(challenge.valueToGet, true, true, false, "") });
	}

	#region GraphicalMethods

	
	private void CalculateFillAmountValue(double maxValue)
	{
		_fillAmountValue = 1 / maxValue;
	}
	
	public void SetPosition(int p)
	{
		position = p;
	}
	
	public void Hide()
	{
		this._myGO.SetActive(false);
	}
	
	/// <summary>
	/// A FRIENDS target of 5 with amount 3 gives fill 0.6 and the text 3/5. AMOUNT with 40 gives
	/// 0.4 and 40%.
	/// </summary>
	public void RefreshStatus(int amount)
	{
		_myProgressBarImage.fillAmount = (float)(_fillAmountValue * amount);

		if (_myType == MainChallengeModel.ChallengeType.AMOUNT) {
				_myProgressBarText.text = new StringBuilder().Append(amount).Append("%").ToString();
		} else {
			_myProgressBarText.text = new StringBuilder().Append(amount).Append("/").Append(_sliderMaxValue).ToString();
		}
	}
	
	public void SetParent(Transform newParent)
	{
		_myTransform.SetParent(newParent);
		_myTransform.localScale = Vector3.one;
	}

	public void SetToCompleted ()
	{
		// A completed card moves to the top of its parent and gets an interactable Collect button.
		SetTheFirstOnList();
		ActiveButton();

		_myCompleteText.gameObject.SetActive(true);

		_myDonePanel.SetActive(true);
		_myActivePanel.SetActive(false);

		_myCollectText.color = Color.white;
		_myBackgroundImage.color = _myBackgroundCompletedColor;
	}

	public void SetToDisabled ()
	{
		_myGO.SetActive(false);
	}

	/// <summary>
	/// Returns the card to the in-progress look, with Collect non-interactable and its text greyed.
	/// </summary>
	public void SetToActive (int amount)
	{
		RefreshStatus (amount);
		ActiveButton (false);
		_myCollectText.color = _myBackgroundDisabledColor;
		_myGO.SetActive(true);
	}

	void SetTheFirstOnList()
	{
		_myGO.transform.SetAsFirstSibling();
	}

	void ActiveButton(bool active = true)
	{
		_myCollectButton.interactable = active;
	}

	/// <summary>
	/// Guarded only by the button's interactable state, which SetToCompleted turns on and
	/// SetToActive turns off. Diamonds go straight into the local profile before the rewards screen
	/// is told which index to disable.
	/// </summary>
	void CollectReward ()
	{

		CanvasScreenPopupWonItem.Instance.Show ("x" + _myDiamondsReward.ToString(), ImageBank.Instance.RewardDiamonds, null);
		
		MainController.instance.PData.Profile.userdata.diamonds += _myDiamondsReward;
		CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
		
		MainController.instance.PData.CheckLocalHasPriority();

		CanvasScreenRewards_script.Instance.SetChallengeToDisabled(_myIndex);

		SetToDisabled();
	}

	#endregion
}

/*
 * Shows one claimable event reward as a UI card with a claim button. Awake caches the child
 * images, texts and button by path. Start sets the button label, wires the claim handler and hides
 * the card. A manager calls Show with a claim model and the card's slot index, and Hide to clear
 * it. Pressing the button passes that slot index back to CanvasScreenEvents_script.ClaimReward.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ClaimElementGUI : MonoBehaviour
{

	/// <summary>
	/// Set to true by Show and to false by Hide through RemoveInfo.
	/// </summary>
	[HideInInspector]
	public bool active = false;

	private Transform _myTransform;
	private GameObject _myGO;

	private Image _mySpecialBackgroundImage, _myCommonBackgroundImage, _myClaimEventIcon, _myClaimRewardIcon, _myClaimRewardImage;
	private Text _myClaimRewardText, _myClaimButtonText, _myClaimTitleText;
	private Button _myClaimButton;

	private StringBuilder _myPrizeText;

	/// <summary>
	/// Slot index given to Show and passed back to CanvasScreenEvents_script when the button is
	/// pressed; reset to 0 on Hide.
	/// </summary>
	[HideInInspector]
	public int claimGOIndex;
	[HideInInspector]
	public string eventTheme;
	[HideInInspector]
	public string eventID;
	[HideInInspector]
	public string claimID;
	[HideInInspector]
	public int rewardValue;
	[HideInInspector]
	public string rewardType;

	/// <summary>
	/// Child lookups use fixed hierarchy paths, so renaming or moving any of these children makes
	/// Find return null and the GetComponent call throw.
	/// </summary>
	private void Awake()
	{
		_myTransform = transform;
		_myGO = gameObject;

		_mySpecialBackgroundImage = _myTransform.Find("SpecialBackground").GetComponent<Image>();
		_myCommonBackgroundImage = _myTransform.Find("CommonBackground").GetComponent<Image>();

		_myClaimEventIcon = _myTransform.Find("ClaimEventIcon").GetComponent<Image>();
		_myClaimRewardImage = _myTransform.Find("ClaimRewardImage").GetComponent<Image>();

		_myClaimRewardIcon = _myTransform.Find("ClaimRewardBackground/ClaimRewardIcon").GetComponent<Image>();

		_myClaimRewardText = _myTransform.Find("ClaimRewardBackground/ClaimRewardValue").GetComponent<Text>();
		_myClaimButtonText = _myTransform.Find("ClaimButton/Text").GetComponent<Text>();
		_myClaimTitleText = _myTransform.Find("ClaimTitleBackground/ClaimTitleText").GetComponent<Text>();

		_myClaimButton = _myTransform.Find("ClaimButton").GetComponent<Button>();

	}

	private void Start()
	{
		_myClaimButtonText.text = Language.GetText("CLAIM_BUTTON");

		_myClaimButton.onClick.AddListener(ClaimAction);

		// Hide clears every claim field, so the card starts inactive and empty until Show fills
		// it.
		Hide();
	}

	private void ClaimAction()
	{
		SoundManager.instance.Play("TapButton");

		// The screen identifies the claim only by claimGOIndex, so Show must have set it first.
		CanvasScreenEvents_script.Instance.ClaimReward(claimGOIndex);

	}

	/// <summary>
	/// Fills the card from claimModel and activates it. rewardType chooses the sprites and the
	/// value text. Any string that matches none of the four enum names leaves the reward image,
	/// icon and value text as they were.
	/// </summary>
	public void Show(PDataClaimModel claimModel, int _claimGOIndex)
	{
		claimGOIndex = _claimGOIndex;

		eventTheme = claimModel.eventTheme;
		eventID = claimModel.eventID;
		claimID = claimModel.ID;
		rewardValue = claimModel.rewardValue;

		_myClaimEventIcon.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.SmallBadGuy, eventTheme);
		_myClaimTitleText.text = Language.GetText("WORD_CHALLENGE");

		_mySpecialBackgroundImage.enabled = false;
		_myCommonBackgroundImage.enabled = true;

		rewardType = claimModel.rewardType;

		// Clears listeners before adding ClaimAction again. A reused card may still hold the
		// warning listener from an HOURS claim, and Start has already added ClaimAction once.
		// Without this, one tap could run the claim twice.
		_myClaimButton.onClick.RemoveAllListeners();
		_myClaimButton.onClick.AddListener(ClaimAction);

		if (rewardType == EventRewardModel.RewardType.DIAMONDS.ToString())
		{
			_myClaimRewardImage.sprite = ImageBank.Instance.RewardDiamonds;
			_myClaimRewardIcon.sprite = ImageBank.Instance.RewardDiamondsIcon;
			_myClaimRewardText.text = claimModel.rewardValue.ToString();
		}
		else if (rewardType == EventRewardModel.RewardType.CHIPS.ToString())
		{
			_myClaimRewardImage.sprite = ImageBank.Instance.RewardChips;
			_myClaimRewardIcon.sprite = ImageBank.Instance.RewardChipsIcon;
			_myClaimRewardText.text = claimModel.rewardValue.ToString();
		}
		else if (rewardType == EventRewardModel.RewardType.MULTIPLIER.ToString())
		{
			_myClaimRewardImage.sprite = ImageBank.Instance.RewardMultiplier;
			_myClaimRewardIcon.sprite = ImageBank.Instance.RewardMultiplierIcon;
			_myClaimRewardText.text = claimModel.rewardValue.ToString();
		}
		else if (rewardType == EventRewardModel.RewardType.HOURS.ToString())
		{
			_myClaimRewardImage.sprite = ImageBank.Instance.RewardTime;
			_myClaimRewardIcon.sprite = ImageBank.Instance.RewardTimeIcon;
			// HOURS rewards show the hour count converted by GetDaysFromHours instead of the raw
			// number.
			_myClaimRewardText.text = Renmera_script.GetDaysFromHours(rewardValue);

			//We check if any planet has supervisors active
			bool allSupervisorsDisabled = false;
			for(int i = 0; i < AccountManager_Script.instance.ArrGenerators.Length; i ++)
			{
				allSupervisorsDisabled = allSupervisorsDisabled || AccountManager_Script.instance.ArrGeneratorsScript[i].GetGenerator().SupervisorActive;
			}
			if (!allSupervisorsDisabled)
			{
				_myClaimButton.onClick.RemoveAllListeners();
				_myClaimButton.onClick.AddListener(() =>
				{
					CanvasScreenMessage_script.Instance.Show(Language.GetText("POPUP_WARNING_TIMETRAVEL"));
				});
			}
			else
			{
				//Restablish button
				_myClaimButton.onClick.RemoveAllListeners();
				_myClaimButton.onClick.AddListener(ClaimAction);
			}
		}

		active = true;
		_myGO.SetActive(true);


	}

	public void Hide()
	{
		RemoveInfo();
		_myGO.SetActive(false);
	}

	public void SetParent(Transform newParent,int position)
	{
		_myTransform.SetParent(newParent);
		_myTransform.localScale = Vector3.one;
		_myTransform.SetSiblingIndex(position);
	}

	/// <summary>
	/// Clears the claim data on the card. Its UI sprites and texts are left as they were until the
	/// next Show.
	/// </summary>
	private void RemoveInfo()
	{
		active = false;
		claimGOIndex = 0;
		eventTheme = string.Empty;
		rewardValue = 0;
		rewardType = string.Empty;
		eventTheme = string.Empty;
		eventID = string.Empty;
		claimID = string.Empty;
	}

	/// <summary>
	/// Reads the GameObject's own active state rather than the active field, although Show and Hide
	/// update both together.
	/// </summary>
	public bool ClaimActive()
	{
		return _myGO.activeSelf;
	}
}

/*
 * Shows the daily-reward calendar and pays out every reward the player's login streak has
 * unlocked. Show builds one DailyRewardGUI slot per day from AccountManager_Script's reward table
 * and the player's pending flags, and the Collect button runs Collect. Collect credits each
 * pending day within the streak, clears its flag, shows the last collected reward in
 * CanvasScreenPopupWonItem and then hides this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class CanvasScreenPopupDailyRewards : MonoBehaviour
{
	public static CanvasScreenPopupDailyRewards Instance;

	private Transform _myTransform;
	private GameObject _myGO;
	private Text _myTitleText;
	private Text _myCollectButtonText;
	private Button _myCollectButton;
	private DailyRewardGUI[] _myDailyRewardsGUI;

	void Awake ()
	{
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;
		_myTitleText = _myTransform.Find ("ImageMessage/TitleText").GetComponent<Text> ();
		_myCollectButtonText = _myTransform.Find ("ImageMessage/ButtonOK/Text").GetComponent<Text> ();
		_myCollectButton = _myTransform.Find ("ImageMessage/ButtonOK").GetComponent<Button> ();
		// Slots come back in hierarchy order, and slot i is matched to day i + 1 of
		// ArrDailyRewards and DailyReward_rewardsPending. Both arrays therefore need at least as
		// many entries as there are slots.
		_myDailyRewardsGUI = _myTransform.Find ("ImageMessage").GetComponentsInChildren<DailyRewardGUI>();
	}

	void Start()
	{
		_myTitleText.text = Language.GetText ("POPUP_DAILYREWARD_TITLE");
		_myCollectButtonText.text = Language.GetText ("BUTTON_COLLECT");
		_myCollectButton.onClick.AddListener(Collect);
		Hide();
	}

	public void Show()
	{
		for (int i=0; i<_myDailyRewardsGUI.Length; i++)
		{
			// These placeholders are replaced in every switch branch, including the default one.
			Sprite icon = new Sprite();
			Sprite image = new Sprite();
			var textValue = new StringBuilder();
			switch (AccountManager_Script.instance.ArrDailyRewards[i].rewardType)
			{
				case DailyReward.RewardType.DIAMONDS:
					icon = ImageBank.Instance.RewardDiamondsIcon;
					image = ImageBank.Instance.RewardDiamonds;
					textValue.Append("x").Append(AccountManager_Script.instance.ArrDailyRewards[i].value);
					break;
				case DailyReward.RewardType.CHIPS:
					icon = ImageBank.Instance.RewardChipsIcon;
					image = ImageBank.Instance.RewardChips;
					textValue.Append("x").Append(AccountManager_Script.instance.ArrDailyRewards[i].value);
					break;
				case DailyReward.RewardType.TIME:
					icon = ImageBank.Instance.RewardTimeIcon;
					image = ImageBank.Instance.RewardTime;
					textValue.Append(Renmera_script.GetNiceTimeDays (AccountManager_Script.instance.ArrDailyRewards[i].value));
					break;
				// Any type other than the three named ones, such as BOOSTER, uses the multiplier
				// artwork with an "x" value.
				default:
					icon = ImageBank.Instance.RewardMultiplierIcon;
					image = ImageBank.Instance.RewardMultiplier;
					textValue.Append("x").Append(AccountManager_Script.instance.ArrDailyRewards[i].value);
					break;
			}

			DailyRewardGUI.STATUS status;
			// With a streak of 3, pending days 1 to 3 are collectable. A pending day 4 shows as
			// SECRET if it is marked secret, and as locked otherwise. A day that is no longer
			// pending shows as COLLECTED.
			if (MainController.instance.PData.DailyReward_rewardsPending[i])
			{
				if (i+1 <= MainController.instance.PData.DailyReward_consecutiveDays)
					status = DailyRewardGUI.STATUS.PENDING_AVAILABLE;
				else
				{
					if (AccountManager_Script.instance.ArrDailyRewards[i].isSecret) status = DailyRewardGUI.STATUS.SECRET;
					else status = DailyRewardGUI.STATUS.PENDING_UNAVAILABLE;
				}
			}
			else
				status = DailyRewardGUI.STATUS.COLLECTED;

			_myDailyRewardsGUI[i].Set (i+1, status, textValue.ToString(), icon, image);
		}
		_myGO.SetActive(true);
	}

	void Hide()
	{
		_myGO.SetActive (false);
	}


	private void Collect()
	{
		bool needToRefreshTime = false;
		// Taken before any reward is applied, so a TIME reward's payout can be measured as the
		// rise in CurrentAmount.
		double _previousAmount = AccountManager_Script.CurrentAmount;

		string _rewardValue = string.Empty;
		// If nothing is collectable, the won-item popup still opens, showing this image and an
		// empty value.
		Sprite _rewardImage = ImageBank.Instance.RewardTime;

		for (int i = 0; i < MainController.instance.PData.DailyReward_rewardsPending.Length; i++)
		{
			// Uses the same rule as the PENDING_AVAILABLE status in Show, so only the days shown
			// as collectable are paid.
			if(MainController.instance.PData.DailyReward_rewardsPending[i] && i+1 <= MainController.instance.PData.DailyReward_consecutiveDays)
			{
				switch (AccountManager_Script.instance.ArrDailyRewards[i].rewardType)
				{
					case DailyReward.RewardType.DIAMONDS:
						_rewardValue = new StringBuilder().Append("x").Append(AccountManager_Script.instance.ArrDailyRewards[i].value).ToString();
						_rewardImage = ImageBank.Instance.RewardDiamonds;
						MainController.instance.PData.Profile.userdata.diamonds += AccountManager_Script.instance.ArrDailyRewards[i].value;
						break;
					case DailyReward.RewardType.CHIPS:
						_rewardValue = new StringBuilder().Append("x").Append(AccountManager_Script.instance.ArrDailyRewards[i].value).ToString();
						_rewardImage = ImageBank.Instance.RewardChips;
						MainController.instance.PData.Profile.userdata.chips += AccountManager_Script.instance.ArrDailyRewards[i].value;
						break;
					case DailyReward.RewardType.BOOSTER:
						_rewardValue = new StringBuilder().Append("x").Append(AccountManager_Script.instance.ArrDailyRewards[i].value).ToString();
						_rewardImage = ImageBank.Instance.RewardMultiplier;
						MainController.instance.PData.Profile.userdata.multiplier += AccountManager_Script.instance.ArrDailyRewards[i].value;
						break;
					case DailyReward.RewardType.TIME:
						_rewardImage = ImageBank.Instance.RewardTime;
						needToRefreshTime = true;
						double _seconds = AccountManager_Script.instance.ArrDailyRewards[i].value;
						// Pause time is set to now before the generators resume, so they produce
						// for exactly the reward's seconds.
						MainController.instance.PData.TimeOnPause = Renmera_script.GetSecondsNow ();
						// The count comes from ArrGenerators but the calls go to
						// ArrGeneratorsScript, so the two arrays are treated as parallel.
						for (int j = 0, lenghtj = AccountManager_Script.instance.ArrGenerators.Length; j < lenghtj; j++)
						{
							AccountManager_Script.instance.ArrGeneratorsScript[j].ResumeGameGenerator (_seconds);
						}
						// Measured from the amount before the loop, so it also includes production
						// from any earlier TIME reward in the same collect.
						_rewardValue = Renmera_script.niceNumber (AccountManager_Script.CurrentAmount - _previousAmount).ToString ();
						break;
				}
				// Clearing the flag stops a day from being paid twice and makes Show mark it
				// COLLECTED.
				MainController.instance.PData.DailyReward_rewardsPending[i] = false;
			}
		}

		CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
		// Each collected day overwrites the value and image, so only the last one is shown.
		CanvasScreenPopupWonItem.Instance.Show(_rewardValue, _rewardImage);
		MainController.instance.PData.CheckLocalHasPriority();
		Hide();
	}


	public bool IsActive()
	{
		return _myGO.activeSelf;
	}
}

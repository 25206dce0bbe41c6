/*
 * Shows one day tile of the daily reward calendar. Awake caches the child objects, and Set, called
 * after it, chooses the tile's look from the STATUS value. SECRET tiles show only a mystery box.
 * Every other status shows the reward icons and value. COLLECTED tiles get an overlay, a
 * "collected" label and a tan background. Pending tiles show the day number, with a green
 * background only when the reward is available.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class DailyRewardGUI : MonoBehaviour
{
	public enum STATUS { COLLECTED, PENDING_AVAILABLE, PENDING_UNAVAILABLE, SECRET }

	private Transform _myTransform;

	private Image _myBackgroundColorImage;

	private GameObject _myMisteriousBoxGO;

	private GameObject _myRewardPanelGO;
	private Image _myRewardBigIcon;
	private Image _myRewardSmallIcon;
	private Text _myRewardValueText;
	private GameObject _myFrontPanelGO;

	private Text _myRewardText;

	/// <summary>
	/// Rebuilt on every Set call. It is used only to turn the day number into the label text.
	/// </summary>
	StringBuilder s;

	private void Awake()
	{
		_myTransform = transform;
		_myBackgroundColorImage = _myTransform.Find("BackgroundMask/BackColor").GetComponent<Image>();
		_myMisteriousBoxGO = _myTransform.Find("MisteriousBox").gameObject;
		_myRewardPanelGO = _myTransform.Find("RewardPanel").gameObject;
		_myRewardBigIcon = _myTransform.Find("RewardPanel/RewardIcon").GetComponent<Image>();
		_myRewardSmallIcon = _myTransform.Find("RewardPanel/BackgroundValue/ValueIcon").GetComponent<Image>();
		_myRewardValueText = _myTransform.Find("RewardPanel/BackgroundValue/ValueText").GetComponent<Text>();
		_myFrontPanelGO = _myTransform.Find("RewardPanel/FrontPanel").gameObject;
		_myRewardText = _myTransform.Find("RewardText").GetComponent<Text>();
	}

	public void Set(int number, STATUS status, string valueText, Sprite smallIcon, Sprite bigIcon)
	{
		s = new StringBuilder();

		// For SECRET tiles, valueText and both icons are ignored and the reward panel stays
		// hidden.
		if (status == STATUS.SECRET)
		{
			_myMisteriousBoxGO.SetActive(true);
			_myRewardPanelGO.SetActive(false);
			_myBackgroundColorImage.enabled = false;
		}
		else
		{
			_myMisteriousBoxGO.SetActive(false);
			_myRewardPanelGO.SetActive(true);

			_myRewardValueText.text = valueText;
			_myRewardSmallIcon.sprite = smallIcon;
			_myRewardBigIcon.sprite = bigIcon;

			if (status == STATUS.COLLECTED)
			{
				_myFrontPanelGO.SetActive(true);
				_myRewardText.text = Language.GetText("WORD_COLLECTED");

				_myBackgroundColorImage.enabled = true;
				_myBackgroundColorImage.color = new Color32(222, 195, 149, 255);
			}
			else
			{
				_myFrontPanelGO.SetActive(false);
				// For example, number 3 makes the label "3".
				s.Append(number);
				_myRewardText.text = s.ToString();

				if (status == STATUS.PENDING_AVAILABLE)
				{
					_myBackgroundColorImage.enabled = true;
					_myBackgroundColorImage.color = new Color32(0, 211, 85, 255);
				}
				else
				{
					// Unavailable pending tiles have no background color, the same as SECRET
					// tiles.
					_myBackgroundColorImage.enabled = false;
				}
			}
		}
	}
}

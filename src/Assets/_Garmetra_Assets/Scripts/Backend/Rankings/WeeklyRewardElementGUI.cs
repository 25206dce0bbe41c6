/*
 * A reward row that finds its description, value and icon children once in Init and starts hidden.
 * It is then filled by SetValues or SetNoReward, ordered with SetSiblingIndex, and shown or hidden
 * by its owner.
 */
using UnityEngine;
using UnityEngine.UI;
using RalreTro.ClientModels;

public class WeeklyRewardElementGUI : MonoBehaviour 
{
	private Transform _myTransform;
	private GameObject _myGO;
	private Text _txtDescription;
	private Text _txtRewardValue;
	private Image _imgRewardIcon;

	public void Init()
	{
		_myTransform = transform;
		_myGO = gameObject;
		_txtDescription = _myTransform.Find("txtReward").GetComponent<Text>();
		_txtRewardValue = _myTransform.Find("imgBGReward/txtPrizeValue").GetComponent<Text>();
		_imgRewardIcon = _myTransform.Find("imgBGReward/Image").GetComponent<Image>();
		Hide();
	}

	public void SetValues(EventRewardItem item)
	{
		_txtDescription.text = Language.GetText("WORD_REWARD");
		_txtRewardValue.text = "x" + item.value;
		// Any type other than DIAMONDS or CHIPS leaves the previous icon sprite in place.
		switch (item.type) {
			case "DIAMONDS":
				_imgRewardIcon.sprite = ImageBank.Instance.RewardDiamondsIcon;
				break;
			case "CHIPS":
				_imgRewardIcon.sprite = ImageBank.Instance.RewardChipsIcon;
				break;
		}
	}	

	/// <summary>
	/// Only the description changes; the value text and icon keep their earlier content.
	/// </summary>
	public void SetNoReward()
	{
		_txtDescription.text = Language.GetText("NO_REWARD");
	}

	public void SetSiblingIndex(int index)
	{
		_myTransform.SetSiblingIndex(index);
	}

	public void Show()
	{
		_myGO.SetActive(true);
	}

	public void Hide()
	{
		_myGO.SetActive(false);
	}
}

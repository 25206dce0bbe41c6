/*
 * Shows one prize entry by setting its icon and filling one of two text layouts chosen by a
 * reward-type string. SetValues activates the object first. The four count-based types show the
 * normal-size panel with a localized amount, while "NO_RESTART" shows the big-size panel with a
 * fixed title. An unrecognized type leaves both panels and their texts as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeElementGUI : MonoBehaviour
{
	public Image _imgIcon;
	
	[Header("Normal size")]
	public GameObject NormalSize;
	public Text _txtRewardValue;
	
	[Header("Big size")]
	public GameObject BigSize;
	public Text _txtRewardBigValue;

	public void SetValues(Sprite icon, int value, string rewardType){
		Activate (true);
		_imgIcon.sprite = icon;

		switch (rewardType)
		{
		case "DIAMONDS":
			Renmera_script.ActivateGO(BigSize, false);
			Renmera_script.ActivateGO(NormalSize, true);
			_txtRewardValue.text = ("x" + Language.GetText ("SHOP_PACK_DIAMOND_TITLE", value.ToString()));
			break;
			
		case "HOURS_FUTURE":
			Renmera_script.ActivateGO(BigSize, false);
			Renmera_script.ActivateGO(NormalSize, true);
			_txtRewardValue.text = (Language.GetText ("LIVEOP_DESC_HOURS_FUTURE", Renmera_script.GetDaysFromHours(value)));
			break;
			
		case "CHIPS":
			Renmera_script.ActivateGO(BigSize, false);
			Renmera_script.ActivateGO(NormalSize, true);
			_txtRewardValue.text = (Language.GetText ("SHOP_CHIPS1_DESC", value.ToString()));
			break;
			
		case "MULTIPLIER":
			Renmera_script.ActivateGO(BigSize, false);
			Renmera_script.ActivateGO(NormalSize, true);
			// For value 3 this gives "x3 " followed by the localized WORD_MULTIPLIERS text.
			_txtRewardValue.text = ("x" + value + " " + Language.GetText ("WORD_MULTIPLIERS"));
			break;

		case "NO_RESTART":
			Renmera_script.ActivateGO(BigSize, true);
			Renmera_script.ActivateGO(NormalSize, false);
			_txtRewardBigValue.text = Language.GetText ("SHOP_NORESTART_TITLE");
			break;
		}
	}
	
	public void Activate(bool activate){
		gameObject.SetActive (activate);
	}
}

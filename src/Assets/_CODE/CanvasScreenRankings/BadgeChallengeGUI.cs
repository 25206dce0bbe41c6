/*
 * Shows one badge challenge in the rankings list, with its description, a progress bar and an
 * equip button that appears only once the challenge is met. Init must run before Set because the
 * child references are cached there, not in Awake. Set can be called again to refresh the same
 * row. Equipping passes the stored badge index to CanvasScreenRankings_script.EquipBadge.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeChallengeGUI : MonoBehaviour
{
	////MAIN
	private Transform _myTransform;
	private GameObject _myGO;
	private Image _myBackgroundImage, _myBadgeImage;
	//Progress Bar
	private Image _myProgressBarSlider;
	//Equip button
	private Button _myEquipButton;
	private GameObject _myEquipGO;
	private Text _myEquipButtonText;
	private Text _myDescriptionText, _myProgressText;
	private int _badge;

	/// <summary>
	/// Caches children by fixed paths and adds the equip listener. Calling it twice would add a
	/// second listener.
	/// </summary>
	public void Init()
	{
		_myTransform = transform;
		_myGO = gameObject;

		_myBadgeImage = _myTransform.Find("Badge").GetComponent<Image>();

		_myProgressBarSlider = _myTransform.Find("ProgressBar/BackgroundSlider/Slider").GetComponent<Image>();

		_myBackgroundImage = _myTransform.Find("imgBackground").GetComponent<Image>();
		_myEquipGO = _myTransform.Find("btnEquip").gameObject;
		_myEquipButton = _myTransform.Find("btnEquip").GetComponent<Button>();
		_myEquipButtonText = _myTransform.Find("btnEquip/txtEquip").GetComponent<Text>();

		_myDescriptionText = _myTransform.Find("Texts/txtDescription").GetComponent<Text>();
		_myProgressText = _myTransform.Find("Texts/ProgressBarText").GetComponent<Text>();


		_myEquipButtonText.text = Language.GetText("WORD_EQUIP");
		_myEquipButton.onClick.AddListener(() => EquipBadge());

	}

	/// <summary>
	/// value is the target and currentvalue the player's progress. The challenge counts as complete
	/// when currentvalue is at least value, so a target of 0 with progress 0 counts as complete.
	/// </summary>
	public void Set(int badge, int value, int currentvalue, string description)
	{
		_badge = badge;
		_myBadgeImage.sprite = ImageBank.Instance.BadgeIcons[badge];
		_myDescriptionText.text = Language.GetText(description, value.ToString());

		if (value <= currentvalue)
		{
			if (!_myEquipGO.activeSelf) _myEquipGO.SetActive(true);

			// The badge already stored under the BADGE tournament stat is shown as equipped, with
			// its button disabled.
			if (MainController.instance.PData.TournamentStats["BADGE"] == badge)
			{
				_myEquipButton.interactable = false;
				_myEquipButtonText.text = Language.GetText("WORD_EQUIPED");
			}
			else
			{
				_myEquipButton.interactable = true;
				_myEquipButtonText.text = Language.GetText("WORD_EQUIP");
			}

			_myProgressText.text = Language.GetText("WORD_COMPLETE");
			_myProgressBarSlider.fillAmount = 1f;
			_myBackgroundImage.color = new Color32(255, 255, 255, 255);
			_myBadgeImage.color = new Color32(255, 255, 255, 255);
		}
		else
		{
			if (_myEquipGO.activeSelf)_myEquipGO.SetActive(false);

			// For example, progress 3 of 10 shows "3/10" and fills the bar to 0.3. Unmet rows are
			// tinted grey (100,100,100).
			_myProgressText.text = currentvalue + "/" + value;
			if (currentvalue == 0)
			{
				_myProgressBarSlider.fillAmount = 0;
			}
			else
			{
				_myProgressBarSlider.fillAmount = (float)currentvalue / value;
			}
			_myBackgroundImage.color = new Color32(100, 100, 100, 255);
			_myBadgeImage.color = new Color32(100, 100, 100, 255);
		}

		_myGO.SetActive(true);
	}

	private void EquipBadge()
	{
		CanvasScreenRankings_script.Instance.EquipBadge(_badge);
	}

	public void Hide()
	{
		_myGO.SetActive(false);
	}
}

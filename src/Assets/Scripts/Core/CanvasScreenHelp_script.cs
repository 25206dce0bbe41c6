/*
 * Runs a help overlay whose references are set in the inspector. Start fills its labels with
 * localized text, moves two transforms 35 units down on the "200" and "12" aspect ratios, and
 * hides the overlay. Show opens it; Hide closes it, restores the main canvas and plays a tap
 * sound.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Linq.Expressions;

public class CanvasScreenHelp_script : MonoBehaviour
{
    public static CanvasScreenHelp_script Instance;
	public GameObject _myGO;

	public Button _myButtonClose;
	public Text _myButtonCloseText;

	public Text _textHireManager;
	public Text _textUpgrade;
	public Text _textTotalEarnings;
	public Text _textTapToBusiness;
	public Text _textTimeRemaining;
	public Text _textCostUpgrade;
	public Text _textCostHiring;
    public Text _textBulk;

    public Transform _trTopAmount;
    public Transform _trTextTotalEarnings;

    void Awake(){
		// Assigned in Awake, so other scripts can reach it before any Start runs.
		Instance = this;
	}

	void Start () {
		_myButtonClose.onClick.AddListener (delegate(){Hide();});
        _myButtonCloseText.text = Language.GetText ("BUTTON_DONE");
		_textHireManager.text = Language.GetText ("WORD_HIREMANAGER");
		// The booster upgrade text takes one argument, here "1".
		_textUpgrade.text = Language.GetText ("BOOSTER_UPGRADE_X", "1");
		_textTotalEarnings.text = Language.GetText ("HELP_TOTALEARNINGS");
		_textTapToBusiness.text = Language.GetText ("HELP_TAPTOBUSINESS");
		_textTimeRemaining.text = Language.GetText ("HELP_TIMEREMAINING");
		_textCostUpgrade.text = Language.GetText ("HELP_COSTUPGRADE");
		_textCostHiring.text = Language.GetText ("HELP_COSTHIRING");
        _textBulk.text = Language.GetText("HELP_BULK");

        // Only y moves, 35 units down in world space; x keeps its current value.
        if(MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
        {
            _trTopAmount.position = new Vector2(_trTopAmount.position.x, _trTopAmount.position.y - 35);
            _trTextTotalEarnings.position = new Vector2(_trTextTotalEarnings.position.x, _trTextTotalEarnings.position.y-35);
        }

        // Stays hidden once its labels are filled, until Show is called.
        _myGO.SetActive(false);
	}
		

	public void Show(){
		_myGO.SetActive(true);
	}

	public void Hide(){
		CanvasScreenCanvas_script.Instance.Show ();
		SoundManager.instance.Play ("TapButton");
		
		_myGO.SetActive(false);
	}

	public bool IsActive(){
		return _myGO.activeSelf;
	}
}

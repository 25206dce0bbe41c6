/*
 * Shows a popup announcing a new level. Show sets the robot sprite for the next level, plays a
 * sound, sets ButtonBusinessIsPressed on AccountManager_Script and shows the popup. The Go button
 * opens the business screen, hides the main canvas screen and closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenNewLevel : MonoBehaviour {

	GameObject  _myGO;
	Transform 	_myTransform;

	private Text 	_textTitle;
	private Text 	_textDesc;
	private Button 	_buttonGO;
	private Text 	_buttonText;
	private Image 	_imgRobot;

	public static CanvasScreenNewLevel Instance;

	void Awake () {
		Instance=this;
		_myGO = this.gameObject;
		_myTransform=transform;

		_textTitle=_myTransform.Find("ImageMessage/Message/Title").gameObject.GetComponent<Text>();
		_textDesc=_myTransform.Find("ImageMessage/Message/Description").gameObject.GetComponent<Text>();
		_buttonGO=_myTransform.Find("ImageMessage/Button").gameObject.GetComponent<Button>();
		_buttonText=_myTransform.Find("ImageMessage/Button/Text").gameObject.GetComponent<Text>();
		_imgRobot=_myTransform.Find("ImageMessage/MaskImage/RobotImage").gameObject.GetComponent<Image>();
	}

	void Start () {
	
		_textTitle.text=Language.GetText("LPROMO_TITLE");
		_textDesc.text=Language.GetText("LPROMO_DESC");
		_buttonText.text=Language.GetText("BUTTON_GO");

		_buttonGO.onClick.AddListener(()=>{GotoMap();});

		_myGO.SetActive(false);
	}

	private void SetRobot () {
	
		// Reads index BusinessLevel + 1, so the array needs an entry past the current level; at
		// level 2, index 3 is read.
		_imgRobot.sprite=ImageBank.Instance.WelcomeCharactersSprites[MainController.instance.PData.BusinessLevel + 1];
	}

	private void GotoMap () {

		CanvasScreenBusiness_script.Instance.Show();
		CanvasScreenCanvas_script.Instance.Hide();
		Hide();

	}

	public void Show () {

		SetRobot();
		SoundManager.instance.Play("SellEmpireSuccess");
		AccountManager_Script.instance.ButtonBusinessIsPressed=true;
		_myGO.SetActive(true);
	}

	public void Hide () {
		_myGO.SetActive (false);
	}

	public bool IsActive () {
		return _myGO.activeSelf;
	}
}

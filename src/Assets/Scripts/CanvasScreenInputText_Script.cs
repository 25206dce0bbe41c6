/*
 * Runs a popup that asks the player to type text, checks it, and passes the trimmed text to
 * subscribers of the static OnInputConfirmed event. Other code calls the static ShowCanvas,
 * HideCanvas and SetWarning wrappers, which forward to Instance. Instance is assigned in Start, so
 * these wrappers can only be used after Start has run. The Confirm button calls ConfirmInput,
 * which runs CheckValidText. If the text passes, the event fires; if it fails, the warning panel
 * shows the message the check chose. _flag_confirmed is shared state that stops repeated
 * confirmation until Show, SetWarning or a failed check clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CanvasScreenInputText_Script : MonoBehaviour {
	
	/// <summary>
	/// Subscribers receive the input after Trim, not the raw field text.
	/// </summary>
	public delegate void InputConfirmed(string newNamesRanking);
	public static event InputConfirmed OnInputConfirmed;

	private GameObject 	_myGO;
	private Transform 	_myTransform;

	private Text 		TopInformationText;
	private Text 		BottomWarningText;
	private Text 		InputText;
	private InputField 	InputFieldText;
	private Button 		ConfirmButton;
	private Text 		_txtConfirmButton;
	private GameObject 	BottomWarningPanel;

	public static CanvasScreenInputText_Script	Instance;
	/// <summary>
	/// Set true as soon as ConfirmInput starts, so repeated clicks do nothing until
	/// ShowCanvasInputText, SetWarningMessage or a failed check resets it.
	/// </summary>
	public bool									_flag_confirmed;



	void Awake () {
		_myGO 		= this.gameObject;
		_myTransform 	= this.transform;

		// The child paths must match the prefab hierarchy; if a path is missing, Find returns null
		// and the GetComponent call throws.
		TopInformationText=_myTransform.Find("ImageMessage/TextMessage").GetComponent<Text>();
		InputText=_myTransform.Find("ImageMessage/InputField/TextName").GetComponent<Text>();
		InputFieldText=_myTransform.Find("ImageMessage/InputField").GetComponent<InputField>();

		BottomWarningText=_myTransform.Find("ImageMessage/BGAlert/TextAlert").GetComponent<Text>();
		BottomWarningPanel=_myTransform.Find("ImageMessage/BGAlert").gameObject;
		ConfirmButton=_myTransform.Find("ImageMessage/ButtonYes").GetComponent<Button>();
		_txtConfirmButton=_myTransform.Find("ImageMessage/ButtonYes/Text").GetComponent<Text>();
	}

	void Start () {
		Instance=this;
		TopInformationText.text=string.Empty;
		InputText.text=string.Empty;
		BottomWarningText.text=string.Empty;
		InputFieldText.text=string.Empty;
		_txtConfirmButton.text=Language.GetText("WORD_CONFIRM");
		ConfirmButton.onClick.AddListener(() => {ConfirmInput();});
		// Deactivated here, and only made visible again by ShowCanvasInputText.
		_myGO.SetActive(false);
	}

	public static void ShowCanvas (string infoText, string defaultInputValue) {
		Instance.ShowCanvasInputText(infoText, defaultInputValue);
	}

	public static void HideCanvas () {
		Instance.HideCanvasInputText();
	}

	public static void SetWarning (string message) {
		Instance.SetWarningMessage(message);
	}

	private void ShowCanvasInputText (string infoText, string defaultInputValue) {		
		_flag_confirmed=false;
		TopInformationText.text=infoText;
		InputFieldText.text=defaultInputValue;
		_myGO.SetActive(true);
	}

	private void HideCanvasInputText () {		
		_myGO.SetActive(false);
	}

	private void SetWarningMessage (string message) {
		// Clears the guard so the player can press Confirm again after the message appears.
		_flag_confirmed = false;
		BottomWarningPanel.SetActive(true);
		BottomWarningText.text=message;
	}

	public bool IsActive () {		
		return _myGO.activeSelf;
	}

	public void ConfirmInput () {
		
		if (!_flag_confirmed) {			
			_flag_confirmed = true;
			if (CheckValidText()) {			
				BottomWarningPanel.SetActive(false);
				if (OnInputConfirmed != null){
					// After a successful confirm the guard stays true, so further clicks are
					// ignored until the popup is shown again or a warning is set.
					OnInputConfirmed(InputText.text.Trim());
				}
			} else {
				// Reset so the player can edit and retry; CheckValidText has already written the
				// warning text.
				_flag_confirmed=false;
				BottomWarningPanel.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Checks run in order: allowed characters on the trimmed text, then removing digits 0 to 8 and
	/// turning 9 into 2, then the bad-word and length checks. For example, "Boss12345" becomes
	/// "Boss" (length 4, passes), and "a1b2" becomes "ab" (length 2, fails the minimum).
	/// </summary>
	private bool CheckValidText () {
	
		string buffer = InputText.text.Trim();

		// CHECK SPECIAL CHARACTERS
		if(!Renmera_script.ValidTextFormat(buffer, @"^[a-zA-Z0-9 _-]*$")){
			BottomWarningText.text = Language.GetText("POPUP_ASKINPUT_ERROR1");
			return false;
		}

		buffer = buffer.Replace("0", string.Empty)
			.Replace("1", string.Empty)
			.Replace("2", string.Empty)
			.Replace("3", string.Empty)
			.Replace("4", string.Empty)
			.Replace("5", string.Empty)
			.Replace("6", string.Empty);
		buffer = buffer.Replace("7", string.Empty)
			.Replace("8", string.Empty)
			.Replace("9", "2");

		// CHECK INSULT
		if (Renmera_script.CheckBadWord (buffer)) {
			BottomWarningText.text = Language.GetText("POPUP_ASKINPUT_ERROR2");
			return false;
		}

		// LENGTH MIN
		if (buffer.Length < 3) {
			BottomWarningText.text = Language.GetText("POPUP_ASKINPUT_ERROR3", "3");
			return false;
		}

		// LENGTH MAX
		if (buffer.Length > 20) {
			BottomWarningText.text = Language.GetText("POPUP_ASKINPUT_ERROR4", "20");
			return false;
		}
		return true;
	}

}

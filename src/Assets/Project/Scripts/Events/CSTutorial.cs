/*
 * Drives two event tutorials on one overlay: a four-part welcome walkthrough and a one-panel
 * sell-empire prompt. Awake caches child objects by hierarchy path. Start wires the buttons,
 * nudges the pointer hands for some aspect ratios and hides the overlay. Other code calls
 * ShowTutorial with a step number, and a button tap goes to ActionStepTutorial. For the welcome
 * tutorial that schedules Tutorial1_Action, which advances the shared sub-step counter and calls
 * ShowTutorial again. Completion flags are written into the current level's ArrTutorialSteps in
 * player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSTutorial : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently woken instance, so other scripts reach this overlay
	/// without holding a reference.
	/// </summary>
	public static CSTutorial Instance;
	
	private Transform _myTransform;
	private GameObject _myGO;

	/// <summary>
	/// Which part of the welcome tutorial ShowTutorial(1) renders next: 1 to 3 show text and hands,
	/// and 4 finishes the tutorial. Only Tutorial1_Action raises it, and ActionStepTutorial stops
	/// scheduling that once the counter reaches 4.
	/// </summary>
	private int Tutorial1_SubStep;
	private GameObject Tutorial1_Welcome;
	private GameObject Tutorial1_Step_1_2_3;
	private Text Tutorial1_Step_1_2_3_Text;
	private Image Tutorial1_Step_1_2_3_MagnatusImage;
	private Button Tutorial1_Step_1_2_3_ActionButton;
	private Text Tutorial1_Step_1_2_3_ActionButtonText;
	/// <summary>
	/// The plain hands serve every aspect ratio except "43", which gets the ...43 variants;
	/// ShowTutorial picks between them.
	/// </summary>
	private GameObject Tutorial1_Step_1_2_3_ThieveHand;
	private GameObject Tutorial1_Step_1_2_3_ThieveHand43;
	private GameObject Tutorial1_Step_1_2_3_ProgressBarHand;
	private GameObject Tutorial1_Step_1_2_3_ProgressBarHand43;
	
	private GameObject Tutorial2_SellEmpire;
	private GameObject Tutorial2_Hand;
	private GameObject Tutorial2_Hand34;
	private Button Tutorial2_ActionButton;
	private Button Tutorial2_ActionButton34;

	/// <summary>
	/// Captured once in Start and read only by ShowTutorial(1); step 2 and the position tweaks in
	/// Start read MainController directly.
	/// </summary>
	private string _myAspectRatio;

	void Awake()
	{
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;

		// Every path is relative to this object; Find returns null for a missing child, so
		// renaming a child makes the following .gameObject or GetComponent call throw.
		Tutorial1_Welcome = _myTransform.Find ("Background/Tutorial1_Welcome").gameObject;
		Tutorial1_Step_1_2_3 = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3").gameObject;
		Tutorial1_Step_1_2_3_Text = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/Popup/Text").GetComponent<Text> ();
		Tutorial1_Step_1_2_3_MagnatusImage = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/Magnatus").GetComponent<Image> ();
		Tutorial1_Step_1_2_3_ActionButton = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/PlayButton").GetComponent<Button> ();
		Tutorial1_Step_1_2_3_ActionButtonText = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/PlayButton/Text").GetComponent<Text> ();
		Tutorial1_Step_1_2_3_ThieveHand = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/TutorialActionThieves").gameObject;
		Tutorial1_Step_1_2_3_ThieveHand43 = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/TutorialActionThieves43").gameObject;
		Tutorial1_Step_1_2_3_ProgressBarHand = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/TutorialActionProgressBar").gameObject;
		Tutorial1_Step_1_2_3_ProgressBarHand43 = _myTransform.Find ("Background/Tutorial1_Welcome/Step_1_2_3/TutorialActionProgressBar43").gameObject;
		
		Tutorial2_SellEmpire = _myTransform.Find ("Background/Tutorial2_SellEmpire").gameObject;
		Tutorial2_Hand = _myTransform.Find ("Background/Tutorial2_SellEmpire/TutorialAction").gameObject;
		Tutorial2_Hand34 = _myTransform.Find ("Background/Tutorial2_SellEmpire/TutorialAction_34").gameObject;
		// The hands are also the tap targets: both buttons are read from the same two children as
		// the hands above.
		Tutorial2_ActionButton = _myTransform.Find ("Background/Tutorial2_SellEmpire/TutorialAction").GetComponent<Button> ();
		Tutorial2_ActionButton34 = _myTransform.Find ("Background/Tutorial2_SellEmpire/TutorialAction_34").GetComponent<Button> ();
	}

	// Use this for initialization
	void Start ()
	{
		_myAspectRatio = MainController.instance.CurrentAspectRatio;

		Tutorial1_SubStep = 1;
		// This one listener serves all three welcome parts; the sub-step counter, not the button,
		// decides what happens next.
		Tutorial1_Step_1_2_3_ActionButton.onClick.AddListener (delegate() { 
			ActionStepTutorial (1);
		});
		// All hands start hidden; ShowTutorial(1) turns on the right one for sub-steps 2 and 3.
		Tutorial1_Step_1_2_3_ThieveHand.SetActive (false);
		Tutorial1_Step_1_2_3_ThieveHand43.SetActive (false);
		Tutorial1_Step_1_2_3_ProgressBarHand.SetActive (false);
		Tutorial1_Step_1_2_3_ProgressBarHand43.SetActive (false);

		Tutorial2_ActionButton.onClick.AddListener (delegate() {
			SoundManager.instance.Play ("TapButton");
			ActionStepTutorial (2);
		});
		
		Tutorial2_ActionButton34.onClick.AddListener (delegate() {
			SoundManager.instance.Play ("TapButton");
			ActionStepTutorial (2);
		});        

		// Only the plain hands move, never the 43 variants: up 45 units for "200", up 50 for "12",
		// down 40 for "1610". Other ratios keep the layout position. Start runs once, so the shift
		// is applied once.
		if (MainController.instance.CurrentAspectRatio == "200") {
			Tutorial1_Step_1_2_3_ThieveHand.transform.position = new Vector2 (Tutorial1_Step_1_2_3_ThieveHand.transform.position.x,
				Tutorial1_Step_1_2_3_ThieveHand.transform.position.y + 45.0f);
			Tutorial1_Step_1_2_3_ProgressBarHand.transform.position = new Vector2 (Tutorial1_Step_1_2_3_ProgressBarHand.transform.position.x,
				Tutorial1_Step_1_2_3_ProgressBarHand.transform.position.y + 45.0f);
		
		} else if (MainController.instance.CurrentAspectRatio == "12") {
			Tutorial1_Step_1_2_3_ThieveHand.transform.position = new Vector2 (Tutorial1_Step_1_2_3_ThieveHand.transform.position.x,
				Tutorial1_Step_1_2_3_ThieveHand.transform.position.y + 50.0f);
			Tutorial1_Step_1_2_3_ProgressBarHand.transform.position = new Vector2 (Tutorial1_Step_1_2_3_ProgressBarHand.transform.position.x,
				Tutorial1_Step_1_2_3_ProgressBarHand.transform.position.y + 50.0f);
		
		} else if (MainController.instance.CurrentAspectRatio == "1610") {
			Tutorial1_Step_1_2_3_ThieveHand.transform.position = new Vector2 (Tutorial1_Step_1_2_3_ThieveHand.transform.position.x,
				Tutorial1_Step_1_2_3_ThieveHand.transform.position.y - 40.0f);
			Tutorial1_Step_1_2_3_ProgressBarHand.transform.position = new Vector2 (Tutorial1_Step_1_2_3_ProgressBarHand.transform.position.x,
				Tutorial1_Step_1_2_3_ProgressBarHand.transform.position.y - 40.0f);
		}

		// The overlay stays hidden until ShowTutorial is called.
		Hide ();
	}

	public void Show ()
	{
		_myGO.SetActive (true);
	}

	public void Hide ()
	{
		_myGO.SetActive (false);
	}

	public bool IsActive ()
	{
		return _myGO.activeSelf;
	}

	/// <summary>
	/// step is 1-based, so step 1 reads ArrTutorialSteps[0]. Steps beyond the array count as done:
	/// with a two-entry array, IsStepDone(3) returns true without reading anything.
	/// </summary>
	public bool IsStepDone(int step)
	{
		if (step <= MainController.instance.PData.EventLevels [MainController.instance.levelID].ArrTutorialSteps.Length) {
			return MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrTutorialSteps [step - 1];
		}

		return true;
	}

	public void ShowTutorial (int step)
	{
		switch (step) {
		case 1:
			// Blocks re-entry while a part is on screen. ActionStepTutorial deactivates this panel
			// before scheduling the next part, and that is what lets the next call through.
			if (!Tutorial1_Welcome.activeSelf) {
				if (Tutorial1_SubStep == 1) {
					Tutorial1_Step_1_2_3_Text.text = Language.GetText ("EVENT_TUTORIAL_WELCOME_STEP_1");
					Tutorial1_Step_1_2_3_MagnatusImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.BigMagnatus, null);
					Tutorial1_Step_1_2_3_ActionButtonText.text = Language.GetText ("TUTORIAL_GOT_IT");
					Tutorial1_Welcome.SetActive (true);
					Show ();
				
				} else if (Tutorial1_SubStep == 2) {
					Tutorial1_Step_1_2_3_Text.text = Language.GetText ("EVENT_TUTORIAL_WELCOME_STEP_2");
					// Aspect ratio "43" uses the ...43 hand; sub-step 3 hides whichever hand was
					// chosen here and shows the matching progress bar hand.
					if (_myAspectRatio == "43") {
						Tutorial1_Step_1_2_3_ThieveHand43.SetActive (true);
					} else {
						Tutorial1_Step_1_2_3_ThieveHand.SetActive (true);
					}
					Tutorial1_Welcome.SetActive (true);
					Show ();

				} else if (Tutorial1_SubStep == 3) {
					Tutorial1_Step_1_2_3_Text.text = Language.GetText ("EVENT_TUTORIAL_WELCOME_STEP_3");
					if (_myAspectRatio == "43") {
						Tutorial1_Step_1_2_3_ThieveHand43.SetActive (false);
						Tutorial1_Step_1_2_3_ProgressBarHand43.SetActive (true);
					} else {
						Tutorial1_Step_1_2_3_ThieveHand.SetActive (false);
						Tutorial1_Step_1_2_3_ProgressBarHand.SetActive (true);
					}
					Tutorial1_Welcome.SetActive (true);
					Show ();
				}
				else if (Tutorial1_SubStep == 4)
				{
					// Sub-step 4 draws nothing. It marks the first tutorial flag done, starts the
					// two alert animations and hides the overlay; calling ShowTutorial(1) again at
					// 4 repeats the same completion.
					Tutorial1_Step_1_2_3.SetActive (false);
					MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrTutorialSteps[0] = true;
					
					CSMain.instance.NewMenuAlertAnimation(true);

					CSMenu.Instance.NewChallengesAlertAnimation(true);
					
					Tutorial1_Welcome.SetActive (false);
					Hide();
				}
			}
			break;
		case 2:
			if (!Tutorial2_SellEmpire.activeSelf) {
				// Unlike step 1, this reads the live aspect ratio; "43" uses the _34 hand.
				if (MainController.instance.CurrentAspectRatio == "43") {
					Tutorial2_Hand.SetActive (false);
					Tutorial2_Hand34.SetActive (true);
				} else {
					Tutorial2_Hand.SetActive (true);
					Tutorial2_Hand34.SetActive (false);
				}

				Tutorial2_SellEmpire.SetActive (true);
			}
			// Show runs even when the panel was already up, so a repeated call only makes sure the
			// overlay is visible.
			Show ();
			break;
		}        
	}

	/// <summary>
	/// Handles a tap on a tutorial button. Every call ends in Hide, even for a step number with no
	/// case.
	/// </summary>
	public void ActionStepTutorial (int step)
	{
		switch (step) {
		case 1:
			Tutorial1_Welcome.SetActive (false);
			// Taps at sub-steps 1 to 3 schedule Tutorial1_Action 0.1 s later by method name, so
			// that method must keep its name. At 4 nothing is scheduled. Example: a tap at
			// sub-step 3 leads to sub-step 4 and the completion branch.
			if (Tutorial1_SubStep < 4) {
				Invoke ("Tutorial1_Action", 0.1f);
			}
			break;
		case 2:
			// The second tutorial flag is saved before the sell-empire action runs.
			MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrTutorialSteps[1] = true;
			CSMain.instance.EventProgressGUI.SellEmpire(true);
			Tutorial2_SellEmpire.SetActive (false);
			break;
		}
		
		Hide ();
	}

	/// <summary>
	/// Advances the welcome tutorial one part and redraws it; it is reached through Invoke from
	/// ActionStepTutorial.
	/// </summary>
	public void Tutorial1_Action ()
	{
		Tutorial1_SubStep ++;
		ShowTutorial (1);
	}
}

/*
 * Runs a numbered, one-at-a-time tutorial overlay on top of the game screens. ShowTutorialStep
 * fills a step's panel with localized text and activates the overlay, but only while the overlay
 * is hidden. ActionStepTutorial receives "flag_tN" strings, some of them from button listeners
 * added in Start and ShowTutorialStep. It runs the game action for that step, closes the panel,
 * records completion in tutorialStepsState and hides the overlay. Some steps do this through
 * Invoke-delayed aux_ methods that advance a sub-step counter and show the step again.
 * GetQuestStep separately latches seven objectives and writes the current objective text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Tutorial_script : MonoBehaviour {
    
    /// <summary>
    /// Assigned in Awake to whichever component awoke most recently, so if two exist in a scene the
    /// later one replaces the earlier one here.
    /// </summary>
    public static Tutorial_script instance;
    public enum TUTsteps : byte { PLAY_AGAIN = 34 } // a step slot no tutorial panel uses

    /// <summary>
    /// Cached in Awake; Show, Hide and IsActive all toggle or read this object, so its active state
    /// is the single "overlay open" flag that both ShowTutorialStep and ActionStepTutorial test
    /// before doing anything.
    /// </summary>
    private GameObject _myGO;

    /// <summary>
    /// Indexed directly by step number and rebuilt in Awake with _totalTutorialSteps entries, so
    /// valid indices are 0 through 42; a larger or negative step number throws
    /// IndexOutOfRangeException in CheckStepState and in both setters.
    /// </summary>
    [HideInInspector]
    public bool[] tutorialStepsState;

    /// <summary>
    /// Bit mask in which bit i stands for step i; it is read only through CheckOldStepShown and
    /// FlagTranslator. For example, a value of 10 (binary 1010) marks steps 1 and 3.
    /// </summary>
    [HideInInspector]
    public int TutorialStepsShown = 0;

    /// <summary>
    /// Runs from 1 to 4 through step 2. ShowTutorialStep picks the message from it and
    /// ActionStepTutorial picks the action; aux_Tutorial2 is the only place that increments it.
    /// </summary>
    private byte Tutorial2SubStep = 1;
    public ScrollRect BoardGame;

    [Header("Step 1")]
    public GameObject Tutorial1Panel;
    public Text Tutorial1Text;
    private Text _tutorial1ButtonText;

    [Header("Step 2")]
    public GameObject Tutorial2Panel;
    public Text Tutorial2Text;
    /// <summary>
    /// Turned on by a step-2 tap in sub-steps 1 to 3 and turned off again when the step-2 panel is
    /// shown or the step finishes.
    /// </summary>
    public GameObject SubStepBlockingPanel;
    /// <summary>
    /// True from a step-2 tap in sub-steps 1 to 3 until aux_Tutorial2 fires after generator 0's
    /// cycle time; while it is true, ShowTutorialStep(2) leaves the step-2 panel and its text
    /// untouched.
    /// </summary>
    private bool WaitingEndTaskTutorial2 = false;
    public GameObject Tutorial2Action;
    /// <summary>
    /// Scaled to 0.85 in Start when the aspect ratio is "43".
    /// </summary>
    public Transform Tutorial2PopUp;

    [Header("Step 3")]
    public GameObject Tutorial3Panel;
    public Text Tutorial3Text;
    public GameObject Tutorial3Popup;
    public GameObject Tutorial3Action1, Tutorial3Action2;
    /// <summary>
    /// Counts taps in step 3. Value 1 buys the upgrade, 2 and 3 only start work cycles, and 4
    /// finishes the step and moves the counter to 5; after that, further "flag_t3" taps only hide
    /// the overlay.
    /// </summary>
    public byte Tutorial3SubStep = 1;

    [Header("Step 4")]
    public GameObject Tutorial4Panel;
    public Text Tutorial4Text;
    public GameObject Tutorial4Action;
    public Transform Tutorial4PopUp;

    [Header("Step 5")]
    public GameObject Tutorial5Panel;
    public Text Tutorial5Text;
    public GameObject Tutorial5Action;
    public Transform Tutorial5PopUp;

    [Header("Step 6")]
    public GameObject Tutorial6Panel;
    public Text Tutorial6Text;
    public GameObject Tutorial6Popup;
    public Text Tutorial6ButtonText;
    /// <summary>
    /// Only value 1 runs the step-6 action. The action moves it to 2, so later "flag_t6" taps only
    /// hide the overlay.
    /// </summary>
    byte Tutorial6SubStep = 1;

    [Header("Step 7")]
    public GameObject Tutorial7Panel;
    public Text Tutorial7Text;

    [Header("Step 8")]
    public GameObject Tutorial8Panel;
    public GameObject BaseTutorial8;
    public ScrollRect FriendsRequestPanelScroll;
    public Text Tutorial8Text;
    public Animator Tutorial8Animator;

    [Header("Step 9")]
    public GameObject Tutorial9Panel;
    public GameObject BaseTutorial9;
    public Text Tutorial9Text;

    [Header("Step 27")]
    public GameObject Tutorial27Panel;
    public Text Tutorial27Text;
    private Text _tutorial27ButtonText;

    [Header("Step 10")]
    public GameObject Tutorial10Panel;
    public Text Tutorial10Text;
    private Text _tutorial10ButtonText;

    [Header("Step 11")]
    public GameObject Tutorial11Panel;
    public GameObject BaseTutorial11;
    public Text Tutorial11Text;
    public Transform Tutorial11Hand;

    [Header("Step 23 Street")]
    public GameObject Tutorial23Panel_2;
    public Text Tutorial23Text_2;
    public Image Tutorial23Image;
    private Text _tutorial23ButtonText;

    [Header("Step 12 Map Races")]
    public GameObject Tutorial12Panel_1;
    public GameObject Tutorial12Panel_2;
    public Text Tutorial12Text_1_1, Tutorial12Text_1_2, Tutorial12Text_1_3, Tutorial12Text_2, Tutorial12Text_Diamonds, Tutorial12Text_Booster, Tutorial12Text_Chips, Tutorial12Text_Bonds;
    public GameObject ScalablePanel2;
    [HideInInspector]
    public byte Tutorial12SubStep = 1;
    /// <summary>
    /// For the "43" aspect ratio, Start turns the plain action object off and the _34 variant on;
    /// steps 13 through 17 follow the same pattern with their own pair.
    /// </summary>
    public GameObject Tutorial12Action, Tutorial12Action_34;

    [Header("Step 13 Map Races")]
    public GameObject Tutorial13Panel_1;
    public GameObject Tutorial13Panel_2;
    public Text Tutorial13Text_1_1, Tutorial13Text_1_2, Tutorial13Text_1_3, Tutorial13Text_2, Tutorial13Text_Diamonds, Tutorial13Text_Booster, Tutorial13Text_Chips, Tutorial13Text_Bonds;
    public GameObject ScalablePanel3;
    [HideInInspector]
    public byte Tutorial13SubStep = 1;
    public GameObject Tutorial13Action, Tutorial13Action_34;

    [Header("Step 14 Map Races")]
    public GameObject Tutorial14Panel_1;
    public GameObject Tutorial14Panel_2;
    public Text Tutorial14Text_1_1, Tutorial14Text_1_2, Tutorial14Text_1_3, Tutorial14Text_2, Tutorial14Text_Diamonds, Tutorial14Text_Booster, Tutorial14Text_Chips, Tutorial14Text_Bonds;
    public GameObject ScalablePanel4;
    [HideInInspector]
    public byte Tutorial14SubStep = 1;
    public GameObject Tutorial14Action, Tutorial14Action_34;

    [Header("Step 15 Map Races")]
    public GameObject Tutorial15Panel_1;
    public GameObject Tutorial15Panel_2;
    public Text Tutorial15Text_1_1, Tutorial15Text_1_2, Tutorial15Text_1_3, Tutorial15Text_2, Tutorial15Text_Diamonds, Tutorial15Text_Booster, Tutorial15Text_Chips, Tutorial15Text_Bonds;
    public GameObject ScalablePanel5;
    [HideInInspector]
    public byte Tutorial15SubStep = 1;
    public GameObject Tutorial15Action, Tutorial15Action_34;

    [Header("Step 16 Map Races")]
    public GameObject Tutorial16Panel_1;
    public GameObject Tutorial16Panel_2;
    public Text Tutorial16Text_1_1, Tutorial16Text_1_2, Tutorial16Text_1_3, Tutorial16Text_2, Tutorial16Text_Diamonds, Tutorial16Text_Booster, Tutorial16Text_Chips, Tutorial16Text_Bonds;
    public GameObject ScalablePanel6;
    [HideInInspector]
    public byte Tutorial16SubStep = 1;
    public GameObject Tutorial16Action, Tutorial16Action_34;

    [Header("Step 17 Map Races")]
    public GameObject Tutorial17Panel_1;
    public GameObject Tutorial17Panel_2;
    public Text Tutorial17Text_1_1, Tutorial17Text_1_2, Tutorial17Text_1_3, Tutorial17Text_2, Tutorial17Text_Diamonds, Tutorial17Text_Booster, Tutorial17Text_Chips, Tutorial17Text_Bonds;
    public GameObject ScalablePanel7;
    [HideInInspector]
    public byte Tutorial17SubStep = 1;
    public GameObject Tutorial17Action, Tutorial17Action_34;

    [Header("Step 18")]
    public GameObject Tutorial18Panel;
    public Text Tutorial18Text;

    private GameObject Tutorial20Panel;
    private GameObject Tutorial20Popup;
    private Text Tutorial20Text;
    private GameObject Tutorial20Image;
    private GameObject Tutorial20ActionMenu;
    private GameObject Tutorial20ActionShop;
    private GameObject Tutorial20ActionBuy;
    private GameObject Tutorial20ActionShop_34;
    private GameObject Tutorial20ActionBuy_34;
    private Button Tutorial20ActionButton;
    /// <summary>
    /// Seven latched objective flags; index i is objective i in GetQuestStep. Apart from Awake,
    /// nothing here sets a flag back to false, and the first false index is the objective currently
    /// shown. ShowTutorialStep(20) also latches index 5.
    /// </summary>
    private bool[] _questReached = new bool[7];
    [HideInInspector]
    public byte Tutorial20SubStep = 1;

    [Header("Step 21")]
    public GameObject Tutorial21Panel;
    public Text Tutorial21Text;
    public Animator Tutorial21Animator;

    [Header("Step 22")]
    public GameObject Tutorial22Panel;
    public Text Tutorial22Text;
    private Text _tutorial22ButtonText;

    [Header("Step 28")]
    public GameObject Tutorial28Panel;
    public Text Tutorial28Text;

    [Header("Step 29")]
    public GameObject Tutorial29Panel;
    public Text Tutorial29Text;

    private Transform _myTransform;

    public ParticleSystem psQuestAchieved;
    /// <summary>
    /// Index of the objective whose text is displayed. It only moves forward, because it is
    /// replaced only when the newly computed first-unreached index is larger.
    /// </summary>
    private int _currentQuestStep = 0;
    /// <summary>
    /// Result of FindIndex over _questReached, which is -1 once all seven objectives are reached;
    /// -1 never exceeds the current index, so the displayed objective then stays on the last index
    /// it reached.
    /// </summary>
    private int _newQuestStep = 0;

    private GameObject _goTutorial24Panel;
    private Text _txtTutorial24Text;
    private Button _buttonTutorial24Close;
    private Text _txtTutorial24ButtonText;
    
    private GameObject _goTutorial30Panel;
    private Text _txtTutorial30Text;
    private Text _txtTutorial30ButtonText;
    private Button _buttonTutorial30Close;
    
    private GameObject _goTutorial31Panel;
    private Text _txtTutorial31Text;
    private Text _txtTutorial31ButtonText;
    private Button _buttonTutorial31Close;
    
    private GameObject _goTutorial32Panel;
    private Text _txtTutorial32Text;
    private Text _txtTutorial32ButtonText;
    private Button _buttonTutorial32Close;

    [Header("Step 39")]
    private GameObject Tutorial39PanelGO;
    private GameObject Tutorial39PopupGO;
    private Text Tutorial39Text;
    private GameObject Tutorial39ImageGO;
    private GameObject Tutorial39ActionMenuGO;
    private GameObject Tutorial39ActionShop;
    private GameObject Tutorial39ActionBuy;
    private GameObject Tutorial39ActionShop_34;
    private GameObject Tutorial39ActionBuy_34;
    private Button Tutorial39ActionButton;
    [HideInInspector]
    public byte Tutorial39SubStep = 1;

    [Header("Step 40")]
    private GameObject Tutorial40PanelGO;
    private Transform Tutorial40HandTR;
    private Button Tutorial40ActionButton;

    /// <summary>
    /// Length of tutorialStepsState, giving indices 0 to 42, which covers the highest step number
    /// used here, 41 in SetTutorialStepToDone.
    /// </summary>
    private int _totalTutorialSteps = 43;

    /// <summary>
    /// Awake message for initializations.
    /// </summary>
    public void Awake() {
        // Caches the transform and GameObject, then recreates the step array. Any completion flags
        // held before are discarded, so restoring them has to happen after Awake, for example
        // through FlagTranslator or SetTutorialStepDone.
        _myTransform = transform;
        _myGO = gameObject;
        if (instance != this)
        {
            instance = this;
        }
        // A new bool array already holds false in every element; the loops below write false again
        // from index 1 onward.
        tutorialStepsState = new bool[_totalTutorialSteps];
        for (int i = 1; i < _totalTutorialSteps; i++)
        {
            tutorialStepsState[i] = false;
        }
        for (int i = 1; i < _questReached.Length; i++)
        {
            _questReached[i] = false;
        }
    }

    /// <summary>
    /// Start message for initialization
    /// </summary>
    public void Start() {
        // Adjusts the prefab layout once for the current aspect ratio string. "32", "43" and
        // "1610" shrink the step 8, 9 and 11 bases (for example to 0.816, 0.706 or 0.85), and
        // "200"/"12" shift several hands. Any other value keeps the layout as built.
        switch (MainController.instance.CurrentAspectRatio)
        {
            case "32":
                BaseTutorial8.transform.localScale = new Vector3(0.816f, 0.816f, 1);
                BaseTutorial9.transform.localScale = new Vector3(0.816f, 0.816f, 1);
                BaseTutorial11.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel2.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel3.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel4.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel5.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel6.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel7.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                break;
            case "43":
                BaseTutorial8.transform.localScale = new Vector3(0.706f, 0.706f, 1);
                BaseTutorial9.transform.localScale = new Vector3(0.706f, 0.706f, 1);
                BaseTutorial11.transform.localScale = new Vector3(0.77f, 0.77f, 1);
                ScalablePanel2.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel3.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel4.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel5.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel6.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                ScalablePanel7.transform.localScale = new Vector3(0.85f, 0.85f, 1);

                // For "43" the action objects of steps 12 to 17 are swapped for their _34
                // variants; step 20 makes the same choice later, at show time, for its shop and
                // buy hands.
                Tutorial12Action.SetActive(false);
                Tutorial13Action.SetActive(false);
                Tutorial14Action.SetActive(false);
                Tutorial15Action.SetActive(false);
                Tutorial16Action.SetActive(false);
                Tutorial17Action.SetActive(false);
                Tutorial12Action_34.SetActive(true);
                Tutorial13Action_34.SetActive(true);
                Tutorial14Action_34.SetActive(true);
                Tutorial15Action_34.SetActive(true);
                Tutorial16Action_34.SetActive(true);
                Tutorial17Action_34.SetActive(true);

                Tutorial2PopUp.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                // These shifts change world-space positions and run once, in Start. For example,
                // Tutorial2Action moves 30 units down and Tutorial3Action1 100 units up.
                Tutorial2Action.transform.position = new Vector2(Tutorial2Action.transform.position.x, Tutorial2Action.transform.position.y - 30);
                Tutorial3Popup.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                Tutorial3Action1.transform.position = new Vector2(Tutorial3Action1.transform.position.x, Tutorial3Action1.transform.position.y + 100);
                Tutorial3Action2.transform.position = new Vector2(Tutorial3Action2.transform.position.x, Tutorial3Action2.transform.position.y - 30);
                Tutorial4PopUp.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                Tutorial5Action.transform.position = new Vector2(Tutorial5Action.transform.position.x, Tutorial5Action.transform.position.y + 80);
                Tutorial5PopUp.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                break;
            case "1610":
                BaseTutorial8.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                BaseTutorial9.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                BaseTutorial11.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                break;
            // "200" and "12" share one branch. Step 11 applies its own extra hand offset for the
            // same two ratios when it is shown.
            case "200":
            case "12":
                Tutorial2Action.transform.position = new Vector2(Tutorial2Action.transform.position.x, Tutorial2Action.transform.position.y + 20);
                Tutorial3Action2.transform.position = new Vector2(Tutorial3Action2.transform.position.x, Tutorial3Action2.transform.position.y + 20);
                Tutorial5Action.transform.position = new Vector2(Tutorial5Action.transform.position.x, Tutorial5Action.transform.position.y - 20);
                BaseTutorial8.transform.position = new Vector2(BaseTutorial8.transform.position.x, BaseTutorial8.transform.position.y + 80);
                BaseTutorial9.transform.position = new Vector2(BaseTutorial9.transform.position.x, BaseTutorial9.transform.position.y + 100);
                break;
            default: break;
        }
        // Children are found by hierarchy path. If one is renamed or moved, Find returns null and
        // the following .gameObject or GetComponent call throws NullReferenceException during
        // Start.
        _goTutorial24Panel = _myTransform.Find("Background/Tutorial24Panel").gameObject;
        _txtTutorial24Text = _myTransform.Find("Background/Tutorial24Panel/Popup/Text").GetComponent<Text>();
        _buttonTutorial24Close = _myTransform.Find("Background/Tutorial24Panel/CloseButton").GetComponent<Button>();

        _goTutorial30Panel = _myTransform.Find("Background/Tutorial30-Reach30$").gameObject;
        _txtTutorial30Text = _myTransform.Find("Background/Tutorial30-Reach30$/Popup/Text").GetComponent<Text>();
        _txtTutorial30ButtonText = _myTransform.Find("Background/Tutorial30-Reach30$/CloseButton/Text").GetComponent<Text>();
        _buttonTutorial30Close = _myTransform.Find("Background/Tutorial30-Reach30$/CloseButton").GetComponent<Button>();
        
        _goTutorial31Panel = _myTransform.Find("Background/Tutorial31-GetSupervisor").gameObject;
        _txtTutorial31Text = _myTransform.Find("Background/Tutorial31-GetSupervisor/Popup/Text").GetComponent<Text>();
        _txtTutorial31ButtonText = _myTransform.Find("Background/Tutorial31-GetSupervisor/CloseButton/Text").GetComponent<Text>();
        _buttonTutorial31Close = _myTransform.Find("Background/Tutorial31-GetSupervisor/CloseButton").GetComponent<Button>();
        
        _goTutorial32Panel = _myTransform.Find("Background/Tutorial32-CashUpgrades").gameObject;
        _txtTutorial32Text = _myTransform.Find("Background/Tutorial32-CashUpgrades/Popup/Text").GetComponent<Text>();
        _txtTutorial32ButtonText = _myTransform.Find("Background/Tutorial32-CashUpgrades/CloseButton/Text").GetComponent<Text>();
        _buttonTutorial32Close = _myTransform.Find("Background/Tutorial32-CashUpgrades/CloseButton").GetComponent<Button>();

        _tutorial10ButtonText = _myTransform.Find("Background/Tutorial10Panel/PlayButton/Text").GetComponent<Text>();
        _tutorial1ButtonText = _myTransform.Find("Background/Tutorial1Panel/PlayButton/Text").GetComponent<Text>();
        _tutorial22ButtonText = _myTransform.Find("Background/Tutorial22Panel/PlayButton/Text").GetComponent<Text>();
        _tutorial23ButtonText = _myTransform.Find("Background/WelcomeLvl1_2/ButtonOK/Text").GetComponent<Text>();
        _txtTutorial24ButtonText = _myTransform.Find("Background/Tutorial24Panel/CloseButton/Text").GetComponent<Text>();
        _tutorial27ButtonText = _myTransform.Find("Background/Tutorial27Panel/PlayButton/Text").GetComponent<Text>();
        Tutorial20Panel = _myTransform.Find("Background/Tutorial20Panel").gameObject;
        Tutorial20Popup = _myTransform.Find("Background/Tutorial20Panel/Popup").gameObject;
        Tutorial20Text = _myTransform.Find("Background/Tutorial20Panel/Popup/Text").GetComponent<Text>();
        Tutorial20Image = _myTransform.Find("Background/Tutorial20Panel/Image").gameObject;
        Tutorial20ActionMenu = _myTransform.Find("Background/Tutorial20Panel/TutorialActionMenu").gameObject;
        Tutorial20ActionShop = _myTransform.Find("Background/Tutorial20Panel/TutorialActionShop").gameObject;
        Tutorial20ActionBuy = _myTransform.Find("Background/Tutorial20Panel/TutorialActionBuy").gameObject;
        Tutorial20ActionShop_34 = _myTransform.Find("Background/Tutorial20Panel/TutorialActionShop_34").gameObject;
        Tutorial20ActionBuy_34 = _myTransform.Find("Background/Tutorial20Panel/TutorialActionBuy_34").gameObject;
        Tutorial20ActionButton = _myTransform.Find("Background/Tutorial20Panel/ActionButton").GetComponent<Button>();
        // The step 20, 39 and 40 buttons are wired in code here; each sends its own "flag_tN"
        // string to ActionStepTutorial, which acts on it only while the overlay is active.
        Tutorial20ActionButton.onClick.AddListener(() => ActionStepTutorial("flag_t20"));

        Tutorial39PanelGO = _myTransform.Find("Background/Tutorial39Panel").gameObject;
        Tutorial39PopupGO = _myTransform.Find("Background/Tutorial39Panel/Popup").gameObject;
        Tutorial39Text = _myTransform.Find("Background/Tutorial39Panel/Popup/Text").GetComponent<Text>();
        Tutorial39ImageGO = _myTransform.Find("Background/Tutorial39Panel/Image").gameObject;
        Tutorial39ActionMenuGO = _myTransform.Find("Background/Tutorial39Panel/TutorialActionMenu").gameObject;
        Tutorial39ActionShop = _myTransform.Find("Background/Tutorial39Panel/TutorialActionShop").gameObject;
        Tutorial39ActionBuy = _myTransform.Find("Background/Tutorial39Panel/TutorialActionBuy").gameObject;
        Tutorial39ActionShop_34 = _myTransform.Find("Background/Tutorial39Panel/TutorialActionShop_34").gameObject;
        Tutorial39ActionBuy_34 = _myTransform.Find("Background/Tutorial39Panel/TutorialActionBuy_34").gameObject;
        Tutorial39ActionButton = _myTransform.Find("Background/Tutorial39Panel/ActionButton").GetComponent<Button>();
        Tutorial39ActionButton.onClick.AddListener(() => ActionStepTutorial("flag_t39"));

        Tutorial40PanelGO = _myTransform.Find("Background/Tutorial40Panel").gameObject;
        Tutorial40HandTR = _myTransform.Find("Background/Tutorial40Panel/TutorialActionMultiplier");
        Tutorial40ActionButton = _myTransform.Find("Background/Tutorial40Panel/ActionButton").GetComponent<Button>();
        Tutorial40ActionButton.onClick.AddListener(() => ActionStepTutorial("flag_t40"));

        // Leaves the overlay inactive after setup. This matters because ShowTutorialStep ignores
        // every call while IsActive returns true.
        Hide();
    }

    /// <summary>
    /// Copies the legacy bit mask into tutorialStepsState by testing bit i for steps 1 to 31; steps
    /// 32 to 42 are skipped because an int has 32 bits. Bit 31 still works: 1 &lt;&lt; 31 is
    /// int.MinValue, and ANDing with it isolates that bit. Flags are only set, never cleared, so a
    /// step already marked done stays done. Example: TutorialStepsShown = 6 marks steps 1 and 2.
    /// </summary>
    public void FlagTranslator()
    {
        for (int i = 1; i < _totalTutorialSteps; i++)
        {
            if (i < 32 && CheckOldStepShown(1 << i))
            {
                tutorialStepsState[i] = true;
            }
        }
    }

    /// <summary>
    /// Shows text for Step tutorial.
    /// </summary>
    /// <param name="step">Tutorial step.</param>
    public void ShowTutorialStep(int step, Transform objectToTap = null)
    {
        // Calls made while the overlay is already open are dropped, not queued. Each branch sets
        // localized text through Language.GetText and activates that step's panel, and every path
        // ends in Show().
        if (!IsActive())
        {
            if (step == 1)
            {
                Tutorial1Text.text = Language.GetText("TUTORIAL_STEP1_MSG1");
                _tutorial1ButtonText.text = Language.GetText("TUTORIAL_GOT_IT");

                Tutorial1Panel.SetActive(true);
            }
            else if (step == 2)
            {
                // While a step-2 work cycle is still running, nothing inside this branch runs, but
                // the Show() at the end still makes the overlay active.
                if (!WaitingEndTaskTutorial2)
                {
                    Tutorial2Action.SetActive(true);

                    // Sub-step 3 hides the text bubble and clears it. Sub-step 1 inserts the
                    // localized name of the first business. Any other value builds the key from
                    // the counter, for example sub-step 2 gives "TUTORIAL_STEP2_MSG2" and sub-step
                    // 4 gives "TUTORIAL_STEP2_MSG4".
                    if (Tutorial2SubStep == 3)
                    {
                        Tutorial2Text.transform.parent.gameObject.SetActive(false);
                        Tutorial2Text.text = string.Empty;
                    }
                    else
                    {
                        Tutorial2Text.transform.parent.gameObject.SetActive(true);
                        if (Tutorial2SubStep == 1)
                        {
                            Tutorial2Text.text = Language.GetText("TUTORIAL_STEP2_MSG1", Language.GetText("BUSINESS_WORLD_0_0_NAME"));
                        }
                        else
                        {
                            Tutorial2Text.text = Language.GetText("TUTORIAL_STEP2_MSG" + Tutorial2SubStep);
                        }
                    }

                    // Undoes the blocking panel that the step-2 tap turned on while it waited for
                    // the work cycle.
                    SubStepBlockingPanel.SetActive(false);
                    Renmera_script.ScrollOnTop(BoardGame);

                    Tutorial2Panel.SetActive(true);
                }
            }
            else if (step == 3)
            {
                Tutorial3Text.text = Language.GetText("TUTORIAL_STEP3_MSG1");

                Renmera_script.ScrollOnTop(BoardGame);

                Tutorial3Panel.SetActive(true);
            }
            else if (step == 4)
            {
                // Scrolls the board to a normalized vertical position of 0.85, where 1 is the top
                // of a ScrollRect, so the view sits near the top.
                BoardGame.normalizedPosition = new Vector2(0, 0.85f);

                Tutorial4Text.text = Language.GetText("TUTORIAL_STEP4_MSG1", Language.GetText("BUSINESS_WORLD_0_1_NAME"));

                Tutorial4Panel.SetActive(true);
            }
            else if (step == 5)
            {
                Tutorial5Text.text = Language.GetText("TUTORIAL_STEP5_MSG1");

                Renmera_script.ScrollOnTop(BoardGame);

                Tutorial5Panel.SetActive(true);
            }
            else if (step == 6)
            {
                Tutorial6Text.text = Language.GetText("TUTORIAL_STEP6_MSG1");

                Tutorial6Panel.SetActive(true);
            }
            else if (step == 7)
            {
                // The menu section is switched on before the step-7 panel appears.
                AccountManager_Script.instance.MenuSection.SetActive(true);
                Tutorial7Text.text = Language.GetText("TUTORIAL_STEP7_MSG1");

                Tutorial7Panel.SetActive(true);
            }
            else if (step == 8)
            {
                Tutorial8Text.text = Language.GetText("TUTORIAL_STEP8_MSG1");

                Hide();
                // Scrolls the friend-request list to its top before the step-8 panel and its
                // launch animation are shown.
                Renmera_script.ScrollOnTop(FriendsRequestPanelScroll);

                Tutorial8Panel.SetActive(true);
                Tutorial8Animator.SetTrigger(Renmera_script.anim_launch);
            }
            else if (step == 9)
            {
                Tutorial9Text.text = Language.GetText("TUTORIAL_STEP9_MSG1");
                Tutorial9Panel.SetActive(true);
            }
            else if (step == 27)
            {
                _tutorial27ButtonText.text = Language.GetText("TUTORIAL_GOT_IT");
                
                Tutorial27Panel.SetActive(true);
                Tutorial27Text.text = Language.GetText("TUTORIAL_STEP27_MSG1");
            }
            else if (step == 10)
            {
                Tutorial10Text.text = Language.GetText("TUTORIAL_STEP10_MSG1");
                _tutorial10ButtonText.text = Language.GetText("TUTORIAL_IAM");

                Tutorial10Panel.SetActive(true);
            }
            else if (step == 11)
            {
                Tutorial11Text.text = Language.GetText("TUTORIAL_STEP11_MSG1");

                Tutorial11Panel.SetActive(true);
                // The hand gets 100 extra local units of height for the "200" and "12" ratios;
                // this is applied at show time rather than in Start.
                if (Renmera_script.GetAspectRatio() == "200" || Renmera_script.GetAspectRatio() == "12")
                {
                    Tutorial11Hand.localPosition = new Vector3(Tutorial11Hand.localPosition.x, Tutorial11Hand.localPosition.y + 100, 0);
                }
            }
            else if (step == 23)
            {
                // When the team is EVIL, the _LEGAL text and sprite 0 are used; for any other
                // team, the _ILLEGAL text and sprite 1.
                if (MainController.instance.PData.Team == CorporationType.EVIL)
                {
                    Tutorial23Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL1_1_LEGAL");
                    Tutorial23Image.sprite = ImageBank.Instance.WelcomeCharactersSprites[0];
                }
                else
                {
                    Tutorial23Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL1_1_ILLEGAL");
                    Tutorial23Image.sprite = ImageBank.Instance.WelcomeCharactersSprites[1];
                }
                
                _tutorial23ButtonText.text = Language.GetText("BUTTON_OK");

                Renmera_script.ScrollOnTop(BoardGame);

                Tutorial23Panel_2.SetActive(true);
            }
            else if (step == 12)
            {
                // Steps 12 to 17 share this structure and differ only in the level number of the
                // key, which is the step number minus 10: step 12 reads LVL2 and step 17 reads
                // LVL7.
                if (MainController.instance.PData.Team == CorporationType.EVIL)
                {
                    Tutorial12Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL2_2_LEGAL");
                }
                else
                {
                    Tutorial12Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL2_2_ILLEGAL");
                }
                Tutorial12Panel_2.SetActive(true);

            }
            else if (step == 13)
            {
                if (MainController.instance.PData.Team == CorporationType.EVIL)
                {
                    Tutorial13Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL3_2_LEGAL");
                }
                else
                {
                    Tutorial13Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL3_2_ILLEGAL");
                }
                Tutorial13Panel_2.SetActive(true);

            }
            else if (step == 14)
            {
                if (MainController.instance.PData.Team == CorporationType.EVIL)
                {
                    Tutorial14Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL4_2_LEGAL");
                }
                else
                {
                    Tutorial14Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL4_2_ILLEGAL");
                }
                Tutorial14Panel_2.SetActive(true);

            }
            else if (step == 15)
            {
                if (MainController.instance.PData.Team == CorporationType.EVIL)
                {
                    Tutorial15Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL5_2_LEGAL");
                }
                else
                {
                    Tutorial15Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL5_2_ILLEGAL");
                }
                Tutorial15Panel_2.SetActive(true);

            }
            else if (step == 16)
            {
                if (MainController.instance.PData.Team == CorporationType.EVIL)
                {
                    Tutorial16Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL6_2_LEGAL");
                }
                else
                {
                    Tutorial16Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL6_2_ILLEGAL");
                }
                Tutorial16Panel_2.SetActive(true);

            }
            else if (step == 17)
            {
                if (MainController.instance.PData.Team == CorporationType.EVIL)
                {
                    Tutorial17Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL7_2_LEGAL");
                }
                else
                {
                    Tutorial17Text_2.text = Language.GetText("TUTORIAL_WELCOME_LVL7_2_ILLEGAL");
                }
                Tutorial17Panel_2.SetActive(true);

            }
            else if (step == 18)
            {
                Tutorial18Text.text = Language.GetText("TUTORIAL_STEP18_MSG1");
                Tutorial18Panel.SetActive(true);

                // The quests object is hidden while the step-18 panel is shown.
                AccountManager_Script.instance.QuestsObject.SetActive(false);
            }
            else if (step == 20)
            {
                // Showing step 20 latches objective 5 directly, whether or not its supervisor
                // count in GetQuestStep has been met.
                _questReached[5] = true;

                // Sub-step 1 shows the explanation popup. Sub-step 2 replaces it with a hand on
                // the shop, and sub-step 3 with a hand on the buy button.
                if (Tutorial20SubStep == 1)
                {
                    Tutorial20Text.text = Language.GetText("TUTORIAL_STEP20_MSG1");

                    Tutorial20Panel.SetActive(true);
                }
                else if (Tutorial20SubStep == 2)
                {
                    Tutorial20Image.SetActive(false);
                    Tutorial20ActionMenu.SetActive(false);
                    Tutorial20Popup.SetActive(false);
                    // The _34 hand variants are used only when the ratio is exactly "43".
                    if (MainController.instance.CurrentAspectRatio == "43")
                    {
                        Tutorial20ActionShop_34.SetActive(true);
                    } else
                    {
                        Tutorial20ActionShop.SetActive(true);
                    }
                    Tutorial20Panel.SetActive(true);
                }
                else if (Tutorial20SubStep == 3)
                {
                    if (MainController.instance.CurrentAspectRatio == "43")
                    {
                        Tutorial20ActionBuy_34.SetActive(true);
                    } else
                    {
                        Tutorial20ActionBuy.SetActive(true);
                    }
                    // Both shop hands are turned off whatever the ratio, because sub-step 2 turned
                    // on exactly one of them.
                    Tutorial20ActionShop.SetActive(false);
                    Tutorial20ActionShop_34.SetActive(false);
                    Tutorial20Panel.SetActive(true);
                }
            }
            else if (step == 21)
            {
                Tutorial21Text.text = Language.GetText("TUTORIAL_STEP21_MSG1");

                Tutorial21Panel.SetActive(true);
                Tutorial21Animator.SetTrigger(Renmera_script.anim_launch);
                SoundManager.instance.Play("TapButton");
            }
            else if (step == 22)
            {
                _tutorial22ButtonText.text = Language.GetText("TUTORIAL_GOT_IT");
                // The team-choice cost is formatted by niceNumber with the flag arguments given
                // here before it is inserted into the message.
                Tutorial22Text.text = Language.GetText("TUTORIAL_STEP22_MSG1", Renmera_script.niceNumber(AccountManager_Script.TeamChoiceCost, true, true, false, string.Empty, true));

                Tutorial22Panel.SetActive(true);
            }
            else if (step == 24)
            {
                // The text is set now and the overlay is activated by the Show() below, but the
                // step-24 panel itself only appears 0.5 seconds later, when aux_Tutorial24 runs.
                _buttonTutorial24Close.onClick.AddListener(() => ActionStepTutorial("flag_t24"));
                
                _txtTutorial24ButtonText.text = Language.GetText("BUTTON_OK");
                _txtTutorial24Text.text = Language.GetText("TUTORIAL_STEP24_MSG1");
                Invoke("aux_Tutorial24", 0.5f);
            }else if (step == 28)
            {
                Tutorial28Panel.SetActive(true);
                // XXX is replaced by ClientRate times 100 and YYY by ClientRate times 2000; for
                // example, a rate of 0.5 gives 50 and 1000.
                Tutorial28Text.text = Language.GetText("POPUP_UPGRADEBONDSHELP", 
                                                        new string[] { "XXX", "YYY" },
                                                        new string[] { (AccountManager_Script.ClientRate*100).ToString(), (AccountManager_Script.ClientRate*100*20).ToString() });
            }else if(step == 29)
            {
                Tutorial29Panel.SetActive(true);
                Tutorial29Text.text = Language.GetText("TUTORIAL_STEP29_MSG1");
            }else if (step == 30)
            {
                _buttonTutorial30Close.onClick.AddListener(() => ActionStepTutorial("flag_t30"));

                // Steps 30, 31 and 32 insert the same three costs that GetQuestStep uses for
                // objectives 0, 2 and 4: generator 1's current cost, generator 0's supervisor
                // cost, and the first upgrade's cost formatted by niceNumber.
                _txtTutorial30Text.text = Language.GetText("TUTORIAL_STEP30_MSG1",
                                                           AccountManager_Script.instance.ArrGenerators[1].CurrentCost.ToString());
                _txtTutorial30ButtonText.text = Language.GetText("BUTTON_OK");
                _goTutorial30Panel.SetActive(true);
            }
            else if (step == 31)
            {
                _buttonTutorial31Close.onClick.AddListener(() => ActionStepTutorial("flag_t31"));

                _txtTutorial31Text.text = Language.GetText("TUTORIAL_STEP31_MSG1",
                                                           AccountManager_Script.instance.ArrGenerators[0].SupervisorCost.ToString());
                _txtTutorial31ButtonText.text = Language.GetText("BUTTON_OK");
                _goTutorial31Panel.SetActive(true);
            }
            else if (step == 32)
            {
                _buttonTutorial32Close.onClick.AddListener(() => ActionStepTutorial("flag_t32"));

                _txtTutorial32Text.text = Language.GetText("TUTORIAL_STEP32_MSG1",
                                                           Renmera_script.niceNumber(AccountManager_Script.instance.ArrUpgradesScript[0].BuyableElement.Cost, true, true, true, string.Empty, true));
                _txtTutorial32ButtonText.text = Language.GetText("BUTTON_OK");
                _goTutorial32Panel.SetActive(true);
            }

            // Runs for every step number, including numbers that match no branch above.
            Show();
        }
    }

    /// <summary>
    /// Executes action specified in 'step' parameter.
    /// </summary>
    /// <param name="step">Tutorial step Action.</param>
    public void ActionStepTutorial(string step)
    {
        // Taps are ignored unless the overlay is open. Most branches follow the same order: hide
        // the step panel, set tutorialStepsState[N], hide the overlay, then record an analytics
        // step.
        if (IsActive())
        {
            if (step == "flag_t1")
            {
                Tutorial1Panel.SetActive(false);
                Renmera_script.ScrollOnTop(BoardGame);
                tutorialStepsState[1] = true;
                Hide();
            }
            else if (step == "flag_t2")
            {
                if (Tutorial2SubStep == 1)
                {
                    // In sub-steps 1 to 3, a tap blocks further input and starts generator 0, then
                    // schedules aux_Tutorial2 after that generator's current cycle time. The
                    // overlay stays active during the wait, so ShowTutorialStep cannot open any
                    // other step until aux_Tutorial2 hides it.
                    WaitingEndTaskTutorial2 = true;
                    SubStepBlockingPanel.SetActive(true);
                    Tutorial2Panel.SetActive(false);
                    AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                    Tutorial2Text.text = Language.GetText("TUTORIAL_STEP2_MSG2");
                    // Invoke looks the method up by name when it fires, so renaming aux_Tutorial2
                    // breaks this delay without a compile error.
                    Invoke("aux_Tutorial2", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
                }else if (Tutorial2SubStep == 2)
                {
                    WaitingEndTaskTutorial2 = true;
                    SubStepBlockingPanel.SetActive(true);
                    Tutorial2Panel.SetActive(false);
                    AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                    Tutorial2Text.text = Language.GetText("TUTORIAL_STEP2_MSG3");
                    Invoke("aux_Tutorial2",(float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
                }
                else if (Tutorial2SubStep == 3)
                {
                    WaitingEndTaskTutorial2 = true;
                    SubStepBlockingPanel.SetActive(true);
                    Tutorial2Panel.SetActive(false);
                    AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                    Tutorial2Text.text = Language.GetText("TUTORIAL_STEP2_MSG4");
                    Invoke("aux_Tutorial2", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
                }
                else if (Tutorial2SubStep == 4)
                {
                    // Sub-step 4 ends step 2: it clears the wait flag and the blocking panel, runs
                    // one more work cycle, records the step and closes the overlay.
                    WaitingEndTaskTutorial2 = false;
                    SubStepBlockingPanel.SetActive(false);
                    Tutorial2Panel.SetActive(false);
                    AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                    tutorialStepsState[2] = true;
                    Hide();

                    AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.FIRSTDOLLARS);
                    
                }
            }
            else if (step == "flag_t3")
            {
                if (Tutorial3SubStep == 1)
                {
                    // The first tap buys generator 0's upgrade and swaps the first action hand for
                    // the second.
                    AccountManager_Script.instance.ArrGeneratorsScript[0].BuyUpgrade();
                    Tutorial3Popup.SetActive(false);
                    Tutorial3Action1.SetActive(false);
                    Tutorial3Action2.SetActive(true);
                    Tutorial3SubStep++;
                    // This branch runs only while the overlay is active, so this
                    // ShowTutorialStep(3) call finds IsActive true and returns with no change. The
                    // Hide below then closes the overlay and leaves Tutorial3Panel active for the
                    // next time step 3 is shown.
                    ShowTutorialStep(3);
                }
                else if (Tutorial3SubStep > 1 && Tutorial3SubStep < 4)
                {
                    // Sub-steps 2 and 3 only start a work cycle and advance the counter.
                    Tutorial3SubStep++;
                    AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                }
                else if (Tutorial3SubStep == 4)
                {
                    // The fourth tap moves the counter to 5 and records the step, so later taps
                    // fall through to the Hide below.
                    Tutorial3SubStep++;
                    AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                    Tutorial3Panel.SetActive(false);
                    tutorialStepsState[3] = true;
                    AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.FIRSTUPGRADE);
                }
                // Runs for every sub-step value, including values past 4.
                Hide();
            }
            else if (step == "flag_t4")
            {
                // Step 4 buys generator 1 and step 5 buys generator 0's supervisor, in each case
                // before the step is recorded.
                AccountManager_Script.instance.ArrGeneratorsScript[1].BuyGenerator();
                Tutorial4Panel.SetActive(false);
                tutorialStepsState[4] = true;
                Hide();
                AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.OPENBUSINESS);
            }
            else if (step == "flag_t5")
            {
                Tutorial5Panel.SetActive(false);
                AccountManager_Script.instance.ArrGeneratorsScript[0].BuySupervisor();
                tutorialStepsState[5] = true;
                Hide();
                AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.OPENMANAGER);
            }
            else if (step == "flag_t6")
            {
                if (Tutorial6SubStep == 1)
                {
                    Tutorial6Popup.SetActive(false);
                    // setGlobalMultiplier is called three times in a row, and then the button
                    // label is set to the literal text MAX.
                    AccountManager_Script.instance.setGlobalMultiplier();
                    AccountManager_Script.instance.setGlobalMultiplier();
                    AccountManager_Script.instance.setGlobalMultiplier();
                    AccountManager_Script.instance.PlaySound("TapMultiplier");
                    Tutorial6ButtonText.text = "MAX";
                    Tutorial6SubStep++;
                    Tutorial6Panel.SetActive(false);
                    tutorialStepsState[6] = true;
                    AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.SHOWBULK);
                }
                Hide();
            }
            else if (step == "flag_t7")
            {
                //Menu
                CanvasScreenMenu_script.Instance.Show();
                // Step 7 swaps the main canvas for the menu screen before the step is recorded.
                CanvasScreenCanvas_script.Instance.Hide();
                AccountManager_Script.instance.PlaySound("TapButton");
                Tutorial7Panel.SetActive(false);
                tutorialStepsState[7] = true;
                Hide();
                AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.ENTERMENU);
            }
            else if (step == "flag_t8")
            {
                Tutorial8Panel.SetActive(false);
                tutorialStepsState[8] = true;
                // Accepts the bot friend request with id 1 and records the step. The overlay stays
                // open until aux_Tutorial8 hides it 0.5 seconds later and opens the chips screen.
                CanvasScreenSocial_script.instance.AcceptBotFriendRequest(1);
                Invoke("aux_Tutorial8", 0.5f);
            }
            else if (step == "flag_t9")
            {
                // Sends all chips and records step 9; the deals tab opens 0.5 seconds later
                // through aux_Tutorial9.
                CanvasScreenSocial_script.instance.SendAllChips();
                Tutorial9Panel.SetActive(false);
                tutorialStepsState[9] = true;
                Invoke("aux_Tutorial9", 0.5f);
                AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.ENTERSOCIAL);
            }else if (step == "flag_t27")
            {   
                // The step-27 panel is not closed here; aux_Tutorial10 closes it after 0.5 seconds
                // and records step 27.
                Invoke("aux_Tutorial10", 0.5f);
            }
            else if (step == "flag_t10")
            {
                Tutorial10Panel.SetActive(false);
                tutorialStepsState[10] = true;
                Hide();
                AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.ENTERRANKING);
            }
            else if (step == "flag_t11")
            {
                SoundManager.instance.Play("TapButton");
                Tutorial11Panel.SetActive(false);
                tutorialStepsState[11] = true;
                // Turns off the sell-empire alert animation on the menu, then swaps the menu
                // screen for the sell-empire screen.
                CanvasScreenMenu_script.Instance.NewSellEmpireAlertAnimation(false);
                CanvasScreenSellEmpire_script.Instance.Show();
                CanvasScreenMenu_script.Instance.Hide();
                Hide();
            }
            else if (step == "flag_t23")
            {
                Tutorial23Panel_2.SetActive(false);
                // Dismissing step 23 also starts one work cycle of generator 0.
                AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                tutorialStepsState[23] = true;
                Hide();
            }
            else if (step == "flag_t12")
            {
                // Steps 12 to 17 share this pattern. Each starts generator 0, closes its panel and
                // keeps the overlay open for that generator's current cycle time, and the matching
                // aux_Tutorial method then records the step and hides the overlay.
                AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                Tutorial12Panel_2.SetActive(false);
                Invoke("aux_Tutorial12", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
            }
            else if (step == "flag_t13")
            {
                AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                Tutorial13Panel_2.SetActive(false);
                Invoke("aux_Tutorial13", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
            }
            else if (step == "flag_t14")
            {
                AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                Tutorial14Panel_2.SetActive(false);
                Invoke("aux_Tutorial14", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
            }
            else if (step == "flag_t15")
            {
                AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                Tutorial15Panel_2.SetActive(false);
                Invoke("aux_Tutorial15", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
            }
            else if (step == "flag_t16")
            {
                AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                Tutorial16Panel_2.SetActive(false);
                Invoke("aux_Tutorial16", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
            }
            else if (step == "flag_t17")
            {
                AccountManager_Script.instance.ArrGeneratorsScript[0].StartWorkCycle();
                Tutorial17Panel_2.SetActive(false);
                Invoke("aux_Tutorial17", (float)AccountManager_Script.instance.GetArrGenerator(0).CurrentTime);
            }
            else if (step == "flag_t18")
            {
                SoundManager.instance.Play("TapButton");
                // Step 18 hides the main canvas and plays the comic choice screen.
                CanvasScreenCanvas_script.Instance.Hide();
                CanvasScreenComicChoice_script.Instance.Play();
                Tutorial18Panel.SetActive(false);
                Hide();
            }
            else if (step == "flag_t20")
            {
                // Step 20 walks three screens. Menu opens after sub-step 1, the investments shop
                // after sub-step 2, and sub-step 3 buys the booster.
                if (Tutorial20SubStep == 1)
                {
                    Tutorial20Panel.SetActive(false);
                    CanvasScreenMenu_script.Instance.Show();
                    CanvasScreenCanvas_script.Instance.Hide();
                    // The counter is incremented before the Invoke, so aux_Tutorial20 reads the
                    // next sub-step when it re-shows step 20.
                    Tutorial20SubStep++;
                    Invoke("aux_Tutorial20", 0.5f);
                }
                else if (Tutorial20SubStep == 2)
                {
                    Tutorial20Panel.SetActive(false);
                    CanvasScreenShop_script.Instance.ShowInvestments();
                    CanvasScreenMenu_script.Instance.Hide();
                    Tutorial20SubStep++;
                    Invoke("aux_Tutorial20", 0.5f);
                }
                else if (Tutorial20SubStep == 3)
                {
                    Tutorial20Panel.SetActive(false);
                    // Buys the "timetravel_24" booster with the second argument set to true and
                    // moves the counter to 4, which no step-20 branch handles.
                    ShopController.Instance.buyBooster("timetravel_24",true);
                    Tutorial20SubStep++;
                    Hide();
                    AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.TIMETRAVEL);
                }
            }
            else if (step == "flag_t21")
            {
                Tutorial21Panel.SetActive(false);
                tutorialStepsState[21] = true;
                // Records step 21 and opens the choice screen; 0.5 seconds later, aux_Tutorial21
                // hides the overlay and shows step 22.
                CanvasScreenChoice_script.Instance.Show(true);
                CanvasScreenCanvas_script.Instance.Hide();

                AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.NEXTLEVELADVISE);
                Invoke("aux_Tutorial21", 0.5f);
            }
            else if (step == "flag_t22")
            {
                Tutorial22Panel.SetActive(false);
                tutorialStepsState[22] = true;
                Hide();
            }
            else if (step == "flag_t24")
            {
                
                // Steps 24 and 28 to 32 only close their panel, record the step and hide the
                // overlay.
                _goTutorial24Panel.SetActive(false);
                tutorialStepsState[24] = true;
                Hide();
            }
            else if (step == "flag_t28")
            {
                Tutorial28Panel.SetActive(false);
                tutorialStepsState[28] = true;
                Hide();

                AnalyticController.instance.SaveTutorialStepAnalytic(AnalyticController.TUTORIAL_STEPS.SELLEMPIRE);
            }
            else if (step == "flag_t29")
            {
                Tutorial29Panel.SetActive(false);
                tutorialStepsState[29] = true;
                Hide();
            }
            else if (step == "flag_t30")
            {
                _goTutorial30Panel.SetActive(false);
                tutorialStepsState[30] = true;
                Hide();
            }else if (step == "flag_t31")
            {
                _goTutorial31Panel.SetActive(false);
                tutorialStepsState[31] = true;
                Hide();
            }else if (step == "flag_t32")
            {
                _goTutorial32Panel.SetActive(false);
                tutorialStepsState[32] = true;
                Hide();
            }
        }
    }
    
    /// <summary>
    /// Marks a step done like SetTutorialStepDone, but steps 33 and 41 also call
    /// NewVideoAdAlertAnimation(false) on the main canvas first. A step number outside 0 to 42
    /// throws after that call has run.
    /// </summary>
    public void SetTutorialStepToDone(int stepNumber)
    {
        switch(stepNumber){
        case 33:
        case 41:
            CanvasScreenCanvas_script.Instance.NewVideoAdAlertAnimation(false);
        break;
        }
        tutorialStepsState[stepNumber]=true;
    }

    /// <summary>
    /// Returns true when any bit of the given mask is also set in TutorialStepsShown. For example,
    /// a mask of 8 (step 3) against a stored value of 12 gives 8, which is not zero, so the result
    /// is true.
    /// </summary>
    public bool CheckOldStepShown(int step)
    {
        if ((TutorialStepsShown & step) == 0)
        {
            //Step not Completed.
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Reads the flag for one step; there is no bounds check, so indices outside 0 to 42 throw.
    /// </summary>
    public bool CheckStepState(int stepNum)
    {
        return tutorialStepsState[stepNum];
    }

    /// <summary>
    /// Same write as SetTutorialStepToDone, without the video-ad side effect.
    /// </summary>
    public void SetTutorialStepDone(int stepNum)
    {
        tutorialStepsState[stepNum] = true;
    }

    /// <summary>
    /// Order matters here. The counter advances, the wait flag clears so the panel can show again,
    /// and Hide runs before ShowTutorialStep because a call made while the overlay is open is
    /// dropped. Example: a tap in sub-step 1 leads here, the counter becomes 2, and the
    /// "TUTORIAL_STEP2_MSG2" text is shown.
    /// </summary>
    void aux_Tutorial2()
    {
        Tutorial2SubStep++;
        WaitingEndTaskTutorial2 = false;
        Hide();
        ShowTutorialStep(2);
    }

    /// <summary>
    /// Closes the overlay before the chips screen opens.
    /// </summary>
    void aux_Tutorial8()
    {
        Hide();
        CanvasScreenSocial_script.instance.ShowChipsScreen();
    }

    /// <summary>
    /// Closes the overlay before the deals tab opens.
    /// </summary>
    void aux_Tutorial9()
    {
        Hide();
        CanvasScreenSocial_script.instance.ShowDealsTab();
    }

    /// <summary>
    /// Completes step 27, not step 10: it hides the overlay, closes the step-27 panel and records
    /// index 27.
    /// </summary>
    void aux_Tutorial10()
    {
        Hide();
        
        Tutorial27Panel.SetActive(false);
        tutorialStepsState[27] = true;
    }

    /// <summary>
    /// Invoked after generator 0's cycle time; aux_Tutorial13 through aux_Tutorial17 do the same
    /// for their own index.
    /// </summary>
    void aux_Tutorial12()
    {
        tutorialStepsState[12] = true;
        Hide();
    }

    void aux_Tutorial13()
    {
        tutorialStepsState[13] = true;
        Hide();
    }

    void aux_Tutorial14()
    {
        tutorialStepsState[14] = true;
        Hide();
    }

    void aux_Tutorial15()
    {
        tutorialStepsState[15] = true;
        Hide();
    }

    void aux_Tutorial16()
    {
        tutorialStepsState[16] = true;
        Hide();
    }

    void aux_Tutorial17()
    {
        tutorialStepsState[17] = true;
        Hide();
    }

    /// <summary>
    /// Hide must come first so ShowTutorialStep is accepted. At sub-step 2, the first call opens
    /// the overlay, so the else-branch call that follows finds IsActive true and returns. At
    /// sub-step 3, only the call that passes the shop transform runs.
    /// </summary>
    void aux_Tutorial20()
    {
        Hide();
        if (Tutorial20SubStep == 2)
        {
            ShowTutorialStep(20, CanvasScreenMenu_script.Instance.GetButtonTransforms("investments"));
        }
        if (Tutorial20SubStep == 3)
        {
            ShowTutorialStep(20, CanvasScreenShop_script.Instance.GetButtonTransforms("timetravel_24"));
        }else
        {
            ShowTutorialStep(20);
        }
    }

    /// <summary>
    /// Hides the overlay so that the ShowTutorialStep(22) call is accepted.
    /// </summary>
    void aux_Tutorial21()
    {
        Hide();
        
        ShowTutorialStep(22);
    }

    /// <summary>
    /// Shows the step-24 panel after its 0.5-second delay; the overlay was already activated when
    /// step 24 was shown.
    /// </summary>
    void aux_Tutorial24()
    {
        _goTutorial24Panel.SetActive(true);
    }

    /// <summary>
    /// Updates business objective when conditions are met. 
    /// </summary>
    public void GetQuestStep(bool shotParticles = false)
    {
        // The cost inserted into the objective text depends on the objective index at entry. Index
        // 0 uses generator 1's cost, 2 uses generator 0's supervisor cost, and 4 uses the first
        // upgrade's cost through niceNumber. Any other index leaves cost empty, and the text is
        // then built without an argument.
        string cost;
        
        if(_currentQuestStep == 0)
        {
            cost = AccountManager_Script.instance.ArrGenerators[1].CurrentCost.ToString();
        }else if(_currentQuestStep == 2)
        {
            cost = AccountManager_Script.instance.ArrGenerators[0].SupervisorCost.ToString();
        }else if(_currentQuestStep == 4)
        {
            cost = Renmera_script.niceNumber(AccountManager_Script.instance.ArrUpgradesScript[0].BuyableElement.Cost, true, true, true, string.Empty, true);
        }else
        {
            cost = string.Empty;
        }
        
        // Objective 0 latches once the current amount can pay for generator 1.
        if (AccountManager_Script.CurrentAmount >= AccountManager_Script.instance.ArrGenerators[1].CurrentCost && _questReached[0] == false)
        {
            _questReached[0] = true;
            shotParticles = true;
        }
        // Objective 1 latches when any generator reaches 25 or more upgrades.
        if (_questReached[1] == false)
        {
            for (int i = 0; i < AccountManager_Script.instance.ArrGenerators.Length;i++)
            {
                if (AccountManager_Script.instance.ArrGenerators[i].TotalUpgrades >= 25)
                {
                    _questReached[1] = true;
                    shotParticles = true;
                }
            }
        }
        // Objective 2 latches once the current amount covers generator 0's supervisor.
        if(AccountManager_Script.CurrentAmount >= AccountManager_Script.instance.ArrGenerators[0].SupervisorCost && _questReached[2] == false)
        {
            _questReached[2] = true;
            shotParticles = true;
        }
        // Objective 3 needs the enabled panels of generators 0, 1 and 2 to be active at the same
        // time.
        if(AccountManager_Script.instance.ArrGeneratorsScript[0].EnabledPanel.activeSelf &&
           AccountManager_Script.instance.ArrGeneratorsScript[1].EnabledPanel.activeSelf &&
           AccountManager_Script.instance.ArrGeneratorsScript[2].EnabledPanel.activeSelf && _questReached[3] == false)
        {
            _questReached[3] = true;
            shotParticles = true;
        }
        // Objective 4 latches once the current amount covers the first upgrade's cost.
        if(AccountManager_Script.CurrentAmount >= AccountManager_Script.instance.ArrUpgradesScript[0].BuyableElement.Cost && _questReached[4] == false)
        {
            _questReached[4] = true;
            shotParticles = true;
        }
        // Objective 5 counts generators with an active supervisor and needs at least 4. For
        // example, supervisors on generators 0, 1, 2 and 3 give j = 4 and latch it.
        if (_questReached[5] == false)
        {
            int j = 0;
            for(int i = 0; i < AccountManager_Script.instance.ArrGeneratorsScript.Length; i++)
            {
                if (AccountManager_Script.instance.ArrGeneratorsScript[i].GetGenerator().SupervisorActive)
                {
                    j++;
                }
            }
            if(j >= 4)
            {
                _questReached[5] = true;
                shotParticles = true;
            }
        }
        // Objective 6 compares the total amount, not the current amount, against 3,000,000,000.
        if (AccountManager_Script.TotalAmount >= 3000000000 && _questReached[6] == false)
        {
            _questReached[6] = true;
            shotParticles = true;
        }
        


        // The first false flag becomes the new objective. For example, flags T,T,F,F,F,F,F give 2,
        // even if a later flag such as 6 is already true.
        _newQuestStep = Array.FindIndex(_questReached, x => x == false);
        if(_currentQuestStep < _newQuestStep)
        {
            // Particles play only when the objective moves forward and either a flag latched in
            // this call or the caller passed true. The sound additionally needs the splash screen
            // inactive and the main canvas active.
            if (shotParticles)
            {
                psQuestAchieved.Play();
                if (!CanvasScreenSplash_script.Instance.IsActive() && CanvasScreenCanvas_script.Instance.IsActive())
                {
                    SoundManager.instance.Play("QuestAchieved");
                }
            }
            _currentQuestStep = _newQuestStep;
        }
        // The key is "OBJECTIVE_" plus the index, for example "OBJECTIVE_2", formatted with the
        // cost when one was chosen.
        if(string.IsNullOrEmpty(cost))
        {
            AccountManager_Script.instance.QuestText.text = Language.GetText("OBJECTIVE_" + _currentQuestStep);
        }
        else
        {
            AccountManager_Script.instance.QuestText.text = Language.GetText("OBJECTIVE_" + _currentQuestStep, cost);
        }
    }

    /// <summary>
    /// Opens the overlay; ShowTutorialStep calls it at the end of every accepted call.
    /// </summary>
    public void Show()
    {
        _myGO.SetActive(true);
    }

    /// <summary>
    /// Closes the overlay, which lets the next ShowTutorialStep call through and makes
    /// ActionStepTutorial ignore taps.
    /// </summary>
    public void Hide()
    {
        _myGO.SetActive(false);
    }

    /// <summary>
    /// Uses activeSelf, so it reports this object's own flag even when a parent is inactive.
    /// </summary>
    public bool IsActive()
    {
        return _myGO.activeSelf;
    }

    /// <summary>
    /// Positioning the hand in the required step of the tutorial, to point at what you want to point at.
    /// </summary>
    /// <param name="hand">Graphic asset for hand in the tutorial</param>
    /// <param name="destiny">Transform of object to point at.</param>
    void HandPositioning(Transform hand, Transform destiny)
    {
        // Copies the target's anchors and pivot before the world position, so the hand's pivot
        // lands on the same point as the target's pivot. Both transforms need a RectTransform, or
        // the property writes below throw NullReferenceException.
        RectTransform rectHand = hand.GetComponent<RectTransform>();
        RectTransform rectDestiny = destiny.GetComponent<RectTransform>();
        
        rectHand.anchorMax = rectDestiny.anchorMax;
        rectHand.anchorMin = rectDestiny.anchorMin;
        rectHand.pivot = rectDestiny.pivot;

        rectHand.position = rectDestiny.position;
        
    }
}

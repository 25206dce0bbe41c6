/*
 * Runs a business-map screen. Start sets the layout for the current aspect ratio, fills the
 * localized labels, wires the three buttons and then hides the screen until Show is called. While
 * the screen is visible, a repeating invoke started by Show refreshes the total-cash label, and
 * Close and Hide cancel it. Show scrolls to the stored position for the player's business level
 * and enables the maps up to that level. OpenPresent plays a timed reward sequence that ends in
 * ShowScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenBusiness_script : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake; all showing, hiding and IsActive checks go through this object.
	/// </summary>
	private GameObject _myGO;
    public static CanvasScreenBusiness_script Instance;

    public ScrollRect _myBusinessScrollRect;
    public Transform _myBusinessScrollTR;
    public Transform _topScrollShadows;
    public Button _myButtonClose;

    public GameObject _goPresent;
    public Animator _animPresent;
    public ParticleSystem _psBPresentExplosion;
    public ParticleSystem _psConfettiWin;
    public ParticleSystem _psConfetti;

    public Text _myTotalCashText;
    public Text _txtLifetimeEarnings;
    public Text _myButtonCloseText;

    [Header("Profile")]
    public Transform _topPanel;
    public Button _btnProfile;
    public Text _txtProfileButton;

    [Header("Need help?")]
    public Button _btnNeedHelp;
    public Text _txtNeedHelpButton;

    /// <summary>
    /// Normalized scroll targets indexed by PData.BusinessLevel. Each has four entries, so only
    /// levels 0 to 3 are in range. Both branches of Start fill the two arrays with the same values.
    /// </summary>
    private float[] BusinesPanelPositions;
    private float[] BusinesBarPositions;

    void Awake()
    {
        Instance = this;
        _myGO = gameObject;
    }

    void Start ()
	{
        // Only "43" shrinks the scroll content and flattens the shadows. "200" and "12" only move
        // the top panel down 25 units.
        if (MainController.instance.CurrentAspectRatio == "43")
        {
            _myBusinessScrollTR.localScale = new Vector3(0.85f, 0.85f, 1);
            _topScrollShadows.localScale = new Vector3(1, 0.5f, 1);
            BusinesBarPositions = new float[] { 0.2f, 0.45f, 0.75f, 1f };
            BusinesPanelPositions = new float[] { 0.2f, 0.45f, 0.75f, 1f };
        }
        else
        {
            if (MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
            {
                _topPanel.localPosition += new Vector3(0, -25, 0);
            }

            BusinesBarPositions = new float[] { 0.2f, 0.45f, 0.75f, 1f };
            BusinesPanelPositions = new float[] { 0.2f, 0.45f, 0.75f, 1f };
        }
        
        _myTotalCashText.text = "0";
        _txtLifetimeEarnings.text = Language.GetText("PROFILE_LIFETIME_CASH");
        _myButtonCloseText.text = Language.GetText("CT_CLOSE");
        _txtProfileButton.text = Language.GetText("TITLE_SETTINGS");
        _txtNeedHelpButton.text = Language.GetText("PROFILE_NEED_HELP");

        _myButtonClose.onClick.AddListener(() => { Hide(); });
        // The profile button uses Close rather than Hide, so the canvas screen is not shown before
        // the profile screen opens.
        _btnProfile.onClick.AddListener(() => { Close(); CanvasScreenProfile_script.Instance.Show(); });
        _btnNeedHelp.onClick.AddListener(() => { CanvasScreenProfile_script.Instance.SendHelpEmail(); });

        // Deactivated here and not in Awake, so Instance is already set before other scripts call
        // Show.
        _myGO.SetActive(false);
    }

    void CustomUpdate()
    {
        // Called once a second by the InvokeRepeating in Show.
        _myTotalCashText.text = Renmera_script.niceNumber(AccountManager_Script.TotalAmount, true, true, true, string.Empty, true);
    }

    public void moveToNextLevelMap()
    {
        // Each call covers a quarter of the remaining distance and reschedules itself every 0.05 s
        // until within 0.001. For example, going from 0.2 to 0.45 takes 20 steps, because 0.25 ×
        // 0.75^20 ≈ 0.0008, which is about one second.
        _myBusinessScrollRect.verticalNormalizedPosition = Mathf.Lerp(_myBusinessScrollRect.verticalNormalizedPosition, BusinesPanelPositions[MainController.instance.PData.BusinessLevel], 0.25f);
        if (Mathf.Abs(_myBusinessScrollRect.verticalNormalizedPosition - BusinesPanelPositions[MainController.instance.PData.BusinessLevel]) < 0.001f)
        {
            CancelInvoke("moveToNextLevelMap");
        }
        else
        {
            Invoke("moveToNextLevelMap", 0.05f);
        }
    }

    public void Show()
    {
        _goPresent.SetActive(false);
        _animPresent.speed = 0;
        _myGO.SetActive(true);

        InvokeRepeating("CustomUpdate", 0, 1);
        // A slider value of 1 or more selects the panel positions; otherwise the bar positions are
        // used.
        if (AccountManager_Script.instance.BusinessLevelSlider.value >= 1)
        {
            _myBusinessScrollRect.verticalNormalizedPosition = BusinesPanelPositions[MainController.instance.PData.BusinessLevel];
        }
        else
        {
            _myBusinessScrollRect.verticalNormalizedPosition = BusinesBarPositions[MainController.instance.PData.BusinessLevel];
        }
        // Maps 0 through BusinessLevel inclusive are enabled. Higher entries are not touched, so
        // they are not disabled here.
        for (int i = 0; i < AccountManager_Script.instance.ArrBusinessScript.Length; i++)
        {
            if (i <= MainController.instance.PData.BusinessLevel)
            {
                AccountManager_Script.instance.ArrBusinessScript[i].EnableMap();
            }
        }
    }

    void Close()
    {
        CancelInvoke("CustomUpdate");
        SoundManager.instance.Play("TapButton");
        _myGO.SetActive(false);
    }

    void Hide()
    {
        CancelInvoke("CustomUpdate");
        SoundManager.instance.Play("TapButton");
        CanvasScreenCanvas_script.Instance.Show();
        _myGO.SetActive(false);
    }

    public bool IsActive()
    {
        return _myGO.activeSelf;
    }

    public void OpenPresent()
    {
        _psBPresentExplosion.Play();
        SoundManager.instance.Play("PresentStars");
        _goPresent.SetActive(true);
        _animPresent.speed = 1;
        // Timeline: the explosion and confetti start at once, the opened sound plays at 1 s, and
        // ShowScore runs at 3.5 s.
        Invoke("OpenPresentSound", 1);
        _psConfettiWin.Play();
        Invoke("ShowScore", 3.5f);
        CanvasScreenCanvas_script.Instance.NewMenuAlertAnimation(false);
        CanvasScreenMenu_script.Instance.NewLevelAlertAnimation(false);
    }

    /// <summary>
    /// With no argument, all three buttons are made interactable together.
    /// </summary>
    public void EnableButtons(bool enable = true)
    {
        _btnNeedHelp.interactable = enable;
        _myButtonClose.interactable = enable;
        _btnProfile.interactable = enable;
    }

    void OpenPresentSound()
    {
        SoundManager.instance.Play("PresentOpened");
    }

    void ShowScore()
    {
        _goPresent.SetActive(false);
        // Reads the entry after the current level, so ArrBusinessScript needs an element at
        // BusinessLevel + 1.
        AccountManager_Script.instance.ArrBusinessScript[MainController.instance.PData.BusinessLevel + 1].ShowPrix();
    }

    /// <summary>
    /// True starts the looping-screen confetti and false stops it. This is separate from the win
    /// confetti played by OpenPresent.
    /// </summary>
    public void Confetti(bool active)
    {
        if (active)
        {
            _psConfetti.Play();
        }
        else
        {
            _psConfetti.Stop();
        }
        
    }
}

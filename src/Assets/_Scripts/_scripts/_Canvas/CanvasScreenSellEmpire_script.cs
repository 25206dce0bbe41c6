/*
 * Runs the screen where the player claims available bonds (clients) in exchange for a profit
 * bonus. Awake caches the child UI elements, Start fills in localized labels, wires the buttons
 * and hides the screen, and Show later reopens it. While the screen is open, a once-per-second
 * CustomUpdate refreshes the counters; Hide, ButtonBack and the claim animation stop it by name. A
 * claim goes through a confirmation popup. The doSellEmpireFX coroutine animates the counters and
 * then opens a congratulation popup whose callback hides this screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenSellEmpire_script : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake so other scripts can reach this screen; a second instance would replace
    /// the reference.
    /// </summary>
    public static CanvasScreenSellEmpire_script Instance;
    private Transform _myTransform, _trTitle, _trCashAmount, _trProfitBonus;
    private GameObject _myGO, _myButtonFBGO;
    private Button _myButtonClose, _myButtonBack, _myButtonHelp, _myButtonClaim, _myButtonFB;
    private Text _myButtonCloseText, _myButtonBackText, _myBondsRatioText, _myBondsFormulaText, _myProfitText, _myProfitBonusText, _myCurrentBondsText, _myBondsToClaim, _myButtomClaimText, _myButtonFBLine1, _myButtonFBLine2, _myTitle;

    /// <summary>
    /// Every path is searched under this object's transform. If a child is missing, Find returns
    /// null and the following GetComponent call throws, so any path here must match the prefab
    /// hierarchy.
    /// </summary>
    void Awake() {
        Instance = this;
        _myTransform = transform;
        _myGO = gameObject;
        _trTitle = _myTransform.Find("ScreenClients/Title");
        _trCashAmount = _myTransform.Find("ScreenClients/ImageTitle");
        _trProfitBonus = _myTransform.Find("ScreenClients/ProfitBonus");
        _myBondsRatioText = _myTransform.Find("ScreenClients/Panel/ButtonClaimClients/txtBondsRatio").GetComponent<Text>();
        _myBondsFormulaText = _myTransform.Find("ScreenClients/Panel/ButtonClaimClients/txtBondsFormula").GetComponent<Text>();
        _myProfitText = _myTransform.Find("ScreenClients/ProfitBonus/ProfitText").GetComponent<Text>();
        _myProfitBonusText = _myTransform.Find("ScreenClients/ProfitBonus/ProfitBonusText").GetComponent<Text>();
        _myCurrentBondsText = _myTransform.Find("ScreenClients/ImageTitle/txtCurrentBonds").GetComponent<Text>();
        _myBondsToClaim = _myTransform.Find("ScreenClients/Panel/ButtonClaimClients/RedPanel/txtBondsToClaim").GetComponent<Text>();
        _myButtonFB = _myTransform.Find("ScreenClients/FBSupport/FBButton").GetComponent<Button>();
        _myButtonFBGO = _myButtonFB.gameObject;
        _myButtonFBLine1 = _myTransform.Find("ScreenClients/FBSupport/FBButton/GetExtratext").GetComponent<Text>();
        _myButtonFBLine2 = _myTransform.Find("ScreenClients/FBSupport/FBButton/FBlogintext").GetComponent<Text>();
        _myButtonClaim = _myTransform.Find("ScreenClients/Panel/ButtonClaimClients/ClaimClientsButton").GetComponent<Button>();
        _myButtonClose = _myTransform.Find("ScreenClients/ButtonClose").GetComponent<Button>();
        _myButtonCloseText = _myTransform.Find("ScreenClients/ButtonClose/Text").GetComponent<Text>();
        _myButtonBack = _myTransform.Find("ScreenClients/ButtonBack").GetComponent<Button>();
        _myButtonBackText = _myTransform.Find("ScreenClients/ButtonBack/Text").GetComponent<Text>();
        _myButtonHelp = _myTransform.Find("ScreenClients/Panel/ButtonClaimClients/ButtonQuest").GetComponent<Button>();
        _myTitle = _myTransform.Find("ScreenClients/Title/Text").GetComponent<Text>();
        _myButtomClaimText = _myTransform.Find("ScreenClients/Panel/ButtonClaimClients/ClaimClientsButton/GetClientstext").GetComponent<Text>();
    }

    /// <summary>
    /// Listeners are added only here, once, so buttons never get duplicate handlers however often
    /// the screen is shown.
    /// </summary>
    void Start() {
        _myButtonBackText.text = Language.GetText("CT_BACK");
        _myButtonCloseText.text = Language.GetText("CT_CLOSE");
        _myBondsFormulaText.text = Language.GetText("BONDS_GROWFORMULA");
        _myProfitBonusText.text = Language.GetText("BONDS_EXTRAPROFIT");
        // ClientRateFB is a fraction and is shown as a percentage, so a rate of 0.1 reads as 10.
        _myButtonFBLine1.text = Language.GetText("BONDS_FBBUTTON_LINE1", (AccountManager_Script.ClientRateFB * 100).ToString());
        _myButtonFBLine2.text = Language.GetText("BONDS_FBBUTTON_LINE2");
        _myButtonClaim.onClick.AddListener(() => { ButtonClaim(); });
        _myButtonClose.onClick.AddListener(() => { ButtonClose(); });
        _myButtonBack.onClick.AddListener(() => { ButtonBack(); });
        _myButtonHelp.onClick.AddListener(() => { ButtonHelp(); });
        _myButtonFB.onClick.AddListener(() => { ButtonFB(); });
        _myTitle.text = Language.GetText("SCREEN_TITLE_SELLEMPIRE");
        _myButtomClaimText.text = Language.GetText("SCREEN_TITLE_SELLEMPIRE");
        // For these two aspect-ratio values, the title, cash block and profit block are moved down
        // by 20, 16 and 18 units respectively.
        if (MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
        {
            _trTitle.position = new Vector2(_trTitle.position.x, _trTitle.position.y - 20);
            _trCashAmount.position = new Vector2(_trCashAmount.position.x, _trCashAmount.position.y - 16);
            _trProfitBonus.position = new Vector2(_trProfitBonus.position.x, _trProfitBonus.position.y - 18);
        }
        // Deactivating last lets Awake and Start finish their setup first, so the screen starts
        // hidden but fully wired.
        _myGO.SetActive(false); 
    }

	/// <summary>
	/// The profit text is reclaimed bonds × ratio × 100; for example, 50 reclaimed at a ratio of
	/// 0.02 shows 100%. The FB button is visible only while the user is not logged in.
	/// </summary>
	void CustomUpdate(){
        _myCurrentBondsText.text = Renmera_script.niceNumber(AccountManager_Script.CurrentClientsReclaimed, showBonds: true, noFraction: true, noCents: false, postText: Language.GetText("WORD_BONDS"), showPlusMinus: false);
        _myBondsToClaim.text = Language.GetText("BONDS_TOCLAIM", Renmera_script.niceNumber(AccountManager_Script.AvailableClients, noFraction: true));
        _myProfitText.text = Renmera_script.niceNumber(AccountManager_Script.CurrentClientsReclaimed * (AccountManager_Script.CalcClientRatio() * 100), noFraction: true, noCents: false, postText: "%");
        _myBondsRatioText.text = (AccountManager_Script.CalcClientRatio()*100).ToString() + Language.GetText("WORD_PERBOND");
        _myButtonFBGO.SetActive(!MainController.instance.BackEnd.IsUserFBLogged());
	}

    public void ShowCalcs() {
        // Tutorial step 28 appears after a one-second delay unless its state check already passes.
        if (!Tutorial_script.instance.CheckStepState(28)) {
            Invoke("ShowTutorial", 1f);
        }
        // Claiming is enabled when the player has claimed before and has at least one bond
        // available, or, on a first claim, only when at least MINBONDS are available. With no
        // lifetime claims and fewer than MINBONDS available, the button stays disabled.
        if 
        (
            (
                AccountManager_Script.TotalLifeTimeClients > 0
                && AccountManager_Script.AvailableClients > 0
            )
            || 
            (
                    AccountManager_Script.TotalLifeTimeClients == 0
                    && AccountManager_Script.AvailableClients >= AccountManager_Script.MINBONDS
            )
        ) {
            _myButtonClaim.interactable = true;
        }
        else {
            _myButtonClaim.interactable = false;
        }
        // Runs immediately and then every second until a CancelInvoke("CustomUpdate") call stops
        // it.
        InvokeRepeating("CustomUpdate",0f,1f);
    }

    void ShowTutorial() {
        Tutorial_script.instance.ShowTutorialStep(28, null);
    }

    public IEnumerator doSellEmpireFX(double fromBondsClaimed, double toBondsClaimed) {
        // The periodic refresh is stopped so it cannot overwrite the animated values.
        CancelInvoke("CustomUpdate");
        int steps = 60;
        double bondsToClaim = toBondsClaimed - fromBondsClaimed;
        double bondsToClaimLeft = bondsToClaim;
        // The difference is spread over 60 frames, with a minimum step of 1. Going from 0 to 600
        // gives steps of 10 and 60 frames; going from 0 to 30 gives steps of 1 and 30 frames.
        double increment = bondsToClaimLeft / steps < 1 ? 1 : bondsToClaimLeft / steps;
        // The ratio is read once, so every animated profit value uses the same multiplier.
        float clientRatio = AccountManager_Script.CalcClientRatio();
        SoundManager.instance.PlayLoop("TapButton2");
        do {
            fromBondsClaimed += increment;
            bondsToClaimLeft -= increment;
            _myCurrentBondsText.text = Renmera_script.niceNumber(fromBondsClaimed, showBonds: true, noFraction: true, noCents: false, postText: Language.GetText("WORD_BONDS"), showPlusMinus: false);
            _myBondsToClaim.text = Language.GetText("BONDS_TOCLAIM", Renmera_script.niceNumber(bondsToClaimLeft, noFraction: true));
            _myProfitText.text = Renmera_script.niceNumber(fromBondsClaimed * (clientRatio * 100), noFraction: true, noCents: false, postText: "%");
            yield return null;
        } while (bondsToClaimLeft >= increment);
        SoundManager.instance.StopPlayLoop();
        // The final texts are taken from the account values rather than the loop variables, which
        // may have stopped short of the target.
        _myCurrentBondsText.text = Renmera_script.niceNumber(AccountManager_Script.CurrentClientsReclaimed, showBonds: true, noFraction: true, noCents: false, postText: Language.GetText("WORD_BONDS"), showPlusMinus: false);
        _myBondsToClaim.text = Language.GetText("BONDS_TOCLAIM", Renmera_script.niceNumber(AccountManager_Script.AvailableClients, noFraction: true));
        _myProfitText.text = Renmera_script.niceNumber(AccountManager_Script.CurrentClientsReclaimed * (clientRatio * 100), noFraction: true, noCents: false, postText: "%");

        SoundManager.instance.Play("SellEmpireSuccess");

        // The popup reports the whole claimed difference. Its callback scrolls the generator list
        // back to the top and hides this screen.
        CanvasScreenSellEmpireCongratz_script.Instance.Show(Language.GetText("POPUP_SOLDEMPIRE", Renmera_script.niceNumber(bondsToClaim, noFraction: true)), () => {
            Renmera_script.ScrollOnTop(AccountManager_Script.instance.ScrollGenerators);
            Hide();
        });
    }

    void ButtonClose() {
        Hide();
    }
    /// <summary>
    /// Opens the menu and stops the refresh, but does not deactivate this object itself.
    /// </summary>
    void ButtonBack() {
        SoundManager.instance.Play("TapButton");
        CanvasScreenMenu_script.Instance.Show();
        CancelInvoke("CustomUpdate");
    }

    void ButtonHelp() {
        SoundManager.instance.Play("TapButton");
        AccountManager_Script.instance.ShowUpgradeBondsHelp();
    }

    void ButtonClaim() {
        // On confirmation, the claim runs, the menu's sell-empire alert animation is turned off,
        // and the achievement is unlocked only if player data doesn't already mark it as earned.
        CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_SELLEMPIRE1", Renmera_script.niceNumber(AccountManager_Script.AvailableClients, noFraction: true)), (object obj) => {
            AccountManager_Script.instance.doClaimClients(obj: true);
            CanvasScreenMenu_script.Instance.NewSellEmpireAlertAnimation(false);
            if (!MainController.instance.PData.ArrMPlatformAchievements["CgkIkO6h7_wcEAIQGw"]) {
                MPlatform_Achievements.Instance.UnlockAchievement("CgkIkO6h7_wcEAIQGw");
            }
        });
    }

    void ButtonFB() {
        AccountManager_Script.instance.FBLogin(false);
    }

    /// <summary>
    /// The button state and the refresh are set up before the object becomes visible.
    /// </summary>
    public void Show() {
        ShowCalcs();
        _myGO.SetActive(true);
    }

    /// <summary>
    /// Returns to the main canvas screen, stops the refresh and deactivates this screen.
    /// </summary>
    public void Hide() {
        SoundManager.instance.Play("TapButton");
        CanvasScreenCanvas_script.Instance.Show();
        CancelInvoke("CustomUpdate");
        _myGO.SetActive(false);
    }

    public bool IsActive() {
        // activeSelf reflects only this object's own flag, not whether its parents are active.
        return _myGO.activeSelf;
    }

} // End of class CanvasScreenSellEmpire_script

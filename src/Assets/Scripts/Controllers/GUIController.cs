#if(UNITY_IOS || UNITY_ANDROID)
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GUIController : MonoBehaviour {
    public event FirstTouch onFirstTouch;
    public delegate void FirstTouch ();
    [HideInInspector]
    #region private members
    public GameObject _tutorial;
    const int VIDEOAD_DIAMONDS = 3;
    private Transform _myTransform;
    private Image _progressBar;
    private Text _timeControl, _countDown, _billCount;
    private Animator _billCountAnimator;
    private GameObject _goWin, _goScorePanel;
    private Text _txtNumberOfTaps, _txtCongratulations, _txtBonusMultiplierStar;
    private Text _txtBonusMultiplier, _txtSecondsToFuture;
    private Transform _secondsToFuture;
    private Text _txtTotalScore;
    const float _addScale = 0.1f;
    const float _totalSteps = 20f;
    private Transform _littlePresent;
    private Vector3 _littlePresentInitalPosition;
    private Transform _bigPresent;
    private Animator _animBigPresent;
    private GameObject _goPresentButton;
    private Button _btnOpenPresent; 
    private Text _txtButtonOpen;
    private Transform _myShineLines, _myShineLines2;
    private ParticleSystem _psBPresentExplosion, _psConfettiWin;
    private GameObject _goLoose;
    private Text _txtLooseTitle, _txtLooseMessage, _txtLooseButtonOK;
    private Button _buttonLooseOK;
    private Button _collectButton;
    private Text _txtButtonCollect;
    private Button _closeButton;
    private Canvas _homeCanvas;
    private Canvas _myCanvas;
    private GameObject _squirrelWilly, _squirrelBilly;
    //Background for the sliding panel with coins
    private RectTransform _rtSquirrel, _rtBillPanel, _rtFlyingBillsPanel, _rtBackground, _rtGround, _rtTreeBack, _rtTreeFront;

    private RectTransform _sackBackBills, _sackFrontBills, _sackBack, _sackFront;
    private GameObject _panelDontTouch, _warningScreen;
    private bool _boolWarning = false;
    private Transform _myScoreLine;
    private Button _panelStartTouchButton;
    private GameObject _popupAdConfirm;
    private Button _popupAdYesButton;
    private Button _popupAdNoButton;
    private Button _popupAdDiamondsButton;
    private Text _popupAdYesText, _popupAdDiamondText,_popupMessageText;
    private bool _isDoubleCollected = false;
    private Text _txtNotEnoughDiamonds;
    private int _tapTimes;
    private int _reward;
    private int _seconds;
    #endregion

    void Awake() {
        _myTransform = this.transform;
        _progressBar = _myTransform.Find("ProgressBar/Fill").GetComponent<Image>();
        _timeControl = _myTransform.Find("Timer/Text").GetComponent<Text>();
        _countDown = _myTransform.Find("Countdown").GetComponent<Text>();
        _billCount = _myTransform.Find("BillCount").GetComponent<Text>();
        _billCountAnimator = _myTransform.Find("BillCount").GetComponent<Animator>();
        
        _goWin = _myTransform.Find("Win").gameObject;

        _goScorePanel = _myTransform.Find("Win/ScorePanel").gameObject;
        _txtNumberOfTaps = _myTransform.Find("Win/ScorePanel/txtNumberTaps").GetComponent<Text>();
        _txtTotalScore = _myTransform.Find("Win/ScorePanel/txtScore").GetComponent<Text>();
        _txtBonusMultiplierStar = _myTransform.Find("Win/ScorePanel/Head/txtBonusStar").GetComponent<Text>();
        _txtBonusMultiplier = _myTransform.Find("Win/ScorePanel/txtBonus").GetComponent<Text>();

        _secondsToFuture = _myTransform.Find("Win/ScorePanel/txtSeconds");
        _txtSecondsToFuture = _secondsToFuture.GetComponent<Text>();

        _txtCongratulations = _myTransform.Find("Win/ScorePanel/Head/txtCongratulations").GetComponent<Text>();

        _psBPresentExplosion = _myTransform.Find("Win/PresentAnimation/Particles/psBPresentHalo").GetComponent<ParticleSystem>();
        _psConfettiWin = _myTransform.Find("Win/PresentAnimation/Particles/psConfettiWin").GetComponent<ParticleSystem>();


        _closeButton = _myTransform.Find("CloseButton").GetComponent<Button>();
        _collectButton = _myTransform.Find("Win/ScorePanel/CollectButton").GetComponent<Button>();
        _txtButtonCollect = _myTransform.Find("Win/ScorePanel/CollectButton/Text").GetComponent<Text>();
        _homeCanvas = _myTransform.Find("/Canvas").GetComponent<Canvas>();
        _myCanvas = _myTransform.parent.GetComponent<Canvas>();

        _squirrelWilly = _myTransform.parent.Find("Squirrel/Willy").gameObject;
        _squirrelBilly = _myTransform.parent.Find("Squirrel/Billy").gameObject;

        _rtSquirrel = _myTransform.parent.Find("Squirrel").GetComponent<RectTransform>();
        _rtBillPanel = _myTransform.parent.Find("BillPanel").GetComponent<RectTransform>();
        _rtFlyingBillsPanel = _myTransform.parent.Find("FlyingBillsPanel").GetComponent<RectTransform>();
        _rtBackground = _myTransform.parent.Find("Background/Background").GetComponent<RectTransform>();
        _rtGround = _myTransform.parent.Find("Background/Ground").GetComponent<RectTransform>();
        _rtTreeBack = _myTransform.parent.Find("Background/TreeBack").GetComponent<RectTransform>();
        _rtTreeFront = _myTransform.parent.Find("TreeFront").GetComponent<RectTransform>();

        _sackBackBills = _myTransform.parent.Find("Squirrel/Sack/BackBills").GetComponent<RectTransform>();
        _sackFrontBills = _myTransform.parent.Find("Squirrel/Sack/FrontBills").GetComponent<RectTransform>();
        _sackBack = _myTransform.parent.Find("Squirrel/Sack/Back").GetComponent<RectTransform>();
        _sackFront = _myTransform.parent.Find("Squirrel/Sack/Front").GetComponent<RectTransform>();
        _tutorial = _myTransform.parent.Find("Tutorial").gameObject;
        _panelDontTouch = _myTransform.parent.Find("BillPanel/PanelDontTouch").gameObject;

        _goLoose = _myTransform.Find("Loose").gameObject;
        _txtLooseTitle = _myTransform.Find("Loose/ScorePanel/Title").GetComponent<Text>();
        _txtLooseMessage = _myTransform.Find("Loose/ScorePanel/Text").GetComponent<Text>();
        _txtLooseButtonOK = _myTransform.Find("Loose/ScorePanel/OkButton/Text").GetComponent<Text>();

        _buttonLooseOK = _myTransform.Find("Loose/ScorePanel/OkButton").GetComponent<Button>();

        _littlePresent = _myTransform.Find("Win/LittlePresent");
        _bigPresent = _myTransform.Find("Win/PresentAnimation/BigPresent");
        _animBigPresent = _bigPresent.GetComponent<Animator>();
        _btnOpenPresent = _myTransform.Find("Win/PresentAnimation/ButtonOpen").GetComponent<Button>();
        _goPresentButton = _btnOpenPresent.gameObject;
        _txtButtonOpen = _myTransform.Find("Win/PresentAnimation/ButtonOpen/Text").GetComponent<Text>();

        _myShineLines = _myTransform.Find("Win/ScorePanel/Shines/Shine1").transform;
        _myShineLines2 = _myTransform.Find("Win/ScorePanel/Shines/Shine2").transform;
        _warningScreen = _myTransform.Find("WarningScreen").gameObject;
        _myScoreLine = _myTransform.Find("Win/ScorePanel/Line");

        //Init buttons
        _buttonLooseOK.onClick.AddListener(() =>
        {
            Close();
        });
        _closeButton.onClick.AddListener(() =>
        {
            Close();
        });



        _collectButton.onClick.AddListener(() => {
            ButtonClose();
        });

        _btnOpenPresent.onClick.AddListener(() =>
        {
            OpenPresent();
        });
        _panelStartTouchButton = _myTransform.Find("/CanvasMiniGameMakeItRain/BillPanel/PanelStartTouch").GetComponent<Button>();

        _popupAdConfirm = _myTransform.Find("PopupConfirmAd").gameObject;
        _popupAdYesButton = _myTransform.Find("PopupConfirmAd/ImageMessage/ButtonYes").GetComponent<Button>();
        _popupAdNoButton = _myTransform.Find("PopupConfirmAd/ImageMessage/ButtonNo").GetComponent<Button>();
        _popupAdDiamondsButton = _myTransform.Find("PopupConfirmAd/ImageMessage/ButtonDiamonds").GetComponent<Button>();
        _popupAdYesText = _myTransform.Find("PopupConfirmAd/ImageMessage/ButtonYes/Text").GetComponent<Text>();
        _popupAdDiamondText = _myTransform.Find("PopupConfirmAd/ImageMessage/ButtonDiamonds/Text").GetComponent<Text>();
        _popupMessageText = _myTransform.Find("PopupConfirmAd/ImageMessage/TextMessage").GetComponent<Text>();
        _txtNotEnoughDiamonds = _myTransform.Find("PopupConfirmAd/ImageMessage/txtNotEnoughDiamonds").GetComponent<Text>();

        _popupAdYesButton.onClick.AddListener(() =>
        {
            ViewAdd();
        });
        _popupAdNoButton.onClick.AddListener(() =>
        {
            Close();
        });
        _popupAdDiamondsButton.onClick.AddListener(() =>
        {
            DoubleBenefitWithDiamonds();
        });
    }

    void Start() {
        
        if (MainController.instance.CurrentAspectRatio == "43") {
            _rtSquirrel.localPosition = new Vector3(0f, 52f, 18f);
            _rtSquirrel.localScale = new Vector3(0.73f, 0.73f, 0.73f);
            _rtBillPanel.anchoredPosition = new Vector3(0f, 320f, 0f);
            _rtBillPanel.localScale = new Vector3(0.912f, 0.912f, 0.912f);
            _rtFlyingBillsPanel.localPosition = new Vector3(0f, 130f, 17.8f);
            _rtFlyingBillsPanel.localScale = new Vector3(0.912f, 0.912f, 0.912f);
            _rtBackground.offsetMin = new Vector2(0.25f, 923.5f);
            _rtBackground.offsetMax = new Vector2(-111.75f, -209.5f);
            _rtGround.offsetMin = new Vector2(-38f, -73.5f);
            _rtGround.offsetMax = new Vector2(-38f, -568.5f);
            _rtTreeBack.anchoredPosition = new Vector2(0f, -823f);
            _rtTreeBack.localScale = new Vector3(1f, 0.88f, 1f);
            _rtTreeFront.anchoredPosition = new Vector3(55f, 593f, 0f);
        }
        _txtCongratulations.text = Language.GetText("CT_CONGRATULATIONS");
        _txtButtonCollect.text = Language.GetText("BUTTON_COLLECT");
        _txtButtonOpen.text = Language.GetText("BUTTON_OPEN");
        _popupAdYesText.text = Language.GetText("FREE");
        _popupAdDiamondText.text = "x" + VIDEOAD_DIAMONDS;
        _popupMessageText.text = Language.GetText("DOUBLE_BENEFIT");
        _txtNotEnoughDiamonds.text = Language.GetText("NOT_ENOUGH_DIAMONDS");
        //Loses
        _txtLooseTitle.text = Language.GetText("WORD_OUCH");
        _txtLooseMessage.text = Language.GetText("EVENT_OVER_DO_IT_BETTER");
        _txtLooseButtonOK.text = Language.GetText("RAND_OKBUTTON_04");

        _panelStartTouchButton.onClick.AddListener(() => {
            InitialTouch();
        });
    }
   
    public void Init()
    {
        CancelInvoke("CustomUpdate");

        _squirrelWilly.SetActive(MainController.instance.PData.Team == Renmera_script.TEAM.BUSINESS);
        _squirrelBilly.SetActive(MainController.instance.PData.Team == Renmera_script.TEAM.MAFIA);
        
        _isDoubleCollected = false;
        _popupAdConfirm.SetActive(false);
        _txtNotEnoughDiamonds.gameObject.SetActive(false);
        _tutorial.SetActive(true);
        _progressBar.fillAmount = 0;
        _goLoose.SetActive(false);
        _goWin.SetActive(false);
        _goScorePanel.SetActive(false);
        _countDown.gameObject.SetActive(true);
        _timeControl.text = "--";
        _countDown.text = string.Empty;
        _billCount.text = "000";
        _warningScreen.SetActive(false);
        _boolWarning = false;
        _btnOpenPresent.interactable = true;
        _sackBackBills.localPosition = new Vector3(_sackBackBills.localPosition.x, 60f, 0f);
        _sackFrontBills.localPosition = new Vector3(_sackFrontBills.localPosition.x, 60f, 0f);
        _sackBack.localScale = new Vector3(1f, 1f, 1f);
        _sackFront.localScale = new Vector3(1f, 1f, 1f);
        _animBigPresent.speed = 0f;
        _collectButton.interactable = false;
        EnableDisableBigPresent(false);

        if (_littlePresent.localPosition.x>200f)
        {
            _littlePresentInitalPosition = _littlePresent.localPosition;
        }

        _littlePresent.localPosition = _littlePresentInitalPosition;
        _littlePresent.gameObject.SetActive(false);
        _panelDontTouch.SetActive(true);
        _panelStartTouchButton.gameObject.SetActive(true);

    }
    

    public void
    UpdateScoreBar(float amount) {
        _progressBar.fillAmount = amount;
    }
    
    public void UpdateTime(float time) {
        _timeControl.text = time.ToString("00.0");
        if (time <= 5f && _boolWarning == false) {
            _boolWarning = true;
            InvokeRepeating("WarningScreen", 0f, 0.5f);
        }
    }

    public void UpdateCountdown(string value) {
        _countDown.text = value;
        SoundManager.instance.Play("TapButton2");
    }
    public void UpdateBillCount(string value)
    {
        _billCountAnimator.SetTrigger(Renmera_script.anim_play);
        _billCount.text = value;
    }

    public void ShowLoose()
    {
        _goLoose.SetActive(true);
        CancelInvoke("WarningScreen");
        _warningScreen.SetActive(false);
    }

    public void ShowWin(int tapTimes, int reward, int seconds)
    {
        _tapTimes = tapTimes;
        _reward = reward;
        _seconds = seconds;
        CancelInvoke("WarningScreen");
        _warningScreen.SetActive(false);
        _txtBonusMultiplierStar.text = "x" + _reward.ToString();
        

        if (reward > 10)
            StartCoroutine(SendFlyingPresent());
        else
            ShowScore();

        _goWin.SetActive(true);
    }
    private void ShowScore()
    {
        EnableDisableBigPresent(false);
        InvokeRepeating("CustomUpdate", 0f, 0.05f);
        _goScorePanel.SetActive(true);

        StartCoroutine(ScoreAnimations());

    }


    private void ButtonClose()
    {
        if (_isDoubleCollected == false)
        {
            _txtNotEnoughDiamonds.gameObject.SetActive(false);
            _popupAdConfirm.SetActive(true);
        }
        else
        {
            Close();
        }
    }
    


    public void Close()
    {
        SoundManager.instance.StopPlayLoop();
        MainController.instance.PData.FirstMiniGamePlayed = true;
        _myScoreLine.localScale = new Vector3(1f, 1f, 1f);
        _txtNumberOfTaps.text = string.Empty;
        _txtTotalScore.text = string.Empty;
        _txtSecondsToFuture.text = string.Empty;
        _txtTotalScore.gameObject.SetActive(false);
        CancelInvoke("WarningScreen");
        UnSubscribeEvents();

        if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
        {
            CanvasScreenCanvas_script.Instance.Show();
        }
        else
        {
            CSMain.instance.Show();
        }
        MakeItRainController.Instance.Hide();
        
    }

    
    public void DisableCountdown()
    {
        _countDown.gameObject.SetActive(false);
        _panelDontTouch.SetActive(false);
    }

    public void OpenPresent()
    {
        _btnOpenPresent.interactable = false;
        _animBigPresent.speed = 1f;        
        Invoke("OpenPresentSound",1f);
        _psConfettiWin.Play();
        Invoke("ShowScore", 3.5f);
    }

    private void OpenPresentSound()
    {
        SoundManager.instance.Play("PresentOpened");
    }

    private void EnableDisableBigPresent(bool flag){
        _bigPresent.gameObject.SetActive(flag);
        _goPresentButton.SetActive(flag);
    }

    private void InitialTouch()
    {
        _panelStartTouchButton.gameObject.SetActive(false);
        if (onFirstTouch != null)
            onFirstTouch();
    }

    private IEnumerator ScoreAnimations()
    {
        float speed = 0.001f;
        float firstScale = 0.55f;
        float secondScale = 0.31f;

        yield return Renmera_script.Wait1Secs;
        _txtNumberOfTaps.text = _tapTimes.ToString();
        SoundManager.instance.Play("TapButton3");
        do
        {
            _myScoreLine.localScale = Vector3.Slerp(_myScoreLine.localScale, new Vector3(1f, firstScale, 1f), speed);
            speed += 0.0005f;
            yield return null;
        }
        while (Mathf.Abs(_myScoreLine.localScale.y - firstScale) <= 0.05f);
        _myScoreLine.localScale = new Vector3(1f, firstScale, 1f);
        yield return new WaitForSeconds(0.75f);
        speed = 0.001f;
        SoundManager.instance.Play("TapButton3");
        _txtBonusMultiplier.text = Language.GetText("MIR_BONUS",_reward.ToString());
        do
        {
            _myScoreLine.localScale = Vector3.Slerp(_myScoreLine.localScale, new Vector3(1f, secondScale, 1f), speed);
            speed += 0.0005f;
            yield return null;
        }
        while (Mathf.Abs(_myScoreLine.localScale.y - secondScale) <= 0.05f);
        _myScoreLine.localScale = new Vector3(1f, secondScale, 1f);
        yield return new WaitForSeconds(0.75f);

        _txtTotalScore.text = Renmera_script.niceNumber(0D, true, true, true, string.Empty, true);
        _txtTotalScore.gameObject.SetActive(true);
        yield return StartCoroutine(IncrementTotalScore(_seconds,MakeItRainController._score));
        SoundManager.instance.Play("SellEmpireSuccess");
        SoundManager.instance.StopPlayLoop();
        _collectButton.interactable = true;
    }

    private IEnumerator IncrementTotalScore(int finalSeconds, double finalAmount)
    {
        float currentSeconds = 0f;
        double currentAmount = 0D;

        if (finalSeconds > 20)
        {
            SoundManager.instance.PlayLoop("TapButton2");
            do
            {
                currentSeconds += finalSeconds / 20;
                currentAmount += finalAmount / 20D;
                _txtSecondsToFuture.text = Language.GetText("MIR_SECONDS", currentSeconds.ToString());
                _txtTotalScore.text = Renmera_script.niceNumber(currentAmount, true, true, true, string.Empty, true);

                yield return null;
            }
            while (currentSeconds < finalSeconds);
            SoundManager.instance.StopPlayLoop();
        }
        _txtSecondsToFuture.text = Language.GetText("MIR_SECONDS", finalSeconds.ToString());
        _txtTotalScore.text = Renmera_script.niceNumber(finalAmount, true, true, true, string.Empty, true);
    }

    private IEnumerator SendFlyingPresent()
    {
        _littlePresent.gameObject.SetActive(true);
        float _moveSpeed = 0.01f;
        do
        {
            _littlePresent.position = Vector3.Slerp(_littlePresent.position, _bigPresent.position, _moveSpeed);
            _moveSpeed += 0.005f;
            yield return null;
        }
        while (Mathf.Abs(_littlePresent.position.y - _bigPresent.position.y) > 10f);
        _littlePresent.gameObject.SetActive(false);
        _psBPresentExplosion.Play();
        SoundManager.instance.Play("PresentStars");
        EnableDisableBigPresent(true);
    }

    public void SackAnimations(float percent, float totalPositions)
    {
        _sackBackBills.localPosition = _sackBackBills.localPosition + new Vector3(0f, percent * 166f / 100f / totalPositions, 0f);
        _sackFrontBills.localPosition = _sackFrontBills.localPosition + new Vector3(0f, percent * 92f / 100f / totalPositions, 0f);
        _sackBack.localScale = _sackBack.localScale + new Vector3(0f, percent * 0.15f / 100f / totalPositions, 0f);
        _sackFront.localScale = _sackFront.localScale + new Vector3(0f, percent * 0.15f / 100f / totalPositions, 0f);
    }

    private void CustomUpdate()
    {
        _myShineLines.Rotate(new Vector3(0f, 0f, 12f * Time.deltaTime));
        _myShineLines2.Rotate(new Vector3(0f, 0f, -(6f * Time.deltaTime)));
    }

    private void WarningScreen()
    {
        if (_warningScreen.activeSelf)
            _warningScreen.SetActive(false);
        else
        {
            _warningScreen.SetActive(true);
            SoundManager.instance.Play("TapButton2");
        }
    }

    private void DoubleBenefitWithDiamonds()
    {
        if (MainController.instance.PData.Profile.userdata.diamonds < VIDEOAD_DIAMONDS)
        {
            _txtNotEnoughDiamonds.gameObject.SetActive(true);
        }
        else
        {
            MainController.instance.PData.Profile.userdata.diamonds -= VIDEOAD_DIAMONDS;
            if (MainController.instance.currentScene == Renmera_script.LEVELS.EVENT)
                CSMain.instance.RefreshDiamondsAndBoosters();
            else
                CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
            _isDoubleCollected = true;
            ApplyDoubleBenefit();
            AnalyticController.instance.SaveMainGameEvent(AnalyticController.gameEventAction.MINIGAME_DOUBLE_BENEFIT, AnalyticController.gameEventInfo.SPENT_DIAMONDS);
        }
    }
    
    
   
    #region Video ad
    private void ViewAdd()
    {

        SoundManager.instance.Play("TapButton");
        if (MainController.instance.InternetAvailable)
        {
            _isDoubleCollected = true;
            SoundManager.instance.PauseMusic(true);

            MainController.instance.doingAd = true;

            //Subscribe to the events when the video ad gets closed and the reward is set
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += onAdFinished;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += onAdFailed;
            AdControllerIronSource.Instance.doAdReward();
        }
        else
            Renmera_script.PopupAndLogError("no_internet");
    }

    private void UnSubscribeEvents()
    {
        MainController.instance.doingAd = false;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
    }

    private void onAdFinished(IronSourcePlacement placement = null)
    {
        SoundManager.instance.PauseMusic(false);
        ApplyDoubleBenefit();
        UnSubscribeEvents();
        AnalyticController.instance.SaveAdShow("MINIGAME");
    }

    private void onAdFailed(IronSourceError error = null)
    {
        SoundManager.instance.PauseMusic(false);
        UnSubscribeEvents();
        CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_ADNOTAVAILABLE"));
    }

    private void ApplyDoubleBenefit()
    {
        _popupAdConfirm.SetActive(false);
        if (MainController.instance.currentScene == Renmera_script.LEVELS.EVENT)
        {
            NewLevelController.CurrentAmount += MakeItRainController._score;
            NewLevelController.TotalAmount += MakeItRainController._score;
        }
        else
        {
            AccountManager_Script.CurrentAmount += MakeItRainController._score;
            AccountManager_Script.TotalAmount += MakeItRainController._score;
        }
        StartCoroutine(IncrementTotalScore(2 * _seconds, MakeItRainController._score * 2D));
    }
    #endregion
    
}
#endif

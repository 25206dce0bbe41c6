using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// One live-op offer card. It sits in the investments or diamonds scroll depending on how it is
/// paid, or it moves into a popup. An empty placeholder panel follows it as the next sibling.
/// </summary>
public class LiveOpElementGUI : MonoBehaviour {
    //Basic information
    public Transform _myTransform;
    public RectTransform _myRectTR;
    public Text _txtTitle;
    public Text _txtExpireTime;
    public Text _txtDiscount;
    public Transform _trRobotPanel;
    public Transform _trBGPanel;
    private Transform _trPanelEmpty;
    private Transform _trInvestments;
    private Transform _trInvestmentsIPAD;
    private Transform _trDiamonds;
    private Transform _trDiamondsIPAD;
    private MainController _MainController;
    private StringBuilder _liveOpDescText;

    [Header("Button buy")]
    public GameObject _btnBuyGO;
    public Button _btnBuy;
    public GameObject _goButtonBuyImgDiamond;
    public Text _txtBuyButton;
    public Text _txtPrice;

    [Header("Button buy popup")]
    public GameObject _btnPopupGO;
    public Button _btnPopupBuy;
    public GameObject _goPopupButtonBuyImgDiamond;
    public Text _txtPopupBuyButton;
    public Text _txtPopupPrice;

    //Visibility
    private bool _isActive;
    public bool IsActive { get { return _isActive; } }
    private bool _flag_isShowingOnPopup;

    //Scroll Parents for the Momments when the live op is in another place
    private Transform _scrollParent;

    //Images
    [Header("Images")]
    public Image _imgScarf;
    public Image _imgRobot;

    //Big imgs prize
    [Header("Big imgs prizes")]
    public GameObject _goDiamonds;
    public GameObject _goChips;
    public GameObject _goHoursFuture;
    public GameObject _goMultiplier;
    public GameObject _goNoRestart;

    //Small prize elements
    [Header("Prizes")]
    public PrizeElementGUI[] pegPrizes;

    private GameObject[] _currentPrizes;
    public Image imgPrizesBackground;
    private Color32[] _currentColors;

    //public
    [Header("public")]
    public Transform[] OneReward;
    public Transform[] TwoReward;
    public Transform[] ThreeReward;
    public Transform[] FourReward;

    private float _currentX;
    private float _currentY;

    //Posiciones bg de premios
    private float[] _bigPrizesPositionLOP;
    private float[] _bigPrizesPositionPopUP;

    // Use this for initialization
    void Awake() {
        // Starts hidden and inactive. CheckLiveOp is what shows it.
        _myTransform = transform;

        //Arreglar texto comprar
        _txtBuyButton.text = Language.GetText("ONLY");
        _txtPopupBuyButton.text = Language.GetText("ONLY");

        //Desactivo la UI y la del live OP
        _myTransform.gameObject.SetActive(false);
        _isActive = false;

        //Desactivo todos los prize panels
        Renmera_script.ActivateGO(_goDiamonds, false);
        Renmera_script.ActivateGO(_goChips, false);
        Renmera_script.ActivateGO(_goHoursFuture, false);
        Renmera_script.ActivateGO(_goMultiplier, false);
        Renmera_script.ActivateGO(_goNoRestart, false);

        //No esta en la pop up del Live OP
        _flag_isShowingOnPopup = false;

        // Base card size 370x370. The popup layout adds 335 to the height, giving 370x705.
        _currentX = 370f;
        _currentY = 370f;

        // Prize background position as {x, y}: the first array is for the scroll, the second for
        // the popup.
        _bigPrizesPositionLOP = new float[] { 146f, 16f };
        _bigPrizesPositionPopUP = new float[] { 108f, 240f };
    }

    /// <summary>
    /// Configuro los padres de movimiento de la oferta entre la home y el Live Op
    /// </summary>
    public void SettingTansforms(Transform _emptyPanel, Transform trInvest, Transform trInvestIPAD, Transform trDiamonds, Transform trDiamondsIPAD, MainController mainController) {
        // Must be called before PrepareLiveOp or CheckLiveOp, which use these containers and
        // MainController. The empty panel stays hidden until the card is shown.
        _trPanelEmpty = _emptyPanel;
        Renmera_script.ActivateGO(_trPanelEmpty.gameObject, false);
        _trInvestments = trInvest;
        _trInvestmentsIPAD = trInvestIPAD;
        _trDiamonds = trDiamonds;
        _trDiamondsIPAD = trDiamondsIPAD;
        _MainController = mainController;
    }

    /// <summary>
    /// Set the transform of the Scroll living the live op, maintaining its position
    /// </summary>
    public void SetTransformParent(Transform _transformContainer) {
        // The card and its empty panel are moved only when the container really changes, so
        // repeated calls keep the sibling order. The card goes first and the panel directly after
        // it. Scale is reset because SetParent keeps world scale by default.
        if (_myTransform.parent.GetInstanceID() != _transformContainer.GetInstanceID()) {
            _myTransform.SetParent(_transformContainer);
            _myTransform.localScale = Vector3.one;
            _myTransform.SetSiblingIndex(0);

            _trPanelEmpty.SetParent(_transformContainer);
            _trPanelEmpty.localScale = Vector3.one;
            _trPanelEmpty.SetSiblingIndex(1);
        }
    }

    /// <summary>
    /// Llamado cuando el banner ofrece el LiveOp. Hace el seteo del texto en funcion de las recompensas
    /// </summary>
    public void PrepareLiveOp() {

        // Skipped while shown in the popup, so the popup layout and parent are not overwritten by
        // the scroll setup.
        if (_flag_isShowingOnPopup) {
            return;
        }

        Renmera_script.ActivateGO(_btnPopupGO, false);

        _isActive = true;

        //Asigno valores de UI
        _txtExpireTime.text = Renmera_script.GetNiceTime(_MainController.currentScene == Renmera_script.LEVELS.HOME ? _MainController.PData.LiveOpCurrentTime : _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime);

        _txtTitle.text = Language.GetText(LiveOpsController.instance.currentLiveOp.title_token);
        Sprite[] spritesImages = new Sprite[2];
        spritesImages = LiveOpsController.instance.GetLiveOpImages(LiveOpsController.instance.currentLiveOp);
        // The image array must hold at least two sprites: [0] is the scarf and [1] is the robot.
        _imgScarf.sprite = spritesImages[0];
        _imgRobot.sprite = spritesImages[1];
        // The colour array needs two entries: [0] for the scroll layout and [1] for the popup
        // layout.
        _currentColors = LiveOpsController.instance.GetLiveOpColor(LiveOpsController.instance.currentLiveOp);
        imgPrizesBackground.color = _currentColors[0];
        // A discount_number of 30 gives "-30%".
        _txtDiscount.text = "-" + LiveOpsController.instance.currentLiveOp.price.discount_number.ToString() + "%";

        //Limpio los listeners de los botones de compra
        _btnBuy.onClick.RemoveAllListeners();
        // Both buy buttons are cleared before new listeners are added, so preparing again does not
        // stack purchases.
        _btnPopupBuy.onClick.RemoveAllListeners();

        //Relleno los premios que incluye. Relleno tambien la variable donde se guarda el texto final
        FillRewards();

        //Determino si es por diamantes o iap
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME && string.Compare(_MainController.PData.LiveOpCurrentType, "investment") == 0 ||
           _MainController.currentScene == Renmera_script.LEVELS.EVENT && string.Compare(_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentType, "investment") == 0) {
            // The && checks bind before ||, so this branch applies when the current scene's offer
            // type is "investment". That type is priced in diamonds, and every other type is an
            // in-app purchase.
            _txtPrice.text = LiveOpsController.instance.currentLiveOp.price.diamonds.ToString();
            _txtPopupPrice.text = LiveOpsController.instance.currentLiveOp.price.diamonds.ToString();

            //Ocultamos la imagen de iap y mostramos la de diamantes
            Renmera_script.ActivateGO(_goButtonBuyImgDiamond, true);
            Renmera_script.ActivateGO(_goPopupButtonBuyImgDiamond, true);

            if (_MainController.currentScene == Renmera_script.LEVELS.HOME) {
                _btnBuy.onClick.AddListener(() => { CanvasScreenShop_script.Instance.BuyInvestment("liveOP"); });
                _btnPopupBuy.onClick.AddListener(() => { CanvasScreenShop_script.Instance.BuyInvestment("liveOP"); });
            } else {
                _btnBuy.onClick.AddListener(() => { CSShop.Instance.BuyInvestment("liveOP"); });
                _btnPopupBuy.onClick.AddListener(() => { CSShop.Instance.BuyInvestment("liveOP"); });
            }

            //Activo en el scroll de Investment
            if (_MainController.CurrentAspectRatio == "43")
                _scrollParent = _trInvestmentsIPAD;
            else
                _scrollParent = _trInvestments;
        }
        else {
            //Se lo pongo del datamanager.
            if (InAppPurchasesUnity.instance.ShopLiveOpPrice.ContainsKey(LiveOpsController.instance.currentLiveOp.price.iap_id)) {
                // Without a store price for this iap_id, both price texts keep whatever they
                // showed before.
                _txtPrice.text = InAppPurchasesUnity.instance.ShopLiveOpPrice[LiveOpsController.instance.currentLiveOp.price.iap_id];
                _txtPopupPrice.text = InAppPurchasesUnity.instance.ShopLiveOpPrice[LiveOpsController.instance.currentLiveOp.price.iap_id];
            }

            //Mostramos la imagen de iap y ocultamos la de diamantes
            Renmera_script.ActivateGO(_goButtonBuyImgDiamond, false);
            Renmera_script.ActivateGO(_goPopupButtonBuyImgDiamond, false);

            _btnBuy.onClick.AddListener(BuyLiveOpAction);
            _btnPopupBuy.onClick.AddListener(BuyLiveOpAction);

            //Activo en el scroll de Premium
            if (_MainController.CurrentAspectRatio == "43")
                _scrollParent = _trDiamondsIPAD;
            else
                _scrollParent = _trDiamonds;
        }

        // The scroll is chosen by pay type, and the "43" aspect ratio uses the IPAD containers.
        SetTransformParent(_scrollParent);

        // Set last: CheckLiveOp refuses to show the card until this flag is true.
        LiveOpsController.instance.boolLiveOpReady = true;
    }

    /// <summary>
    /// Funcion llamada al comprar el producto. 
    /// </summary>
    void BuyLiveOpAction() {
        // The home scene goes through CanvasScreenShop_script and CanvasScreenLiveOp, and events
        // go through CSShop and CSLiveOp. The popup closes right after the purchase starts.
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME) {
            CanvasScreenShop_script.Instance.BuyIAPLiveOP();

            if (_flag_isShowingOnPopup) {
                //Se esconde la ventana
                CanvasScreenLiveOp.Instance.HideCanvas();
            }
        }
        else {
            CSShop.Instance.BuyIAPLiveOP();
            if (_flag_isShowingOnPopup) {
                //Se esconde la ventana
                CSLiveOp.Instance.HideCanvas();
            }
        }
    }

    /// <summary>
    /// Esta funcion rellena los recompensas en funcion de las de la oferta actual
    /// Tambien rellena la variable "_liveOpDescText" para poner en la ventana de detalles.
    /// </summary>
    void FillRewards() {
        // A fresh builder on every call. Description lines are joined with "\r\n", placed only
        // before rewards after index 0.
        _liveOpDescText = new StringBuilder();

        //Desactivo todos los prize panels
        Renmera_script.ActivateGO(_goDiamonds, false);
        Renmera_script.ActivateGO(_goChips, false);
        Renmera_script.ActivateGO(_goHoursFuture, false);
        Renmera_script.ActivateGO(_goMultiplier, false);
        Renmera_script.ActivateGO(_goNoRestart, false);

        //Desactivo get gos
        for (int i = 0, j = pegPrizes.Length; i < j; i++) {
            // Everything is reset first, so an offer with fewer rewards than the last one shows no
            // leftover prizes.
            pegPrizes[i].Activate(false);
        }

        // One slot per reward. pegPrizes needs at least this many entries, and every reward must
        // match one of the five types below, because PrizesPositions reads every slot.
        _currentPrizes = new GameObject[LiveOpsController.instance.currentLiveOp.rewards.Count];

        for (int i = 0, j = LiveOpsController.instance.currentLiveOp.rewards.Count; i < j; i++) {
            // Two rewards of the same type share one big image object, so the later one's position
            // wins.
            switch (LiveOpsController.instance.currentLiveOp.rewards[i].type) {
                case "DIAMONDS":
                    if (i != 0)
                        _liveOpDescText.Append("\r\n");
                    _liveOpDescText.Append(Language.GetText("LIVEOP_DESC_DIAMONDS", LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value.ToString()));

                    pegPrizes[i].SetValues(ImageBank.Instance.RewardDiamondsIcon, LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value, "DIAMONDS");
                    Renmera_script.ActivateGO(_goDiamonds, true);
                    _currentPrizes[i] = _goDiamonds;
                    break;
                case "CHIPS":
                    if (i != 0)
                        _liveOpDescText.Append("\r\n");
                    _liveOpDescText.Append(Language.GetText("LIVEOP_DESC_CHIPS", LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value.ToString()));
                    pegPrizes[i].SetValues(ImageBank.Instance.RewardChipsIcon, LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value, "CHIPS");
                    Renmera_script.ActivateGO(_goChips, true);
                    _currentPrizes[i] = _goChips;
                    break;
                case "MULTIPLIER":
                    if (i != 0)
                        _liveOpDescText.Append("\r\n");
                    _liveOpDescText.Append(Language.GetText("LIVEOP_DESC_MULTIPLIER", LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value.ToString()));
                    // Events use their own multiplier icon.
                    pegPrizes[i].SetValues((MainController.instance.currentScene == Renmera_script.LEVELS.HOME ? ImageBank.Instance.RewardMultiplierIcon : ImageBank.Instance.RewardMultiplierIconEvents), LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value, "MULTIPLIER");
                    Renmera_script.ActivateGO(_goMultiplier, true);
                    _currentPrizes[i] = _goMultiplier;
                    break;
                case "HOURS_FUTURE":
                    if (i != 0)
                        _liveOpDescText.Append("\r\n");
                    // The hours value is shown as days in the description text.
                    _liveOpDescText.Append(Language.GetText("LIVEOP_DESC_HOURS_FUTURE", Renmera_script.GetDaysFromHours(LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value)));
                    pegPrizes[i].SetValues(ImageBank.Instance.RewardTimeIcon, LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value, "HOURS_FUTURE");
                    Renmera_script.ActivateGO(_goHoursFuture, true);
                    _currentPrizes[i] = _goHoursFuture;
                    break;
                case "NO_RESTART":
                    if (i != 0)
                        _liveOpDescText.Append("\r\n");
                    _liveOpDescText.Append(Language.GetText("SHOP_NORESTART_DESC"));
                    pegPrizes[i].SetValues(ImageBank.Instance.RewardNorestartIcon, LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value, "NO_RESTART");
                    Renmera_script.ActivateGO(_goNoRestart, true);
                    _currentPrizes[i] = _goNoRestart;
                    break;
            }
        }

        PrizesPositions();
        // Stored on the live op so the details window can show it.
        LiveOpsController.instance.currentLiveOp.DescriptionText = _liveOpDescText.ToString();
    }

    /// <summary>
    /// The layout is picked by reward count, from 1 to 4. Any other count uses the one-reward
    /// slots, which then need that many entries. Zero rewards places nothing.
    /// </summary>
    void PrizesPositions() {
        int totalPrizes = _currentPrizes.Length;
        Transform[] positionsParent;

        switch (totalPrizes) {
            case 1:
                positionsParent = OneReward;
                break;
            case 2:
                positionsParent = TwoReward;
                break;
            case 3:
                positionsParent = ThreeReward;
                break;
            case 4:
                positionsParent = FourReward;
                break;
            default:
                positionsParent = OneReward;
                break;
        }

        for (int i = 0; i < totalPrizes; i++) {
            _currentPrizes[i].transform.SetParent(positionsParent[i].transform);
            _currentPrizes[i].transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Activa la oferta de Live Op
    /// </summary>
    public void CheckLiveOp() {
        //Si estan separados entre la home y el evento. En estos de abajo esta ok.
        //if can show, show and activate the UI and its parent for the Live Op
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME && !_MainController.PData.LiveOpCurrentBuyed && _MainController.PData.LiveOpCurrentShow && LiveOpsController.instance.boolLiveOpReady ||
           _MainController.currentScene == Renmera_script.LEVELS.EVENT && !_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentBuyed && _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentShow && LiveOpsController.instance.boolLiveOpReady) {
            // Shown only while the offer has not been bought, is flagged to show, and has been
            // prepared. This method never hides the card.
            _myTransform.gameObject.SetActive(true);
            _trPanelEmpty.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hiding while in the popup also closes the popup window and moves the card back to its
    /// scroll. The countdown then stops.
    /// </summary>
    public void HideLiveOpOffer() {
        _myTransform.gameObject.SetActive(false);
        _trPanelEmpty.gameObject.SetActive(false);

        if (_flag_isShowingOnPopup) {
            _flag_isShowingOnPopup = false;
            if (_MainController.currentScene == Renmera_script.LEVELS.HOME)
                CanvasScreenLiveOp.Instance.HideCanvas();
            else
                CSLiveOp.Instance.HideCanvas();
            RestoreLiveOpFromPopup();
        }

        CancelCountdown();
    }

    public void SetLiveOPBuyed() {
        //Set true the "liveOpCurrentBuyed" variable for no showing the live op again in this active offer.
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME) {
            // Bought is recorded per scene, so the offer stays hidden for the rest of this active
            // offer.
            _MainController.PData.LiveOpCurrentBuyed = true;
        } else {
            _MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentBuyed = true;
        }

        HideLiveOpOffer();
    }

    /// <summary>
    /// Start the "CustomUpdate" function and the countdown
    /// </summary>
    public void ActivateCountdown() {
        // Cancelled first so repeated calls do not stack timers. It ticks every 0.5 s, starting
        // immediately.
        CancelInvoke("CustomUpdate");

        //Called the first time on the "SetBannersNext", and running while the live op is active.
        InvokeRepeating("CustomUpdate", 0f, 0.5f);
    }

    /// <summary>
    /// Stop the updates and the countdown
    /// </summary>
    public void CancelCountdown() {
        CancelInvoke("CustomUpdate");
    }

    /// <summary>
    /// COUNTDOWN. Update the time and if the time has finished, reset the PData variables.
    /// </summary>
    void CustomUpdate() {
        // The card is not hidden here when time runs out: only the PData state is reset and
        // IsActive turns false.
        if (_MainController.currentScene == Renmera_script.LEVELS.HOME) {
            if (_MainController.PData.LiveOpCurrentShow) {
                _txtExpireTime.text = Renmera_script.GetNiceTime(_MainController.PData.LiveOpCurrentTime);
                //If the time has finished, reset the PData variables of the Live OP. (just in case).
                if (_MainController.PData.LiveOpCurrentTime <= 0) {
                    LiveOpsController.instance.ResetPDataLiveOp();
                    _isActive = false;
                }
            }
        }
        else {
            if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentShow) {
                _txtExpireTime.text = Renmera_script.GetNiceTime(_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime);

                //If the time has finished, reset the PData variables of the Live OP. (just in case).
                if (_MainController.PData.EventLevels[_MainController.levelID].LiveOpCurrentTime <= 0) {
                    LiveOpsController.instance.ResetPDataLiveOp(_MainController.levelID);
                    _isActive = false;
                }
            }
        }
    }

    /// <summary>
    /// Funcionamiento para poder mostrar este livOp en un popup
    /// </summary>
    public void PrepareForPopup(Transform popupParent) {
        // Absolute sizes are set here, while RestoreLiveOpFromPopup subtracts 335 from the current
        // height. The two must alternate, or the height drifts. The centred anchors and the -180 x
        // offset are not undone on restore.
        SetTransformParent(popupParent);
        ActivateCountdown();

        Renmera_script.ActivateGO(_btnBuyGO, false);
        Renmera_script.ActivateGO(_btnPopupGO, true);
        Renmera_script.ActivateGO(_myTransform.gameObject, true);

        _myRectTR.sizeDelta = new Vector2(_currentX, _currentY + 335f);
        _myRectTR.anchorMax = new Vector2(0.5f, 0.5f);
        _myRectTR.anchorMin = new Vector2(0.5f, 0.5f);
        _myTransform.localPosition = new Vector3(-180f, 0f, 0f);

        _trRobotPanel.localScale = new Vector3(1.85f, 1.85f, 1f);
        _trBGPanel.localScale = new Vector3(1.4f, 1.4f, 1f);

        _trBGPanel.localPosition = new Vector2(_bigPrizesPositionPopUP[0], _bigPrizesPositionPopUP[1]);

        imgPrizesBackground.color = _currentColors[1];
        // Set last; from here on PrepareLiveOp is ignored until the card is restored.
        _flag_isShowingOnPopup = true;
    }

    /// <summary>
    /// Funcionamiento para dejar de mostrarlo en la popup y dentro del scroll
    /// </summary>
    public void RestoreLiveOpFromPopup() {
        Renmera_script.ActivateGO(_btnBuyGO, true);
        Renmera_script.ActivateGO(_btnPopupGO, false);

        _myRectTR.sizeDelta = new Vector2(_myRectTR.sizeDelta.x, _myRectTR.sizeDelta.y - 335f);

        _trRobotPanel.localScale = Vector3.one;
        _trBGPanel.localScale = Vector3.one;

        // Left inactive after restoring, so CheckLiveOp is needed to show it in the scroll again.
        Renmera_script.ActivateGO(_myTransform.gameObject, false);

        _flag_isShowingOnPopup = false;

        imgPrizesBackground.color = _currentColors[0];
        _trBGPanel.localPosition = new Vector2(_bigPrizesPositionLOP[0], _bigPrizesPositionLOP[1]);
        // Goes back to the scroll chosen by the last PrepareLiveOp.
        SetTransformParent(_scrollParent);
    }
}

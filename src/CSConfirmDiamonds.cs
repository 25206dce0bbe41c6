/*
 * Confirmation popup with buy and shop choices and a cancel button, shown in either a two-button
 * layout (buy plus shop) or a one-button layout (buy only). Show picks the layout, sets the
 * message and attaches handlers to all four buttons. Both buy buttons hide the popup and run
 * confirmFunction with param, and the cancel button runs the optional cancelFunction. The shop
 * button closes the LiveOp screen if it is open and then opens the shop's diamonds view. Hide
 * clears the listeners on all four buttons, so each Show must be followed by a Hide before the
 * next Show.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;



public class CSConfirmDiamonds : MonoBehaviour
{
    /***************************************/
    private GameObject _myGO;
    private Text _textMessage;
    private Button _buttonNo;

    private Button _buttonBuy, _buttonBuy2, _buttonShop;
    private Text _txtButtonBuy, _txtButtonBuy2, _txtButtonShop;


    private Transform _imageMessage;
    private Animator _imageMessagePopupAnimator;
    [HideInInspector]
    public bool hasCallback=false;

    /// <summary>
    /// Parent objects of the two layouts; exactly one of them is active after Show.
    /// </summary>
    private GameObject _goTwoButtons, _goOneButton;

    /***************************************/
    public static CSConfirmDiamonds Instance;

    /***************************************/
    void Awake()
    {
        Instance = this;
        _myGO = gameObject;
        _imageMessage = transform.Find("ImageMessage");
        _textMessage = _imageMessage.Find("TextMessage").gameObject.GetComponent<Text>();

        _txtButtonShop = _imageMessage.Find("TwoButton/ButtonShop/txtButton").GetComponent<Text>();
        _txtButtonBuy = _imageMessage.Find("TwoButton/ButtonBuy/txtButton").GetComponent<Text>();
        _txtButtonBuy2 = _imageMessage.Find("OneButton/ButtonBuy/txtButton").GetComponent<Text>();

        _buttonBuy2 = _imageMessage.Find("OneButton/ButtonBuy").gameObject.GetComponent<Button>();
        _buttonBuy = _imageMessage.Find("TwoButton/ButtonBuy").gameObject.GetComponent<Button>();
        _buttonNo = _imageMessage.Find("ButtonNo").gameObject.GetComponent<Button>();
        _buttonShop = _imageMessage.Find("TwoButton/ButtonShop").gameObject.GetComponent<Button>();

        _goTwoButtons = _imageMessage.Find("TwoButton").gameObject;
        _goOneButton = _imageMessage.Find("OneButton").gameObject;

        _imageMessagePopupAnimator = _imageMessage.GetComponent<Animator>();
    }

    /***************************************/
    void Start()
    {
        // Hidden first. Setting the button labels afterwards still updates them on the inactive
        // object.
        _myGO.SetActive(false);
        _txtButtonBuy.text = Language.GetText("POPUP_NODIAMONDS_GET");
        _txtButtonShop.text = Language.GetText("POPUP_NODIAMONDS_SHOP");
        _txtButtonBuy2.text = Language.GetText("POPUP_NODIAMONDS_GET");
    }

    /***************************************/
    public void Show(string message, bool twoButton, Action<object> confirmFunction, object param = null, Action<object> cancelFunction = null)
    {
        // twoButton true shows Buy and Shop; false shows only the single Buy2 button.
        _goTwoButtons.SetActive(twoButton);
        _goOneButton.SetActive(!twoButton);

        if (cancelFunction != null)
        {
            hasCallback = true;
        }
        else {
            hasCallback = false;
        }


        _textMessage.text = message;

        // Both layouts' buttons get handlers, but only buttons under the active layout can be
        // clicked.
        _buttonBuy.onClick.AddListener(() =>
            {
                Hide();
                confirmFunction(param);
            });

        _buttonBuy2.onClick.AddListener(() =>
        {
            Hide();
            confirmFunction(param);
        });

        _buttonNo.onClick.AddListener(() =>
            {
                Hide();
                if (cancelFunction != null)
                {
                    cancelFunction(param);
                }
            });

        // The shop choice runs neither callback. It closes this popup and any open LiveOp screen,
        // then opens the diamonds view of the shop.
        _buttonShop.onClick.AddListener(() =>
            {
                Hide();
                if (CSLiveOp.Instance.IsActive())
                {
                    CSLiveOp.Instance.Hide();
                }
                CSShop.Instance.ShowDiamonds();
            });

        _myGO.SetActive(true);
        _imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_show);

    }

    /***************************************/
    public void Hide()
    {
        // Listeners are cleared on every button, including those in the hidden layout, so no
        // handler carries over to the next Show.
        _buttonBuy.onClick.RemoveAllListeners();
        _buttonBuy2.onClick.RemoveAllListeners();
        _buttonNo.onClick.RemoveAllListeners();
        _buttonShop.onClick.RemoveAllListeners();
        _imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_hide);
        _myGO.SetActive(false);
    }

    /***************************************/
    public bool IsActive()
    {
        return _myGO.activeSelf;
    }
}

/*
 * Shared confirmation popup with a message, a confirm button and a cancel button. Show sets the
 * text and attaches handlers that play the tap sound, hide the popup, and then run the confirm
 * callback or the optional cancel callback with the given param. It then activates the popup and
 * fires its show trigger. Hide removes every button listener, so each Show must be followed by a
 * Hide before the next Show, or earlier handlers would fire too.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class CSConfirm : MonoBehaviour
{
    /***************************************/
    private GameObject _myGO;
    private Text _textMessage;
    private Text _buttonYesText;
    private Button _buttonYes;
    private Button _buttonNo;
    private Transform _imageMessage;
    private Animator _imageMessagePopupAnimator;
    /// <summary>
    /// True only while the current popup was given a cancel callback.
    /// </summary>
    [HideInInspector]
    public bool hasCallback = false;
    /***************************************/
    public static CSConfirm Instance;

    /***************************************/
    void Awake()
    {
        Instance = this;
        _myGO = gameObject;
        _imageMessage = transform.Find("ImageMessage");
        _textMessage = _imageMessage.Find("TextMessage").gameObject.GetComponent<Text>();
        _buttonYesText = _imageMessage.Find("ButtonYes/Text").gameObject.GetComponent<Text>();
        _buttonYes = _imageMessage.Find("ButtonYes").gameObject.GetComponent<Button>();
        _buttonNo = _imageMessage.Find("ButtonNo").gameObject.GetComponent<Button>();
        _imageMessagePopupAnimator = _imageMessage.GetComponent<Animator>();
    }

    /***************************************/
    void Start()
    {
        _buttonYesText.text = Language.GetText("WORD_CONFIRM");
        // Hidden once the confirm label is localized; Awake has already cached the parts and set
        // Instance.
        _myGO.SetActive(false);
    }

    /***************************************/
    public void Show(string message, Action<object> confirmFunction, object param = null, Action<object> cancelFunction = null)
    {
        if (cancelFunction != null)
        {
            hasCallback = true;
        }
        else {
            hasCallback = false;
        }
        _textMessage.text = message;

        _buttonYes.onClick.AddListener(() =>
            {
                SoundManager.instance.Play("TapButton");
                // Hide runs before the callback, so a callback that opens a new confirmation keeps
                // its newly added listeners and stays visible.
                Hide();
                confirmFunction(param);
            });

        _buttonNo.onClick.AddListener(() =>
            {
                SoundManager.instance.Play("TapButton");
                Hide();
                // The cancel callback is optional; without one, the no button only closes the
                // popup.
                if (cancelFunction != null)
                {
                    cancelFunction(param);
                }
            });

        _myGO.SetActive(true);
        _imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_show);

    }

    /***************************************/
    public void Hide()
    {
        // Clearing both buttons here is what makes each Show's handlers fire only once.
        _buttonYes.onClick.RemoveAllListeners();
        _buttonNo.onClick.RemoveAllListeners();
        _imageMessagePopupAnimator.SetTrigger(Renmera_script.anim_hide);
        _myGO.SetActive(false);
    }

    /***************************************/
    public bool IsActive()
    {
        return _myGO.activeSelf;
    }
}

/*
 * A confirmation popup with a localized message and two buttons. Accepting hides it and tells the
 * choice screen to commit its selection, while cancelling only hides it. Awake stores the static
 * Instance and caches child widgets. Start wires the buttons and then deactivates the popup, so it
 * stays hidden until Show is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenAdvice_script : MonoBehaviour
{

    public GameObject imgBadBot;
    public GameObject imgGoodBot;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened popup.
    /// </summary>
    public static CanvasScreenAdvice_script Instance;

    Transform _myTransform;
    GameObject _myGO;

    Text _textMessage;
    Button _myButtonYes;
    Button _myButtonSkip;
    Text _myButtonYesText;
    Text _myButtonSkipText;

    void Awake()
    {
        Instance = this;
        _myTransform = transform;
        _myGO = gameObject;

        // These child paths are fixed; if a child is missing, Find returns null and the next
        // access throws.
        _textMessage = _myTransform.Find("ImageMessage/Background/TextMessage").gameObject.GetComponent<Text>();
        _myButtonYes = _myTransform.Find("ImageMessage/ButtonYes").GetComponent<Button>();
        _myButtonYesText = _myTransform.Find("ImageMessage/ButtonYes/Text").GetComponent<Text>();
        _myButtonSkip = _myTransform.Find("ImageMessage/ButtonSkip").GetComponent<Button>();
        _myButtonSkipText = _myTransform.Find("ImageMessage/ButtonSkip/Text").GetComponent<Text>();
    }

    void Start()
    {
        _myButtonYesText.text = Language.GetText("BUTTON_DONE");
        _myButtonSkipText.text = Language.GetText("BUTTON_NO");

        _myButtonYes.onClick.AddListener(() => AcceptButton());
        _myButtonSkip.onClick.AddListener(() => CancelButton());

        _textMessage.text = Language.GetText("POPUP_CHOICECONFIRM");
        _myGO.SetActive(false);
    }


    void AcceptButton()
    {
        SoundManager.instance.Play("TapButton");
        // The popup is already inactive when ChooseSelection runs.
        Hide();
        CanvasScreenChoice_script.Instance.ChooseSelection();
    }

    void CancelButton()
    {
        SoundManager.instance.Play("TapButton");
        Hide();
    }

    public void Show(Renmera_script.TEAM _team)
    {
        // Any team other than MAFIA shows the good-bot image.
        if (_team == Renmera_script.TEAM.MAFIA) {
            imgBadBot.SetActive(true);
            imgGoodBot.SetActive(false);
        } else {
            imgBadBot.SetActive(false);
            imgGoodBot.SetActive(true);
        }

        _myGO.SetActive(true);
    }

    public void Hide()
    {
        _myGO.SetActive(false);
    }

    public bool IsActive()
    {
        // activeSelf reads only this object's own flag and ignores whether its parents are active.
        return _myGO.activeSelf;
    }
}

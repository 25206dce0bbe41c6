/*
 * Displays one event challenge as a list entry: title, prize, progress bar, counter, and an active
 * and a done look. Awake caches child widgets by path, and Start sets the fixed localized labels.
 * SetCommonChallenge fills the entry from a challenge model and the current level's saved
 * progress. RefreshStatus redraws progress from a count using the per-unit fill computed there.
 * SetToDone switches to the done panel and moves the entry to the end of its parent's children;
 * SetToDisable and SetToEnable hide and show it.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeElementGUI : MonoBehaviour
{
    private Transform _myTransform;
    private GameObject _myGO;
    private GameObject _myCommonPanel;
    private Image _myCommonProgressBarImage;
    private Image _myCommonRewardIconImage;
    private Image _myCommonRewardImage;
    private Text _myCommonProgressBarText;
    private Text _myCommonTitleText;
    private Text _myCommonTitleDoneText;
    private Text _myCommonYourPrizeText;
    private Text _myCommonPrizeValueText;
    private GameObject _myCommonActivePanel;
    private GameObject _myCommonDonePanel;
    private Text _myCommonYouWonText;
    private Text _myCommonClaimHelpText;
    private Text _myCommonNumberText;
    private Image _myBackgroundImage;
    
    /// <summary>
    /// Set only through SetPosition; isDone is not written in this class.
    /// </summary>
    [HideInInspector]
    public int position;
    [HideInInspector]
    public bool isDone;

    /// <summary>
    /// Fill per unit of progress, 1 divided by _sliderMaxValue; RefreshStatus multiplies it by the
    /// count.
    /// </summary>
    private double _fillAmountValue;
    private int _sliderMaxValue;

    private Color32 _myBackgroundDoneColor = new Color32(152, 185, 235, 255);

    void Awake()
    {
        _myTransform = transform;
        _myGO = gameObject;

        _myCommonPanel = _myTransform.Find("CommonPanel").gameObject;
        _myCommonProgressBarImage = _myTransform.Find("CommonPanel/Active/ProgressBar/BackgroundSlider/Slider").GetComponent<Image>();
        _myCommonProgressBarText = _myTransform.Find("CommonPanel/Active/ProgressBar/ProgressBarText").GetComponent<Text>();
        _myCommonTitleText = _myTransform.Find("CommonPanel/Active/InProgressText").GetComponent<Text>();
        _myCommonTitleDoneText = _myTransform.Find("CommonPanel/Done/InProgressText").GetComponent<Text>();
        _myCommonYourPrizeText = _myTransform.Find("CommonPanel/YourPrizeText").GetComponent<Text>();
        _myCommonPrizeValueText = _myTransform.Find("CommonPanel/Prize/RewardValue").GetComponent<Text>();
        _myCommonRewardIconImage = _myTransform.Find("CommonPanel/Prize/RewardIcon").GetComponent<Image>();
        _myCommonRewardImage = _myTransform.Find("CommonPanel/Prize/PrizeImage").GetComponent<Image>();
        _myCommonActivePanel = _myTransform.Find("CommonPanel/Active").gameObject;
        _myCommonNumberText = _myTransform.Find("CommonPanel/Number/NumberText").GetComponent<Text>();
        _myCommonDonePanel = _myTransform.Find("CommonPanel/Done").gameObject;
        _myCommonClaimHelpText = _myTransform.Find("CommonPanel/Done/DoneText").GetComponent<Text>();
        _myCommonYouWonText = _myTransform.Find("CommonPanel/Done/YouWonText").GetComponent<Text>();

        _myBackgroundImage = _myTransform.Find("Background").GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {
        _myCommonYourPrizeText.text = Language.GetText("EVENT_YOUR_PRIZE");
        _myCommonClaimHelpText.text = Language.GetText("EVENT_CLAIM_HELP");
        _myCommonYouWonText.text = Language.GetText("WORD_YOUWON");
    }

    /// <summary>
    /// Must run before RefreshStatus, which relies on the fill step and maximum set here.
    /// </summary>
    public void SetCommonChallenge(EventChallengeModel challenge)
    {
        _myCommonPanel.SetActive(true);

        // Upgrade challenges always show a bar out of 10. Others use the challenge value cast to
        // int, which drops any fraction: 7.9 gives 7.
        if (challenge.type == EventChallengeModel.ChallengeType.UPGRADE)
        {
            _sliderMaxValue = 10;
        }
        else
        {
            _sliderMaxValue = (int)(challenge.value);
        }

        // Only the first reward is shown, so rewards needs at least one entry. A type outside
        // these four leaves the icon, image and text from any earlier challenge.
        switch (challenge.rewards[0].type)
        {
            case EventRewardModel.RewardType.MULTIPLIER:
                _myCommonRewardIconImage.sprite = ImageBank.Instance.RewardMultiplierIcon;
                _myCommonRewardImage.sprite = ImageBank.Instance.RewardMultiplier;
                _myCommonPrizeValueText.text = challenge.rewards[0].value.ToString();
                break;
            case EventRewardModel.RewardType.CHIPS:
                _myCommonRewardIconImage.sprite = ImageBank.Instance.RewardChipsIcon;
                _myCommonRewardImage.sprite = ImageBank.Instance.RewardChips;
                _myCommonPrizeValueText.text = challenge.rewards[0].value.ToString();
                break;
            case EventRewardModel.RewardType.DIAMONDS:
                _myCommonRewardIconImage.sprite = ImageBank.Instance.RewardDiamondsIcon;
                _myCommonRewardImage.sprite = ImageBank.Instance.RewardDiamonds;
                _myCommonPrizeValueText.text = challenge.rewards[0].value.ToString();
                break;
            // Hour rewards are shown as text from GetDaysFromHours instead of the raw number.
            case EventRewardModel.RewardType.HOURS:
                _myCommonRewardIconImage.sprite = ImageBank.Instance.RewardTimeIcon;
                _myCommonRewardImage.sprite = ImageBank.Instance.RewardTime;
                _myCommonPrizeValueText.text = Renmera_script.GetDaysFromHours(challenge.rewards[0].value);
                break;
        }

        CalculateFillAmountValue(_sliderMaxValue);
        // Saved progress is looked up by challenge ID for the current level; an unseen challenge
        // starts at 0.
        if (MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrChallengesCurrent.ContainsKey(challenge.ID))
        {
            RefreshStatus(MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrChallengesCurrent[challenge.ID]);
        }
        else
        {
            RefreshStatus(0);
        }

        _myCommonActivePanel.SetActive(true);
        _myCommonDonePanel.SetActive(false);
        // The counter reads priority over the number of challenges of this type in the current
        // level's event, e.g. "2/5".
        _myCommonNumberText.text = new StringBuilder(challenge.priority.ToString()).Append("/").Append(EventController.instance.currentLevelsEvent[MainController.instance.levelID].challengesNumber[challenge.type]).ToString();

        // Active and done panels share one title, with the challenge value formatted by
        // niceNumber.
        _myCommonTitleDoneText.text = _myCommonTitleText.text = Language.GetText(challenge.titleID, Renmera_script.niceNumber(challenge.value, true, true, false, string.Empty, false));
    }

    /// <summary>
    /// The division is done in double, so a maximum of 0 gives positive infinity instead of
    /// throwing.
    /// </summary>
    private void CalculateFillAmountValue(double maxValue)
    {
        _fillAmountValue = 1 / maxValue;
    }

    public void SetPosition(int p)
    {
        position = p;
    }

    /// <summary>
    /// Example: maximum 10 and amount 3 give a fill of 0.1 × 3 = 0.3 and the text "3/10".
    /// Image.fillAmount is clamped to 0..1, so an amount past the maximum fills the bar while the
    /// text shows, say, "12/10".
    /// </summary>
    public void RefreshStatus(int amount)
    {
        _myCommonProgressBarImage.fillAmount = (float)(_fillAmountValue * amount);
        _myCommonProgressBarText.text = new StringBuilder(amount.ToString()).Append("/").Append(_sliderMaxValue).ToString();
    }

    public void SetParent(Transform newParent)
    {
        // SetParent keeps the world transform by default, which can change local scale, so the
        // scale is reset to one afterwards.
        _myTransform.SetParent(newParent);
        _myTransform.localScale = Vector3.one;
    }

    public void SetToDone(bool waitToOrdering = false)
    {
        _myCommonDonePanel.SetActive(true);
        _myCommonActivePanel.SetActive(false);

        if (waitToOrdering)
        {
            // The 3-second delay leaves the entry in place before it moves to the end. Invoke
            // calls SetTheLastOnList by name, so that name must stay.
            Invoke("SetTheLastOnList", 3);
        }
        else
        {
            SetTheLastOnList();
        }

        // The done tint is applied at once, even when the move is delayed.
        _myBackgroundImage.color = _myBackgroundDoneColor;
    }

    /// <summary>
    /// Restores the active look before hiding, so a reused entry shows its active panel when it is
    /// enabled again.
    /// </summary>
    public void SetToDisable()
    {
        _myCommonDonePanel.SetActive(false);
        _myCommonActivePanel.SetActive(true);
        _myGO.SetActive(false);
    }

    public void SetToEnable()
    {
        _myGO.SetActive(true);
    }

    private void SetTheLastOnList()
    {
        // Moves the entry to the end of its parent's child order.
        _myGO.transform.SetAsLastSibling();
    }
}

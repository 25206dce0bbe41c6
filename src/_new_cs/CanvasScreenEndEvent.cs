/*
 * Queues the results of finished events and shows them one at a time in a popup. SetRankingValues
 * stores the reward, theme ID and ranking position for each level ID as strings. Show picks one
 * pending entry, marks that level as rewarded in the player data, fills the popup, and adds any
 * positive diamond reward to the wallet. The Go button's DoAction removes the entry just shown and
 * either shows the next one or hides the popup. _strCurrentLevelID carries the ID of the displayed
 * entry from Show to DoAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CanvasScreenEndEvent : MonoBehaviour {
    // singleton
    public static CanvasScreenEndEvent Instance;

    private GameObject _myGO;
    private Transform _myTransform;

    private Text _myMessageText;
    private Button _myYesButton;
    private Text _myYesButtonText;

    private Image _myBannerImage;
    private Text _myLblPosition;
    private Text _myPlayerPosition;
    private Text _myLblWinReward;
    private Text _myLblLose;
    private Text _myRewardValue;
    private GameObject _myWinPanel;
    private GameObject _myLosePanel;
    
    private Animator _myPopupAnimator;

    private int _diamondsReward;

    /// <summary>
    /// Maps a level ID to { reward, theme ID, ranking position }, all as strings;
    /// PrepareValuesToShow reads these by index 0, 1 and 2.
    /// </summary>
    private Dictionary<string, string[]> _dicAllEventsDone;
    private string _strCurrentLevelID;

    void Awake () {
        // Only the first instance to wake is kept as the singleton.
        if (Instance == null) {
            Instance = this;
        }

        _myGO = this.gameObject;
        _myTransform = this.transform;

        _myYesButton = _myTransform.Find("ImageMessage/ButtonYes").GetComponent<Button>();
        _myYesButtonText = _myTransform.Find("ImageMessage/ButtonYes/Text").GetComponent<Text>();
        _myMessageText = _myTransform.Find("ImageMessage/Texts/TextMessage").GetComponent<Text>();
        _myLblPosition = _myTransform.Find("ImageMessage/Texts/TextLblPosition").GetComponent<Text>();
        _myPlayerPosition = _myTransform.Find("ImageMessage/Texts/TextPlayerPosition").GetComponent<Text>();
        _myLblWinReward = _myTransform.Find("ImageMessage/Texts/Win/TextLblReward").GetComponent<Text>();
        _myLblLose = _myTransform.Find("ImageMessage/Texts/Lose/TextLblLose").GetComponent<Text>();
        _myRewardValue = _myTransform.Find("ImageMessage/Texts/Win/Prize/RewardValue").GetComponent<Text>();
        _myBannerImage = _myTransform.Find("ImageMessage/EventImageMask/EventImageBackground").GetComponent<Image>();
        _myWinPanel = _myTransform.Find("ImageMessage/Texts/Win").gameObject;
        _myLosePanel = _myTransform.Find("ImageMessage/Texts/Lose").gameObject;

        _myPopupAnimator = _myTransform.Find("ImageMessage").GetComponent<Animator>();

        _dicAllEventsDone = new Dictionary<string, string[]>();
        _strCurrentLevelID = string.Empty;
    }

    void Start () {
        _myYesButtonText.text = Language.GetText("BUTTON_GO");
        _myMessageText.text = Language.GetText("POPUP_EVENT_END");
        _myLblPosition.text = Language.GetText("WORD_YOUR_POSITION");
        _myLblWinReward.text = Language.GetText("EVENT_YOUR_PRIZE");
        _myLblLose.text = Language.GetText("EVENT_OVER_DO_IT_BETTER");
        
        _myWinPanel.SetActive(false);
        _myLosePanel.SetActive(false);

        _myYesButton.onClick.AddListener(delegate() {
            DoAction();
        });

        _myGO.SetActive(false);
    }

    public void Show () {
        if (_dicAllEventsDone.Count > 0) {
            // Takes whichever entry enumeration yields first and stops, so only one entry is
            // handled per Show call.
            foreach (KeyValuePair<string, string[]> kvp in _dicAllEventsDone) {
                _strCurrentLevelID = kvp.Key;

                MainController.instance.PData.EventLevels[kvp.Key].EventRewarded = true;
                break;
            }

            SoundManager.instance.Play("SellEmpireSuccess");

            PrepareValuesToShow(_strCurrentLevelID);

            // A reward of zero or below adds nothing and leaves the popup on the lose panel.
            if (_diamondsReward > 0) {
                // Add diamonds reward to user's wallet 
                MainController.instance.PData.Profile.userdata.diamonds += _diamondsReward;
                CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
            }

            _myGO.SetActive(true);
            _myPopupAnimator.SetTrigger(Renmera_script.anim_show);
        }
        else {
            // With nothing queued, Show just makes sure the popup is closed.
            Hide();
        }
    }

    public void Hide() {
        _myPopupAnimator.SetTrigger(Renmera_script.anim_hide);
        _myGO.SetActive(false);
    }

    public bool IsActive() {
        return _myGO.activeSelf;
    }

    private void DoAction() {
        // The shown entry is removed before the check, so Show moves on to the next pending level.
        // For example, with two entries queued, the first press shows the second and the next
        // press closes the popup.
        _dicAllEventsDone.Remove(_strCurrentLevelID);

        _strCurrentLevelID = string.Empty;

        if (_dicAllEventsDone.Count > 0) {
            Show();
        }
        else {
            Hide();
        }
    }

    public void SetRankingValues(int reward, string levelID) {
        // A level ID that is already queued is ignored, so the first reward stored for it is the
        // one kept.
        if (!_dicAllEventsDone.ContainsKey(levelID)) {
            Debug.Log("[SetRankingValues] " + levelID + "======= MY POSTION: " + MainController.instance.PData.EventLevels[levelID].RankingPosition);
            _dicAllEventsDone.Add(levelID, new string[] { reward.ToString(), MainController.instance.PData.EventLevels[levelID].ThemeID, MainController.instance.PData.EventLevels[levelID].RankingPosition.ToString() });
        }
    }

    private void PrepareValuesToShow(string levelID) {
        _myPlayerPosition.text = _dicAllEventsDone[levelID][2];
        _myBannerImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.Banner, _dicAllEventsDone[levelID][1]);
        _myRewardValue.text = _dicAllEventsDone[levelID][0];

        // The reward goes round-trip through a string: 50 is stored as "50" and parsed back to 50,
        // which selects the win panel. A reward of 0 selects the lose panel.
        _diamondsReward = int.Parse(_dicAllEventsDone[levelID][0]);

        if (_diamondsReward > 0) {
            _myWinPanel.SetActive(true);
            _myLosePanel.SetActive(false);
        }
        else {
            _myLosePanel.SetActive(true);
            _myWinPanel.SetActive(false);
        }
    }
}

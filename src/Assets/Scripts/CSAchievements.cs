/*
 * Runs the rewards screen, which shows one card per generator plus one all-businesses card taken
 * from a shared pool. Awake registers the singleton and caches the title, close button, card pool
 * and both scroll layouts; Start picks the layout for the screen's aspect ratio, moves every card
 * into it and hides the screen. Init names and icons the generator cards, and
 * UpdateAchievementsScreen, also run on every Show, refills each card's texts and progress bar
 * from the level's achievement data. Hide returns to the main screen.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CSAchievements : MonoBehaviour
{
    public static CSAchievements instance;

    private Transform _myTransform;
    private GameObject _myGO;
    private Text _myTitle;
    private Button _myButtonClose;
    private Text _myButtonCloseText;
    private Transform _trTitle;

    private AchievementController[] ArrAchievementsScript;
    public GameObject ScrollerAchievements;
    public GameObject ScrollerAchievementsContent;
    public GameObject ScrollerAchievementsIPAD;
    public GameObject GridAchievementsPanelIPAD;

    private void Awake()
    {
        // Only the first instance becomes the singleton; a later one still caches its own
        // references but is not reachable through instance.
        if (instance == null)
        {
            instance = this;
        }
        _myTransform = transform;
        _myGO = gameObject;
        _trTitle = _myTransform.Find("Title");
        _myTitle = _myTransform.Find("Title/Text").GetComponent<Text>();
        _myButtonClose = _myTransform.Find("ButtonClose").GetComponent<Button>();
        _myButtonCloseText = _myTransform.Find("ButtonClose/Text").GetComponent<Text>();
        // The leading slash makes Find search from the scene root, so the card pool lives outside
        // this screen until Start reparents it. The pool needs one card per generator plus one
        // extra for the all-businesses entry at index ArrGenerators.Length.
        ArrAchievementsScript = _myTransform.Find("/Pool/Achievements").GetComponentsInChildren<AchievementController>();
        ScrollerAchievements = _myTransform.Find("ScreenAchievement/ScrollerAchievements").gameObject;
        ScrollerAchievementsContent = _myTransform.Find("ScreenAchievement/ScrollerAchievements/PanelScrollAchievements").gameObject;
        ScrollerAchievementsIPAD = _myTransform.Find("ScreenAchievement/ScrollerAchievementsIPAD").gameObject;
        GridAchievementsPanelIPAD = _myTransform.Find("ScreenAchievement/ScrollerAchievementsIPAD/ScrollContentAchievementsIPAD/GridPanelAchievementsIPAD").gameObject;
    }

    private void Start()
    {
        switch (MainController.instance.CurrentAspectRatio)
        {
            // The 4:3 ratio uses the grid layout scaled to 0.54; every other ratio uses the scroll
            // list.
            case "43":
                ScrollerAchievements.SetActive(false);
                ScrollerAchievementsIPAD.SetActive(true);
                for (int i = 0; i < ArrAchievementsScript.Length; i++)
                {
                    ArrAchievementsScript[i].myTransform.SetParent(GridAchievementsPanelIPAD.transform);
                    // Scale is reset after reparenting because SetParent keeps world scale by
                    // default, which would otherwise change the card's local scale.
                    ArrAchievementsScript[i].myTransform.localScale = new Vector3(1f, 1f, 1f);
                }
                ScrollerAchievementsIPAD.transform.localScale = new Vector3(0.54f, 0.54f, 1);
                break;
            default:
                ScrollerAchievements.SetActive(true);
                ScrollerAchievementsIPAD.SetActive(false);
                for (int i = 0; i < ArrAchievementsScript.Length; i++)
                {
                    ArrAchievementsScript[i].myTransform.SetParent(ScrollerAchievementsContent.transform);
                    ArrAchievementsScript[i].myTransform.localScale = new Vector3(1f, 1f, 1f);
                }
                // For the ratio strings "200" and "12" the title is moved down by 20 units.
                if (MainController.instance.CurrentAspectRatio == "200" || MainController.instance.CurrentAspectRatio == "12")
                {
                    _trTitle.position = new Vector2(_trTitle.position.x, _trTitle.position.y - 20);
                }
                break;
        }

        _myButtonClose.onClick.AddListener(() =>
        {
            Hide();
        });

        _myButtonCloseText.text = Language.GetText("CT_CLOSE");
        _myTitle.text = Language.GetText("SCREEN_TITLE_REWARDS");

        // The screen hides itself once set up; Show reactivates it.
        _myGO.SetActive(false);
    }

    public void Init()
    {
        // Only generator cards are initialized here; the extra card after them is styled by
        // SetAchievementAll during the update.
        for(int i = 0, l = NewLevelController.instance.ArrGenerators.Length; i<l; i++)
        {
            ArrAchievementsScript[i].Initialize(NewLevelController.instance.ArrGenerators[i].Description, i);
        }
        UpdateAchievementsScreen();
    }

    public void UpdateAchievementsScreen()
    {
        List<int> currentAchLvl = new List<int>();
        List<int> sellersNumber = new List<int>();

        int currentAchSeller = 0;
        int totalEnabledAchievements = 0;
        int tempPosition = 0;

        for (int i = 0, l = NewLevelController.instance.ArrGenerators.Length; i < l; i++)
        {
            // The number of achievements already active for generator i is used as an index into
            // that generator's list in DicArrAchievement, which gives the position of its current
            // goal in ArrAchievements, so each list needs an entry at that count.
            currentAchSeller = NewLevelController.instance.getCurrentAchievementTotalActive(i);
            currentAchLvl = NewLevelController.instance.DicArrAchievement[i];
            tempPosition = currentAchLvl[currentAchSeller];

            if (!ArrAchievementsScript[i].isActiveAndEnabled)
            {
                ArrAchievementsScript[i].gameObject.SetActive(true);
            }

            // A non-negative effect names the generator it points to inside a special description;
            // otherwise the card shows its own generator's description.
            if (NewLevelController.instance.ArrAchievements[tempPosition].effect >= 0)
                ArrAchievementsScript[i].GeneratorName.text = Language.GetText("ACHIEVE_SPECIAL_DESC", NewLevelController.instance.ArrGenerators[NewLevelController.instance.ArrAchievements[tempPosition].effect].Description);
            else
                ArrAchievementsScript[i].GeneratorName.text = NewLevelController.instance.ArrGenerators[i].Description;
            ArrAchievementsScript[i].AchvDescription.text = NewLevelController.instance.ArrAchievements[tempPosition].Name;
            // Shows progress as achievements reached over the generator's total.
            ArrAchievementsScript[i].AchvReached.text = currentAchSeller.ToString() + "/" + NewLevelController.instance.countGeneratorAchievements(i).ToString();

            //Still working
            if (currentAchSeller < NewLevelController.instance.countGeneratorAchievements(i))
            {
                // A goal of 25 sellers is treated as the first one, so its bar starts at 0, e.g.
                // 10 upgrades gives 10 / 25 = 0.4.
                if (NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber == 25)
                {
                    ArrAchievementsScript[i].NumSellersText.text = NewLevelController.instance.ArrGenerators[i].TotalUpgrades + "/" + NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber.ToString();
                    ArrAchievementsScript[i].CalcSliderSellers(0, NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber, NewLevelController.instance.ArrGenerators[i].TotalUpgrades);
                }
                else //From previous sellerNumber until the current goal
                {
                    ArrAchievementsScript[i].NumSellersText.text = NewLevelController.instance.ArrGenerators[i].TotalUpgrades.ToString() + "/" + NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber.ToString();
                    // Later goals start at the preceding entry in ArrAchievements, e.g. previous
                    // goal 25, current goal 50 and 30 upgrades give 5 / 25 = 0.2.
                    ArrAchievementsScript[i].CalcSliderSellers(NewLevelController.instance.ArrAchievements[tempPosition-1].sellerNumber, NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber, NewLevelController.instance.ArrGenerators[i].TotalUpgrades);
                }
            }
            else
            {
                ArrAchievementsScript[i].NumSellersText.text = NewLevelController.instance.ArrGenerators[i].TotalUpgrades.ToString() + "/" + NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber.ToString();
                ArrAchievementsScript[i].CalcSliderSellers(NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber, NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber, NewLevelController.instance.ArrGenerators[i].TotalUpgrades);
            }
            // Each generator's upgrade count is kept for the all-businesses count below.
            sellersNumber.Add(NewLevelController.instance.ArrGenerators[i].TotalUpgrades);
        }
        //Trata el logro de -1
        int allBusisCurrentAchSeller = NewLevelController.instance.getCurrentAchievementTotalActive(-1);
        currentAchLvl = NewLevelController.instance.DicArrAchievement[-1];
        tempPosition = currentAchLvl[allBusisCurrentAchSeller];
        // The card after the last generator is the all-businesses card; SetAchievementAll moves it
        // to the top and restyles it on every update.
        ArrAchievementsScript[NewLevelController.instance.ArrGenerators.Length].SetAchievementAll();
        //GeneratorName//Seller
        ArrAchievementsScript[NewLevelController.instance.ArrGenerators.Length].GeneratorName.text = Language.GetText("ACHIEVE_ALLBUSSINES_DESC1", NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber.ToString());
        //AchvDescription
        ArrAchievementsScript[NewLevelController.instance.ArrGenerators.Length].AchvDescription.text = NewLevelController.instance.ArrAchievements[tempPosition].Name;
        //AchvReached//Achievements seen until now.
        ArrAchievementsScript[NewLevelController.instance.ArrGenerators.Length].AchvReached.text = new StringBuilder().Append(allBusisCurrentAchSeller.ToString())
            .Append("/").Append(NewLevelController.instance.countGeneratorAchievements(-1).ToString()).ToString();
        //Count how many achievements are enabled
        for (int i = 0, l = sellersNumber.Count; i < l; i++)
        {
            // A generator counts as reaching the all-businesses goal when its upgrades are at
            // least that goal's seller number, e.g. goal 100 with upgrades 120, 80 and 100 gives
            // 2.
            if (NewLevelController.instance.ArrAchievements[tempPosition].sellerNumber <= sellersNumber[i])
            {
                totalEnabledAchievements++;
            }
        }
        ArrAchievementsScript[NewLevelController.instance.ArrGenerators.Length].NumSellersText.text = totalEnabledAchievements +
            "/" + NewLevelController.instance.ArrGenerators.Length; //Total Achievements Enabled with numbers
        // The bar runs from 0 to the number of generators, so the example above shows 2/3 and a
        // bar of about 0.67.
        ArrAchievementsScript[NewLevelController.instance.ArrGenerators.Length].CalcSliderSellers(0, NewLevelController.instance.ArrGenerators.Length, totalEnabledAchievements);
    }

    public void Show()
    {
        // Refreshing before activation keeps the cards current each time the screen opens.
        UpdateAchievementsScreen();
        _myGO.SetActive(true);
    }

    public void Hide()
    {
        // Closing brings back the main screen and plays the tap sound before hiding this screen.
        CSMain.instance.Show();
        SoundManager.instance.Play("TapButton");
        _myGO.SetActive(false);
    }

    public bool IsActive()
    {
        return _myGO.activeSelf;
    }
}

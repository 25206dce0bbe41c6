/*
 * Drives one purchasable upgrade card for either cash or bonds. Initialize fills the texts and
 * icon and starts polling CustomUpdate every 0.1 s, which enables the buy button and raises the
 * static alert events only when affordability changes. Clicking the button calls Buy, which
 * re-checks the price, may ask for confirmation on costly bond purchases, and then DoBuyAll pays,
 * activates the upgrade, stops polling and asks the upgrades screen to show the next card.
 * SetBuyableElement must run before Initialize, since Initialize reads BuyableElement.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyableController : MonoBehaviour
{
    
    /// <summary>
    /// Child references are cached once in Awake from fixed paths under Animation/AllComponents;
    /// renaming a child makes Find return null and Awake throws.
    /// </summary>
    private GameObject _myButtonBuyMore;
    private GameObject _myAllComponents;
    private Text _myTextName;
    private Text _myTextDescription;
    private Text _myTextCost;
    private Image _myImageManager;
    private Image _myBackgroundImage;
    private Animator _myUpgradeAnimator;
    private Text _myBuyButtonText; 

    [HideInInspector]
    public Transform myTransform;

    [HideInInspector]
    public Buyable BuyableElement;
    [HideInInspector]
    public int ArrUpID;
    [HideInInspector]
    public Button ButtonBuyMoreComponent;

    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    private bool _mybuyed;

    /// <summary>
    /// Raised with true when a cash upgrade becomes affordable while the cash upgrades screen is
    /// closed, and with false when a cash upgrade stops being affordable.
    /// </summary>
    public delegate void NewCashAlert(bool play);
    public static event NewCashAlert onNewCashAlert;

    /// <summary>
    /// Raised with true under the same condition as the cash alert, and with false when any
    /// upgrade, cash or bonds, stops being affordable.
    /// </summary>
    public delegate void NewMenuAlert(bool play);
    public static event NewMenuAlert onNewMenuAlert;

    private void Awake()
    {
        myTransform = transform;
        _myAllComponents = myTransform.Find("Animation/AllComponents").gameObject;
        _myButtonBuyMore = myTransform.Find("Animation/AllComponents/ButtonBuyMore").gameObject;
        _myTextName = myTransform.Find("Animation/AllComponents/BackgroundImage/TextName").GetComponent<Text>();
        _myTextDescription = myTransform.Find("Animation/AllComponents/BackgroundImage/TextDescription").GetComponent<Text>();
        _myTextCost = myTransform.Find("Animation/AllComponents/BackgroundImage/TextCost").GetComponent<Text>();
        _myImageManager = myTransform.Find("Animation/AllComponents/ImageManager").GetComponent<Image>();
        _myUpgradeAnimator = myTransform.Find("Animation").GetComponent<Animator>();
        _myBackgroundImage = myTransform.Find("Animation/AllComponents/BackgroundImage").GetComponent<Image>();
        _myBuyButtonText = myTransform.Find("Animation/AllComponents/ButtonBuyMore/TextBuyMore").GetComponent<Text>();
        ButtonBuyMoreComponent = myTransform.Find("Animation/AllComponents/ButtonBuyMore").GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
        // The button starts disabled; CustomUpdate enables it once the cost can be paid.
        ButtonBuyMoreComponent = _myButtonBuyMore.GetComponent<Button>();
        ButtonBuyMoreComponent.interactable = false;
        // The click calls Buy with frombuyall false, so a single purchase plays the sound and
        // animation and may show the bonds confirmation.
        ButtonBuyMoreComponent.onClick.AddListener(() => { Buy(); });
        //Texts
        _myBuyButtonText.text = Language.GetText("BUTTON_BUY_EXCLAMATION");
    }

    public void Initialize()
    {
        // Polls affordability ten times a second instead of every frame; DoBuyAll cancels this
        // after a purchase, so a recycled card needs Initialize again.
        InvokeRepeating("CustomUpdate", 0f, 0.1f);
        transform.localScale = Vector3.one;
        // The description is treated as a localization key filled with the upgrade multiplier, so
        // BuyableElement is expected to be an Upgrade here.
        _myTextDescription.text = Language.GetText(BuyableElement.Description, ((Upgrade)BuyableElement).Multiplier.ToString("#.###"));
        _myTextName.text = BuyableElement.Name;
        if(BuyableElement.Currency == Buyable.CurrencyType.CASH)
        {
            // Cash prices and bond prices go through the same formatter with different flags;
            // bonds get the localized bonds word as a suffix.
            _myTextCost.text = Renmera_script.niceNumber(BuyableElement.Cost, true, true, true, string.Empty, true);
        } else
        {
            _myTextCost.text = Renmera_script.niceNumber(BuyableElement.Cost, true, true, false, Language.GetText("WORD_BONDS"), false);
        }
        //Managers images
        if (BuyableElement.GeneratorIndex >= 0)
        {
            _myImageManager.sprite = ImageBankEvent.Instance.GetBusinessIcon(BuyableElement.GeneratorIndex);
        }
        else
        {
            _myImageManager.sprite = ImageBank.Instance.GetBusinessCommonIcon(BuyableElement.Icon);
        }
        ButtonBuyMoreComponent.interactable = false;
    }

    void CustomUpdate()
    {
        // Nothing is evaluated until the level's first load is finished.
        if (NewLevelController.FinishFirstLoading)
        {
            // The check is edge-triggered: the disabled branch looks only for becoming affordable
            // and the enabled branch only for becoming unaffordable, so alerts fire once per
            // change instead of on every poll.
            if (!ButtonBuyMoreComponent.interactable)
            {
                // Cash compares the running amount with the cost; the CLIENTS currency compares
                // bonds claimed in the current event level.
                if ((BuyableElement.Currency == Buyable.CurrencyType.CASH && NewLevelController.CurrentAmount >= BuyableElement.Cost) ||
                    (BuyableElement.Currency == Buyable.CurrencyType.CLIENTS && MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed >= BuyableElement.Cost))
                {
                    ButtonBuyMoreComponent.interactable = true;
                    BuyableElement.isBuyable = true;
                    if (BuyableElement.Currency == Buyable.CurrencyType.CASH && !CSCashUpgrades.instance.IsActive())
                    { //Is the menu hidden?
                        if(onNewMenuAlert != null)
                        {
                            onNewMenuAlert(true);
                        }
                        //If the Current Cash is more than this Buyable Cost
                        if(onNewCashAlert != null)
                        {
                            onNewCashAlert(true);
                        }
                        
                    }
                }
            }
            else
            {
                // Same test as the enabling branch with the comparisons reversed, so a cost
                // exactly equal to the balance stays buyable.
                if ((BuyableElement.Currency == Buyable.CurrencyType.CASH && NewLevelController.CurrentAmount < BuyableElement.Cost) ||
                    (BuyableElement.Currency == Buyable.CurrencyType.CLIENTS && MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed < BuyableElement.Cost))
                {
                    ButtonBuyMoreComponent.interactable = false;
                    BuyableElement.isBuyable = false;
                    if (onNewMenuAlert != null)
                    {
                        onNewMenuAlert(false);
                    }
                    if (BuyableElement.Currency == Buyable.CurrencyType.CASH && onNewCashAlert != null) {
                        onNewCashAlert(false);
                    }
                    
                }
            }
        }
    }


    public void SetBuyableElement(Buyable b)
    {
        BuyableElement = b;
        // Generator index -1 or a buy-all target gets a yellow card tint; every other upgrade is
        // reset to white, which matters when a card is reused.
        if (BuyableElement.GeneratorIndex == -1 || BuyableElement.Target == Buyable.TargetType.BUYALL)
        {
            _myBackgroundImage.color = new Color32(255, 255, 135, 255);
        }
        else
        {
            _myBackgroundImage.color = Color.white;
        }
    }

    public Buyable GetBuyableElement()
    {
        return BuyableElement;
    }

    public bool isActive()
    {
        return _myAllComponents.activeSelf;
    }

    public void Show(bool active)
    {
        _myAllComponents.SetActive(active);
    }

    public void SetParentT(Transform parent)
    {
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
    }

    public void Buy(bool frombuyall = false)
    {
        // Affordability is checked again at click time because the button state is only refreshed
        // every 0.1 s.
        if ((BuyableElement.Currency == Buyable.CurrencyType.CASH && NewLevelController.CurrentAmount >= BuyableElement.Cost) ||
            (BuyableElement.Currency == Buyable.CurrencyType.CLIENTS && MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed >= BuyableElement.Cost))
        {
            //Pay the Buyable Element item
            if (frombuyall)
            {
                // Buy-all purchases skip the confirmation popup and go straight to payment.
                DoBuyAll(frombuyall);
            }
            else if (BuyableElement.Currency == Buyable.CurrencyType.CLIENTS && BuyableElement.Cost >= MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed * 0.10f)
            {
                CSConfirm.Instance.Show(Language.GetText("POPUP_BONDS_WISEUPGRADES"), (obj) =>
                {
                    DoBuyAll(frombuyall);
                }, null);
            }
            else {
                DoBuyAll(frombuyall);
            }
        }
    }

    /// <summary>
    /// Pays, activates the upgrade, and flags that the matching upgrade list order changed, so the
    /// upgrades screen can react.
    /// </summary>
    private void DoBuyAll(bool frombuyall = false)
    {
        if(BuyableElement.Currency == Buyable.CurrencyType.CASH) {
            CSCashUpgrades.instance.flag_upgradesCashOrderChanged = true;
            NewLevelController.CurrentAmount -= BuyableElement.Cost;
            NewLevelController.SetActiveUpgrade(BuyableElement.ID);
        }
        else {
            CSCashUpgrades.instance.flag_upgradesBondsOrderChanged = true;
            MainController.instance.PData.EventLevels[MainController.instance.levelID].BondsClaimed -= BuyableElement.Cost;
            NewLevelController.SetActiveUpgradeBond(BuyableElement.ID);
        }
        // Disabling the button and cancelling the poll stops a second click or a late CustomUpdate
        // from acting on a card that has already been bought.
        ButtonBuyMoreComponent.interactable = false;
        CancelInvoke("CustomUpdate");
        // Buy-all moves on at once; a single purchase plays the tap sound and launch animation and
        // waits 0.25 s before replacing the card.
        if (frombuyall)
        {
            ShowNextUpgrade();
        }
        else
        {
            SoundManager.instance.Play("TapBuyable");
            _myUpgradeAnimator.SetTrigger(Renmera_script.anim_launch);
            Invoke("ShowNextUpgrade", 0.25f);
        }
    }

    /// <summary>
    /// Passes this card's Index so the upgrades screen knows which slot to refill with the next
    /// cash or bonds upgrade.
    /// </summary>
    private void ShowNextUpgrade() {
        if(BuyableElement.Currency == Buyable.CurrencyType.CASH) {
            CSCashUpgrades.instance.ShowNextCashUpgrade(BuyableElement.Index);
        }
        else {
            CSCashUpgrades.instance.ShowNextBondsUpgrade(BuyableElement.Index);
        }
    }

    public void doDisable()
    {
        // The 0.25 s delay matches the one used before ShowNextUpgrade, giving the launch
        // animation time to play before the object is deactivated.
        Invoke("DisableUpgrade", 0.25f);
    }

    public void DisableUpgrade()
    {
        gameObject.SetActive(false);
    }

    public void EnableUpgrade()
    {
        gameObject.SetActive(true);
    }

}

/*
 * Drives one purchasable timed-boost deal card. Initialization fills in the texts and price, wires
 * the buy button and starts CustomUpdate once per second. While the expiry time lies ahead and the
 * deal is active, a countdown panel replaces the buy button. Once the deal expires,
 * CheckDealStatus stops the loop and, on the first pass only, marks the deal inactive and
 * recalculates the business benefit. It also enables the button according to the chip balance.
 * BuyDeal spends chips, sets the expiry to now plus duration and restarts the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using RalreTro.ClientModels;

public class Deal_script : MonoBehaviour
{
    public Image        DealIcon;
    public Text         DealTextDescription;
    public Text         DealTextPrice;
    public Text         ExpireTimeText;
    public Button       DealBuyButton;

    public GameObject   TimePanel;

    [HideInInspector]
    public UserDeal user_deal;

    [HideInInspector]
    public Deal deal;

    [HideInInspector]
    public bool DealActive;

    [HideInInspector]
    public double DealExpireTime;

    private Text _dealBuyButtonText;

    void Awake(){
        _dealBuyButtonText   = transform.Find("BuyButton/Text").GetComponent<Text>();
    }//Awake

    void Start()
    {
        _dealBuyButtonText.text = Language.GetText("CT_BUY");
    }//Start

    public void Initialization()
    {

        TimePanel.SetActive(false);
        DealBuyButton.gameObject.SetActive(true);
        // The button starts disabled, and it is enabled only in CheckDealStatus, once the deal has
        // expired and the chips cover the price.
        DealBuyButton.interactable = false;


        // Deriving DealActive from the stored expiry lets a deal bought earlier resume its
        // countdown when the card is set up again.
        if (DealExpireTime >= Renmera_script.GetSecondsNow())
        {
            DealActive = true;
        }
        else
        {
            DealActive = false;
        }//if
        
        StringBuilder sb = new StringBuilder();
        sb.Append("BUSINESS_WORLD_").Append(MainController.instance.PData.BusinessLevel.ToString()).Append("_").Append(deal.businesindex).Append("_NAME");
        // The XXX and YYY placeholders receive the localized business name and the booster as a
        // percentage, so a booster of 0.5 shows "50".
        DealTextDescription.text = Language.GetText("DEAL_DESC", new string[]{"XXX", "YYY"}, new string[]{Language.GetText(sb.ToString()), (deal.booster * 100).ToString()});
        DealTextPrice.text = deal.price.ToString();

        // Clearing listeners first keeps repeated Initialization calls from stacking several
        // BuyDeal handlers on one click.
        DealBuyButton.onClick.RemoveAllListeners();
        DealBuyButton.onClick.AddListener(() => { BuyDeal(); });

        // Cancelling before InvokeRepeating ensures that only one once-per-second loop runs for
        // this card.
        CancelInvoke("CustomUpdate");
        InvokeRepeating("CustomUpdate", 0f, 1f);

    }//Initialization

    public void CheckDealStatus()
    {

        if (DealExpireTime < Renmera_script.GetSecondsNow())
        {

            CancelInvoke("CustomUpdate");

            // DealActive makes the expiry work run once per purchase: the panel swap, benefit
            // recalculation, zeroed clock and SetActiveDeal(false).
            if (DealActive){
                if (TimePanel.activeSelf){
                    TimePanel.SetActive(false);
                }//if
                if (! DealBuyButton.gameObject.activeSelf){
                    DealBuyButton.gameObject.SetActive(true);
                }//if

                DealActive = false;
                AccountManager_Script.instance.ArrGeneratorsScript[deal.businesindex].CalcCurrentBenefit(true);
                
                ExpireTimeText.text = "00 : 00 : 00";

                AccountManager_Script.SetActiveDeal(deal.dealtoken, false);
            }//if

            // Affordability decides the button state, so a price of 50 with 40 chips stays
            // disabled and a price of 50 with 60 chips becomes clickable.
            if (!DealBuyButton.interactable && deal.price <= MainController.instance.PData.Profile.userdata.chips)
            {
                DealBuyButton.interactable = true;
            }
            else if (deal.price > MainController.instance.PData.Profile.userdata.chips)
            {
                DealBuyButton.interactable = false;
            }//if

        }//if

    }//CheckDealStatus

    public void CustomUpdate()
    {

        // Nothing updates until the first loading has finished, even though the invoke loop keeps
        // firing.
        if (AccountManager_Script.FinishFirstLoading)
        {

            if (DealExpireTime < Renmera_script.GetSecondsNow())
            {

                CheckDealStatus();

            }
            else if (DealActive)
            {

                if (DealBuyButton.gameObject.activeSelf)
                {
                    DealBuyButton.gameObject.SetActive(false);
                }//if

                if (!TimePanel.activeSelf)
                {
                    TimePanel.SetActive(true);
                }//if

                // The remaining time is the expiry minus the current seconds, formatted by
                // GetNiceTime.
                ExpireTimeText.text = Renmera_script.GetNiceTime(DealExpireTime - Renmera_script.GetSecondsNow());

            }//if

        }//if
    }//CustomUpdate

    public void BuyDeal()
    {

        // An unaffordable purchase does nothing at all, with no message and no state change.
        if (deal.price <= MainController.instance.PData.Profile.userdata.chips)
        {

            CancelInvoke("CustomUpdate");

            DealActive = true;
            DealBuyButton.gameObject.SetActive(false);
            TimePanel.SetActive(true);
            // Expiry is kept in the same seconds scale as GetSecondsNow, with deal.duration added
            // to it.
            DealExpireTime = Renmera_script.GetSecondsNow() + deal.duration;
            AccountManager_Script.SetActiveDeal(deal.dealtoken, true);

            InvokeRepeating("CustomUpdate", 0f, 1f);

            // Analytics receives the level and business index shifted to start at 1.
            AnalyticController.instance.SaveTransactionDeal(MainController.instance.PData.BusinessLevel + 1, deal.businesindex + 1, deal.price);

            MainController.instance.PData.Profile.userdata.chips -= deal.price;

            CanvasScreenSocial_script.instance.CheckDealsStatus();

        }

    }//BuyDeal
}//Deal_script

/*
 * Drives one achievement card: Awake caches its child texts, image, backgrounds and progress
 * slider by hierarchy path, Initialize sets the business icon and name and empties the bar, and
 * CalcSliderSellers turns a seller count into a bar fraction. SetAchievementAll restyles a card as
 * the all-businesses entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementController : MonoBehaviour
{
    /// <summary>
    /// Hidden from the Inspector because Awake fills these from child paths; the owning screen
    /// writes the texts directly.
    /// </summary>
    [HideInInspector]
    public Transform myTransform;
    [HideInInspector]
    public Text GeneratorName;
    [HideInInspector]
    public Text AchvDescription;
    [HideInInspector]
    public Text NumSellersText;
    [HideInInspector]
    public Text AchvReached;

    private Image AchievementImage;
    private GameObject BackgroundNormal;
    private GameObject BackgroundAll;
    private Slider SellerSlider;

    private Shadow _generatorNameShadowComponent;

    private void Awake()
    {
        myTransform = transform;
        GeneratorName = myTransform.Find("BusinessText").GetComponent<Text>();
        AchvDescription = myTransform.Find("AchievementDescription").GetComponent<Text>();
        NumSellersText = myTransform.Find("SellersProgress/SellersTxt").GetComponent<Text>();
        AchvReached = myTransform.Find("AchvReachedText").GetComponent<Text>();
        AchievementImage = myTransform.Find("AchievementImage").GetComponent<Image>();
        BackgroundNormal = myTransform.Find("BackgroundNormal").gameObject;
        BackgroundAll = myTransform.Find("BackgroundAll").gameObject;
        SellerSlider = myTransform.Find("SellersProgress/Slider").GetComponent<Slider>();
        _generatorNameShadowComponent = GeneratorName.transform.GetComponent<Shadow>();
    }

    public void Initialize(string genName, int index)
    {
        AchievementImage.sprite = ImageBankEvent.Instance.GetBusinessIcon(index);
        GeneratorName.text = genName;
        SellerSlider.value = 0;
    }

    //Origen y final objetivo de un logro, y el actual
    public void CalcSliderSellers(int init, int end, int currentSellers)
    {
        // Equal bounds give a full bar and also avoid dividing by zero.
        if(init == end)
        {
            SellerSlider.value = 1;
        } else
        {
            // Fraction of the way from init to end, e.g. init 25, end 50, currentSellers 30 gives
            // 5 / 25 = 0.2; the float cast stops integer division from truncating it to 0.
            SellerSlider.value = (currentSellers - init) / (float)(end - init);
        }
    }

    public void SetAchievementAll()
    {
        // Moving to first sibling puts this card ahead of the per-business cards in its layout
        // parent.
        myTransform.SetAsFirstSibling();
        BackgroundNormal.SetActive(false);
        BackgroundAll.SetActive(true);
        GeneratorName.color = new Color32(252, 235, 198, 255);
        _generatorNameShadowComponent.effectColor = new Color32(41, 41, 41, 128);
    }
}

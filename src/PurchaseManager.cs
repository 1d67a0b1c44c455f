using EasyMobile;
using UnityEngine;

/// <summary>
/// The premium subscription: the subscription screen's three offers with the store's prices, buying
/// one, and premium for a completed purchase or a subscription the store reports owned at start.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// The store's products, in the order of the subscription screen's offers.
    /// </summary>
    public string[] productNames = { "premium_weekly", "premium_monthly", "premium_yearly" };

    private void Awake()
    {
        Global.purchaseManager = this;
    }

    private void OnEnable()
    {
        InAppPurchasing.PurchaseCompleted += PurchaseCompleted;
        InAppPurchasing.PurchaseFailed += PurchaseFailed;
    }

    private void OnDisable()
    {
        InAppPurchasing.PurchaseCompleted -= PurchaseCompleted;
        InAppPurchasing.PurchaseFailed -= PurchaseFailed;
    }

    private void Start()
    {
        foreach (string productName in productNames)
        {
            if (InAppPurchasing.IsProductOwned(productName))
            {
                Global.menusManager.GlobalPremium();
                break;
            }
        }
    }

    /// <summary>
    /// Puts each offer's price together with its texts, which MountTranslation leaves to this.
    /// </summary>
    public void ObtainPriceProducts()
    {
        TranslationJson translation = Global.translationManager.translation;
        Global.translationManager.txtPremiumBtn01.text = translation.premium_btn_free_trial + "\n" + translation.premium_btn_01_part1 + " " + Price(0) + " " + translation.premium_btn_01_part2 + " " + translation.premium_btn_01_part3;
        Global.translationManager.txtPremiumBtn02.text = translation.premium_btn_02 + " " + Price(1) + " " + translation.premium_btn_02_part2;
        Global.translationManager.txtPremiumBtn03.text = translation.premium_btn_03 + " " + Price(2) + " " + translation.premium_btn_03_part2;
    }

    string Price(int offer)
    {
        return InAppPurchasing.GetLocalizedPrice(productNames[offer]);
    }

    public void ButtonBuySubscription(int offer)
    {
        InAppPurchasing.Purchase(productNames[offer]);
    }

    void PurchaseCompleted(string productName)
    {
        Global.menusManager.HideScreen("Screen_Subscription_Info");
        Global.menusManager.GlobalPremium();
    }

    void PurchaseFailed(string productName, string error)
    {
        Debug.Log("Purchase Fail: " + productName + " - " + error);
    }
}

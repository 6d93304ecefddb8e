using Billing;
using UnityEngine;

/// <summary>
/// Buys the store's products: tickets, and the removal of the ads. A purchase the store does not
/// complete grants nothing, and the player is told.
/// </summary>
public static class BillingManager
{
    const string PRODUCT_REMOVE_ADS = "remove_ads";
    const string PREF_ADS_REMOVED = "AdsRemoved";

    public static bool isAvailable
    {
        get { return Store.isAvailable; }
    }

    public static void PurchaseRemoveAds()
    {
        if (Store.Purchase(PRODUCT_REMOVE_ADS))
            PlayerPrefs.SetInt(PREF_ADS_REMOVED, 1);
        else
            TellNotCompleted();
    }

    public static void PurchaseTicket(TokenItem item, UIFlyerShop flyerShop)
    {
        if (Store.Purchase(item.shopData.productId))
        {
            item.AddToken(1);
            TokenManager.CheckToggleShopNew();
            UIFlyerShop.UpdateAllShopPage();
            flyerShop.ToggleRedeemButton();
        }
        else
        {
            TellNotCompleted();
        }
    }

    static void TellNotCompleted()
    {
        UIMessageBox.ShowSmallMessageBox(StringHelper.Localize("The purchase was not completed."), null);
    }
}

using System;
using UnityEngine;

/// <summary>
/// Tells whether the player can pay an amount, and announces changes of coins and gems (kept in
/// PlayerPrefs). Money is paid through the store, so it is always payable here.
/// </summary>
public static class CurrencyManager
{
    const string PREF_GEMS = "Gems";

    public static event Action<int> coinsChangedEvent;
    public static event Action<int> gemsChangedEvent;

    public static int currentGems
    {
        get { return PlayerPrefs.GetInt(PREF_GEMS); }
    }

    public static bool CheckCurrency(CurrencyItem currency)
    {
        switch (currency.itemType)
        {
            case ItemType.Coin:
                return MoneyManager.CheckCoins(currency.amount);
            case ItemType.Gem:
                return currentGems >= currency.amount;
            default:
                return true;
        }
    }

    public static void NotifyCoinsChanged(int coins)
    {
        if (coinsChangedEvent != null)
            coinsChangedEvent(coins);
    }
}

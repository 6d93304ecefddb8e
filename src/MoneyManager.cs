using UnityEngine;

/// <summary>
/// Keeps the player's coins in PlayerPrefs; every change is announced through CurrencyManager.
/// </summary>
public static class MoneyManager
{
    const string PREF_COINS = "Coins";

    public static int currentCoins
    {
        get { return PlayerPrefs.GetInt(PREF_COINS); }
        private set
        {
            PlayerPrefs.SetInt(PREF_COINS, value);
            CurrencyManager.NotifyCoinsChanged(value);
        }
    }

    public static bool CheckCoins(int amount)
    {
        return currentCoins >= amount;
    }

    /// <summary>
    /// Takes the coins; with fewer kept it takes none and returns false.
    /// </summary>
    public static bool SpendCoins(int amount)
    {
        if (!CheckCoins(amount))
            return false;
        currentCoins -= amount;
        return true;
    }

    public static void AddCoins(int amount)
    {
        currentCoins += amount;
    }
}

using UnityEngine;

/// <summary>
/// The tickets of one rank, kept in PlayerPrefs, with the store product that buys one more: $0.99
/// for rank 15, a dollar more for each rank above.
/// </summary>
public class TokenItem
{
    const string PREF_TOKEN = "Token";

    public int rank { get; private set; }
    public ShopData shopData { get; private set; }

    public TokenItem(int rank)
    {
        this.rank = rank;
        shopData = new ShopData("ticket" + rank, new MoneyItem((rank - 5) / 10 - 0.01f));
    }

    public int numOwned
    {
        get { return PlayerPrefs.GetInt(PREF_TOKEN + rank); }
        private set { PlayerPrefs.SetInt(PREF_TOKEN + rank, value); }
    }

    public void AddToken(int amount)
    {
        numOwned += amount;
    }

    /// <summary>
    /// Takes amount tickets; with fewer kept it takes none and returns false.
    /// </summary>
    public bool SpendToken(int amount)
    {
        if (numOwned < amount)
            return false;
        numOwned -= amount;
        return true;
    }
}

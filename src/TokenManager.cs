using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the tickets of each rank (15, 25, 35, 45 and 55 seconds). A game earns the ticket of each
/// rank whose seconds its time passes, once a game; a ticket redeems a ship of its rank, and more
/// can be bought from the store.
/// </summary>
public class TokenManager
{
    public static readonly int[] RANKS = new int[] { 15, 25, 35, 45, 55 };

    static Dictionary<int, TokenItem> _tokenItems = new Dictionary<int, TokenItem>();
    static HashSet<int> _earnedThisGame = new HashSet<int>();

    /// <summary>
    /// The tickets of the rank, or null for a rank that has none.
    /// </summary>
    public static TokenItem GetTokenItem(int rank)
    {
        if (Array.IndexOf(RANKS, rank) < 0)
            return null;

        TokenItem item;
        if (!_tokenItems.TryGetValue(rank, out item))
        {
            item = new TokenItem(rank);
            _tokenItems.Add(rank, item);
        }
        return item;
    }

    public static int GetTokenAmount(int rank)
    {
        TokenItem item = GetTokenItem(rank);
        return item == null ? 0 : item.numOwned;
    }

    /// <summary>
    /// Takes amount tickets of the rank; with fewer kept it takes none and returns false.
    /// </summary>
    public static bool SpendToken(int rank, int amount)
    {
        TokenItem item = GetTokenItem(rank);
        return item != null && item.SpendToken(amount);
    }

    public static string GetIAPPriceString(int rank)
    {
        TokenItem item = GetTokenItem(rank);
        return item == null ? string.Empty : item.shopData.costFullString;
    }

    /// <summary>
    /// Earns the ticket of each rank gameTime has passed that this game has not earned yet; with
    /// showNotice the player is told.
    /// </summary>
    public static void CheckGenerateTicket(float gameTime, bool showNotice)
    {
        foreach (int rank in RANKS)
        {
            if (gameTime > rank && _earnedThisGame.Add(rank))
            {
                GetTokenItem(rank).AddToken(1);
                if (showNotice)
                    UIBottomText.SetDuration(StringHelper.Localize("You got a {0} seconds ticket!", rank), 2f);
                CheckToggleShopNew();
            }
        }
    }

    /// <summary>
    /// A new game earns its tickets again.
    /// </summary>
    public static void Reset()
    {
        _earnedThisGame.Clear();
    }

    /// <summary>
    /// The shop's "new" marker shows while a ticket can redeem an unowned ship of its rank.
    /// </summary>
    public static void CheckToggleShopNew()
    {
        if (UIFrontpageButtons.instance == null)
            return;

        bool isRedeemable = false;
        foreach (int rank in RANKS)
        {
            if (GetTokenAmount(rank) > 0 && FlyerSkinManager.HasUnownedFlyers(rank))
                isRedeemable = true;
        }
        UIFrontpageButtons.ToggleShopNew(isRedeemable);
    }

    /// <summary>
    /// Gives the player coins picked up in a game, and counts them for the round.
    /// </summary>
    public static void GenerateGainCoinPopUp(int num)
    {
        MoneyManager.AddCoins(num);
        OnlineGameManager.UpdateCoinsGained(num);
    }
}

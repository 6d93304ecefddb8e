using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop slots a TVOS remote moves between, gathered from the shop's grids.
/// </summary>
public static class TVOSInputShopHandler
{
    public static readonly List<UIShopSlot> items = new List<UIShopSlot>();

    public static void AddShopItemsFromGrid(GameObject grid)
    {
        foreach (UIShopSlot slot in grid.GetComponentsInChildren<UIShopSlot>(true))
        {
            if (!items.Contains(slot))
                items.Add(slot);
        }
    }
}

/// <summary>
/// The shops UIShopsController shows.
/// </summary>
public enum ShopType
{
    FlyerShop,
    CoinShop
}

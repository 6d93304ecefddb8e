/// <summary>
/// What a price is paid in: coins and gems earned in the game, or real money.
/// </summary>
public enum ItemType
{
    Coin,
    Gem,
    Money
}

using System.Globalization;

/// <summary>
/// An amount of one currency: whole coins or gems, or a price in real money.
/// </summary>
public class CurrencyItem
{
    public ItemType itemType { get; private set; }
    public int amount { get; private set; }
    public float floatAmount { get; private set; }

    public CurrencyItem(ItemType type) : this(type, 0)
    {
    }

    public CurrencyItem(ItemType type, int amount)
    {
        itemType = type;
        this.amount = amount;
        floatAmount = amount;
    }

    public CurrencyItem(ItemType type, float floatAmount)
    {
        itemType = type;
        this.floatAmount = floatAmount;
        amount = (int)floatAmount;
    }

    /// <summary>
    /// A money amount shows two decimals, e.g. 0.99; coins and gems show the whole number.
    /// </summary>
    public string amountString
    {
        get { return itemType == ItemType.Money ? floatAmount.ToString("0.00", CultureInfo.InvariantCulture) : amount.ToString(); }
    }
}

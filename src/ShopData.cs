/// <summary>
/// A product of the store: its id and its price, with the price text shown on its button.
/// </summary>
public class ShopData
{
    public string productId { get; private set; }
    public CurrencyItem cost { get; private set; }

    public ShopData(string productId, CurrencyItem cost)
    {
        this.productId = productId;
        this.cost = cost;
    }

    /// <summary>
    /// A money price with its currency, e.g. $0.99; other prices as their amount.
    /// </summary>
    public string costFullString
    {
        get { return cost.itemType == ItemType.Money ? "$" + cost.amountString : cost.amountString; }
    }
}

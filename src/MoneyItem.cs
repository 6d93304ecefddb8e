/// <summary>
/// Currency item fixed to ItemType.Money, optionally created with a float amount.
/// </summary>
public class MoneyItem : CurrencyItem
{
	public MoneyItem() : base(ItemType.Money) { }
	public MoneyItem(float floatAmount) : base(ItemType.Money, floatAmount) { }
}

/// <summary>
/// Currency item fixed to ItemType.Gem, optionally created with an integer amount.
/// </summary>
public class GemItem : CurrencyItem
{
	public GemItem() : base(ItemType.Gem) { }
	public GemItem(int amount) : base(ItemType.Gem, amount) { }
}

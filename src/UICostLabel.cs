/*
 * Shows a price on a UILabel with a coin icon, a diamond icon or no icon, and tints the text red
 * when the player cannot cover it. Callers pass a CurrencyItem or a ShopData to Set. While the
 * component is enabled, coin and gem change events recheck the colour, but only for a cost of the
 * matching type.
 */
using CalriRio;

[UnityEngine.RequireComponent(typeof(UILabel))]
public class UICostLabel : UIIconLabel
{
	ShopData _shopData;
	CurrencyItem _currency;

	[UnityEngine.SerializeField]
	int _coinSpriteWidth = 46;
	[UnityEngine.SerializeField]
	int _gemSpriteWidth = 52;
	UnityEngine.Color _labelColor = UnityEngine.Color.white;

	private void OnEnable()
	{
		CurrencyManager.coinsChangedEvent += CheckCoins;
		CurrencyManager.gemsChangedEvent += CheckGems;
		// Rechecks the colour on enable, because balance changes made while disabled were never
		// received.
		CheckLabelColorRed();
	}

	private void OnDisable()
	{
		CurrencyManager.coinsChangedEvent -= CheckCoins;
		CurrencyManager.gemsChangedEvent -= CheckGems;
	}

	protected override void Init()
	{
		if(_label == null)
		{
			_label = GetComponent<UILabel>();
			// The label's starting colour is saved once, so the text can go back to it after being
			// red.
			_labelColor = _label.color;
		}
	}

	void CheckCoins(int dump)
	{
		if(_currency != null && _currency.itemType == ItemType.Coin)
		{
			CheckLabelColorRed();
		}
	}

	void CheckGems(int dump)
	{
		if(_currency != null && _currency.itemType == ItemType.Gem)
		{
			CheckLabelColorRed();
		}
	}

	public void Set(CurrencyItem currency)
	{
		_shopData = null;
		_currency = currency;
		Set();
	}

	public void Set(ShopData shopData)
	{
		_shopData = shopData;
		_currency = shopData.cost;
		Set();
	}

	protected override void Set()
	{
		base.Set();

		if(_currency == null)
			return;

		switch(_currency.itemType)
		{
			case ItemType.Coin:
				SetLabel(_currency.amountString);
				SetIcon("coin");
				_iconSprite.width = _coinSpriteWidth;
				break;
			case ItemType.Gem:
				SetLabel(_currency.amountString);
				SetIcon("diamond");
				_iconSprite.width = _gemSpriteWidth;
				break;
			default:
				// Other cost types get no icon, and shop items show their full cost text instead
				// of the bare amount.
				if(_shopData != null)
				{
					SetLabel(_shopData.costFullString);
				}
				else
				{
					SetLabel(_currency.amountString);
				}
				SetIcon(string.Empty);
				break;
		}
		CheckLabelColorRed();
	}

	private void CheckLabelColorRed()
	{
		if(_currency != null)
		{
			// Money costs always keep the saved colour. Other types turn red when CheckCurrency
			// returns false.
			_label.color = _currency.itemType == ItemType.Money || CurrencyManager.CheckCurrency(_currency) ? _labelColor : UnityEngine.Color.red;
		}
	}
}

using UnityEngine;
using System.Collections;

public class UIFlyerShopSlot : UIShopSlot
{
	UISprite[] _selectSprits;

	[SerializeField] SpriteRenderer _iconSR;
	[SerializeField] UISprite _chestSprite;
	[SerializeField] GameObject _selectGO;

	public static UIFlyerShopSlot selectedSlot;

	Transform _myTransform;
	UIFlyerShop _flyerShop;
	public FlyerItem item { get; private set; }

	bool isTicked { get; set; }

	#region Slot Info

	public string itemName
	{
		get { return item.name; }
	}

	public string itemDesc
	{
		get { return item.description; }
	}

	public bool hasItemOwned
	{
		get { return item.hasOwned; }
	}

	public bool isEquipped
	{
		get { return FlyerSkinManager.currentFlyerItem == item; }
	}

	public bool isSelected
	{
		get { return selectedSlot == this; }
	}

	#endregion

	public void Init(FlyerItem flyerItem, UIFlyerShop flyerShop)
	{
		_flyerShop = flyerShop;
		item = flyerItem;

		if (_iconSR != null)
		{
			_iconSR.sprite = item.sprite;
		}
		else
		{
			Debug.LogError("UIFlyerShopSlot:Init - Variable activedIcon is null. Please check FlyerShopSlot.prefab.");
		}

		if (_selectGO != null)
		{
			_selectSprits = _selectGO.GetComponentsInChildren<UISprite>(true);
		}

		//this slot is equipped default
		if (isEquipped)
		{
			selectedSlot = this;
		}

		ToggleSelected(isSelected ? true : false);
		ToggleLock(hasItemOwned ? true : false);
	}

	void OnEnable()
	{
		if (item == null) return;

		if (isEquipped)
		{
			selectedSlot = this;
		}

		ToggleSelected(isSelected ? true : false);
		ToggleLock(hasItemOwned ? true : false);
	}

	public override void OnClick()
	{
		ToggleSelected(true);
		if (item.hasOwned)
		{
			EquipShip();
		}
	}

	public void Redeem()
	{
		if (hasItemOwned) return;

		var isSucceed = false;
		if (item.rank > 0)
		{
			isSucceed = FlyerSkinManager.BuyFlyerSkin(item);
		}
		else if (!string.IsNullOrEmpty(item.unlockKey))
		{
			if (item.unlockKey.ToLower().Contains("like"))
			{
				UISettings.ShowFacebookPage();
				isSucceed = FlyerSkinManager.GetFlyerSkin(item);
			}
			else if (item.unlockKey.ToLower().Contains("rate"))
			{
				UISettings.ShowRankUs();
				isSucceed = FlyerSkinManager.GetFlyerSkin(item);

#if UNITY_ANDROID
				AndroidMarketManager.TriggerHackAsUserRated();
#endif
			}
		}

		if (isSucceed)
		{
			GameCenterPlayGamesManager.ReportUnlockedSpaceshipsAchievements(FlyerSkinManager.totalUnlocked);
			ToggleLock();
			ToggleSelected();
			EquipShip();
			UIFlyerShop.UpdateAllShopPage();
		}
		else if (item.unlockKey == "KEY_CLAW")
		{
			_flyerShop.FeedDescription("Locked", "Play the Claw Machine minigame to get a chance in getting this ship.");
		}
		else
		{
			_flyerShop.FeedDescription("Locked", "Collect ticket and redeem it to get this ship or buy a Chest to get a random ship.");
		}
	}

	public override void ToggleLock(bool isLocked = true)
	{
		if (item.hasOwned)
		{
			if (_iconSR != null)
			{
				_iconSR.enabled = true;
				_chestSprite.enabled = false;
				_iconSR.color = Color.white;
			}
		}
		else
		{
			_chestSprite.enabled = true;
			if (_iconSR != null)
			{
				_iconSR.enabled = false;
				_iconSR.color = new Color(0.5f, 0.5f, 0.5f, 0.3f);
			}
		}
	}

	public override void ToggleSelected(bool isSelected = true)
	{
		if (_selectGO == null)
		{
			Debug.LogError("UIFlyerShopSlot:ToggleSelected - Select object is null. Please check FlyerShopSlot.prefab.");
			return;
		}

		if (_selectSprits == null || _selectSprits.Length == 0)
		{
			Debug.LogError(
				"UIFlyerShopSlot:ToggleSelected - Can't find select sprits on select object. Please check FlyerShopSlot.prefab.");
			return;
		}

		for (int i = 0; i < _selectSprits.Length; i++)
		{
			_selectSprits[i].enabled = isSelected;
		}
		if (!isSelected) return;
		if (selectedSlot != null && selectedSlot != this)
		{
			selectedSlot.ToggleSelected(false);
		}
		//The slot already be selected
		if (selectedSlot == this)
		{
			return;
		}
		selectedSlot = this;
		Preview();
		CheckRedeemable();
	}

	IEnumerator ToggleSelectedCoroutine(bool isSelected = true)
	{
		if (_selectGO == null)
		{
			Debug.LogError(
				"UIFlyerShopSlot:ToggleSelectedCoroutine - Select object is null. Please check FlyerShopSlot.prefab.");
			yield return null;
		}
		else if (_selectSprits == null || _selectSprits.Length == 0)
		{
			Debug.LogError(
				"UIFlyerShopSlot:ToggleSelectedCoroutine - Can't find select sprits on select object. Please check FlyerShopSlot.prefab.");
			yield return null;
		}
		for (int i = 0; i < _selectSprits.Length; i++)
		{
			_selectSprits[i].enabled = isSelected;
		}
		if (!isSelected) yield return null;
		yield return new WaitForSeconds(1f);
		if (selectedSlot != null && selectedSlot != this)
		{
			selectedSlot.ToggleSelected(false);
		}
		yield return new WaitForSeconds(1f);
		selectedSlot = this;
		Preview();
		CheckRedeemable();
	}

	void EquipShip()
	{
		FlyerSkinManager.SetCurrentFlyerSkin(item);

		_flyerShop.FeedDescription(item.name, item.description);
	}

	void Preview()
	{
		FlyerSkinManager.SetCurrentFlyerSkin(item, true);
		if (item.rank <= 0)
		{
			Redeem();
		}
		else
		{
			if (hasItemOwned)
			{
				_flyerShop.FeedDescription(item.name, item.description);
			}
			else
			{
				_flyerShop.FeedDescription("Locked", "Collect ticket and redeem it to get this ship or buy a Chest to get a random ship.");
			}
		}
	}

	void CheckRedeemable()
	{
		if (item.unlockKey == "KEY_CLAW")
		{
			_flyerShop.ToggleRedeemButton();
		}
		else
		{
			if (hasItemOwned)
			{
				_flyerShop.ToggleRedeemButton(false);
			}
			else if (TokenManager.GetTokenAmount(item.rank) > 0 && item.rank > 0)
			{
				_flyerShop.ToggleRedeemButton();
			}
			else if (BillingManager.isAvailable)
			{
				_flyerShop.ToggleRedeemButton(true, TokenManager.GetIAPPriceString(item.rank));
			}
			else
			{
				_flyerShop.ToggleRedeemButton(false);
			}
		}
	}
}

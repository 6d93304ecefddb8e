using UnityEngine;

public class UIFlyerShopPage : MonoBehaviour
{
	public GameObject slotGridHolderGO;
	public UILabel infoLable;
	public UILabel keyLable;
	public UILabel titleLable;
	public GameObject _tokenIconGO;

	[SerializeField] UITexture _ticketTexture;

	public int pageRank;
	string _unlockKey;

	UIFlyerShop _flyerShop;
	bool _isInitialized;

	public string unlockKey { get { return _unlockKey; } }

	void OnEnable()
	{
		UpdateInfomation();

		bool hasAnySlotUnlocked, haveAllSlotsUnlocked;
		SlotsLockUnlockStatus(out hasAnySlotUnlocked, out haveAllSlotsUnlocked);

		if (_flyerShop != null)
		{
			var slot = GetSelectedSlot();
			if (slot != null)
			{
				if (slot.item.hasOwned)
				{
					_flyerShop.FeedDescription(slot.itemName, slot.itemDesc);
				}
				else
				{
					_flyerShop.FeedDescription("Locked", "Try to unlock a ship.");
				}
			}
			else
			{
				if (hasAnySlotUnlocked)
				{
					if (haveAllSlotsUnlocked)
					{
						_flyerShop.FeedDescription(string.Empty, "Click to select a ship.");
					}
					else if (_unlockKey == "KEY_CLAW")
					{						
						_flyerShop.FeedDescription(string.Empty,
							"Limited edition ships that can only be obtained through the Claw Machine mini game.");
					}
					else
					{
						_flyerShop.FeedDescription(string.Empty, "Click to select a ship or unlock a new ship.");
					}
				}
				else
				{
					if (pageRank == -1 && !string.IsNullOrEmpty(_unlockKey))
					{
						string d = string.Empty;
						if (_unlockKey.ToLower().Contains("like"))
						{
							d = "Click on me. Like us on facebook to unlock double size ship.";
						}
						else if (_unlockKey.ToLower().Contains("rate"))
						{
							d = "Click on me. Rate us to unlock double size star ship. Get wild life in 2x bullet speed.";
						}
						else if (_unlockKey.ToLower().Contains("claw"))
						{
							d = "Limited edition ships that can only be obtained through the Claw Machine mini game.";
						}
						_flyerShop.FeedDescription("Locked", d);				
					}
					else if (pageRank != -1)
					{
						_flyerShop.FeedDescription("Locked", "Try to unlock a ship.");
					}
				}
			}
		}

		if (pageRank == -1 && !string.IsNullOrEmpty(_unlockKey))
		{
			Vector3 pos = slotGridHolderGO.transform.localPosition;
			if (_unlockKey != "KEY_CLAW")
			{
				slotGridHolderGO.transform.localPosition = new Vector3(pos.x, -45f, pos.z);
			}
		}
		else
		{
			switch (pageRank)
			{
				case 15:
					_ticketTexture.mainTexture = _flyerShop.ticket1Texture;
					break;
				case 25:
					_ticketTexture.mainTexture = _flyerShop.ticket2Texture;
					break;
				case 35:
					_ticketTexture.mainTexture = _flyerShop.ticket3Texture;
					break;
				case 45:
					_ticketTexture.mainTexture = _flyerShop.ticket4Texture;
					break;
				case 55:
					_ticketTexture.mainTexture = _flyerShop.ticket5Texture;
					break;
			}
		}

		TVOSInputShopHandler.AddShopItemsFromGrid(slotGridHolderGO);
	}

	public void Init(int rank, string unlockKey, string desc, UIFlyerShop flyerShop)
	{
		pageRank = rank;
		_unlockKey = unlockKey;
		_flyerShop = flyerShop;
		_isInitialized = true;

		UpdateInfomation();

		var flyerItemGroup = FlyerDatabase.GetFlyerItemGroupUsingRank(pageRank);
		if (flyerItemGroup != null)
		{
			var numOwned = TokenManager.GetTokenItem(pageRank).numOwned;
			if (numOwned+flyerItemGroup.ownedCount > flyerItemGroup.memberCount)
			{
				TokenManager.GetTokenItem(pageRank).SpendToken(numOwned+flyerItemGroup.ownedCount - flyerItemGroup.memberCount);
				TokenManager.CheckToggleShopNew();
			}
		}

#if UNITY_TVOS
		TVOSInputShopHandler.AddShopItemsFromGrid(slotGridHolderGO);
#endif
	}

	public void UpdateInfomation()
	{
		if (!_isInitialized) return;

		var tokenAmount = TokenManager.GetTokenAmount(pageRank);
		if (titleLable != null)
		{
			if (pageRank != -1)
			{
				titleLable.text = StringHelper.Localize("Survive");
			}
			else
			{
				titleLable.text = string.Empty;
			}
		}

		if (infoLable != null)
		{
			if (pageRank != -1)
			{
				infoLable.text = StringHelper.Localize("{0} seconds", pageRank.ToString());
			}
			else
			{
				infoLable.transform.localPosition = Vector3.up*280;
				string label = _unlockKey.ToLower();
				if (label.Contains("rate"))
				{
					infoLable.text = StringHelper.Localize("Rate Us");
				}
				else if (label.Contains("like"))
				{
					infoLable.text = StringHelper.Localize("Like Us");
				}
				else if (label.Contains("claw"))
				{
					infoLable.text = StringHelper.Localize("Limited Edition");
				}
			}
		}

		if (_tokenIconGO != null && pageRank == -1)
		{
			_tokenIconGO.SetActive(false);
			keyLable.gameObject.SetActive(false);
		}

		if (keyLable != null && pageRank != -1)
		{
			keyLable.text = string.Format("x{0}", tokenAmount);
		}
	}

	UIFlyerShopSlot GetSelectedSlot()
	{
		var slots = slotGridHolderGO.GetComponentsInChildren<UIFlyerShopSlot>();
		if (slots != null && slots.Length > 0)
		{
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i].isSelected) return slots[i];
			}
		}

		return null;
	}

	void SlotsLockUnlockStatus(out bool hasAnySlotUnlocked, out bool haveAllSlotsUnlocked)
	{
		hasAnySlotUnlocked = false;
		haveAllSlotsUnlocked = false;
		var slots = slotGridHolderGO.GetComponentsInChildren<UIFlyerShopSlot>();
		if (slots == null || slots.Length==0) return;
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].hasItemOwned)
			{
				if (!hasAnySlotUnlocked)
				{
					hasAnySlotUnlocked = true;
				}
				if (i == slots.Length - 1)
				{
					haveAllSlotsUnlocked = System.Array.TrueForAll(slots, s => s.hasItemOwned);
				}
			}
		}		
	}
}

using System.Collections.Generic;
using UnityEngine;

public class UIFlyerShop : UIShop
{
	[SerializeField] GameObject pageGridHodlerGO;
	[SerializeField] GameObject pagePrefab;
	[SerializeField] GameObject slotPrefab;
	[SerializeField] GameObject slotPrefabBig;
	[SerializeField] UILabel descriptLabel;
	[SerializeField] UILabel itemNameLabel;
	[SerializeField] UISprite _redeemButtonSprite;
	[SerializeField] UILabel _redeemButtonLabel;
	[SerializeField] GameObject _redeemBonusGO;

	public static FlyerItemGroup currentFlyerItemGroup;

	// change for claw machine
	public Texture ticket1Texture;
	public Texture ticket2Texture;
	public Texture ticket3Texture;
	public Texture ticket4Texture;
	public Texture ticket5Texture;

	Dictionary<int, UIFlyerShopSlot> _uiSlotsDictByRank = new Dictionary<int, UIFlyerShopSlot>();
	Dictionary<int, GameObject> _pageGoDictByRank = new Dictionary<int, GameObject>();
	Dictionary<string, UIFlyerShopSlot> _uiSlotsDictByUnlockKey = new Dictionary<string, UIFlyerShopSlot>();
	Dictionary<string, GameObject> _pageGODictByUnlockKey = new Dictionary<string, GameObject>();
	static List<UIFlyerShopPage> _pages = new List<UIFlyerShopPage>();
	static int _currentOpenPageIndex = 0;


	protected override void Awake()
	{
		base.Awake();

		FeedDescription("SHOP", "Collect ticket and redeem it to get this ship or buy a Chest to get a random ship.");
	}

	protected override bool Init()
	{
		var items = DatabaseManager.GetItems<FlyerItem>();
		_pages.Clear();
		if (items == null || items.Count == 0)
		{
			Debug.LogError("UIFlyerShop:Init - Can't get flyer list from database");
			return false;
		}

		if (slotPrefab == null || pagePrefab == null)
		{
			Debug.LogError("UIFlyerShop:Init - slotPrefab or pagePrefab is null");
			return false;
		}

		if (slotPrefab.GetComponent<UIFlyerShopSlot>() == null)
		{
			Debug.LogError("UIFlyerShop:Init - slotPrefab dosen has UIFlyerSlot");
			return false;
		}

		if (pagePrefab.GetComponent<UIFlyerShopPage>() == null)
		{
			Debug.LogError("UIFlyerShop:Init - slotPrefab dosen has UIFlyerShopPage");
			return false;
		}

		UIFlyerShopPage defaultPage = null;
		for (int i = 0, count = items.Count; i < count; i++)
		{
			var item = items[i];
			if (item == null)
			{
				Debug.LogError("UIFlyerShop:Init - Find a null item at index: " + i);
				continue;
			}

			if (item.unlockKey == "Not Available")
				continue;

			if (!string.IsNullOrEmpty(item.unlockKey))
			{
				if (_uiSlotsDictByUnlockKey.ContainsKey(item.unlockKey))
				{
					UIFlyerShopPage page = _pageGODictByUnlockKey[item.unlockKey].GetComponent<UIFlyerShopPage>();
					UIFlyerShopSlot slot = AddNewSlotOnPage(page.slotGridHolderGO, item.unlockKey == "KEY_CLAW" ? slotPrefab : slotPrefabBig);
					slot.Init(item, this);
					_uiSlotsDictByUnlockKey[item.unlockKey] = slot;
					if (item.showThisOnDefault) defaultPage = page;

#if UNITY_TVOS
					TogglePage(page, true);
#else
					TogglePage(page, false);
#endif
				}
				else
				{
					var newPage = NGUITools.AddChild(pageGridHodlerGO, pagePrefab);
					if (!string.IsNullOrEmpty(item.unlockKey))
					{
						newPage.name += item.unlockKey;
					}
					else
					{
						Debug.LogError("UIFlyerShop:Init - Can't create shop page for item: " +
						               item.name + " Pleaset set a correct unlock rank or unlock key in csv.");
					}
					var page = newPage.GetComponent<UIFlyerShopPage>();
					page.Init(item.rank, item.unlockKey, item.description, this);
					_pageGODictByUnlockKey.Add(item.unlockKey, newPage);

					UIFlyerShopSlot slot = AddNewSlotOnPage(page.slotGridHolderGO, item.unlockKey == "KEY_CLAW" ? slotPrefab : slotPrefabBig);
					slot.Init(item, this);
					_pages.Add(page);
					_uiSlotsDictByUnlockKey.Add(item.unlockKey, slot);
					if (item.showThisOnDefault) defaultPage = page;
#if UNITY_TVOS
					TogglePage(page, true);
#else
					TogglePage(page, false);
#endif
				}
			}
			else
			{
				if (_uiSlotsDictByRank.ContainsKey(item.rank))
				{
					UIFlyerShopPage page = _pageGoDictByRank[item.rank].GetComponent<UIFlyerShopPage>();
					UIFlyerShopSlot slot = AddNewSlotOnPage(page.slotGridHolderGO, slotPrefab);
					slot.Init(item, this);
					_uiSlotsDictByRank[item.rank] = slot;
					if (item.showThisOnDefault) defaultPage = page;

#if UNITY_TVOS
					TogglePage(page, true);
#else
					TogglePage(page, false);
#endif
				}
				else
				{
					var newPage = NGUITools.AddChild(pageGridHodlerGO, pagePrefab);
					if (item.rank != -1)
					{
						newPage.name += item.rank.ToString();
					}
					else
					{
						Debug.LogError("UIFlyerShop:Init - Can't create shop page for item: " +
						               item.name + " Pleaset set a correct unlock rank or unlock key in csv.");
					}
					var page = newPage.GetComponent<UIFlyerShopPage>();

					_pageGoDictByRank.Add(item.rank, newPage);
					UIFlyerShopSlot slot = AddNewSlotOnPage(page.slotGridHolderGO, slotPrefab);
					page.Init(item.rank, item.unlockKey, item.description, this);
					slot.Init(item, this);
					_pages.Add(page);
					_uiSlotsDictByRank.Add(item.rank, slot);
					if (item.showThisOnDefault) defaultPage = page;
#if UNITY_TVOS
					TogglePage(page, true);
#else
					TogglePage(page, false);
#endif
				}
			}
		}

		SortPages();
		if (defaultPage != null) _currentOpenPageIndex = _pages.IndexOf(defaultPage);

		TogglePage(_currentOpenPageIndex, true);
		ToggleRedeemButton(false);
		UpdateAllShopPage();

		return true;
	}

	void SortPages()
	{
		//for claw machine, it should be always be last, check condition after swaping pages

		UIFlyerShopPage cm = null;

		for (int j = 0; j < _pages.Count; ++j)
		{
			for (int i = 0; i < _pages.Count - 1; ++i)
			{
				UIFlyerShopPage iPage = _pages[i];

				if (cm == null && iPage.unlockKey == "KEY_CLAW")
				{
					cm = iPage;
				}

				if (iPage.pageRank <= 0) continue;

				UIFlyerShopPage iPlusOnePage = _pages[i + 1];
				if (iPage.pageRank > iPlusOnePage.pageRank)
				{
					UIFlyerShopPage temp = iPlusOnePage;
					_pages[i + 1] = iPage;
					_pages[i] = temp;
				}
			}
		}

		if (cm != null)
		{
			_pages.Remove(cm);
			_pages.Add(cm);
		}
	}

	UIFlyerShopSlot AddNewSlotOnPage(GameObject pageGO, GameObject slotPrefab)
	{
		if (pageGO == null)
		{
			Debug.LogError("UIFlyerShop:AddNewSlotOnPage - Can't add new slot due to given page object is null");
			return null;
		}

		var newSlotGO = NGUITools.AddChild(pageGO, slotPrefab);
		var slot = newSlotGO.GetComponent<UIFlyerShopSlot>();

		return slot;
	}

	public static void UpdateAllShopPage()
	{
		foreach (var page in _pages)
		{
			page.UpdateInfomation();
		}
	}

	public static void UpdateCurrentPage()
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:UpdateCurrentPage - Have nont create page list");
			return;
		}

		if (_currentOpenPageIndex >= _pages.Count)
		{
			Debug.LogError("UIFlyerShop:UpdateCurrentPage - Index is over range. Given index is " + _currentOpenPageIndex +
			               ". Page count is " + _pages.Count);
			return;
		}

		UpdatePage(_currentOpenPageIndex);
	}

	static void UpdatePage(int index)
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:UpdatePage - Have nont create page list");
			return;
		}

		if (index >= _pages.Count)
		{
			Debug.LogError("UIFlyerShop:UpdatePage - Index is over range. Given index is " + _currentOpenPageIndex +
			               ". Page count is " + _pages.Count);
			return;
		}

		_pages[index].UpdateInfomation();
	}

	public void FeedDescription(string itemName, string desc)
	{
		if (descriptLabel != null)
		{
			descriptLabel.text = StringHelper.Localize(desc);
		}
		else
		{
			Debug.LogError("UIFlyerShop:FeedDescription - Variable UILabel descrpitLabel is null");
		}

		if (itemNameLabel != null)
		{
			itemNameLabel.text = StringHelper.Localize(itemName);
		}
		else
		{
			Debug.LogError("UIFlyerShop:FeedDescription - Variable UILabel itemNameLabel is null");
		}
	}

	void TogglePage(UIFlyerShopPage uiPage, bool isEnable)
	{
		if (isEnable)
		{
			currentFlyerItemGroup = FlyerDatabase.GetFlyerItemGroupUsingRank(uiPage.pageRank);
		}
		if (currentFlyerItemGroup == null)
		{
			currentFlyerItemGroup = FlyerDatabase.GetFlyerItemGroupUsingKey(uiPage.unlockKey);
		}
		
		if (uiPage.gameObject.activeSelf != isEnable)
			uiPage.gameObject.SetActive(isEnable);
	}

	void TogglePage(int index, bool isEnable)
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:TogglePage - Have nont create page list");
			return;
		}

		if (index >= _pages.Count)
		{
			Debug.LogError("UIFlyerShop:TogglePage - Index is over range. Given index is " + index + ". Page count is " +
			               _pages.Count);
			return;
		}

		TogglePage(_pages[index], isEnable);
	}

	public void NextButtonOnClick()
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:PreButtonOnClick - Have nont create page list");
			return;
		}

		if (_currentOpenPageIndex < _pages.Count - 1)
		{
			TogglePage(_currentOpenPageIndex, false);
			_currentOpenPageIndex++;
			TogglePage(_currentOpenPageIndex, true);

			//claw machine condition
			bool shipEquipped = null != FlyerSkinManager.currentFlyerItem && FlyerSkinManager.currentFlyerItem.rank == 55;

			ToggleRedeemBonusButton(_currentOpenPageIndex == _pages.Count - 2 && !shipEquipped);
		}
	}

	public void PreButtonOnClick()
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:PreButtonOnClick - Have nont create page list");
			return;
		}

		if (_currentOpenPageIndex > 0)
		{
			TogglePage(_currentOpenPageIndex, false);
			_currentOpenPageIndex--;
			TogglePage(_currentOpenPageIndex, true);

			ToggleRedeemBonusButton(false);
		}
	}
	
	public void ToggleRedeemButton(bool isShown = true, string showIAPStr = "")
	{
		_redeemButtonSprite.color = isShown ? Color.white : new Color(0.5f, 0.5f, 0.5f);
		_redeemButtonLabel.text = (!isShown || string.IsNullOrEmpty(showIAPStr)) ? StringHelper.Localize("Redeem") : showIAPStr;

		bool isRedeemBonus = UIFlyerShopSlot.selectedSlot != null && UIFlyerShopSlot.selectedSlot.item != null &&
			!UIFlyerShopSlot.selectedSlot.item.hasOwned &&
			UIFlyerShopSlot.selectedSlot.item.rank == 55 &&
			!string.IsNullOrEmpty(showIAPStr);

		ToggleRedeemBonusButton(isShown && isRedeemBonus);
	}

	void ToggleRedeemBonusButton(bool isShown = true)
	{
		_redeemBonusGO.SetActive(isShown);
	}

	public void OnRedeemButtonClick()
	{
		if (UIFlyerShopSlot.selectedSlot == null || currentFlyerItemGroup == null)
		{
			return;
		}

		if (UIFlyerShopSlot.selectedSlot.item.hasOwned)
		{
			return;
		}

		if (TokenManager.GetTokenAmount(currentFlyerItemGroup.rank) > 0)
		{
			UIFlyerShopSlot.selectedSlot.Redeem();
			ToggleRedeemButton(false);
		}
		else if (currentFlyerItemGroup != null && currentFlyerItemGroup.unlockKey == "KEY_CLAW")
		{
			UIShopsController.instance.HideCurrentShop();
			UIFrontpageButtons.instance.ShowClawMachine();
		}
		else
		{
			var item = TokenManager.GetTokenItem(currentFlyerItemGroup.rank);
			if (item == null)
			{
				return;
			}

			BillingManager.PurchaseTicket(item, this);
		}
	}

	public override void Reset()
	{
		FlyerSkinManager.ResetCurrentFlyerSkin();

		ObjectsGenerator.ToggleDemoMode(false);
	}
}

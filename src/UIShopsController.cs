using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls a group of UIShop. There is a reference dicitionary of the shops in the file.
/// </summary>
public class UIShopsController : MonoBehaviour {


	/// <summary>
	/// Reference to the UIShops.
	/// </summary>
	public UIShop[] shops;

	/// <summary>
	/// 是否不返回到主页面................目前只用与恶搞球赛
	/// </summary>
	public static bool doNotShowFrontpageOnHide;

	#region Private Variable
	/// <summary>
	/// Reference to the current popup window.
	/// </summary>
	private UIShop _currentShop;


	private Dictionary<ShopType, UIShop> _shopDict = new Dictionary<ShopType, UIShop>();
	#endregion

	#region Monobehaviour

	public static UIShopsController instance = null;
	/// <summary>
	/// Awake sets the static instance and then deactivates the object. The static helpers therefore
	/// keep working while no shop is open.
	/// </summary>
	void Awake() {
		instance = this;

		// Initiate
		Init();

		// Default to invisible
		Toggle(false);
	}

	void Update() {
		// In Unity the Android back key arrives as Escape. Update only runs while this object is
		// active, which is only while a shop is shown.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			HideCurrentShop();
		}
	}
	#endregion

	#region PrivateMethod
	/// <summary>
	/// Init this UIController;
	/// </summary>
	private bool Init() {
		CreateShopDict();
		return true;
	}

	/// <summary>
	/// Reset this instance. (callback function) (inherited Monobehavior)
	/// </summary>
	private void Reset() {
	}

	/// <summary>
	/// Toggle the visibility of this UIShops as a whole;
	/// </summary>
	/// <param name="isShown">If set to <c>true</c> is shown.</param>
	private void Toggle(bool isShown = true) {
		gameObject.SetActive(isShown);
	}

	/// <summary>
	/// Create a shop dictionary.
	/// </summary>
	private void CreateShopDict() {
		if (shops == null || shops.Length == 0) {
			Debug.LogError("UIShopsController:CreateShopDict - Haven't create shop dictionary.");
		}

		// Entries that are null, repeat a shop type or repeat an instance are logged and skipped.
		// The first entry for each type wins.
		for (int i = 0, imax = shops.Length; i < imax; i ++) {
			UIShop tempShopWithIndexI = shops[i];
			
			if (tempShopWithIndexI == null) {
				Debug.LogError("UIShopsController:CreateShopDict - Find null in shops array at index " + i);
				continue;
			} else if (_shopDict.ContainsKey(tempShopWithIndexI.shopType)) {
				Debug.LogError("UIShopsController:CreateShopDict - Find duplicated shop type at index " + i);
				continue;
			} else if (_shopDict.ContainsValue(tempShopWithIndexI)) {
				Debug.LogError("UIShopsController:CreateShopDict - Find duplicated UIShop instance at index " + i);
				continue;
			}
			
			_shopDict.Add(tempShopWithIndexI.shopType, tempShopWithIndexI);
		}
	}
	#endregion


	#region Public Method
	/// <summary>
	/// Check if the shop shopType is currently shown.
	/// </summary>
	public static bool CheckShopShown(ShopType shopType) {
		// An inactive controller counts as no shop shown, whatever _currentShop still refers to.
		if (!instance.gameObject.activeInHierarchy) {
			return false;
		}
		return instance._currentShop.shopType == shopType;
	}


	/// <summary>
	/// Show shop UI.
	/// return value: false -> Can't show shop
	/// </summary>
	public bool ShowShopByType(ShopType shopType) {
		if (_shopDict.ContainsKey(shopType)) {
			bool canShow = _shopDict[shopType].canShow;
			
			if (canShow) {
				// Only one shop is shown at a time, so the previous one is hidden before
				// switching.
				if (_currentShop != null) {
					_currentShop.Hide();
				}

				_currentShop = _shopDict[shopType];

				// The front page is hidden and this controller activated before Show, so the shop
				// opens inside an active hierarchy.
				UIFrontpage.Toggle(false);
				Toggle(true);
				_shopDict[shopType].Show();
				
				GameManager.SetState(State.Shop);
			}

			// Returns false when the shop refuses to show. Nothing is changed in that case.
			return canShow;
		} else {
			Debug.LogError("UIShopsController:ShowShopUI - Can't find shop " + shopType + " in shop dictionary.");
			return false;
		}
	}


	/// <summary>
	/// Hide shop UI.
	/// return value: false -> Can't hide shop
	/// </summary>
	public bool HideShopByType(ShopType shopType) {
		if (_shopDict.ContainsKey(shopType)) {
			// Only the shop that is shown can be hidden.
			bool canHide = _shopDict[shopType].canHide && _shopDict[shopType] == _currentShop;

			if (canHide) {
				// _currentShop is cleared before the controller is deactivated, so a stale
				// reference never outlives the hide.
				_shopDict[shopType].Reset();
				_currentShop = null;
				_shopDict[shopType].Hide();
				Toggle(false);
				// The flag is one-shot. It suppresses the front page for this single hide and is
				// then cleared.
				if (doNotShowFrontpageOnHide) {
					doNotShowFrontpageOnHide = false;
				} else {
					UIFrontpage.Toggle(true);
				}
			}

			return canHide;
		} else {
			Debug.LogError(string.Format("UIShopsController:HideShopByType - Can't find shop shopType{0} in shop dictionary.", shopType));
			return false;
		}
	}


	/// <summary>
	/// Hide current shop UI.
	/// </summary>
	public void HideCurrentShop() {
		if (_currentShop == null) {
			Debug.LogError("UIShopsController:HideCurrentShop - No shop open currently.");
			return;
		}

		HideShopByType(_currentShop.shopType);
	}


	/// <summary>
	/// Show the UI of flyer shop
	/// </summary>
	public static void ShowFlyerShop() {
		instance.ShowShopByType(ShopType.FlyerShop);
	}

	/// <summary>
	/// Show the UI of coin shop
	/// </summary>
	public static void ShowCoinShop() {
		instance.ShowShopByType(ShopType.CoinShop);
	}

	/// <summary>
	/// Hide the UI of coin shop
	/// </summary>
	public static void HideCoinShop()
	{
		instance.HideShopByType(ShopType.CoinShop);
	}


	#endregion
}

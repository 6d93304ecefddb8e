/*
 * Tracks the selected flyer skin, buys or grants skins, and loads and equips the matching ship
 * prefab. The flyer list is read from DatabaseManager on each access. The selection sits in a
 * static field and falls back to the first default-owned flyer. Purchases must pass
 * TokenManager.SpendToken before the item records ownership. SetCurrentFlyerSkin spawns the ship
 * from Resources and equips it, then stores and persists the choice unless it is only a preview.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FlyerSkinManager
{
	const string SHIP_PREFAB_FILE_LOCATON = "Prefabs/Ships/";

	/// <summary>
	/// Queried again on every use, so counts and lookups follow the database's current owned flags.
	/// </summary>
	static List<FlyerItem> _flyers { get { return DatabaseManager.GetItems<FlyerItem>(); }}
	static FlyerItem _currentFlyerItem;

	public static FlyerItem currentFlyerItem {
		get {
			// With nothing chosen, the first default-owned flyer is returned without being stored.
			if (_currentFlyerItem == null)
			{
				FlyerItem firstFlyer = _flyers.FirstOrDefault(i => i.isOwnedOnDefault);
				if (firstFlyer == null)
				{
					Debug.LogError ("FlyerSkinManager:currentFlyerItem - Can't find defaultly owned flyer skin in csv colum \"Owned on Default\". retrun null.");
				}
				return firstFlyer;
			}

			return _currentFlyerItem;
		}
	
		set { _currentFlyerItem = value; }
	}

	public static string currentFlyerName 
	{ 
		get 
		{ 
			if (currentFlyerItem != null)
			{
				return currentFlyerItem.name;
			}

			return string.Empty;
		} 
	}

	public static int totalOwned { get { return _flyers.Count(i => i.hasOwned); } }
	/// <summary>
	/// Subtracts one owned flyer from the total, so 3 owned gives 2 and 0 owned gives -1.
	/// </summary>
	public static int totalUnlocked { get { return totalOwned - 1; } }

	public static bool HasUnownedFlyers(int rank)
	{
		// False for a rank that has no flyers at all, or where every flyer of that rank is owned.
		return _flyers.Count(i => i.rank == rank && !i.hasOwned) > 0;
	}

	public static bool BuyFlyerSkin(FlyerItem item)
	{
		if (item == null) { 
			Debug.LogError ("FlyerSkinManager:ByFlyerSkin - Given flyer item is null.");
			return false;
		}

		// SpendToken decides success; on false the item stays unowned and no analytics event is
		// sent.
		bool isSucccessfulPurchased = TokenManager.SpendToken (item.rank, item.cost);
		if (isSucccessfulPurchased) {
			item.GetThisSkin ();

			// GameAnalytics
			GameAnalytics.RedeemFlyerSkinEvent(item.name);
		}

		return isSucccessfulPurchased;
	}

	/// <summary>
	/// Grants ownership without spending tokens; only a null item makes this return false.
	/// </summary>
	public static bool GetFlyerSkin(FlyerItem item)
	{
		if (item == null) { 
			Debug.LogError ("FlyerSkinManager:ByFlyerSkin - Given flyer item is null.");
			return false;
		}

		item.GetThisSkin ();

		return true;
	}

	public static void UpdateFlyerItemGroup(int rank)
	{
		FlyerItemGroup flyerItemGroup = FlyerDatabase.GetFlyerItemGroupUsingRank (rank);
		if(flyerItemGroup != null)
		{
			flyerItemGroup.UpdateOwnedFlag ();
		}
	}

	public static void SetCurrentFlyerSkin(FlyerItem item, bool isPreviewOnlyOrMultiplerMode = false)
	{
		// The prefab under Resources/Prefabs/Ships/ must be named exactly like item.name.
		string filePath = SHIP_PREFAB_FILE_LOCATON + item.name;
		GameObject flyerPrefab = Resources.Load<GameObject>(filePath);
		if (flyerPrefab == null)
		{
			Debug.LogError ("FlyerSkinManager.SetCurrentFlyerSkin there was no prefab located within the file location " + filePath + " loading default ship instead.");
			flyerPrefab = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ships/" + "SSMRG-2"));
		}	
		else {
			flyerPrefab = GameObject.Instantiate(flyerPrefab);
		}

		SpaceShip spaceShip = flyerPrefab.GetComponent<SpaceShip>();
		if(spaceShip != null)
		spaceShip.Equip();
		
		// Preview or multiplayer use spawns and equips the ship but leaves the stored and
		// persisted selection untouched.
		if (isPreviewOnlyOrMultiplerMode)
		{
			return;
		}

		currentFlyerItem = item;
		item.WriteAsCurrentFlyer();
	}

	public static GameObject InstantiateShip(FlyerItem item)
	{
		// Unlike SetCurrentFlyerSkin, this has no fallback prefab and does not equip the ship.
		return GameObject.Instantiate(Resources.Load<GameObject>(SHIP_PREFAB_FILE_LOCATON + item.name));
	}

	public static void ResetCurrentFlyerSkin()
	{
		// With nothing chosen, currentFlyerItem yields the default-owned flyer, so that flyer is
		// then stored and persisted as current.
		if (currentFlyerItem != null)
		{
			SetCurrentFlyerSkin(currentFlyerItem);
		}
	}

	public static void CheckEquippedFlyerSkin()
	{
		ResetCurrentFlyerSkin();
	}
}

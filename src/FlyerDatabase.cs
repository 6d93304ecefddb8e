/*
 * Holds the flyer items loaded by the Database base class plus two static group indexes: groups
 * with a positive rank keyed by rank, and other groups keyed by unlock key. The group constructor
 * fills these indexes while items are fed, so lookups only see groups created by earlier loads.
 */
using System.Collections.Generic;

public class FlyerDatabase : Database<FlyerItem>
{
    static Dictionary<int, FlyerItemGroup> _flyerItemGroupsDict = new Dictionary<int, FlyerItemGroup>();
    static Dictionary<string, FlyerItemGroup> _flyerItemGroupsWithKeyDict = new Dictionary<string, FlyerItemGroup>();

    protected override string filenameDatabase
    {
        get { return "FlyerDatabase"; }
    }

    public override void PrintDatabase()
    {
        base.PrintDatabase();

        UnityEngine.Debug.Log("Flyer Database:");
        foreach (FlyerItem item in _items)
        {
            UnityEngine.Debug.Log(item);
        }
    }

    static public FlyerItem GetItem(int id)
    {
        // Fetches the registered database and searches it linearly; null when no item has that id.
        return (DatabaseManager.GetDatabase<FlyerItem>() as FlyerDatabase).GetItemById(id);
    }

    public FlyerItem GetItemById(int id)
    {
        foreach (FlyerItem item in _items)
        {
            if (item.id == id)
                return item;
        }

        return null;
    }

    static public FlyerItem GetItem(string flyerName)
    {
        return (DatabaseManager.GetDatabase<FlyerItem>() as FlyerDatabase).GetFlyerItemByName(flyerName);
    }

    public FlyerItem GetFlyerItemByName(string flyerName)
    {
        foreach (FlyerItem item in _items)
        {
            if (item.name == flyerName)
                return item;
        }

        return null;
    }

    static public void AddFlyerItemGroup(FlyerItemGroup newGroup)
    {
        // Dictionary.Add throws on a repeated rank, so callers look a group up before creating
        // one.
        _flyerItemGroupsDict.Add(newGroup.rank, newGroup);
    }

    static public void AddFlyerItemGroup(FlyerItemGroup newGroup, string unlockKey)
    {
        _flyerItemGroupsWithKeyDict.Add(unlockKey, newGroup);
    }

    static public FlyerItem GetRandomUnownedItemFromGroup(int rank)
    {
        // Unlike GetFlyerItemGroupUsingRank, an unknown rank throws KeyNotFoundException here.
        return _flyerItemGroupsDict[rank].GetRandomUnownedItem();
    }

    static public FlyerItemGroup GetFlyerItemGroupUsingRank(int rank)
    {
        // Ranks of zero or below never have a rank group, since those groups are filed by key.
        if (rank <= 0)
            return null;

        if (_flyerItemGroupsDict.ContainsKey(rank))
            return _flyerItemGroupsDict[rank];

        return null;
    }

    /// <summary>
    /// The ranked group, once the database is loaded.
    /// </summary>
    static public FlyerItemGroup GetShipItemGroupByRank(int rank)
    {
        DatabaseManager.GetDatabase<FlyerItem>();
        return GetFlyerItemGroupUsingRank(rank);
    }

    static public FlyerItemGroup GetFlyerItemGroupUsingKey(string key)
    {
        if (string.IsNullOrEmpty(key))
            return null;

        // Compares each group's own key, which equals the dictionary key it was filed under.
        foreach (FlyerItemGroup group in _flyerItemGroupsWithKeyDict.Values)
        {
            if (group.unlockKey == key)
                return group;
        }

        return null;
    }

    static public List<FlyerItemGroup> GetAllFlyerItemGroup()
    {
        List<FlyerItemGroup> groupsList = new List<FlyerItemGroup>();
        // A fresh list, so callers can change it without touching the index; key groups are not
        // included.
        groupsList.AddRange(_flyerItemGroupsDict.Values);
        return groupsList;
    }

    public bool isOwnedAllShip
    {
        get
        {
            // Only ranked items count; key-unlocked items and null entries are skipped, and an
            // empty database gives true.
            for (int i = 0; i < items.Count; i++)
            {
                FlyerItem item = items[i];
                if (item != null && !items[i].hasOwned && item.rank > 0)
                    return false;
            }

            return true;
        }
    }
}

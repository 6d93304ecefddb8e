/*
 * Parses one CSV row into a flyer item, files it into a FlyerItemGroup and answers ownership,
 * sprite and combo queries from PlayerPrefs and Resources. FeedData must run first: it sets the
 * properties, and when no group exists yet its lookup creates one, which registers itself with
 * FlyerDatabase. Ownership is a PlayerPrefs flag whose key depends on whether the item is ranked
 * or key-unlocked; GetThisSkin writes it and refreshes the group's tallies. FlyerItemGroup keeps
 * members, ownership tallies and a draw chance fixed by rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyerItem : DatabaseItem
{
    /// <summary>
    /// Followed by the id for ranked items, e.g. FlyerItemOwn7.
    /// </summary>
    public const string PREF_FLYERS_OWNSHIP = "FlyerItemOwn";
    public const string PREF_CURRENT_FLYER_ID = "CurrentFlyerId";

    const string PATH_FLYER_SPRITE = "FlyerSprites/";
	const string PATH_FLYER_SPRITE_NEW = "FlyerSprites/newFliers1/";

    /// <summary>
    /// Kept once a load succeeds; a failed load stays null and is retried on the next access.
    /// </summary>
    Sprite _sprite = null;

	public virtual int id
    {
        get;
        protected set;
    }

    public virtual string name
    {
        get;
        protected set;
    }

    public virtual string spriteName
    {
        get;
        protected set;
    }

    public virtual string description
    {
        get;
        protected set;
    }

    public virtual int rank
    {
        get;
        protected set;
    }

    public virtual string unlockKey
    {
        get;
        protected set;
    }

    public virtual int cost
    {
        get;
        protected set;
    }

    public virtual bool isOwnedOnDefault
    {
        get;
        protected set;
    }

    public virtual float scale
    {
        get;
        protected set;
    }

    public virtual bool showThisOnDefault
    {
        get;
        protected set;
    }

    public virtual float bulletMultiplier
    {
        get;
        protected set;
    }

    public override bool FeedData(string[] data)
    {
        int c = data.Length; // column count
        int i = 0; // operation index
        // Columns: 0 id, 1 name, 2 sprite, 3 description, 4 rank or unlock key, 5 cost, 6 owned by
        // default, 7 scale, 8 shown by default, 9 bullet multiplier; missing trailing columns take
        // the fallbacks shown.
        id = (c > i) ? DatabaseHelper.GetInt(data[i++], -1) : -1;
        name = (c > i) ? data[i++] : string.Empty;
        spriteName = (c > i) ? data[i++] : string.Empty;
        description = (c > i) ? data[i++] : string.Empty;
        rank = (c > i) ? DatabaseHelper.GetInt(data[i], -1) : -1;//5
        // Column 4 doubles as the key: a value that yields rank -1, such as KEY_CLAW, is kept as
        // unlockKey, while a number such as 25 sets the rank and leaves unlockKey unset.
        if (rank == -1)
            unlockKey = (c > i) ? data[i] : string.Empty;// if rank is -1 then required unlockKey
        // Advanced outside the branch so cost always comes from column 5.
        i++;
        cost = (c > i) ? DatabaseHelper.GetInt(data[i++], -1) : -1;
        isOwnedOnDefault = (c > i) ? DatabaseHelper.GetBool(data[i++]) : false;
        scale = (c > i) ? DatabaseHelper.GetFloat(data[i++], 1) : 1;
        showThisOnDefault = (c > i) ? DatabaseHelper.GetBool(data[i++]) : false;
        bulletMultiplier = (c > i) ? DatabaseHelper.GetFloat(data[i++], 1) : 1;
        // A row missing any required field is rejected before it can join a group.
        if (id == -1
            || string.IsNullOrEmpty(name)
            || string.IsNullOrEmpty(spriteName)
            || string.IsNullOrEmpty(description)
            || cost == -1
            || (rank == -1 && string.IsNullOrEmpty(unlockKey)))
        {
            Debug.LogError(string.Format("{0}:CreateItem - Get corrupted data when create item id: {1}", GetType().ToString(), id.ToString()));
            return false;
        }

        // check current skin in use first
        CheckCurrentInUseSkin();

        FlyerItemGroup group;
        // Ranked items pass an unset key, which returns null and falls through to the rank lookup.
        group = FlyerDatabase.GetFlyerItemGroupUsingKey(unlockKey);
        if (group == null)
        {
            group = FlyerDatabase.GetFlyerItemGroupUsingRank(rank);
        }
        if (group == null)
        {
            // The constructor registers the new group, so the next item with the same rank or key
            // finds it.
            group = new FlyerItemGroup(rank, unlockKey);
        }
        group.AddMember(this);

        return true;
    }

    public virtual bool hasOwned
    {
        get
        {
            // isOwnedOnDefault wins over an unset flag, which PlayerPrefs.GetInt reads as 0.
            if (rank != -1)
                return (PlayerPrefs.GetInt(PREF_FLYERS_OWNSHIP + id) == 1) || isOwnedOnDefault;
            else
            {
                if(!string.IsNullOrEmpty(unlockKey))
                return (PlayerPrefs.GetInt(unlockKey  + id) == 1) || isOwnedOnDefault;
            }
            Debug.LogError(string.Format("FlyerDatabase:hasOwned - Can't determine ownship of item {0} because its rank == -1 and its unlock key is empty.", name));
            return false;
        }
    }

    public virtual Sprite sprite
    {
        get
        {
            if (_sprite == null)
            {
                // Tried under FlyerSprites/ first, then under its newFliers1 subfolder.
                _sprite = Resources.Load<Sprite>(PATH_FLYER_SPRITE + spriteName);
                if (_sprite == null)
				{
					_sprite = Resources.Load<Sprite>(PATH_FLYER_SPRITE_NEW + spriteName);
				}
            }
            if (_sprite != null)
                return _sprite;
            Debug.LogError(string.Format("FlyerItem:sprite - Can't load sprite for item {0}", spriteName));
            return null;
        }
    }

    public virtual void GetThisSkin()
    {
        if (rank != -1)
        {
            PlayerPrefs.SetInt(PREF_FLYERS_OWNSHIP + id, 1);
            // Refreshes the tallies, which AddMember only counted at load time.
            FlyerDatabase.GetFlyerItemGroupUsingRank(rank).UpdateOwnedFlag();
        }
        else if(!string.IsNullOrEmpty(unlockKey))
        {
            PlayerPrefs.SetInt(unlockKey + id, 1);
            FlyerDatabase.GetFlyerItemGroupUsingKey(unlockKey).UpdateOwnedFlag();
        }
        else
           Debug.LogError(string.Format("FlyerDatabase:GetThisSkin - Can't not unlock this item since its rank == -1 but its unlock key is empty."));
    }

    public void CheckCurrentInUseSkin()
    {
        // The saved id defaults to -1 when none is stored, matching no valid item.
        if (PlayerPrefs.GetInt(PREF_CURRENT_FLYER_ID, -1) == id)
        {
            FlyerSkinManager.SetCurrentFlyerSkin(this);
        }
    }

    public static int GetCurrentInUseFlyerID()
    {
        return PlayerPrefs.GetInt(PREF_CURRENT_FLYER_ID, -1);
    }

    public void WriteAsCurrentFlyer()
    {
        PlayerPrefs.SetInt(PREF_CURRENT_FLYER_ID, id);
    }

    public string localizedName
    {
        get { return StringHelper.Localize(name); }
    }

    /// <summary>
    /// A ship whose object has a ShipCombo can use its combo.
    /// </summary>
    public bool isComboAvaliable
    {
        get
        {
            // Loads the prefab by item name on every access.
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Ships/" + name);
            return prefab != null && prefab.GetComponent<ShipCombo>() != null;
        }
    }

    public override string ToString()
    {
        // Reading hasOwned and sprite here touches PlayerPrefs and Resources and can log their
        // errors.
        return string.Format("[FlyerItem: id={0}, name={1}, spriteName={2}, description={3}, rank={4}, cost={5}, isOwnedOnDefault={6}, hasOwned={7}, sprite={8}]", id, name, spriteName, description, rank, cost, isOwnedOnDefault, hasOwned, sprite);
    }
}

public class FlyerItemGroup
{
    public int rank;
    public string unlockKey { get; private set; }
    public int drawChance = 10;
    public bool ownedAll { get; private set; }
    public int ownedCount { get; private set; }

    List<FlyerItem> _members = new List<FlyerItem>();

    public FlyerItemGroup(int rnk, string uKey)
    {
        rank = rnk;
        unlockKey = uKey;
        // The five listed ranks share 100; any other rank, including -1, gets 0, so the initial 10
        // is always replaced.
        switch (rnk)
        {
            case 15:
                drawChance = 50;
                break;
            case 25:
                drawChance = 40;
                break;
            case 35:
                drawChance = 5;
                break;
            case 45:
                drawChance = 4;
                break;
            case 55:
                drawChance = 1;
                break;
            default:
                drawChance = 0;
                break;
        }

        // Starts true so an empty group counts as fully owned; the first unowned member clears it.
        ownedAll = true;

        // Non-positive ranks are filed by key; registering an existing rank or key throws.
        if (rank > 0)
            FlyerDatabase.AddFlyerItemGroup(this);
        else
            FlyerDatabase.AddFlyerItemGroup(this, unlockKey);
    }

    public int memberCount
    {
        get { return _members.Count; }
    }

    public void AddMember(FlyerItem newMember)
    {
        _members.Add(newMember);
        if (!newMember.hasOwned)
            ownedAll = false;
        else
            ownedCount++;
    }

    public void UpdateOwnedFlag()
    {
        // Recounts from scratch so flags written since loading are reflected.
        ownedAll = true;
        ownedCount = 0;
        for (int i = 0; i < _members.Count; i++)
        {
            FlyerItem item = _members[i];
            if (!item.hasOwned)
                ownedAll = false;
            else
                ownedCount++;
        }
    }

    public List<FlyerItem> GetRandomFlyerItems(int count)
    {
        List<FlyerItem> tmpMember = new List<FlyerItem>();
        tmpMember.AddRange(_members);

        List<FlyerItem> retMembers = new List<FlyerItem>();
        // Draws without repeats from a copy; count must not exceed memberCount, and 0 returns an
        // empty list.
        for (int i = 0; i < count; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, tmpMember.Count);
            FlyerItem randomItem = tmpMember[randomIndex];
            retMembers.Add(randomItem);
            tmpMember.Remove(randomItem);
        }

        return retMembers;
    }

    public FlyerItem GetRandomItem()
    {
        return GetRandomFlyerItems(1)[0];
    }

    /// <summary>
    /// Returns null for an empty group or when every member is owned.
    /// </summary>
    public FlyerItem GetRandomUnownedItem()
    {
        if (_members.Count <= 0)
            return null;

        List<FlyerItem> tmpDraw = new List<FlyerItem>();
        for (int i = 0; i < _members.Count; i++)
        {
            FlyerItem item = _members[i];
            if (!item.hasOwned)
            {
                tmpDraw.Add(item);
            }
        }

        if (tmpDraw.Count <= 0)
            return null;

        // Uniform over unowned members, since Range's int upper bound is exclusive.
        int randomIndex = UnityEngine.Random.Range(0, tmpDraw.Count);
        return tmpDraw[randomIndex];
    }
}

using UnityEngine;

/// <summary>
/// The player's weapon, kept in PlayerPrefs by its id; weapon 1 until another is chosen.
/// </summary>
public static class WeaponManager
{
    const string PREF_CURRENT_WEAPON_ID = "CurrentWeaponId";

    public static WeaponItem currentWeaponItem
    {
        get { return WeaponDatabase.GetItem(PlayerPrefs.GetInt(PREF_CURRENT_WEAPON_ID, 1)); }
    }
}

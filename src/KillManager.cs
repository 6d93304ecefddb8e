using UnityEngine;

/// <summary>
/// Counts the player's kills: the total, kept in PlayerPrefs, and the killing spree, whose title
/// shows on each kill until the player dies.
/// </summary>
public static class KillManager
{
    const string PREF_TOTAL_KILL = "TotalKill";

    static int _killingSpree;

    public static int totalKill
    {
        get { return PlayerPrefs.GetInt(PREF_TOTAL_KILL); }
    }

    public static void AddKill()
    {
        PlayerPrefs.SetInt(PREF_TOTAL_KILL, totalKill + 1);
        _killingSpree++;
        UIKillingSpree.Set(_killingSpree);
    }

    public static void ResetKillingSpree()
    {
        _killingSpree = 0;
    }
}

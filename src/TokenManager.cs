using UnityEngine;

/// <summary>
/// Keeps the tickets of each rank (15, 25, 35, 45 and 55 seconds) in PlayerPrefs.
/// </summary>
public class TokenManager
{
    const string PREF_TOKEN = "Token";

    /// <summary>
    /// Takes amount tickets of the rank; with fewer kept it takes none and returns false.
    /// </summary>
    public static bool SpendToken(int rank, int amount)
    {
        int owned = PlayerPrefs.GetInt(PREF_TOKEN + rank);
        if (owned < amount)
            return false;

        PlayerPrefs.SetInt(PREF_TOKEN + rank, owned - amount);
        return true;
    }
}

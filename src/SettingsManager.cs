using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public static class SettingsManager
{
    const string PREF_SENSITIVITY = "Sensitivity";

    /// <summary>
    /// How strongly the plane follows the finger, from 0 to 1; 0.5 until set.
    /// </summary>
    public static float sensitivity
    {
        get { return PlayerPrefs.GetFloat(PREF_SENSITIVITY, 0.5f); }
        set { PlayerPrefs.SetFloat(PREF_SENSITIVITY, Mathf.Clamp01(value)); }
    }
}

using UnityEngine;

/// <summary>
/// Holds the active world. The player's chosen world is saved; a world set for one game only, as
/// an online room's, is not.
/// </summary>
public static class ExpansionManager
{
    const string PREF_ACTIVE_WORLD = "ActiveWorld";

    static int _curActiveWorldIndex = -1;

    public static int curActiveWorldIndex
    {
        get
        {
            if (_curActiveWorldIndex < 0)
                _curActiveWorldIndex = PlayerPrefs.GetInt(PREF_ACTIVE_WORLD);
            return _curActiveWorldIndex;
        }
    }

    public static World curActiveWorld
    {
        get { return (World)curActiveWorldIndex; }
    }

    public static void ChangeWorld(int worldIndex, bool isSaved)
    {
        _curActiveWorldIndex = worldIndex;
        if (isSaved)
            PlayerPrefs.SetInt(PREF_ACTIVE_WORLD, worldIndex);
    }
}

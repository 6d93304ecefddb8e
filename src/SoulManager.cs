using UnityEngine;

/// <summary>
/// Makes soul weapons, the weapons dead planes keep: one prefab a level, Prefabs/Souls/SoulN.
/// </summary>
public static class SoulManager
{
    const string PATH_SOUL = "Prefabs/Souls/Soul";

    /// <summary>
    /// A new soul weapon of the level in the player colour of colorIndex; null without its prefab.
    /// </summary>
    public static Transform GenerateSoulTran(int level, int colorIndex)
    {
        GameObject prefab = Resources.Load<GameObject>(PATH_SOUL + level);
        if (prefab == null)
            return null;

        GameObject soul = Object.Instantiate(prefab);
        foreach (SpriteRenderer sr in soul.GetComponentsInChildren<SpriteRenderer>(true))
            sr.color = MatchPlayerInfo.CIRCLE_COLORS[colorIndex];
        return soul.transform;
    }
}

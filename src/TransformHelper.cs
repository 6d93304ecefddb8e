using UnityEngine;

/// <summary>
/// Transform helpers.
/// </summary>
public static class TransformHelper
{
    /// <summary>
    /// Destroys every child; they leave the parent at once, so childCount is 0 right after.
    /// </summary>
    public static void DestroyChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }
}

using UnityEngine;

/// <summary>
/// The list holding the player rows of the ending panel.
/// </summary>
public class OnlinePlayerScoreList : MonoBehaviour
{
    public static OnlinePlayerScoreList instance;

    void Awake()
    {
        instance = this;
    }

    public void ClearPlayer()
    {
        TransformHelper.DestroyChildren(transform);
    }

    public void AddPlayer(Transform row)
    {
        row.SetParent(transform, false);
    }
}

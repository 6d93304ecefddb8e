using UnityEngine;

/// <summary>
/// The area enemies live in: the screen with a margin around it, where bullets are spawned.
/// </summary>
public static class Constants
{
    public static readonly Vector2 screenMin = new Vector2(-4.5f, -6.5f);
    public static readonly Vector2 screenMax = new Vector2(4.5f, 6.5f);
}

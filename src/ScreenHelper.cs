using UnityEngine;

/// <summary>
/// The edges of the screen in world units, as the main camera sees them.
/// </summary>
public static class ScreenHelper
{
    static float halfHeight
    {
        get { return Camera.main != null ? Camera.main.orthographicSize : 5f; }
    }

    static float halfWidth
    {
        get { return halfHeight * Screen.width / Screen.height; }
    }

    static Vector3 center
    {
        get { return Camera.main != null ? Camera.main.transform.position : Vector3.zero; }
    }

    public static float minX { get { return center.x - halfWidth; } }
    public static float maxX { get { return center.x + halfWidth; } }
    public static float minY { get { return center.y - halfHeight; } }
    public static float maxY { get { return center.y + halfHeight; } }
}

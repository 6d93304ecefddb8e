using UnityEngine;

/// <summary>
/// Frames the player's plane for the ending screenshot.
/// </summary>
public static class ScreenshotCamera
{
    public static Transform target { get; private set; }

    public static void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }
}

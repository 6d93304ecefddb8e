using System;
using UnityEngine;

/// <summary>
/// Takes the ending screenshot to share. The device's screen capture and sharing are not part of
/// this build: the screenshot is printed with its text, then onTaken runs.
/// </summary>
public static class ScreenshotManager
{
    public static void TakeCameraScreenshot(string title, string content, Action onTaken)
    {
        Transform target = ScreenshotCamera.target;
        Debug.Log("Screenshot of " + (target != null ? target.name : "the screen") + ": " + title + " " + content);
        if (onTaken != null)
            onTaken();
    }
}

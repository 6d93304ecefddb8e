using UnityEngine;

/// <summary>
/// The screen of a TVOS companion connection, which is not part of this build: what it is sent is
/// not shown anywhere.
/// </summary>
public static class TVOSClientController
{
    public static void SetShipSprite(Sprite sprite)
    {
    }
}

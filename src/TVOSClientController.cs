using UnityEngine;

/// <summary>
/// The screen of a TVOS companion connection: the ship being flown, shown or hidden.
/// </summary>
public static class TVOSClientController
{
    public static Sprite shipSprite { get; private set; }
    public static bool isShown { get; private set; }

    public static void SetShipSprite(Sprite sprite)
    {
        shipSprite = sprite;
    }

    public static void Toggle(bool shown)
    {
        isShown = shown;
    }
}

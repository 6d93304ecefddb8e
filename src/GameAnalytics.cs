using UnityEngine;

/// <summary>
/// The game's analytics events. The analytics service itself is not part of this build: each event
/// is printed where it would be sent.
/// </summary>
public static class GameAnalytics
{
    public static void RedeemFlyerSkinEvent(string flyerName)
    {
        SendEvent("RedeemFlyerSkin:" + flyerName);
    }

    static void SendEvent(string eventId)
    {
        Debug.Log("GameAnalytics: " + eventId);
    }
}

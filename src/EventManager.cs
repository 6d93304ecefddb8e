using UnityEngine;

/// <summary>
/// The event offers of the event buttons, and the one the player chose last.
/// </summary>
public static class EventManager
{
    public enum EventType
    {
        BuyChest,
        WatchVideoForCoins,
        BuyNewbiePack,
        FreeCoins
    }

    public static EventType? curEventType { get; private set; }

    public static void SetEvent(EventType eventType)
    {
        curEventType = eventType;
        Debug.Log("EventManager: event " + eventType);
    }
}

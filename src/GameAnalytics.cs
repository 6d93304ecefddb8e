using UnityEngine;

/// <summary>
/// The game's analytics events. The analytics service itself is not part of this build: each event
/// is printed where it would be sent.
/// </summary>
public static class GameAnalytics
{
    public static void StartGameEvent(string flyerName, int world)
    {
        SendEvent("StartGame:World" + world + ":" + flyerName);
    }

    public static void RedeemFlyerSkinEvent(string flyerName)
    {
        SendEvent("RedeemFlyerSkin:" + flyerName);
    }

    public static void SpendCoinsClawMachine(int coins)
    {
        SendEvent("SpendCoins:ClawMachine", coins);
    }

    public static void PlayClawMachineEvent(int coinsLeft)
    {
        SendEvent("ClawMachine:Play", coinsLeft);
    }

    public static void DieEnemyEvent(string world, string enemyName)
    {
        SendEvent("Die:" + world + ":Enemy:" + enemyName);
    }

    public static void DieWeaponEvent(string weaponName)
    {
        SendEvent("Die:Weapon:" + weaponName);
    }

    static void SendEvent(string eventId)
    {
        Debug.Log("GameAnalytics: " + eventId);
    }

    static void SendEvent(string eventId, int value)
    {
        Debug.Log("GameAnalytics: " + eventId + " = " + value);
    }
}

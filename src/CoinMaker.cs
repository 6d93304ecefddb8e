using UnityEngine;

/// <summary>
/// Makes a coin at a random spot every few seconds while it is active.
/// </summary>
public class CoinMaker : MonoBehaviour
{
    const float COIN_INTERVAL = 3f;

    float _nextCoinTime;

    void OnEnable()
    {
        _nextCoinTime = Time.time + COIN_INTERVAL;
    }

    void Update()
    {
        if (Time.time < _nextCoinTime)
            return;
        CoinsGenerator.SpawnMultipleCoins(CoinsGenerator.GetCoinSpawnPos(), 1);
        _nextCoinTime = Time.time + COIN_INTERVAL;
    }
}

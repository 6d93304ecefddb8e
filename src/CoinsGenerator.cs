/*
 * A scene's single CoinsGenerator registers itself in Awake, and the static spawn and despawn
 * calls work through it; with no instance yet, spawning returns null and DespawnAllCoins does
 * nothing. Every spawned coin goes into one list, with optional side entries for a homing target
 * and a collect state. Update drives each coin from these. Despawn clears all three entries and
 * destroys the coin.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns and removes the coins. Coin spots come from a random the server seeds, so every peer
/// puts them in the same places; homing coins fly to a plane until they reach it. A coin whose
/// collect animation has played is removed.
/// </summary>
public class CoinsGenerator : MonoBehaviour
{
    const float SPREAD = 0.6f;
    const float HOMING_SPEED = 6f;
    const string ANIM_COLLECT = "collectCoin";

    static CoinsGenerator _instance;
    /// <summary>
    /// Seed 0 until SetOnlineRandom replaces it, so the spot sequence repeats from the start of a
    /// run.
    /// </summary>
    static System.Random _random = new System.Random(0);

    public GameObject coinPrefab;

    List<GameObject> _coins = new List<GameObject>();
    Dictionary<GameObject, Transform> _homingTargets = new Dictionary<GameObject, Transform>();
    /// <summary>
    /// Coins whose collect animation has been seen playing; when it stops, the coin is despawned.
    /// </summary>
    HashSet<GameObject> _collecting = new HashSet<GameObject>();

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        // A copy is walked because Despawn removes entries from _coins during the loop.
        foreach (GameObject coin in _coins.ToArray())
        {
            Animation anim = coin.GetComponent<Animation>();
            bool isCollecting = anim != null && anim.IsPlaying(ANIM_COLLECT);
            // Add is true only on the first collecting frame, so the collider is disabled once; on
            // later collecting frames the homing branch can still move the coin.
            if (isCollecting && _collecting.Add(coin))
                coin.GetComponent<Collider2D>().enabled = false;
            else if (!isCollecting && _collecting.Contains(coin))
                Despawn(coin);
            else if (_homingTargets.ContainsKey(coin) && _homingTargets[coin] != null)
                coin.transform.position = Vector3.MoveTowards(coin.transform.position, _homingTargets[coin].position, HOMING_SPEED * Time.deltaTime);
        }
    }

    public static void SetOnlineRandom(int seed)
    {
        _random = new System.Random(seed);
    }

    /// <summary>
    /// A random spot inside the screen, half a unit from its edges.
    /// </summary>
    public static Vector3 GetCoinSpawnPos()
    {
        // E.g. minX -4, maxX 4 and a draw of 0.25 give x = -3.5 + 7 × 0.25 = -1.75.
        float x = Mathf.Lerp(ScreenHelper.minX + 0.5f, ScreenHelper.maxX - 0.5f, (float)_random.NextDouble());
        float y = Mathf.Lerp(ScreenHelper.minY + 0.5f, ScreenHelper.maxY - 0.5f, (float)_random.NextDouble());
        return new Vector3(x, y, 0f);
    }

    public static void SpawnMultipleCoins(Vector3 pos, int num)
    {
        for (int i = 0; i < num; i++)
            Spawn(pos);
    }

    public static void SpawnHomingCoins(Vector3 pos, Transform target, int num)
    {
        for (int i = 0; i < num; i++)
        {
            GameObject coin = Spawn(pos);
            if (coin != null)
                _instance._homingTargets[coin] = target;
        }
    }

    public static void DespawnAllCoins()
    {
        if (_instance == null)
            return;
        foreach (GameObject coin in _instance._coins.ToArray())
            _instance.Despawn(coin);
    }

    static GameObject Spawn(Vector3 pos)
    {
        if (_instance == null)
            return null;
        // The scatter of up to 0.6 on each axis uses UnityEngine.Random, not the seeded _random.
        Vector3 offset = new Vector3(Random.Range(-SPREAD, SPREAD), Random.Range(-SPREAD, SPREAD), 0f);
        GameObject coin = Instantiate(_instance.coinPrefab, pos + offset, Quaternion.identity);
        _instance._coins.Add(coin);
        return coin;
    }

    void Despawn(GameObject coin)
    {
        _coins.Remove(coin);
        _homingTargets.Remove(coin);
        _collecting.Remove(coin);
        Destroy(coin);
    }
}

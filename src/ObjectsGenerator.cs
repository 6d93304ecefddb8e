/*
 * Live bullets and lasers sit in lists beside pools of inactive ones, so a despawned object is
 * reused instead of made again; bosses are instantiated and destroyed. Update works only while
 * GameManager is in the Gaming state with its clock running: a single game tops up bullets and
 * times lasers and bosses from its own fields, while online play tops up to a count the static
 * calls set. Every static call goes through instance, set in Awake, and does nothing before it
 * exists. Next lets the same placement code draw from Unity's shared random source or from a
 * seeded System.Random.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the enemies: bullets and lasers from pools, and bosses by id. In a single game it runs by
/// itself as the clock goes: ever more bullets aimed at the target, a burst of lasers every 5 s
/// after 10 s, a boss every 15 s after 20 s. Online the server sends seeds and counts: every peer
/// places a wave or burst the same way from the same seed, and keeps the number of bullets the
/// server asks for. A laser burns 0.75 s after it appears.
/// </summary>
public class ObjectsGenerator : MonoBehaviour
{
    /// <summary>
    /// Caps the single-game bullet count and is the base that SetBullet subtracts its offset from.
    /// </summary>
    const int MAX_BULLETS = 100;
    /// <summary>
    /// Only two bullets are added per frame, so a count raised from 10 to 40 fills over 15 frames.
    /// </summary>
    const int SPAWNS_PER_FRAME = 2;
    const float BULLET_SPEED = 3f;
    /// <summary>
    /// ArmLaser enables a laser's collider this long after it appears.
    /// </summary>
    const float LASER_ARM_DELAY = 0.75f;
    const float LASER_START = 10f;
    const float LASER_INTERVAL = 5f;
    const float BOSS_START = 20f;
    const float BOSS_INTERVAL = 15f;
    const float BOSS_SPEED = 1.5f;
    const float BOSS_LIFETIME = 8f;

    public static ObjectsGenerator instance;

    public GameObject bulletPrefab;
    public GameObject laserPrefab;
    public GameObject[] bossPrefabs;

    List<Transform> _bullets = new List<Transform>();
    List<Transform> _bulletPool = new List<Transform>();
    List<Transform> _lasers = new List<Transform>();
    List<Transform> _laserPool = new List<Transform>();
    List<GameObject> _bosses = new List<GameObject>();
    Transform _target;
    /// <summary>
    /// Online top-up bullets draw from this generator; it starts at seed 0 until SetOnlineRandom
    /// replaces it.
    /// </summary>
    System.Random _onlineRandom = new System.Random(0);
    /// <summary>
    /// Zero means no online top-up, and Update skips that branch.
    /// </summary>
    int _onlineMaxBullets;
    /// <summary>
    /// Scales bullet speed; it is 1 after Reset and set from the flyer in a single game or from the
    /// server in SetBullet.
    /// </summary>
    float _bulletMultiplier = 1f;
    bool _isSingleGame;
    /// <summary>
    /// Both timers compare against Time.time and are zero after Reset, so the first burst and boss
    /// come on the first frame past their start times.
    /// </summary>
    float _nextLaserTime;
    float _nextBossTime;

    public int bossCount
    {
        get { return bossPrefabs.Length; }
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Without both checks, the front page or a stopped clock would still spawn, and gameTime
        // would be frozen.
        if (GameManager.curState != State.Gaming || !GameManager.isGameStarted)
            return;

        if (_isSingleGame)
        {
            float t = GameManager.gameTime;
            // At t = 20 the target is 10 + 30 = 40 bullets; at t = 60 it reaches 10 + 90 = 100 and
            // stays there.
            KeepBullets(Mathf.Clamp(10 + (int)(t * 1.5f), 10, MAX_BULLETS), null);
            if (t > LASER_START && Time.time >= _nextLaserTime)
            {
                // Seeding from Unity's random lets single play reuse the online burst code; the
                // count is 1 + t/30, so t = 45 gives 2 lasers and t = 95 gives 4.
                SpawnLaserBurst(new System.Random(Random.Range(0, int.MaxValue)), 1 + (int)(t / 30f));
                _nextLaserTime = Time.time + LASER_INTERVAL;
            }
            // With no boss prefabs, no boss spawns and the boss timer is not advanced.
            if (t > BOSS_START && Time.time >= _nextBossTime && bossCount > 0)
            {
                SpawnBossNow(Random.Range(0, bossCount));
                _nextBossTime = Time.time + BOSS_INTERVAL;
            }
        }
        else if (_onlineMaxBullets > 0)
        {
            KeepBullets(_onlineMaxBullets, _onlineRandom);
        }
    }

    #region Static calls
    /// <summary>
    /// A new round: no single game, no online bullet count, the timers from the start.
    /// </summary>
    public static void Reset()
    {
        if (instance == null)
            return;
        instance._isSingleGame = false;
        instance._onlineMaxBullets = 0;
        instance._bulletMultiplier = 1f;
        instance._nextLaserTime = 0f;
        instance._nextBossTime = 0f;
    }

    public static void ToggleSingleGame(bool isOn)
    {
        if (instance == null)
            return;
        // Reset runs first so a single game never keeps an online bullet count or multiplier from
        // before.
        Reset();
        instance._isSingleGame = isOn;
        if (isOn)
            instance._bulletMultiplier = FlyerSkinManager.currentFlyerItem.bulletMultiplier;
    }

    /// <summary>
    /// Turning demo mode off clears the screen.
    /// </summary>
    public static void ToggleDemoMode(bool isOn)
    {
        if (!isOn)
            ClearScreen();
    }

    public static void ClearScreen()
    {
        if (instance == null)
            return;
        // ToArray copies the list because DespawnBullet removes from _bullets during the loop.
        foreach (Transform bullet in instance._bullets.ToArray())
            instance.DespawnBullet(bullet);
        foreach (Transform laser in instance._lasers.ToArray())
            instance.DespawnLaser(laser);
        // Bosses are destroyed, not pooled; a pending RemoveBoss then finds them gone from the
        // list and does nothing.
        foreach (GameObject boss in instance._bosses)
            Destroy(boss);
        instance._bosses.Clear();
    }

    public static void SetBulletTarget(Transform target)
    {
        if (instance != null)
            instance._target = target;
    }

    /// <summary>
    /// The server's bullet count (the most less offset) and speed.
    /// </summary>
    public static void SetBullet(int bulletNumOffset, float multiplier)
    {
        if (instance == null)
            return;
        // An offset of 30 gives 70 bullets; an offset of 100 or more gives zero or less, which
        // Update treats as no online top-up.
        instance._onlineMaxBullets = MAX_BULLETS - bulletNumOffset;
        instance._bulletMultiplier = multiplier;
    }

    public static void SetOnlineMaxBullets(int count)
    {
        if (instance != null)
            instance._onlineMaxBullets = count;
    }

    public static void SetOnlineRandom(int seed)
    {
        if (instance != null)
            instance._onlineRandom = new System.Random(seed);
    }

    public static void SpawnOnlineBullets(int seed, int count)
    {
        if (instance == null)
            return;
        // A fresh generator per call means the same seed and count always yield the same sequence
        // of draws, whatever was drawn before.
        var random = new System.Random(seed);
        for (int i = 0; i < count; i++)
            instance.SpawnBullet(random);
    }

    public static void SpawnOnlineLaserBurst(int seed, int count)
    {
        if (instance != null)
            instance.SpawnLaserBurst(new System.Random(seed), count);
    }

    public static void SpawnBoss(int bossId)
    {
        if (instance != null)
            instance.SpawnBossNow(bossId);
    }
    #endregion

    public void DespawnBullet(Transform bullet)
    {
        // Remove returns false for a bullet that is not live, so despawning twice never adds it to
        // the pool twice.
        if (_bullets.Remove(bullet))
        {
            bullet.gameObject.SetActive(false);
            _bulletPool.Add(bullet);
        }
    }

    public void DespawnLaser(Transform laser)
    {
        if (_lasers.Remove(laser))
        {
            laser.gameObject.SetActive(false);
            _laserPool.Add(laser);
        }
    }

    static float Next(System.Random random)
    {
        return random == null ? Random.value : (float)random.NextDouble();
    }

    static Transform Take(List<Transform> pool, GameObject prefab)
    {
        // An empty pool instantiates a new object; pools never shrink, they only hold inactive
        // objects.
        if (pool.Count == 0)
            return Instantiate(prefab).transform;
        Transform t = pool[pool.Count - 1];
        pool.RemoveAt(pool.Count - 1);
        return t;
    }

    void KeepBullets(int count, System.Random random)
    {
        for (int i = 0; i < SPAWNS_PER_FRAME && _bullets.Count < count; i++)
            SpawnBullet(random);
    }

    /// <summary>
    /// A bullet comes in from a random edge, toward a point up to a unit from the target, or toward a
    /// random point near the center.
    /// </summary>
    void SpawnBullet(System.Random random)
    {
        // The 0.3 margin starts each bullet just outside the visible edge.
        float minX = ScreenHelper.minX - 0.3f, maxX = ScreenHelper.maxX + 0.3f;
        float minY = ScreenHelper.minY - 0.3f, maxY = ScreenHelper.maxY + 0.3f;
        float along = Next(random);
        Vector3 pos;
        // Random.value can reach 1, giving 4, which % 4 maps to the left edge.
        switch ((int)(Next(random) * 4f) % 4)
        {
            case 0: pos = new Vector3(minX, Mathf.Lerp(minY, maxY, along), 0f); break;
            case 1: pos = new Vector3(maxX, Mathf.Lerp(minY, maxY, along), 0f); break;
            case 2: pos = new Vector3(Mathf.Lerp(minX, maxX, along), minY, 0f); break;
            default: pos = new Vector3(Mathf.Lerp(minX, maxX, along), maxY, 0f); break;
        }
        // Each axis lies in -1..1; these two draws always happen, so every bullet uses four draws
        // whether or not the spread is used.
        Vector3 spread = new Vector3((Next(random) - 0.5f) * 2f, (Next(random) - 0.5f) * 2f, 0f);
        // With no target, or online, the aim is near the world origin, within -1..1 in x and -2..2
        // in y.
        Vector3 aim = _target != null && _isSingleGame ? _target.position + spread : Vector3.Scale(spread, new Vector3(1f, 2f, 1f));

        Transform bullet = Take(_bulletPool, bulletPrefab);
        bullet.position = pos;
        bullet.gameObject.SetActive(true);
        // Speed is 3 times the multiplier, so a multiplier of 1.5 gives 4.5 units per second.
        bullet.GetComponent<Rigidbody2D>().velocity = (aim - pos).normalized * BULLET_SPEED * _bulletMultiplier;
        _bullets.Add(bullet);
    }

    void SpawnLaserBurst(System.Random random, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Transform laser = Take(_laserPool, laserPrefab);
            // Each laser takes three draws: x, y and then the angle.
            laser.position = new Vector3(Mathf.Lerp(ScreenHelper.minX, ScreenHelper.maxX, Next(random)), Mathf.Lerp(ScreenHelper.minY, ScreenHelper.maxY, Next(random)), 0f);
            laser.rotation = Quaternion.Euler(0f, 0f, Next(random) * 180f);
            laser.gameObject.SetActive(true);
            _lasers.Add(laser);
            StartCoroutine(ArmLaser(laser));
        }
    }

    IEnumerator ArmLaser(Transform laser)
    {
        yield return new WaitForSeconds(LASER_ARM_DELAY);
        if (_lasers.Contains(laser))
            laser.GetComponent<Collider2D>().enabled = true;
    }

    /// <summary>
    /// A boss crosses the screen from one side at a random height, then goes away.
    /// </summary>
    void SpawnBossNow(int bossId)
    {
        if (bossId < 0 || bossId >= bossCount)
            return;
        // Boss placement uses Unity's random, not a seed, so only the boss id is given by the
        // caller.
        bool fromLeft = Random.value > 0.5f;
        // The boss starts one unit past the side edge and at least one unit from the top and
        // bottom.
        var pos = new Vector3(fromLeft ? ScreenHelper.minX - 1f : ScreenHelper.maxX + 1f, Random.Range(ScreenHelper.minY + 1f, ScreenHelper.maxY - 1f), 0f);
        GameObject boss = Instantiate(bossPrefabs[bossId], pos, Quaternion.identity);
        boss.GetComponent<Rigidbody2D>().velocity = new Vector2(fromLeft ? BOSS_SPEED : -BOSS_SPEED, 0f);
        _bosses.Add(boss);
        StartCoroutine(RemoveBoss(boss));
    }

    IEnumerator RemoveBoss(GameObject boss)
    {
        yield return new WaitForSeconds(BOSS_LIFETIME);
        // Remove returns false when ClearScreen has already destroyed the boss.
        if (_bosses.Remove(boss))
            Destroy(boss);
    }
}

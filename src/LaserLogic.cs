/*
 * Despawns the laser through ObjectsGenerator once it has been enabled longer than LIFETIME, which
 * all lasers share.
 */
using UnityEngine;

public class LaserLogic : MonoBehaviour
{
    Transform tf;
    public static float LIFETIME = 1.75f;
    float startTime;
    Collider2D _col;

    void Awake()
    {
        tf = transform;
        _col = GetComponent<Collider2D>();
        startTime = Time.time;
    }

    void OnEnable()
    {
        // Each reuse restarts the clock and starts with the collider off.
        startTime = Time.time;
        _col.enabled = false;
    }

    void FixedUpdate()
    {
        if (Time.time - startTime > LIFETIME)
        {
            ObjectsGenerator.instance.DespawnLaser(tf);
        }
    }
}

/*
 * Each physics step, despawns the bullet through ObjectsGenerator once its position leaves the
 * rectangle between Constants.screenMin and screenMax.
 */
using UnityEngine;

public class BulletLogic : MonoBehaviour
{
    Transform tf;

    void Start()
    {
        tf = transform;
    }

    void FixedUpdate()
    {
        if (transform.position.x > Constants.screenMax.x
            || transform.position.x < Constants.screenMin.x
            || transform.position.y > Constants.screenMax.y
            || transform.position.y < Constants.screenMin.y)
            ObjectsGenerator.instance.DespawnBullet(tf);
    }
}

/*
 * On a 2D collision with a Bullet-tagged collider, hands that bullet to ObjectsGenerator's
 * DespawnBullet.
 */
using UnityEngine;

public class KillerScript : MonoBehaviour
{
    public int killerId;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.CompareTag("Bullet"))
        {
            ObjectsGenerator.instance.DespawnBullet(other.transform);
        }
    }
}

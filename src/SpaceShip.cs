using UnityEngine;

/// <summary>
/// The object of a ship skin. The equipped one is the ship shown as the player's; equipping another
/// removes the one shown before. When its plane dies the ship explodes (explosionGO shows), plays its
/// "perm" clip if it has one, and plays the dying sound.
/// </summary>
public class SpaceShip : MonoBehaviour
{
    static SpaceShip _equipped;

    public GameObject explosionGO;

    public void Equip()
    {
        if (_equipped != null && _equipped != this)
            Destroy(_equipped.gameObject);
        _equipped = this;
    }

    public void SetExplosion()
    {
        if (explosionGO != null)
            explosionGO.SetActive(false);
    }

    public void PlayExpolosion()
    {
        if (explosionGO != null)
            explosionGO.SetActive(true);
    }

    public void PlayPerm()
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null)
            anim.Play("perm");
    }

    public void PlayDyingSound()
    {
        AudioManager.PlaySound("dying");
    }
}

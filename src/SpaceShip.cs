using UnityEngine;

/// <summary>
/// The object of a ship skin. The equipped one is the ship shown as the player's; equipping another
/// removes the one shown before.
/// </summary>
public class SpaceShip : MonoBehaviour
{
    static SpaceShip _equipped;

    public void Equip()
    {
        if (_equipped != null && _equipped != this)
            Destroy(_equipped.gameObject);
        _equipped = this;
    }
}

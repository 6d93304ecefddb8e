using UnityEngine;

/// <summary>
/// Something a plane picks up in an online round. The server gives it to the plane that touches it
/// (DoLoot) and removes it on every peer.
/// </summary>
public abstract class OnlineLootBase : MonoBehaviour
{
    public abstract void DoLoot(MSOnlinePlane plane);

    public void DestorySelf()
    {
        // Its buffered instantiation goes too, so players who join later do not get it.
        Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
        Network.Destroy(gameObject);
    }
}

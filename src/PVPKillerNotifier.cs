using UnityEngine;

/// <summary>
/// Marks a weapon with the plane that wields it, so a plane it kills knows its killer.
/// </summary>
public class PVPKillerNotifier : MonoBehaviour
{
    public MSOnlinePlane killerPlane;
}

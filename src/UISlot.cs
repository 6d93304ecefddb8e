using UnityEngine;

/// <summary>
/// A slot of a scroll list, which knows its list.
/// </summary>
public class UISlot : MonoBehaviour
{
    public UIScrollSlots scrollSlots;
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll list of slots.
/// </summary>
public abstract class UIScrollSlots : MonoBehaviour
{
    protected List<UISlot> _slots = new List<UISlot>();
}

using UnityEngine;

/// <summary>
/// An item slot of a shop: pressing it (OnClick) acts on the item; it shows whether the item is
/// locked and whether it is selected.
/// </summary>
public abstract class UIShopSlot : MonoBehaviour
{
    public abstract void OnClick();

    public abstract void ToggleLock(bool isLocked = true);

    public abstract void ToggleSelected(bool isSelected = true);
}

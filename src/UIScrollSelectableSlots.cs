/*
 * Tracks whether every slot in the inherited _slots list is selected and shows that flag through a
 * tick object. Slots report changes through CheckSelectedAll, while a tick-box click flips the
 * flag and pushes it to every slot.
 */
using UnityEngine;

public abstract class UIScrollSelectableSlots : UIScrollSlots
{
    [SerializeField] private GameObject _selectAllTickGO;

    public abstract void OnConfirmClick();
    private bool _isSelectedAll = true;

    public void CheckSelectedAll(bool isSlotSelected)
    {
        bool toToggle = false;
        // A deselect while all were selected clears the flag at once; a select sets it only after
        // the loop confirms every slot is selected.
        if (_isSelectedAll && !isSlotSelected)
        {
            toToggle = true;
        }
        else if (!_isSelectedAll && isSlotSelected)
        {
            foreach (UISlot slot in _slots)
            {
                var uiSlot = (UISelectableSlot)slot;
                if (!uiSlot.isSelected)
                    return;
            }

            toToggle = true;
        }

        if (toToggle)
        {
            ToggleSelectedAll();
        }
    }

    private void ToggleSelectedAll()
    {
        _isSelectedAll = !_isSelectedAll;
        _selectAllTickGO.SetActive(_isSelectedAll);
    }

    public void OnTickBoxClick()
    {
        ToggleSelectedAll();
        foreach (UISlot slot in _slots)
        {
            var uiSlot = (UISelectableSlot)slot;
            uiSlot.ToggleSelected(_isSelectedAll);
        }
    }
}

using UnityEngine;

/// <summary>
/// A slot that can be selected: pressing it (OnClick) flips its tick. A change tells a selectable
/// list, which keeps its select-all tick in step.
/// </summary>
public class UISelectableSlot : UISlot
{
    public GameObject tickGO;

    public bool isSelected { get; private set; }

    public void OnClick()
    {
        ToggleSelected(!isSelected);
    }

    public void ToggleSelected(bool selected)
    {
        isSelected = selected;
        if (tickGO != null)
            tickGO.SetActive(selected);
        UIScrollSelectableSlots list = scrollSlots as UIScrollSelectableSlots;
        if (list != null)
            list.CheckSelectedAll(selected);
    }
}

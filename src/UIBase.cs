using UnityEngine;

/// <summary>
/// A screen that shows and hides; a subclass adds what happens as it does.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
    public void Show()
    {
        ToggleUI(true);
    }

    public void Hide()
    {
        ToggleUI(false);
    }

    protected virtual void ToggleUI(bool isShown)
    {
        gameObject.SetActive(isShown);
    }

    public virtual void OnBackClick()
    {
        Hide();
    }
}

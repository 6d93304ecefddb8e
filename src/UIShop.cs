using UnityEngine;

/// <summary>
/// A shop screen of UIShopsController, of one shop type. It builds itself once (Init) when it first
/// wakes; Reset runs as it is closed.
/// </summary>
public abstract class UIShop : MonoBehaviour
{
    public ShopType shopType;

    protected virtual void Awake()
    {
        Init();
    }

    protected abstract bool Init();

    public virtual bool canShow
    {
        get { return true; }
    }

    public virtual bool canHide
    {
        get { return true; }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Reset()
    {
    }
}

using UnityEngine;

/// <summary>
/// A panel of which the scene holds one, T: hidden when the scene starts, then shown and hidden.
/// </summary>
public abstract class UIPanel<T> : MonoBehaviour where T : UIPanel<T>
{
    protected static T _instance;

    protected virtual void Awake()
    {
        _instance = (T)this;
        gameObject.SetActive(false);
    }

    public static void Show()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(false);
    }
}

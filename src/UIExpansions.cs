using UnityEngine;

/// <summary>
/// The expansions screen, with an info (UIWorldInfo) for each world; the active world's shows.
/// </summary>
public class UIExpansions : UIPanel<UIExpansions>
{
    public static void Toggle(bool isShown)
    {
        if (_instance == null)
            return;
        _instance.gameObject.SetActive(isShown);
        foreach (UIWorldInfo info in _instance.GetComponentsInChildren<UIWorldInfo>(true))
            info.Toggle(info.world == ExpansionManager.curActiveWorld);
    }
}

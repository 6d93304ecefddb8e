using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The multiplayer menu. Its online-game button (OnOnlineGameClick) raises onlineGameClickEvent,
/// on which the host selection shows.
/// </summary>
public class UIMultiplayerMenu : UIPanel<UIMultiplayerMenu>
{
    public static event UnityAction onlineGameClickEvent;

    protected override void Awake()
    {
        base.Awake();
        // Back from the host list, which this menu opened, shows this menu again.
        UIHostSelection.backClickEvent = Show;
    }

    public void OnOnlineGameClick()
    {
        Hide();
        if (onlineGameClickEvent != null)
            onlineGameClickEvent();
    }
}

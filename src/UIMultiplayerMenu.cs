using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The multiplayer menu. Its online-game button (OnOnlineGameClick) raises onlineGameClickEvent,
/// on which the host selection shows.
/// </summary>
public class UIMultiplayerMenu : UIPanel<UIMultiplayerMenu>
{
    public static event UnityAction onlineGameClickEvent;

    public void OnOnlineGameClick()
    {
        Hide();
        if (onlineGameClickEvent != null)
            onlineGameClickEvent();
    }
}

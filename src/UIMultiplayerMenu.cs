using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The multiplayer menu. Its online-game button (OnOnlineGameClick) raises onlineGameClickEvent,
/// on which the host selection shows.
/// </summary>
public class UIMultiplayerMenu : MonoBehaviour
{
    public static event UnityAction onlineGameClickEvent;

    static UIMultiplayerMenu _instance;

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    public static void Show()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(true);
    }

    public void OnOnlineGameClick()
    {
        gameObject.SetActive(false);
        if (onlineGameClickEvent != null)
            onlineGameClickEvent();
    }
}

using UnityEngine;

/// <summary>
/// The main menu on the front page, with the start button (OnStartGameClick), which starts a game
/// in the current mode.
/// </summary>
public class UIMainMenu : MonoBehaviour
{
    static UIMainMenu _instance;

    void Awake()
    {
        _instance = this;
    }

    public static void DoShow()
    {
        if (_instance == null)
            return;
        _instance.gameObject.SetActive(true);
        if (UIFrontpage.instance != null)
            UIFrontpage.Show();
    }

    public static void DoStartGameClick()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(false);
        if (UIFrontpage.instance != null)
            UIFrontpage.Toggle(false);
        OnlineGameManager.StartOnlineGame();
    }

    public void OnStartGameClick()
    {
        DoStartGameClick();
    }
}

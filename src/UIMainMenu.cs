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
        UIFrontpage.Show();
    }

    public static void DoStartGameClick()
    {
        HideMenus();
        OnlineGameManager.StartOnlineGame();
    }

    /// <summary>
    /// No menu shows while a game plays: the main menu, the multiplayer menu and the front page hide.
    /// </summary>
    public static void HideMenus()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(false);
        UIMultiplayerMenu.Hide();
        UIFrontpage.Toggle(false);
    }

    public void OnStartGameClick()
    {
        DoStartGameClick();
    }
}

/// <summary>
/// Goes to the chosen mode: single mode plays offline from the main menu, multi mode plays online
/// from the multiplayer menu.
/// </summary>
public static class GameModeManager
{
    public static void GoToSingleMode()
    {
        OnlineGameManager.isOnlineMode = false;
        UIMultiplayerMenu.Hide();
        UIMainMenu.DoShow();
    }

    public static void GoToMultiMode()
    {
        OnlineGameManager.isOnlineMode = true;
        UIMultiplayerMenu.Show();
    }
}

/// <summary>
/// The cancel button shown while a game is looked for; pressing it (OnCancelClick) gives up and
/// goes back to the menu.
/// </summary>
public class UICancelConnect : UIPanel<UICancelConnect>
{
    public void OnCancelClick()
    {
        Hide();
        OnlineGameManager.QuitGame();
    }
}

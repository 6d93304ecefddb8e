/// <summary>
/// Shows or hides the game's timer, the running time on the game-play screen.
/// </summary>
public static class ToggleTimer
{
    public static void Toggle(bool isShown)
    {
        UIGamePlay.Toggle(isShown);
    }
}

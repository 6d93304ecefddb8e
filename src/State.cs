/// <summary>
/// The states the game goes through, held by GameManager.
/// </summary>
public enum State
{
    Frontpage,
    Shop,
    ClawGame,
    Intro,
    Gaming,
    LanGameEnding
}

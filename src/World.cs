/// <summary>
/// The worlds a game is played in, each with its own leaderboard. _LastDoNotUse counts them.
/// </summary>
public enum World
{
    Original,
    Space,
    _LastDoNotUse
}

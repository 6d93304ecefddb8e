using Prime31;

/// <summary>
/// A leaderboard entry: the player's name, rank and score, the survived time in hundredths of a
/// second.
/// </summary>
public class LeaderboardScore
{
    public string name { get; private set; }
    public long score { get; private set; }
    public int rank { get; private set; }

    public LeaderboardScore(GPGScore gpgScore)
    {
        name = gpgScore.displayName;
        score = gpgScore.value;
        rank = (int)gpgScore.rank;
    }

    /// <summary>
    /// The survived time in seconds.
    /// </summary>
    public float timeScore
    {
        get { return score / 100f; }
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The player's name and best time per world (in hundredths of a second), kept in PlayerPrefs, and
/// the downloaded leaderboards.
/// </summary>
public static class ScoreManager
{
    const string PREF_MY_NAME = "MyName";
    const string PREF_MY_SCORE = "MyScore";

    static Dictionary<string, List<LeaderboardScore>> _topScores = new Dictionary<string, List<LeaderboardScore>>();

    /// <summary>
    /// "You" until a leaderboard tells the player's name.
    /// </summary>
    public static string myName
    {
        get { return PlayerPrefs.GetString(PREF_MY_NAME, "You"); }
    }

    public static int GetMyScore(World world)
    {
        return PlayerPrefs.GetInt(PREF_MY_SCORE + world);
    }

    /// <summary>
    /// Keeps score when it beats the world's best; true when it does.
    /// </summary>
    public static bool SetMyScore(World world, int score)
    {
        if (score <= GetMyScore(world))
            return false;
        PlayerPrefs.SetInt(PREF_MY_SCORE + world, score);
        return true;
    }

    /// <summary>
    /// Takes the leaderboard's name and score for the player's own.
    /// </summary>
    public static void SetMyLeaderboardScore(World world, LeaderboardScore score)
    {
        PlayerPrefs.SetString(PREF_MY_NAME, score.name);
        PlayerPrefs.SetInt(PREF_MY_SCORE + world, (int)score.score);
    }

    public static void SetTopScores(World world, TimeScope timeScope, List<LeaderboardScore> scores)
    {
        _topScores[world + "/" + timeScope] = scores;
    }

    public static List<LeaderboardScore> GetTopScores(World world, TimeScope timeScope)
    {
        List<LeaderboardScore> scores;
        return _topScores.TryGetValue(world + "/" + timeScope, out scores) ? scores : new List<LeaderboardScore>();
    }
}

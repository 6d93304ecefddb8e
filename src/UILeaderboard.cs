using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The leaderboard screen: the rows of the active world's board for the chosen time scope, and a
/// sign-in hint while the player is signed out.
/// </summary>
public class UILeaderboard : MonoBehaviour
{
    public static TimeScope curTimeScope = TimeScope.AllTime;

    static UILeaderboard _instance;

    public UIScoreRow[] rows;
    public GameObject signInHintGO;

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        CheckOnlineMode();
        UpdateLeaderboard(ExpansionManager.curActiveWorld, curTimeScope);
    }

    public static void CheckOnlineMode()
    {
        if (_instance != null)
            _instance.signInHintGO.SetActive(!GameCenterPlayGamesManager._isAuthenticated);
    }

    /// <summary>
    /// Shows the board when it is the one on screen; a row without a score hides.
    /// </summary>
    public static void UpdateLeaderboard(World world, TimeScope timeScope)
    {
        if (_instance == null || world != ExpansionManager.curActiveWorld || timeScope != curTimeScope)
            return;
        List<LeaderboardScore> scores = ScoreManager.GetTopScores(world, timeScope);
        for (int i = 0; i < _instance.rows.Length; i++)
            _instance.rows[i].UpdateScore(i < scores.Count ? scores[i] : null);
    }
}

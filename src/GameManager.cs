using UnityEngine;

/// <summary>
/// Holds the game's state and its clock. SetStart starts the clock and SetGameOver stops it,
/// freezing the time reached as finalGameTime. A single game shows the game-play screen, runs the
/// local enemies and moves the side panel's slider each frame; its end keeps the best time, reports
/// it with the achievements and shows the single ending.
/// </summary>
public class GameManager : MonoBehaviour
{
    const string PREF_PLAYED_GAMES = "PlayedGames";

    static float _startTime;
    static bool _isSingleGame;

    public static bool isIntroPlayed;

    public static State curState { get; private set; }
    public static bool isGameStarted { get; private set; }
    public static float finalGameTime { get; private set; }

    /// <summary>
    /// Seconds since the start while the clock runs, then the frozen final time.
    /// </summary>
    public static float gameTime
    {
        get { return isGameStarted ? Time.time - _startTime : finalGameTime; }
    }

    static float bestTime
    {
        get { return ScoreManager.GetMyScore(ExpansionManager.curActiveWorld) / 100f; }
    }

    /// <summary>
    /// The scene, at start or after a game, opens on the front page.
    /// </summary>
    void Awake()
    {
        curState = State.Frontpage;
    }

    void Update()
    {
        if (_isSingleGame && isGameStarted)
            UISidePanels.UpdateSlider(gameTime, bestTime);
    }

    public static void SetState(State state)
    {
        curState = state;
    }

    public static void SetStart(bool isStarted = true)
    {
        isGameStarted = isStarted;
        _startTime = Time.time;
        finalGameTime = 0f;
    }

    public static void SetGameOver()
    {
        if (!isGameStarted)
            return;
        finalGameTime = Time.time - _startTime;
        isGameStarted = false;
    }

    public static void StartSingleGame()
    {
        _isSingleGame = true;
        UIGamePlay.Toggle(true);
        UISidePanels.Reset(bestTime);
        ObjectsGenerator.ToggleSingleGame(true);
    }

    /// <summary>
    /// The time counts in hundredths of a second on the leaderboard.
    /// </summary>
    public static void EndSingleGame()
    {
        _isSingleGame = false;
        ObjectsGenerator.ToggleSingleGame(false);
        World world = ExpansionManager.curActiveWorld;
        int score = (int)System.Math.Round(finalGameTime * 100f);
        ScoreManager.SetMyScore(world, score);
        int playedGames = PlayerPrefs.GetInt(PREF_PLAYED_GAMES) + 1;
        PlayerPrefs.SetInt(PREF_PLAYED_GAMES, playedGames);

        GameCenterPlayGamesManager.ReportSurvivalScore(world, score);
        GameCenterPlayGamesManager.ReportPlayedGamesAchievements(playedGames);
        GameCenterPlayGamesManager.ReportSurvivedSecondsAchievements(finalGameTime);

        UISingleEnding.Show(finalGameTime, bestTime);
    }

    public static void StartMultiGame()
    {
        UIGamePlay.Toggle(true);
    }

    public static void EndMultiGame()
    {
        SetGameOver();
    }
}

/*
 * Covers the leaderboard, score caching while signed out, what survives a restart, achievements,
 * language choice and analytics logging. Leaderboard tests call Play.Reset, prepare the
 * PlayGameServices state and only then Play.Load, so the game's first frame sees that state. The
 * restart test runs the host twice as separate processes on one PlayerPrefs file. The language
 * tests build sample components and read LocalizationManager.CurrentLanguage, and the analytics
 * tests filter Engine.log.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using I2.Loc;
using Prime31;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class LeaderboardTests
{
    const string ORIGINAL = "LEADERBOARD_ID_ORIGINAL_ANDROID";

    [Fact]
    public void FirstSignInDownloadsEachBoardAndTakesTheServersScore()
    {
        // Reset rather than Start, so sign-in and scores exist before the game loads and downloads
        // the boards.
        Play.Reset();
        PlayGameServices.authenticate();
        PlayGameServices.submitScore(ORIGINAL, 1234, string.Empty);
        PlayGameServices.submitScore("LEADERBOARD_ID_SPACE_ANDROID", 567, string.Empty);
        Play.Load();
        Play.Run("wait 0.1");
        foreach (TimeScope scope in new[] { TimeScope.AllTime, TimeScope.Week, TimeScope.Today })
        {
            // Every time scope of both boards holds the single submitted score.
            Assert.Equal(1234, ScoreManager.GetTopScores(World.Original, scope).Single().score);
            Assert.Equal(567, ScoreManager.GetTopScores(World.Space, scope).Single().score);
        }
        // The score is stored in hundredths: 1234 appears on the front page as 12.34, with the
        // player's own row labelled You.
        Assert.Equal(("Pilot", 1234), (ScoreManager.myName, ScoreManager.GetMyScore(World.Original)));
        // Hiding and showing the front page makes it rebuild its rows from the downloaded scores.
        UIFrontpage.Toggle(false);
        UIFrontpage.Toggle(true);
        string screen = Play.Screen();
        Assert.Contains("Row1/Name: You", screen);
        Assert.Contains("Row1/Score: 12.34", screen);
        Assert.DoesNotContain("Row2", screen);
        Assert.DoesNotContain("SignIn", screen);
    }

    [Fact]
    public void AHigherLocalScoreUnderTheSameNameIsKept()
    {
        Play.Reset();
        PlayGameServices.authenticate();
        PlayGameServices.submitScore(ORIGINAL, 1234, string.Empty);
        // The local name matches the board's name Pilot and the local 5000 beats the board's 1234,
        // so 5000 is kept.
        PlayerPrefs.SetString("MyName", "Pilot");
        PlayerPrefs.SetInt("MyScoreOriginal", 5000);
        Play.Load();
        Play.Run("wait 0.1");
        Assert.Equal(5000, ScoreManager.GetMyScore(World.Original));
    }

    [Fact]
    public void SignedOutScoresAreCachedAndSentWhenAResumeSignsIn()
    {
        Play.Reset();
        PlayGameServices.signInAvailable = false;
        Play.Load();
        // Reports of 900 then 700 while signed out leave 900 cached, the higher one, and nothing
        // reaches the service.
        GameCenterPlayGamesManager.ReportSurvivalScore(World.Original, 900);
        GameCenterPlayGamesManager.ReportSurvivalScore(World.Original, 700);
        GameCenterPlayGamesManager.ReportPlayedGamesAchievements(1);
        Assert.Equal(900, PlayerPrefs.GetInt("GameCenterPlayGamesCachedScoreOriginal"));
        Assert.Empty(PlayGameServices.scores);
        Assert.Empty(PlayGameServices.achievementSteps);
        Assert.Contains("Leaderboard/SignIn: Sign in to see the leaderboard", Play.Screen());

        PlayGameServices.signInAvailable = true;
        // A resume after 30 s does not retry sign-in; after 61 s in total it signs in, sends the
        // cached 900 and deletes the cache key.
        Play.Run("wait 30", "pause", "resume");
        Assert.False(PlayGameServices.isSignedIn());
        Play.Run("wait 31", "pause", "resume", "wait 0.1");
        Assert.Equal(900, PlayGameServices.scores.Single().value);
        Assert.False(PlayerPrefs.HasKey("GameCenterPlayGamesCachedScoreOriginal"));
    }

    [Fact]
    public void ARestartKeepsWhatTheServiceWasSentAndTheChosenLanguage()
    {
        // Both host runs share this PlayerPrefs file; commands are newline-separated and end with
        // show so the output can be read.
        string prefs = Path.GetTempFileName();
        string first = Play.Host("click Buttons ShowSettings\nclick Languages set_value French\nclick MainMenu OnStartGameClick\nwait 8\nshow\n", prefs);
        // The best time printed by the first run must reappear as the leaderboard's first row in
        // the second run, next to the kept French language.
        string best = Regex.Match(first, "SingleEnding/Best: Best: (.+)").Groups[1].Value.Trim();
        string second = Play.Host("click Buttons ShowSettings\nwait 0.1\nshow\n", prefs);
        Assert.Contains("LocalizationManager: language French", second);
        Assert.Contains("Row1/Score: " + best, second);
    }

    [Fact]
    public void AchievementsReachTheServiceSignedIn()
    {
        Play.Start();
        Play.Run("wait 0.1");
        // Surviving 20 s and one recorded video each unlock their first achievement, while 10
        // coins are sent as 10 steps of COLLECTED_COINS_04.
        GameCenterPlayGamesManager.ReportSurvivedSecondsAchievements(20f);
        GameCenterPlayGamesManager.ReportRecordedVideosAchievements(1);
        GameCenterPlayGamesManager.ReportCollectedCoinsAchievements(10);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_RECORDED_VIDEOS_01", "ACHIEVEMENT_ID_SURVIVED_SECONDS_01" }, PlayGameServices.unlockedAchievements.OrderBy(a => a));
        Assert.Equal(10, PlayGameServices.achievementSteps["ACHIEVEMENT_ID_COLLECTED_COINS_04"]);
    }
}

public class LanguageTests
{
    /// <summary>
    /// Language is set back to English before each test, because it is static and a test changes
    /// it.
    /// </summary>
    public LanguageTests()
    {
        Play.Start();
        LocalizationManager.CurrentLanguage = "English";
    }

    /// <summary>
    /// Creates a GameObject named Language with the given components, then waits 0.1 s so they run
    /// their first frame.
    /// </summary>
    static GameObject Build(params System.Type[] components)
    {
        GameObject go = null;
        Engine.Build(() => go = new GameObject("Language", components));
        Play.Run("wait 0.1");
        return go;
    }

    [Fact]
    public void TheSettingsListPutsSystemLanguageFirstAndSetsTheChoice()
    {
        Play.Run("click Buttons ShowSettings");
        UIPopupList list = Play.Find("Languages").GetComponent<UIPopupList>();
        // System Language comes first, ahead of the five named languages.
        Assert.Equal(new[] { "System Language", "English", "French", "Spanish", "Chinese (Simplified)", "Chinese (Traditional)" }, list.items);
        list.value = "French";
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        // System Language follows the device: Traditional Chinese maps to Chinese (Traditional),
        // while German, which is not offered, falls back to English.
        Application.systemLanguage = SystemLanguage.ChineseTraditional;
        list.value = "System Language";
        Assert.Equal("Chinese (Traditional)", LocalizationManager.CurrentLanguage);
        Application.systemLanguage = SystemLanguage.German;
        list.value = "English";
        list.value = "System Language";
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        // The device language is put back to English because it is static.
        Application.systemLanguage = SystemLanguage.English;
    }

    [Fact]
    public void SamplesSetKnownLanguagesAndIgnoreUnknownOnes()
    {
        GameObject popup = Build(typeof(UIPopupList), typeof(LanguageSource));
        Engine.Build(() => popup.AddComponent<LanguagePopup>().Source = popup.GetComponent<LanguageSource>());
        Play.Run("wait 0.1");
        popup.GetComponent<UIPopupList>().value = "Spanish";
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);

        GameObject button = Build(typeof(SimpleButton), typeof(dfSetLanguage));
        // An unknown language name leaves the current language unchanged for both the button
        // sample and the tk2d changer.
        button.GetComponent<dfSetLanguage>().Language = "Klingon";
        button.GetComponent<SimpleButton>().OnMouseUp();
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        button.GetComponent<dfSetLanguage>().Language = "French";
        button.GetComponent<SimpleButton>().OnMouseUp();
        Assert.Equal("French", LocalizationManager.CurrentLanguage);

        tk2dChangeLanguage changer = Build(typeof(tk2dChangeLanguage)).GetComponent<tk2dChangeLanguage>();
        changer.SetLanguage("Klingon");
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        changer.SetLanguage_English();
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void ToggleLanguageMovesOnEveryThreeSeconds()
    {
        // The language moves on every 3 s: still English at 2.8 s, French at 3.0 s and Spanish at
        // 6.0 s.
        Build(typeof(ToggleLanguage));
        Play.Run("wait 2.8");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Play.Run("wait 0.2");
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        Play.Run("wait 3");
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void CallbackNotificationPutsInTheRedTerm()
    {
        var callback = Build(typeof(CallbackNotification)).GetComponent<CallbackNotification>();
        LocalizationManager.CurrentLanguage = "French";
        // The {PLAYER_COLOR} term is replaced with its French translation, giving "Team Rouge".
        Localize.MainTranslation = "Team {PLAYER_COLOR}";
        callback.OnModifyLocalization();
        Assert.Equal("Team Rouge", Localize.MainTranslation);
    }
}

public class AnalyticsTests
{
    [Fact]
    public void UmengReportsResumePauseAndKillAcrossSceneLoads()
    {
        Play.Start();
        // The same UmengManager instance survives the reload after quitting; the filtered log
        // keeps only resume, pause and kill, in the order they happen.
        UmengManager umeng = Play.Find<UmengManager>();
        Play.Run("pause", "resume");
        OnlineGameManager.QuitGame();
        Play.Run("wait 0.1");
        Assert.Same(umeng, Play.Find<UmengManager>());
        Engine.Quit();
        Assert.Equal(new[] { "resume", "pause", "resume", "kill" }, Engine.log.Where(l => l.StartsWith("Umeng: ") && !l.Contains("level") && !l.StartsWith("Umeng: start") && !l.StartsWith("Umeng: log")).Select(l => l.Substring(7)));
    }

    [Fact]
    public void TheExampleStartsItsSessionAndSendsLevelsFromItsButtons()
    {
        Play.Start();
        // The gui command presses the example's buttons, which log a level start and finish after
        // the session start.
        Play.Run("gui StartLevel", "gui FinishLevel");
        Assert.Equal(new[] { "Umeng: start app key App Store", "Umeng: log on", "Umeng: start level your level name", "Umeng: finish level your level name" }, Engine.log.Where(l => l.StartsWith("Umeng: ") && l != "Umeng: resume"));
    }
}

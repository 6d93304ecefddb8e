/*
 * Plays the single-player practice game from a fresh start in each test. StartPractice clicks the
 * main menu's start, waits 0.1 s and returns the local plane, and WaitUntilDead polls that plane
 * in 0.1 s steps until it dies. Tests follow the practice server, the drag controls, how dying
 * ends the round, the survival rewards, the kill statistics, the ways into a game, and quitting.
 * Timings such as when lasers and bosses appear are asserted at fixed moments of simulated time.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class PracticeGameTests
{
    public PracticeGameTests()
    {
        Play.Start();
    }

    static MSOnlinePlane StartPractice()
    {
        Play.Run("click MainMenu OnStartGameClick", "wait 0.1");
        return OnlineGameManager.myPlane;
    }

    static void WaitUntilDead(MSOnlinePlane plane)
    {
        // At most 300 steps of 0.1 s, so a plane that never dies fails after 30 s of simulated
        // time instead of looping forever.
        for (int i = 0; i < 300 && plane.myStats != PlaneStats.Died; i++)
            Play.Run("wait 0.1");
        Assert.Equal(PlaneStats.Died, plane.myStats);
    }

    /// <summary>
    /// Only active objects count, so inactive pooled bullets or lasers are left out.
    /// </summary>
    static int Count(string name)
    {
        return Engine.Objects.Count(o => o.name == name && o.activeInHierarchy);
    }

    [Fact]
    public void PracticeRunsALocalClosedServerAndASingleGameWithTheCurrentShip()
    {
        MSOnlinePlane plane = StartPractice();
        Assert.True(Network.isServer);
        Assert.Empty(Network.connections);
        // Practice registers its server on the master server under this game type with the comment
        // "Close", and is the only entry listed.
        MasterServer.RequestHostList("NoHumanityQuickMatch");
        Assert.Equal("Close", MasterServer.PollHostList().Single().comment);
        Assert.Equal((1, 1, PlaneStats.Gaming), (plane.shipId, plane.weaponID, plane.myStats));
        // A fresh start uses ship 1, whose SpaceShip child is the SSMRG-2 clone; passing true
        // includes inactive children in the search.
        Assert.Equal("SSMRG-2(Clone)", plane.GetComponentInChildren<SpaceShip>(true).name);
        Assert.Equal((State.Gaming, true), (GameManager.curState, OnlineGameController.isSingleGame));

        // Sixty seconds of invulnerability outlasts the 41 s timeline below, so the plane is still
        // alive for every check.
        plane.SetInvulnerable(60f);
        Play.Run("wait 1");
        Assert.Contains("GamePlay/Score: 1.08", Play.Screen());
        Assert.DoesNotContain("Ready/Label", Play.Screen());
        Animation view = plane.GetComponentInChildren<PlaneView>().GetComponent<Animation>();
        // Timeline checked below: at 1 s at least 10 bullets, no laser and no blink; by 11 s
        // lasers and the blink; no boss clone until between 11 s and 21 s; by 41 s the laser
        // rotates at speed 0.2.
        Assert.False(view.IsPlaying("blink"));
        Assert.True(Count("Bullet(Clone)") >= 10);
        Assert.Equal(0, Count("Laser(Clone)"));
        Play.Run("wait 10");
        Assert.True(view.IsPlaying("blink"));
        Assert.True(Count("Laser(Clone)") > 0);
        Assert.False(Engine.Objects.Any(o => o.name.EndsWith("(Clone)") && o.GetComponent<KillerScript>()?.killerId > 1));
        Play.Run("wait 10");
        Assert.True(Engine.Objects.Any(o => o.name.EndsWith("(Clone)") && o.GetComponent<KillerScript>()?.killerId > 1));
        Play.Run("wait 20");
        Animation laser = Engine.Objects.First(o => o.name == "Laser(Clone)" && o.activeInHierarchy).GetComponent<Animation>();
        Assert.True(laser.IsPlaying("rotate"));
        Assert.Equal(0.2f, laser["rotate"].speed);
    }

    [Fact]
    public void DraggingMovesThePlaneByTheScaledFingerMovementWithinTheScreen()
    {
        MSOnlinePlane plane = StartPractice();
        plane.SetInvulnerable(10f);
        Play.Run("drag 200 600", "drag 300 700", "wait 0.2");
        // The 100 pixel finger move is scaled by 10/1280 and doubled: 100 × 10 / 1280 × 2 = 1.5625
        // world units on each axis, compared to 2 decimals.
        float moved = 100f * 10f / 1280f * 2f;
        Assert.Equal(moved, plane.transform.position.x, 2);
        Assert.Equal(moved, plane.transform.position.y, 2);
        Play.Run("drag 310 710");
        // A small up-right drag sets the track to RightUp, and dragging back down-left changes it
        // to LeftDown.
        Assert.Equal(MovementSensor.MoveTrack.RightUp, plane.msController.myMoveTrack);
        Play.Run("drag 250 650", "wait 0.2");
        Assert.Equal(MovementSensor.MoveTrack.LeftDown, plane.msController.myMoveTrack);
        // A drag far past the screen edge stops the plane at ScreenHelper.maxX instead of moving
        // it off screen.
        Play.Run("drag 2000 650", "wait 0.3");
        Assert.Equal(ScreenHelper.maxX, plane.transform.position.x, 3);
        // After release the plane stays still over the next 0.5 s and the track goes back to
        // Other.
        Play.Run("release", "wait 0.2");
        Vector3 stopped = plane.transform.position;
        Play.Run("wait 0.5");
        Assert.Equal(stopped, plane.transform.position);
        Assert.Equal(MovementSensor.MoveTrack.Other, plane.msController.myMoveTrack);
    }

    [Fact]
    public void DyingFreezesTheClockAndEndsTheRoundOnceWithTheSingleEnding()
    {
        MSOnlinePlane plane = StartPractice();
        // The camera's local position is saved so the test can show it has moved by the time the
        // plane is dead.
        Vector3 camera = Camera.main.transform.localPosition;
        WaitUntilDead(plane);
        Assert.NotEqual(camera, Camera.main.transform.localPosition);
        // gameTime stays at the time recorded at death, 2 s after it, and only one end-of-game
        // call was sent.
        float time = GameManager.finalGameTime;
        Play.Run("wait 2");
        Assert.Equal(time, GameManager.gameTime);
        Assert.Equal(1, RemotePeers.sent.Count(m => m.method == "RPCPrepareEndMSGame"));
        // Best is the time rounded to hundredths with Math.Round's round-half-to-even: 12.345
        // gives 1234.5, which rounds to 1234, shown as 12.34; the submitted leaderboard score is
        // that same whole number.
        string best = (System.Math.Round(time * 100) / 100).ToString("0.00");
        Assert.Contains("SingleEnding/Score: Score: " + time.ToString("0.00"), Play.Screen());
        Assert.Contains("SingleEnding/Best: Best: " + best, Play.Screen());
        Assert.Equal((long)System.Math.Round(time * 100), PlayGameServices.scores.Single().value);
        // One played game adds one achievement step, and an early death unlocks nothing.
        Assert.Equal(1, PlayGameServices.achievementSteps["ACHIEVEMENT_ID_PLAYED_GAMES_01"]);
        Assert.Empty(PlayGameServices.unlockedAchievements);
        Assert.Contains("GameAnalytics: Die:Original:Enemy:Bullet", Engine.log);
    }

    [Fact]
    public void SurvivingEarnsEachRanksTicketAndTheSurvivalAchievements()
    {
        MSOnlinePlane plane = StartPractice();
        // Surviving 56 s grants one token for each of the five ranks; dying afterwards unlocks
        // five survival achievements and grants no more tokens.
        plane.SetInvulnerable(56f);
        Play.Run("wait 56");
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, TokenManager.RANKS.Select(TokenManager.GetTokenAmount));
        WaitUntilDead(plane);
        Assert.Equal(5, PlayGameServices.unlockedAchievements.Count(a => a.StartsWith("ACHIEVEMENT_ID_SURVIVED_SECONDS")));
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, TokenManager.RANKS.Select(TokenManager.GetTokenAmount));
    }

    [Fact]
    public void KillersAreCountedByCauseAndTheSidePanelFollows()
    {
        MSOnlinePlane plane = StartPractice();
        plane.SetInvulnerable(5f);
        Play.Run("wait 0.5");
        // Statistics entries 3 and 9 are read first so each can be shown to rise by exactly one
        // from this kill.
        int dandelions = StatsManager.statsItemsDict[3].statsValue, all = StatsManager.statsItemsDict[9].statsValue;
        // The screen is emptied and boss 1, a Dandelion, is placed on the plane; its collider is
        // turned on by hand so the hit counts within the 5 s invulnerability.
        ObjectsGenerator.ClearScreen();
        ObjectsGenerator.SpawnBoss(1);
        Engine.Objects.Single(o => o.name == "Dandelion(Clone)").transform.position = plane.transform.position;
        plane.GetComponent<Collider2D>().enabled = true;
        Play.Run("wait 0.1");
        Assert.Equal(PlaneStats.Died, plane.myStats);
        Assert.Equal((dandelions + 1, all + 1), (StatsManager.statsItemsDict[3].statsValue, StatsManager.statsItemsDict[9].statsValue));
        // The stored PlayerPrefs value for entry 3 ends with "|" followed by the new count.
        Assert.EndsWith("|" + (dandelions + 1), PlayerPrefs.GetString("StatKey3"));
        Assert.Contains("SidePanels/KilledBy: Killed By: Dandelion", Play.Screen());
        Assert.Contains("SidePanels/StatDandelion: Dandelion: " + (dandelions + 1), Play.Screen());

        // The stored best score is in hundredths, so dividing by 100 gives seconds, as the
        // HighScore label shows them.
        float best = ScoreManager.GetMyScore(World.Original) / 100f;
        int bullets = StatsManager.statsItemsDict[0].statsValue;
        Play.Run("click SingleEnding OnRestartClick", "wait 0.1");
        Assert.Contains("SidePanels/HighScore: HighScore: " + best, Play.Screen());
        Play.Run("wait 0.4");
        // During the restarted game the slider shows current time divided by the best, compared to
        // one decimal.
        Assert.Equal(GameManager.gameTime / best, Play.Find<UISlider>().value, 1);
        WaitUntilDead(plane);
        // Dying again in the restarted game raises statistics entry 0 by one.
        Assert.Equal(bullets + 1, StatsManager.statsItemsDict[0].statsValue);
    }

    [Fact]
    public void StartFlowsGoThroughTheIntroOrStartAtOnce()
    {
        // Starting from the splash enters the Intro state; the splash is gone after 2.1 s, and
        // after another second play has begun with the intro marked as played.
        Play.Run("click Splash StartGame");
        Assert.Equal(State.Intro, GameManager.curState);
        Play.Run("wait 2.1");
        Assert.Null(Play.Find("Splash"));
        Assert.NotNull(Play.Find("Intro"));
        Play.Run("wait 1");
        Assert.Equal((State.Gaming, true, true), (GameManager.curState, GameManager.isIntroPlayed, GameManager.isGameStarted));
        Assert.Contains("GameAnalytics: StartGame:World1:SSMRG-2", Engine.log);

        // Each flow calls Play.Start again, since the game keeps its state in statics.
        Play.Start();
        Play.Run("click StartGame QuickStartGame");
        Assert.True(GameManager.isIntroPlayed && GameManager.isGameStarted);

        Play.Start();
        // Choosing multiplayer sets the online flag; choosing single clears it, closes both mode
        // menus and leaves the main menu showing.
        Play.Run("click GameMode OnMultiModeClick");
        Assert.True(OnlineGameManager.isOnlineMode);
        Play.Run("click GameMode OnSingleModeClick");
        Assert.False(OnlineGameManager.isOnlineMode);
        Assert.Null(Play.Find("GameMode"));
        Assert.Null(Play.Find("MultiplayerMenu"));
        Assert.NotNull(Play.Find("MainMenu"));

        // StartFirstGame clears the online flag even when it was set, plays the intro and makes
        // this peer a server.
        OnlineGameManager.isOnlineMode = true;
        OnlineGameManager.StartFirstGame();
        Play.Run("wait 0.1");
        Assert.False(OnlineGameManager.isOnlineMode);
        Assert.True(UIIntro.isIntroPlaying);
        Assert.True(Network.isServer);
    }

    [Fact]
    public void QuitGameDisconnectsAndReloadsTheMenuOnce()
    {
        StartPractice();
        // Calling quit twice still disconnects only once, empties the plane list, stops the action
        // music and returns to the front page.
        OnlineGameManager.QuitGame();
        OnlineGameManager.QuitGame();
        Play.Run("wait 0.1");
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.Empty(MSOnlinePlane.allPlanes);
        Assert.False(AudioManager.isActionMusicPlaying);
        Assert.Equal(1, Engine.log.Count(l => l == "Network: disconnected"));
        Assert.NotNull(Play.Find("MainMenu"));
        Assert.Equal(State.Frontpage, GameManager.curState);
        Assert.Null(Play.Find("Player(Clone)"));
    }
}

/*
 * Tests the dedicated server in two ways. DedicatedServerTests runs it through Play.Host with
 * command-line arguments and a command script, then reads its log. DedicatedServerRoundTests
 * starts it in this process with DEDICATED_SERVER set and plays remote players with peer commands.
 * The round tests count the RPCs in RemotePeers.sent and check its buffer, the planes' states and
 * their win counts. They follow a round from the first join through deaths, the ending countdown,
 * players leaving and idle players being disconnected.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The dedicated server, started as the README says; remote players come from peer commands.</summary>
public class DedicatedServerTests
{
    static string RunServer(string args, string commands)
    {
        // Each run gets a fresh random path under the temp folder.
        return Play.Host(commands, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), args, true);
    }

    [Fact]
    public void TheCommandStartsTheServerAndItsLogShowsTheRpcs()
    {
        // The arguments are address, port and room name. For room "Room" the log is expected to
        // show port 25003 and registration as Room3.
        string log = RunServer("127.0.0.1 25003 Room", "peer join Ann\nwait 3\n");
        Assert.Contains("Network: server initialized on port 25003 for 4 connections", log);
        Assert.Contains("MasterServer 127.0.0.1: registered Room3 (NoHumanityQuickMatch, comment 0)", log);
        Assert.Contains("RPC Instantiate(DSGameManager) on DSGameManager(Clone) -> OthersBuffered", log);
        Assert.Contains("RPC RPCPrepareRestartLanGame() on DSGameManager(Clone) -> Others", log);
        Assert.Contains("RPC RPCSetPlayerCount(1) on DSGameManager(Clone) -> All", log);
    }

    [Fact]
    public void MissingArgumentsKeepThePortAndARandomRoom()
    {
        // With no arguments the port falls back to 25000 and the room name is only digits.
        string log = RunServer(string.Empty, string.Empty);
        Assert.Contains("Network: server initialized on port 25000", log);
        Assert.Matches("registered [0-9]+ \\(NoHumanityQuickMatch", log);
        // A lone address argument makes the parse throw IndexOutOfRangeException, which is logged,
        // and the server still starts on port 25000.
        log = RunServer("127.0.0.1", string.Empty);
        Assert.Contains("Error: System.IndexOutOfRangeException", log);
        Assert.Contains("Network: server initialized on port 25000", log);
    }
}

/// <summary>The dedicated server's rounds, in this process.</summary>
public class DedicatedServerRoundTests
{
    public DedicatedServerRoundTests()
    {
        // The variable is set only around Play.Start so it does not reach other tests. xUnit makes
        // a new instance for each test, so each one gets a fresh server.
        Environment.SetEnvironmentVariable("DEDICATED_SERVER", "1");
        Play.Start();
        Environment.SetEnvironmentVariable("DEDICATED_SERVER", null);
        Play.Run("wait 2");
    }

    static DedicateServer Server
    {
        get { return DedicateServer.instance; }
    }

    static int Sent(string method, string target = null)
    {
        // Counts sent messages by method and, when a target is given, by the target object's name.
        // Tests compare counts before and after a step because earlier steps have already sent
        // some.
        return RemotePeers.sent.Count(m => m.method == method && (target == null || m.target == target));
    }

    static MSOnlinePlane Plane(string name)
    {
        return Play.Find(name).GetComponent<MSOnlinePlane>();
    }

    /// <summary>Ann plays a round; Bob joins it and plays from the next one.</summary>
    static void TwoInARound()
    {
        // Bob answers the server's RPCInspectMode and watches while Ann plays. Ann's death ends
        // the round, and after 8 s the next round starts with both playing.
        Play.Run("peer join Ann", "wait 3", "peer join Bob", "wait 2", "peer rpc Bob Bob RPCInspectMode", "peer rpc Ann Ann RPCDoDying False", "wait 8");
    }

    [Fact]
    public void FirstJoinStartsARoundAtOneFrameASecond()
    {
        // The server is expected to run at one frame a second, each frame 1 s long.
        Assert.Equal((1, 1f), (Application.targetFrameRate, Time.deltaTime));
        Play.Run("peer join Ann", "wait 3");
        // Each of these round-start RPCs goes out exactly once on the first join.
        foreach (string method in new[] { "RPCDespawnAllEnemy", "RPCHideEndingPanel", "RPCSetNumber", "RPCPrepareRestartLanGame", "RPCServerResetOnlinePlane", "RPCToggleEmotion" })
            Assert.Equal(1, Sent(method));
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCSetPlayerCount" && m.mode == RPCMode.All && (int)m.args[0] == 1);
        Assert.NotNull(Play.Find("MSOnlineEnemySpawner(Clone)"));
        Assert.Equal(DedicateServer.ServerStat.Gaming, Server.myStat);
        Assert.Equal(PlaneStats.Gaming, Plane("Ann").myStats);
    }

    [Fact]
    public void ALaterJoinerWatchesUntilTheNextRoundWhichResetsTheWins()
    {
        Play.Run("peer join Ann", "wait 3", "peer join Bob", "wait 2");
        // The later joiner is sent RPCInspectMode for his own plane, and answering it hides that
        // plane.
        Assert.Equal(1, Sent("RPCInspectMode", "Bob"));
        Play.Run("peer rpc Bob Bob RPCInspectMode");
        Assert.Equal(PlaneStats.Hide, Plane("Bob").myStats);
        int resets = Sent("RPCResetWinRounds");
        Play.Run("peer rpc Ann Ann RPCDoDying False", "wait 8");
        Assert.Equal(resets + 2, Sent("RPCResetWinRounds"));
        Assert.Equal((PlaneStats.Gaming, PlaneStats.Gaming), (Plane("Ann").myStats, Plane("Bob").myStats));
    }

    [Fact]
    public void AllDeadEndsTheRoundOnceTheBestScoreWinsAndItRestarts()
    {
        TwoInARound();
        NetworkViewID spawner = Play.Find("MSOnlineEnemySpawner(Clone)").GetComponent<NetworkView>().viewID;
        int ends = Sent("RPCPrepareEndMSGame"), starts = Sent("RPCPrepareRestartLanGame"), endings = Sent("RPCShowEndingPanel");
        Play.Run("wait 10");
        Assert.Single(Engine.Objects, o => o.name == "WeaponLoot(Clone)");
        // Ann scores 12.5 and Bob 10. Both deaths end the round once, and the higher score gives
        // Ann the only win: (1, 0).
        Play.Run("peer rpc Ann Ann RPCSetScore 12.5", "peer rpc Bob Bob RPCSetScore 10", "peer rpc Ann Ann RPCDoDying False", "peer rpc Bob Bob RPCDoDying False");
        Assert.Equal(ends + 1, Sent("RPCPrepareEndMSGame"));
        Assert.Null(Play.Find("MSOnlineEnemySpawner(Clone)"));
        // The ending removes the spawner and the loot from the buffer as well, so players who join
        // later are not sent them.
        Assert.DoesNotContain(RemotePeers.buffer, m => m.view == spawner || m.target == "WeaponLoot(Clone)");
        Assert.Null(Play.Find("WeaponLoot(Clone)"));
        Assert.Equal((1, 0), (Plane("Ann").totalWinCount, Plane("Bob").totalWinCount));
        Play.Run("wait 2");
        Assert.Equal(endings + 1, Sent("RPCShowEndingPanel"));
        Play.Run("wait 3");
        // After the ending panel, RPCShowBottomText carries a countdown of 3, 2, 1 in its second
        // argument. Zeros are dropped before the last three are taken.
        Assert.Equal(new[] { 3, 2, 1 }, RemotePeers.sent.Where(m => m.method == "RPCShowBottomText").Select(m => (int)m.args[1]).Where(i => i > 0).TakeLast(3));
        Play.Run("wait 1");
        // One second after the countdown a new round starts, and no second end is sent.
        Assert.Equal((ends + 1, starts + 1), (Sent("RPCPrepareEndMSGame"), Sent("RPCPrepareRestartLanGame")));
    }

    [Fact]
    public void ALeaversObjectsGoAndWithOnePlayerLeftTheServerIdles()
    {
        TwoInARound();
        NetworkPlayer bob = RemotePeers.Player("Bob");
        // Bob's instantiations and buffered RPCs sit in the buffer until he leaves.
        Assert.Contains(RemotePeers.buffer, m => m.sender == bob);
        // With Bob gone, his plane and buffered calls go too. With only Ann left the spawner is
        // removed and the server goes idle.
        Play.Run("peer leave Bob", "wait 1");
        Assert.Null(Play.Find("Bob"));
        Assert.DoesNotContain(RemotePeers.buffer, m => m.sender == bob);
        Assert.Null(Play.Find("MSOnlineEnemySpawner(Clone)"));
        Assert.Equal(DedicateServer.ServerStat.Idle, Server.myStat);
    }

    [Fact]
    public void ALeaverEndsTheRoundWhenTheOthersAreDead()
    {
        TwoInARound();
        // Carl only watches, so with Ann dead and Bob alive the round goes on. Bob leaving then
        // leaves no living player in the round, which ends it.
        Play.Run("peer join Carl", "wait 2", "peer rpc Carl Carl RPCInspectMode");
        int ends = Sent("RPCPrepareEndMSGame");
        Play.Run("peer rpc Ann Ann RPCDoDying False", "wait 1");
        Assert.Equal(ends, Sent("RPCPrepareEndMSGame"));
        Play.Run("peer leave Bob", "wait 1");
        Assert.Equal(ends + 1, Sent("RPCPrepareEndMSGame"));
    }

    [Fact]
    public void APlayerWhosePlaneStaysStillIsDisconnected()
    {
        Play.Run("peer join Ann", "peer join Bob", "wait 3");
        // Bob moves every 10 s for 40 s while Ann never moves, so only Ann is expected to be
        // disconnected as idle.
        for (int i = 0; i < 4; i++)
            Play.Run("peer move Bob " + i + " 0", "wait 10");
        Assert.Null(Play.Find("Ann"));
        Assert.Contains(Engine.log, l => l.StartsWith("PlayerIdleDetector: Ann is idle"));
        Assert.NotNull(Play.Find("Bob"));
    }
}

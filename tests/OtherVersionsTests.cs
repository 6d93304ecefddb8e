/*
 * Drives the game's networked match, its enemy generators and two small widgets through the Play
 * helper, each test beginning from a fresh game. MasterServerMatchTests' constructor makes this
 * peer a server, spawns its own plane, joins a remote peer named Bob with his plane, spawns the
 * match manager and starts a match, so every fact begins mid-round. Text and EndRoundWonByMine
 * read labels and end a round with this peer as its only survivor. UNetGeneratorTests follows
 * bullet waves and bosses over simulated time, and SmallWidgetTests checks a select-all tick and
 * the score label.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Network;
using Xunit;

/// <summary>The master-server match: this peer is its server, Bob a player on it.</summary>
public class MasterServerMatchTests
{
    /// <summary>
    /// Set once in the constructor: _mine is spawned locally, while _bob is looked up by name only
    /// after the peer command has created his object.
    /// </summary>
    readonly MSOnlinePlane _mine, _bob;
    readonly MSGameManager _match;

    public MasterServerMatchTests()
    {
        Play.Start();
        // Unity destroys objects at the end of a frame, so the 0.1 s wait lets the scene's
        // OnlineGameManager go before the server starts.
        Object.Destroy(Play.Find("OnlineGameManager"));
        Play.Run("wait 0.1");
        // Allows 3 connections on port 25000 without NAT.
        Network.InitializeServer(3, 25000, false);
        _mine = ((GameObject)Network.Instantiate(Scenes.networkPrefabs["Player"], Vector3.zero, Quaternion.identity, 0)).GetComponent<MSOnlinePlane>();
        // This plane gets number 0 and the name Pilot; the remote call on the next line gives Bob
        // number 1, which the panel test later passes to show Bob.
        _mine.RPCSetUpAttributes(0, 1, "Pilot", 0, 1, 0, false);
        Play.Run("peer join Bob", "peer rpc Bob Bob RPCSetUpAttributes 1 1 Bob 1 1 0 False");
        _bob = Play.Find("Bob").GetComponent<MSOnlinePlane>();
        _match = ((GameObject)Network.Instantiate(Scenes.networkPrefabs["MSGameManager"], Vector3.zero, Quaternion.identity, 0)).GetComponent<MSGameManager>();
        // The wait lets the freshly instantiated manager run its first frame before the match is
        // started.
        Play.Run("wait 0.1");
        _match.StartMSGame();
    }

    /// <summary>
    /// Play.Find returns null for a missing or inactive object, so a missing label ends the test
    /// with a NullReferenceException instead of a failed assertion.
    /// </summary>
    static string Text(string name)
    {
        return Play.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// With Bob dead, EndMSGame credits the win to this peer; the 1.1 s wait covers the delay
    /// before the round panel that later assertions read.
    /// </summary>
    void EndRoundWonByMine()
    {
        _bob.RPCDoDying(false);
        _match.EndMSGame();
        Play.Run("wait 1.1");
    }

    [Fact]
    public void ARoundRunsTheTimerAndItsEndCreditsTheWinnerOnThePanel()
    {
        // The timer label shows simulated game time with two decimals: 0.00 at the start, 1.00
        // after one second.
        Assert.Equal("Timer: 0.00", Text("Timer"));
        Play.Run("wait 1");
        Assert.Equal("Timer: 1.00", Text("Timer"));
        // RPCSetGameWorld has to sit in the buffered list, which the engine replays to peers that
        // join later.
        Assert.Contains(RemotePeers.buffer, m => m.method == "RPCSetGameWorld");
        Assert.NotNull(Play.Find("MSOnlineEnemySpawner(Clone)"));
        EndRoundWonByMine();
        Assert.Null(Play.Find("Timer"));
        // gameScore is seconds with exactly two decimals, such as "1.10", and the panel prefixes
        // it with "Score: ".
        Assert.Matches("^[0-9]+\\.[0-9]{2}$", MSGameManager.gameScore);
        Assert.Equal((1, 0), (_mine.totalWinCount, _bob.totalWinCount));
        Assert.Equal("Score: " + MSGameManager.gameScore, Text("WinnerScore"));
        // Score slots appear in plane-number order, Pilot (0) before Bob (1).
        Assert.Equal(new[] { "Pilot", "Bob" }, Engine.Objects.Where(o => o.name == "ScoreSlot(Clone)").Select(o => o.GetComponent<UIOnlinePlayerScoreSlot>().nameText.text));
    }

    [Fact]
    public void WhenEveryPlaneIsReadyTheNextRoundStarts()
    {
        EndRoundWonByMine();
        // Baseline count, so only restarts sent because of this test's readiness are counted.
        int starts = RemotePeers.sent.Count(m => m.method == "RPCPrepareRestartLanGame");
        Play.Find("Ready").GetComponent<Button>().Press();
        Assert.Equal("Ready", Engine.Objects.First(o => o.name == "ScoreSlot(Clone)").GetComponent<UIOnlinePlayerScoreSlot>().readyText.text);
        // One ready plane is not enough: nothing is sent until Bob's RPCSetReadyToPlay arrives,
        // then exactly one restart goes out and the round page closes.
        Assert.Equal(starts, RemotePeers.sent.Count(m => m.method == "RPCPrepareRestartLanGame"));
        Play.Run("peer rpc Bob Bob RPCSetReadyToPlay");
        Assert.Equal(starts + 1, RemotePeers.sent.Count(m => m.method == "RPCPrepareRestartLanGame"));
        Assert.Null(Play.Find("RoundPage"));
    }

    [Fact]
    public void ReachingTheRoundCountShowsTheFinalWinnerWhoseHidingResetsTheWins()
    {
        // With gameRounds set to 1, the round started on the next line is the last one, so ending
        // it shows the final page instead of the round page.
        LobbyPlayerList.instance.gameRounds = 1;
        _match.StartMSGame();
        _bob.RPCDoDying(false);
        _match.EndMSGame();
        Play.Run("wait 1.1");
        Assert.Equal("Pilot", Text("FinalName"));
        // The final page hides itself after about 2 s more, and hiding it sets this plane's win
        // count back to 0.
        Play.Run("wait 2");
        Assert.Null(Play.Find("FinalPage"));
        Assert.Equal(0, _mine.totalWinCount);
    }

    [Fact]
    public void PanelCallsShowThePlaneOfThatNumber()
    {
        // The panel calls take a plane number; 1 is Bob's.
        UIEndingPanel panel = UIEndingPanel.instance;
        panel.RpcShowEndingPanel(1);
        // The winner-team image takes this exact colour for plane 1.
        Assert.Equal(new Color(0.09f, 0.48f, 0.78f), Play.Find("WinnerTeam").GetComponent<Image>().color);
        panel.RpcShowRoundWinnerPanel(1);
        Assert.Equal("Bob", Text("FinalName"));
        panel.RpcHideRoundWinnerPanel();
        panel.RpcHideEndingPanel();
        Assert.Null(Play.Find("FinalPage"));
        Assert.Null(Play.Find("RoundPage"));
    }

    [Fact]
    public void CountdownsCloseTheMatch()
    {
        // The coroutine is started by hand; its label counts down from 3s, reads 1s after 2.1 s,
        // and by about 3 s the network is disconnected.
        UIEndingPanel.instance.StartCoroutine(UIEndingPanel.instance.StopMSGameCoroutine());
        Assert.Contains("GeneralLabel: One of players disconnected, game will be closed in 3s.", Play.Screen());
        Play.Run("wait 2.1");
        Assert.Contains("GeneralLabel: One of players disconnected, game will be closed in 1s.", Play.Screen());
        Play.Run("wait 1");
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);

        // The current instance is kept so the test can show that the host-closed countdown reloads
        // the scene and leaves a different MasterServerMatch.
        MasterServerMatch reloaded = Play.Find<MasterServerMatch>();
        UIEndingPanel.instance.StartCoroutine(UIEndingPanel.instance.QuickGameLostServerCoroutine());
        Assert.Contains("GeneralLabel: Host closed, game will be closed in 3s", Play.Screen());
        Play.Run("wait 3.1");
        Assert.NotSame(reloaded, Play.Find<MasterServerMatch>());
    }
}

public class UNetGeneratorTests
{
    [Fact]
    public void GeneratorsSendSeededWavesAndBossesOnAServer()
    {
        Play.Start();
        // A server with zero allowed connections is still a server, which the generators need
        // before they send waves.
        Network.InitializeServer(0, 25000, false);
        OnlineEnemySpawner spawner = null;
        Engine.Build(() =>
        {
            spawner = new GameObject("Spawner").AddComponent<OnlineEnemySpawner>();
            spawner.bulletGenPrefab = Engine.Prefab(new GameObject("BulletGen", typeof(OnlineBulletGen)));
            // The laser prefab is a bare object, while the bullet and event prefabs carry their
            // generator components.
            spawner.laserGenPrefab = Engine.Prefab(new GameObject("LaserGen"));
            spawner.eventGenPrefab = Engine.Prefab(new GameObject("EventGen", typeof(OnlineEventGen)));
        });
        // Destroying before anything was created does not throw; the engine logs a
        // NetworkServer.Destroy error, which the assertion reads from Engine.log.
        spawner.DestroyEnemyGenGO();
        Assert.Contains(Engine.log, l => l.StartsWith("Error: UnityEngine.UnityException: NetworkServer.Destroy"));
        spawner.CreateEnemyGenGO();
        Play.Run("wait 0.1");
        int Bullets() => Engine.Objects.Count(o => o.name == "Bullet(Clone)" && o.activeInHierarchy);
        // The first wave puts 15 active bullets out within 0.1 s; the next, 2.5 s later, adds 14
        // or 15 in its 0.1 s window.
        Assert.Equal(15, Bullets());
        Play.Run("wait 2.4");
        int before = Bullets();
        Play.Run("wait 0.1");
        Assert.InRange(Bullets() - before, 14, 15);
        Play.Run("wait 4.5");
        // By about 7 s exactly one boss clone exists (killerId above 1, lasers excluded), and its
        // id satisfies killerId - 2 <= bossCount - 1; with bossCount 3, ids up to 4 pass.
        Assert.Single(Engine.Objects, o => o.GetComponent<KillerScript>()?.killerId > 1 && o.name.EndsWith("(Clone)") && o.name != "Laser(Clone)");
        Assert.True(ObjectsGenerator.instance.bossCount - 1 >= Engine.Objects.First(o => o.GetComponent<KillerScript>()?.killerId > 1).GetComponent<KillerScript>().killerId - 2);

        // Waves keep the same size of 14 to 15 bullets while the tvOS flag is on; the flag is
        // cleared again because it is static and outlives the test.
        LobbyManager.isTVOSConnection = true;
        Play.Run("wait 0.4");
        before = Bullets();
        Play.Run("wait 0.1");
        LobbyManager.isTVOSConnection = false;
        Assert.InRange(Bullets() - before, 14, 15);
        var bosses = new HashSet<string>();
        // Twenty 7 s waits cover 140 s of play, collecting every boss name seen; EyeBall must be
        // among them.
        for (int i = 0; i < 20; i++)
        {
            Play.Run("wait 7");
            bosses.UnionWith(Engine.Objects.Where(o => o.GetComponent<KillerScript>()?.killerId > 1 && o.name.EndsWith("(Clone)")).Select(o => o.name));
        }
        Assert.Contains("EyeBall(Clone)", bosses);
        // After the generators are destroyed on the server, their clones are gone within one 0.1 s
        // wait.
        spawner.DestroyEnemyGenGO();
        Play.Run("wait 0.1");
        Assert.Null(Play.Find("BulletGen(Clone)"));
        Assert.Null(Play.Find("EventGen(Clone)"));
    }
}

public class SmallWidgetTests
{
    /// <summary>
    /// Exposes the protected _slots list to the test and overrides OnConfirmClick with an empty
    /// body, so confirming does nothing here.
    /// </summary>
    class Selection : UIScrollSelectableSlots
    {
        public List<UISlot> slots { get { return _slots; } }

        public override void OnConfirmClick()
        {
        }
    }

    [Fact]
    public void SelectAllTickFollowsTheSlots()
    {
        Play.Start();
        Selection list = null;
        GameObject tick = null;
        Engine.Build(() =>
        {
            list = new GameObject("List").AddComponent<Selection>();
            tick = new GameObject("Tick");
            // Build.Set writes the private tick field by its name.
            Build.Set(list, "_selectAllTickGO", tick);
            for (int i = 0; i < 3; i++)
            {
                UISelectableSlot slot = new GameObject("Slot" + i).AddComponent<UISelectableSlot>();
                slot.scrollSlots = list;
                list.slots.Add(slot);
            }
        });
        // Each tick-box click flips every slot together: this first click leaves the tick hidden
        // and no slot selected, the second selects all and shows it.
        list.OnTickBoxClick();
        Assert.False(tick.activeSelf);
        Assert.All(list.slots, s => Assert.False(((UISelectableSlot)s).isSelected));
        list.OnTickBoxClick();
        Assert.True(tick.activeSelf);
        Assert.All(list.slots, s => Assert.True(((UISelectableSlot)s).isSelected));
        ((UISelectableSlot)list.slots[1]).OnClick();
        Assert.False(tick.activeSelf);
        ((UISelectableSlot)list.slots[1]).OnClick();
        Assert.True(tick.activeSelf);
    }

    [Fact]
    public void GamePlayBlanksANegativeScoreAndShowsRecordingInASingleGame()
    {
        Play.Start();
        UIGamePlay.Toggle(true);
        UILabel score = Play.Find("GamePlay").GetComponentInChildren<UILabel>();
        // A negative score blanks the label, while 12.5 is shown with two decimals as "12.50".
        UIGamePlay.SetScore(-0.5f);
        Assert.Equal(string.Empty, score.text);
        UIGamePlay.SetScore(12.5f);
        Assert.Equal("12.50", score.text);
        // With recording enabled, starting a single game shows the Recording object; the flag is
        // cleared after, since Play.Reset does not reset it.
        EveryplayManager.isEnabled = true;
        Play.Run("click MainMenu OnStartGameClick", "wait 0.1");
        Assert.NotNull(Play.Find("Recording"));
        EveryplayManager.isEnabled = false;
    }
}

/*
 * Plays online rounds against scripted peers. RemotePeers.sent records what this game sends, and
 * "peer" commands act as the server and the other players. DedicatedServerClientTests joins a room
 * whose server spawns DSGameManager, then drives each round by replaying the server's RPCs.
 * OwnServerRoundTests starts the player's own server, where remote players join and the local code
 * decides when rounds end and restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A client of a dedicated server: the test plays the server and the other players.</summary>
public class DedicatedServerClientTests
{
    readonly MSOnlinePlane _plane;

    public DedicatedServerClientTests()
    {
        Play.Start();
        OnlineGameManager.isOnlineMode = true;
        // The room line offers an empty room of four slots to join. After joining, the server peer
        // spawns DSGameManager so that its RPCs have a target.
        Play.Run("room 1-Srv 0 4", "click MainMenu OnStartGameClick", "wait 2.2", "peer spawn server DSGameManager");
        _plane = OnlineGameManager.myPlane;
    }

    static void Server(params string[] rpcs)
    {
        foreach (string rpc in rpcs)
            Play.Run("peer rpc server " + rpc);
    }

    static int Sent(string method)
    {
        return RemotePeers.sent.Count(m => m.method == method);
    }

    void StartRound()
    {
        // The server's round start clears enemies, hides the ending panel, prepares the restart
        // and resets the player's plane, named Pilot. The spawner is added only after these steps.
        Server("DSGameManager(Clone) RPCDespawnAllEnemy", "DSGameManager(Clone) RPCHideEndingPanel", "DSGameManager(Clone) RPCPrepareRestartLanGame", "Pilot RPCServerResetOnlinePlane");
        Play.Run("peer spawn server MSOnlineEnemySpawner");
    }

    [Fact]
    public void TheServersRoundRunsHereFromItsRpcs()
    {
        // isMine is false: the manager belongs to the server, so this client only follows its
        // RPCs.
        Assert.False(Play.Find<DSGameManager>().GetComponent<NetworkView>().isMine);
        StartRound();
        Assert.Equal((true, State.Gaming, true), (AudioManager.isActionMusicPlaying, GameManager.curState, GameManager.isGameStarted));
        Server("DSGameManager(Clone) RPCSetGameWorld 5 1", "MSOnlineEnemySpawner(Clone) RPCEnableBulletLocalGeneration 42", "MSOnlineEnemySpawner(Clone) RPCSetlocalBulletNum 6");
        // The ship set here becomes the current one for the round, while the saved in-use id still
        // reads -1.
        Assert.Equal((1, -1, World.Space), (FlyerSkinManager.currentFlyerItem.id, FlyerItem.GetCurrentInUseFlyerID(), ExpansionManager.curActiveWorld));
        Play.Run("wait 1");
        // With local bullet generation enabled using 42 and the count set to 6, one second
        // produces six active bullets.
        Assert.Equal(6, Engine.Objects.Count(o => o.name == "Bullet(Clone)" && o.activeInHierarchy));

        Server("MSOnlineEnemySpawner(Clone) RPCOnlineBrustGenerate 7");
        Transform first = Engine.Objects.Single(o => o.name == "Laser(Clone)" && o.activeInHierarchy).transform;
        Vector3 position = first.position;
        Play.Run("wait 2");
        Server("MSOnlineEnemySpawner(Clone) RPCOnlineBrustGenerate 7");
        // The test expects two bursts with the same argument, two seconds apart, to put their
        // single active laser at the same position.
        Assert.Equal(position, Engine.Objects.Single(o => o.name == "Laser(Clone)" && o.activeInHierarchy).transform.position);

        // Ending sets the LanGameEnding state and shows MultiEnding. Hiding the panel and toggling
        // emotions on brings up the Emotions panel, and toggling with False removes it.
        Server("DSGameManager(Clone) RPCSetEndTimer", "DSGameManager(Clone) RPCShowEndingPanel");
        Assert.Equal(State.LanGameEnding, GameManager.curState);
        Assert.NotNull(Play.Find("MultiEnding"));
        Server("DSGameManager(Clone) RPCHideEndingPanel", "DSGameManager(Clone) RPCToggleEmotion True");
        Assert.Null(Play.Find("MultiEnding"));
        Assert.NotNull(Play.Find("Emotions"));
        Server("DSGameManager(Clone) RPCToggleEmotion False");
        Assert.Null(Play.Find("Emotions"));
    }

    [Fact]
    public void DeathAndScoreGoToTheOthersAndTheCoinMakerStartsAfterFiveSecondsAlone()
    {
        StartRound();
        // The coin maker is absent at 4.5 seconds and present by 5.5, bracketing a five-second
        // start. 3.5 seconds later at least one coin exists.
        Play.Run("wait 4.5");
        Assert.Null(Play.Find("CoinMaker"));
        Play.Run("wait 1");
        Assert.NotNull(Play.Find("CoinMaker"));
        Play.Run("wait 3.5");
        Assert.True(Play.Find("Coin(Clone)") != null);

        ObjectsGenerator.SpawnBoss(0);
        // Moving the boss onto the plane kills it. The death is sent once to the others, and the
        // score once to everyone.
        Engine.Objects.Single(o => o.name == "Dinosaur(Clone)").transform.position = _plane.transform.position;
        Play.Run("wait 0.1");
        Assert.Equal(1, RemotePeers.sent.Count(m => m.method == "RPCDoDying" && m.mode == RPCMode.Others));
        Assert.Equal(1, RemotePeers.sent.Count(m => m.method == "RPCSetScore" && m.mode == RPCMode.All));
    }

    [Fact]
    public void PlanesPushApartAndAWeaponKillIsShared()
    {
        StartRound();
        Play.Run("peer join Bob");
        Assert.Contains("TopText: Bob entered", Play.Screen());
        Server("Bob RPCServerResetOnlinePlane");
        Play.Run("peer move Bob 3 0", "wait 0.1");
        Vector3 mine = _plane.transform.position;
        // Bob is placed 0.4 to the plane's right. The push RPC is addressed to Bob with a positive
        // x, away from the plane, and the local plane is marked as hit.
        Play.Run(string.Format("peer move Bob {0} {1}", mine.x + 0.4f, mine.y), "wait 0.02");
        NetworkMessage push = RemotePeers.sent.Last(m => m.method == "RPCAddHitForce");
        Assert.Equal("Bob", push.target);
        Assert.True(((Vector3)push.args[0]).x > 0);
        Assert.True(_plane.msController.isHittedShip);

        // Bob moves off to 3,0 before looting. He then comes back 0.7 above the plane carrying the
        // dagger.
        Play.Run("peer move Bob 3 0", "wait 0.5", "peer rpc server Bob RPCLootWeapon");
        Assert.NotNull(Play.Find("Dagger(Clone)"));
        mine = _plane.transform.position;
        Play.Run(string.Format("peer move Bob {0} {1}", mine.x, mine.y + 0.7f), "wait 0.02");
        // The kill is credited to Bob through targeted RPCs, shown on screen and logged with the
        // weapon. It leaves four coins and an active soul under the plane.
        Assert.Equal(PlaneStats.Died, _plane.myStats);
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCKillCountPlus" && m.target == "Bob");
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCGenerateKillLoot" && m.target == "Bob");
        Assert.Contains("TopText: Bob killed Pilot", Play.Screen());
        Assert.Contains("GameAnalytics: Die:Weapon:Dagger", Engine.log);
        Assert.Equal(1 + 3, Engine.Objects.Count(o => o.name == "Coin(Clone)"));
        Assert.NotNull(Engine.Objects.First(o => o.name == "Soul1(Clone)" && o.transform.root == _plane.transform && o.activeInHierarchy));

        Play.Run("peer leave Bob", "wait 0.1");
        Assert.Contains("TopText: Bob left", Play.Screen());
    }

    [Fact]
    public void KillsEarnCoinsAndTheKillingSpree()
    {
        StartRound();
        Play.Run("peer join Bob");
        UILabel spree = Play.Find("KillingSpree").GetComponent<UILabel>();
        Play.Run("peer rpc Bob Pilot RPCKillCountPlus");
        // The first kill credited by Bob's RPC gives a kill count of 1 and 3 coins. The label
        // still reads First Blood at two kills, switches to Killing Spree at three, then hides
        // after 1.1 seconds.
        Assert.Equal((1, 3), (_plane.killcount, MoneyManager.currentCoins));
        Assert.Contains("KillingSpree: First Blood", Play.Screen());
        Play.Run("peer rpc Bob Pilot RPCKillCountPlus");
        Assert.Equal("First Blood", spree.text);
        Play.Run("peer rpc Bob Pilot RPCKillCountPlus");
        Assert.Equal("Killing Spree", spree.text);
        Assert.Equal(3, KillManager.totalKill);
        Play.Run("wait 1.1");
        Assert.DoesNotContain("KillingSpree", Play.Screen());
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCSetKillCount" && (int)m.args[0] == 3);
    }

    [Fact]
    public void CoinsTouchedAreCollectedAndEmotesShowForTwoSeconds()
    {
        StartRound();
        CoinsGenerator.SpawnMultipleCoins(Vector3.zero, 1);
        Play.Find("Coin(Clone)").transform.position = _plane.transform.position;
        // Touching a coin collects it within 0.1 seconds, and the coin object is gone by 0.6.
        Play.Run("wait 0.1");
        Assert.Equal(1, MoneyManager.currentCoins);
        Play.Run("wait 0.5");
        Assert.Null(Play.Find("Coin(Clone)"));

        Server("DSGameManager(Clone) RPCToggleEmotion True");
        Play.Find<UIEmotions>().OnEmotionClick(2);
        Assert.Equal("emotion2", _plane.msEmotion.emotionSprite.sprite.name);
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCShowEmotion" && m.mode == RPCMode.Others);
        // The emote is still up at 1.9 seconds and gone at 2.1, bracketing a two-second display.
        Play.Run("wait 1.9");
        Assert.True(_plane.msEmotion.emotionGO.activeSelf);
        Play.Run("wait 0.2");
        Assert.False(_plane.msEmotion.emotionGO.activeSelf);
    }

    [Fact]
    public void ALonePlayerGetsThreeRobotsThatHideWithTheEnding()
    {
        StartRound();
        Server("DSGameManager(Clone) RPCSetPlayerCount 1");
        Assert.Contains("TopText: Other players will join shortly.", Play.Screen());
        RobotPlane[] robots = Engine.Objects.Select(o => o.GetComponent<RobotPlane>()).Where(r => r != null).ToArray();
        // Positions are compared as strings, so they match at the precision Vector3.ToString
        // prints. The first two robots are ordinary; the third is high level, with rank 45 or 55.
        Assert.Equal(new[] { new Vector3(1.5f, -3, 0), new Vector3(-1.5f, -3, 0), new Vector3(1.5f, 3, 0) }.Select(p => p.ToString()), robots.Select(r => r.transform.position.ToString()));
        Assert.Equal(new[] { false, false, true }, robots.Select(r => r.isHighLevelRobot));
        Assert.Contains(robots[2].myShip.rank, new[] { 45, 55 });
        Play.Run("wait 1");
        Assert.NotEqual(new Vector3(1.5f, -3, 0), robots[0].transform.position);

        // The loot lands at -1.5,-2, one unit from the second robot at -1.5,-3. That robot is
        // expected to pick it up within three seconds.
        Play.Run("peer spawn server WeaponLoot -1.5 -2");
        Play.Run("wait 3");
        Assert.Equal(WeaponState.Show, robots[1].myWeaponState);
        Assert.Null(Play.Find("WeaponLoot(Clone)"));

        Server("Pilot RPCLootWeapon");
        // With the player armed, the first robot is put 0.7 below the plane and dies, dropping its
        // soul weapon and two coins.
        robots[0].transform.position = _plane.transform.position + new Vector3(0, -0.7f, 0);
        Play.Run("wait 0.1");
        Assert.Equal((PlaneStats.Died, WeaponState.Show), (robots[0].myStats, robots[0].mySoulWeaponState));
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "Coin(Clone)"));

        // Hiding the ending panel removes every robot, and a player count of 2 clears the waiting
        // text.
        Server("DSGameManager(Clone) RPCHideEndingPanel");
        Play.Run("wait 0.1");
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<RobotPlane>() != null);
        Server("DSGameManager(Clone) RPCSetPlayerCount 2");
        Assert.DoesNotContain("TopText", Play.Screen());
    }
}

/// <summary>A round on the player's own server, with remote players joining it.</summary>
public class OwnServerRoundTests
{
    readonly MSOnlinePlane _plane;

    public OwnServerRoundTests()
    {
        Play.Start();
        // StartServer makes this game the host, so the round logic runs here and other players
        // join through peer commands.
        Play.Run("click OnlineGameManager StartServer", "wait 0.1");
        _plane = OnlineGameManager.myPlane;
    }

    static int Sent(string method)
    {
        return RemotePeers.sent.Count(m => m.method == method);
    }

    /// <summary>Bob joins during the single round, which ends when both are dead; the player restarts.</summary>
    MSOnlinePlane StartWithBob()
    {
        Play.Run("peer join Bob", "wait 0.1");
        MSOnlinePlane bob = Play.Find("Bob").GetComponent<MSOnlinePlane>();
        // The local plane dies through a direct call, and Bob dies through an RPC from his peer.
        // The returned plane is Bob's, found by name.
        _plane.RPCDoDying(false);
        Play.Run("peer rpc Bob Bob RPCDoDying False", "wait 0.1", "click SingleEnding OnRestartClick", "wait 0.1");
        return bob;
    }

    [Fact]
    public void TheServerOfThreeRegistersWithThePlayersNameAndStartsSingle()
    {
        // The server allows three connections and registers with the master server under the room
        // name and the player's name. The world is set by a buffered RPC, so players who join
        // later also receive it.
        Assert.Equal((true, 3), (Network.isServer, Network.maxConnections));
        Assert.Contains(Engine.log, l => l.StartsWith("MasterServer 127.0.0.1: registered " + OnlineGameManager.roomName + "-Player"));
        Assert.True(OnlineGameController.isSingleGame);
        Assert.Contains(RemotePeers.buffer, m => m.method == "RPCSetGameWorld");
    }

    [Fact]
    public void TheHostSeesItsPlayersEmotesAndItsOwn()
    {
        // The host shows a remote player's emote from its RPC and its own emote from a direct
        // call.
        Play.Run("peer join Bob", "wait 0.1", "peer rpc Bob Bob RPCShowEmotion 2");
        Assert.Contains("Bob/Emotion: <emotion2>", Play.Screen());
        _plane.msEmotion.RPCShowEmotion(1);
        Assert.Contains(_plane.name + "/Emotion: <emotion1>", Play.Screen());
    }

    [Fact]
    public void WithTwoPlanesTheRoundRunsTheNetworkedSpawner()
    {
        StartWithBob();
        Assert.False(OnlineGameController.isSingleGame);
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCSetPlayerCount" && (int)m.args[0] == 2);
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCResetWinRounds");
        Assert.NotNull(Play.Find("MSOnlineEnemySpawner(Clone)"));
        // Within 5.2 seconds of the two-plane round, the spawner sets nine local bullets, sends
        // four bursts and drops a weapon loot.
        Play.Run("wait 5.2");
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCSetlocalBulletNum" && (int)m.args[0] == 9);
        Assert.Equal(4, Sent("RPCOnlineBrustGenerate"));
        GameObject loot = Play.Find("WeaponLoot(Clone)");
        Assert.NotNull(loot);

        // Moving the plane onto the loot equips the weapon, tells the others, and sends a Destroy
        // for the loot object.
        _plane.transform.position = loot.transform.position;
        Play.Run("wait 0.1");
        Assert.Equal(WeaponState.Show, _plane.myWeaponState);
        Assert.Contains(RemotePeers.sent, m => m.method == "RPCLootWeapon");
        Assert.Contains(RemotePeers.sent, m => m.method == "Destroy" && m.target == "WeaponLoot(Clone)");
    }

    [Fact]
    public void WhenAllAreDeadTheRoundEndsOnceAndRestartsAfterTheCountdown()
    {
        MSOnlinePlane bob = StartWithBob();
        // Baselines are taken now, so the checks below count only messages sent during this round.
        int restarts = Sent("RPCPrepareRestartLanGame"), ends = Sent("RPCPrepareEndMSGame");
        _plane.RPCDoDying(false);
        Play.Run("wait 1");
        Play.Run("peer rpc Bob Bob RPCDoDying False", "wait 0.1");
        // The player dies a second before Bob, so Bob takes the round's win.
        Assert.Equal((1, 0), (bob.totalWinCount, _plane.totalWinCount));
        Assert.Null(Play.Find("MSOnlineEnemySpawner(Clone)"));
        Assert.NotNull(Play.Find("MultiEnding"));
        Assert.Contains("BottomText: Game restarts in 3s", Play.Screen());
        Play.Run("wait 1");
        Assert.Contains("BottomText: Game restarts in 2s", Play.Screen());
        // Carl joining mid-countdown does not restart it: the countdown still reads 1s a second
        // later, and the end is sent just once.
        Play.Run("peer join Carl", "wait 1");
        Assert.Contains("BottomText: Game restarts in 1s", Play.Screen());
        Assert.Equal(ends + 1, Sent("RPCPrepareEndMSGame"));
        Play.Run("wait 1");
        // The restart, three seconds after the end, resets Bob's win count and brings the player's
        // plane back to Gaming.
        Assert.Equal(restarts + 1, Sent("RPCPrepareRestartLanGame"));
        Assert.Equal(0, bob.totalWinCount);
        Assert.Equal(PlaneStats.Gaming, _plane.myStats);
        Assert.Null(Play.Find("MultiEnding"));
    }

    [Fact]
    public void ALeaverEndsTheRoundIfTheRestAreDead()
    {
        StartWithBob();
        int ends = Sent("RPCPrepareEndMSGame");
        _plane.RPCDoDying(false);
        Play.Run("wait 0.5");
        // While Bob is alive the round does not end. Once Bob leaves, only dead planes remain, and
        // the end is sent once.
        Assert.Equal(ends, Sent("RPCPrepareEndMSGame"));
        Play.Run("peer leave Bob", "wait 0.5");
        Assert.Null(Play.Find("Bob"));
        Assert.Equal(ends + 1, Sent("RPCPrepareEndMSGame"));
    }
}

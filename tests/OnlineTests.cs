/*
 * Checks the online layer: the internet check against a local web server and a listener that never
 * answers, the master server address read from the web server, quick matching across scripted
 * rooms, the host list, and the notices shown when a connection fails or drops. Room lines give a
 * name, player count, capacity, an open or Close field, a latency, and an optional silent flag for
 * rooms that never answer. The host list shows the counts and latency as players and ping.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class NetworkCheckTests
{
    int _connected, _disconnected;

    /// <summary>
    /// The events are static, so these handlers stay attached after the test. Each test has its own
    /// instance and counts only through its own fields.
    /// </summary>
    void Watch()
    {
        NetworkChecker.connectedInternetEvent += () => _connected++;
        NetworkChecker.disconnectedInternetEvent += () => _disconnected++;
        NetworkChecker.instance.debugMode = true;
    }

    static int Checks()
    {
        return Engine.log.Count(l => l == "NetworkChecker:CheckInternet()");
    }

    [Fact]
    public void CheckFollowsTheWebServerAndSkipsWithinTenSecondsOfASuccess()
    {
        Play.Reset();
        using (HttpListener server = Play.WebServer())
        {
            Play.Load();
            Watch();
            Play.Run("wait 2");
            Assert.True(NetworkChecker.isConnectedToInternet);
            // The check at load finds the server and raises the connected event once.
            Assert.Equal((1, 0), (_connected, _disconnected));

            // Both forced checks fall within ten seconds of that success, so neither runs a check
            // and no event repeats.
            NetworkChecker.instance.ForceInternet();
            NetworkChecker.instance.ForceInternet();
            Play.Run("wait 0.5");
            Assert.Equal(0, Checks());
            Assert.Equal(1, _connected);
            server.Stop();
            // Past the ten-second window, with the server stopped, one forced check runs, gets no
            // answer and raises the disconnected event.
            Play.Run("wait 10");
            NetworkChecker.instance.ForceInternet();
            Play.Run("wait 0.5");
            Assert.False(NetworkChecker.isConnectedToInternet);
            Assert.Equal((1, 1, 1), (_connected, _disconnected, Checks()));
        }
    }

    [Fact]
    public void AServerThatDoesNotAnswerInFiveSecondsCountsAsOffline()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint. The
        // listener accepts connections but the test never answers them.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        Play.Reset();
        using (Play.WebServer())
        {
            Play.Load();
            Watch();
            // A first check against the working server succeeds. Waiting 10.5 seconds moves the
            // next forced check past the skip window.
            Play.Run("wait 10.5");
        }
        // The checker is pointed at the silent listener through GAME_SERVER_URL before the next
        // forced check.
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
        NetworkChecker.instance.ForceInternet();
        // The second call finds the first check still running and logs that it is waiting on the
        // lock instead of starting another check.
        NetworkChecker.instance.ForceInternet();
        // The state is still connected at 4.5 seconds and offline by 5.5, bracketing a five-second
        // timeout. Each event fires once.
        Play.Run("wait 4.5");
        Assert.True(NetworkChecker.isConnectedToInternet);
        Assert.Contains("NetworkChecker:EnsureInternet - locked, waiting...", Engine.log);
        Play.Run("wait 1");
        Assert.False(NetworkChecker.isConnectedToInternet);
        Assert.Equal((1, 1), (_connected, _disconnected));
        silent.Stop();
    }
}

public class MasterServerAddressTests
{
    [Fact]
    public void OnlineStartTakesTheMasterAddressFromTheWebServerOnce()
    {
        Play.Start();
        OnlineGameManager.isOnlineMode = true;
        using (Play.WebServer("999.1.2.3"))
        {
            OnlineGameManager.StartOnlineGame();
            Play.Run("wait 2");
            Assert.Equal("127.0.0.1", MasterServer.ipAddress);
        }
        // The first valid answer sets both the master server address and the NAT facilitator
        // address.
        using (Play.WebServer("127.0.0.5"))
        {
            OnlineGameManager.StartOnlineGame();
            Play.Run("wait 2");
            Assert.Equal(("127.0.0.5", "127.0.0.5"), (MasterServer.ipAddress, Network.natFacilitatorIP));
        }
        // A later answer is not applied: the address stays 127.0.0.5.
        using (Play.WebServer("127.0.0.6"))
        {
            OnlineGameManager.StartOnlineGame();
            Play.Run("wait 2");
            Assert.Equal("127.0.0.5", MasterServer.ipAddress);
        }
    }
}

public class QuickMatchTests
{
    public QuickMatchTests()
    {
        Play.Start();
        OnlineGameManager.isOnlineMode = true;
    }

    static string Middle()
    {
        return Play.Find("MiddleText").GetComponent<UILabel>().text;
    }

    [Fact]
    public void WithoutRoomsItCountsDownThenGoesBackToTheMenu()
    {
        Play.Run("click MainMenu OnStartGameClick");
        // With no rooms, the search counts down from 5s and reads 4s after 1.5 seconds. After 5.5
        // seconds it reports that no room is available and removes the cancel button.
        Assert.Contains("TopText: Human are the worst monsters after all...", Play.Screen());
        Assert.Equal("Game starts in 5s", Middle());
        Assert.NotNull(Play.Find("CancelConnect"));
        Play.Run("wait 1.5");
        Assert.Equal("Game starts in 4s", Middle());
        Play.Run("wait 4");
        Assert.Contains("MiddleText: No room is available, please try again later.", Play.Screen());
        Assert.Null(Play.Find("CancelConnect"));
        Play.Run("wait 2");
        Assert.DoesNotContain("MiddleText", Play.Screen());
        Assert.NotNull(Play.Find("MainMenu"));

        Play.Run("click MainMenu OnStartGameClick");
        Assert.DoesNotContain("Human are the worst", Play.Screen());
        Assert.Contains("TopText: ", Play.Screen());
    }

    [Fact]
    public void FullRoomsAreReportedAsFull()
    {
        Play.Run("room 1-Ann 4 4", "room 2-Bob 2 2", "click MainMenu OnStartGameClick", "wait 0.1");
        Assert.Equal("All rooms are currently full, please try again later.", Middle());
    }

    [Fact]
    public void RoomsAreTriedByLatencySkippingFullAndClosedOnesTwoAtMost()
    {
        // Full Bob and closed Cy are skipped. The rest, ordered by latency, are Dee 20, Eve 40 and
        // Ann 90, and only the first two are tried. Both are silent, so Dee times out and Eve
        // fails, and Ann is never contacted.
        Play.Run("room 1-Ann 1 4 - 90 silent", "room 2-Bob 4 4 - 10", "room 3-Cy 0 4 Close 5", "room 4-Dee 1 4 - 20 silent", "room 5-Eve 1 4 - 40 silent");
        Play.Run("click MainMenu OnStartGameClick", "wait 2.1");
        Assert.Equal("A room is found, entering the party...", Middle());
        // The first attempt times out within 8.5 seconds of the room being found, and the second
        // gives up within the next nine seconds.
        Play.Run("wait 8.5");
        Assert.Equal("Connection timed out, trying another room.", Middle());
        Play.Run("wait 9");
        Assert.Equal("Connection to server failed, please check your internet connection.", Middle());
        Assert.Equal(new[] { "Network: connecting to 4-Dee", "Network: connecting to 5-Eve" }, Engine.log.Where(l => l.StartsWith("Network: connecting")));
        Play.Run("wait 2");
        Assert.NotNull(Play.Find("MainMenu"));
    }

    [Fact]
    public void AJoinThatAnswersSpawnsThePlayersPlane()
    {
        // Bob answers and has the lower latency, so the client joins Bob's room.
        Play.Run("room 1-Ann 1 4 - 90 silent", "room 2-Bob 1 4 - 30", "click GameMode OnMultiModeClick", "click MainMenu OnStartGameClick", "wait 2.2");
        Assert.True(Network.isClient);
        Assert.Null(Play.Find("MultiplayerMenu"));
        Assert.DoesNotContain("MiddleText", Play.Screen());
        Assert.Null(Play.Find("CancelConnect"));
        NetworkMessage attributes = RemotePeers.sent.Single(m => m.method == "RPCSetUpAttributes");
        // The player's attributes go out buffered to the others, so players who join later also
        // receive them.
        Assert.Equal(RPCMode.OthersBuffered, attributes.mode);
        Assert.Equal(new object[] { 0, 1, "Pilot", 0, 1, 0, false }, attributes.args);
        Assert.True(OnlineGameManager.myPlane.isMine);
    }
}

public class HostSelectionTests
{
    public HostSelectionTests()
    {
        Play.Start();
        // Ann's room is open with 3 of 8 players and 80 ms, Bob's is full at 2 of 2, and Cy's is
        // closed.
        Play.Run("room 12-Ann 3 8 - 80", "room 13-Bob 2 2", "room 14-Cy 0 4 Close");
        Play.Run("click GameMode OnMultiModeClick", "click MultiplayerMenu OnOnlineGameClick", "wait 0.1");
    }

    [Fact]
    public void ListsOpenRoomsWithPlayersAndPing()
    {
        Play.Run("wait 0.1");
        string screen = Play.Screen();
        Assert.Contains("HostSlot(Clone)/Room: Ann's Room", screen);
        Assert.Contains("HostSlot(Clone)/Players: 03/08", screen);
        Assert.Contains("HostSlot(Clone)/Room: Bob's Room", screen);
        // Closed rooms are left out of the list, while full ones stay in it.
        Assert.DoesNotContain("Cy's Room", screen);
        Assert.DoesNotContain("NoticeBoard", screen);
        Assert.Contains("HostSlot(Clone)/Ping: 80ms", screen);

        MasterServer.UnregisterHost();
        // After a refresh the list still holds two slots, not four.
        Play.Run("click HostSelection OnRefreshClick", "wait 0.1");
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "HostSlot(Clone)"));
    }

    [Fact]
    public void JoiningAFullRoomSaysSoAndAnOpenOneConnectsOnline()
    {
        Play.Run("wait 0.2", "click HostSlot(Clone)#2 OnJoinClick");
        Assert.Contains("NoticeBoard/Text: This room is currently full, please try another room.", Play.Screen());
        // Slot 2 is Bob's full room. After the notice is dismissed, slot 1, Ann's room, connects
        // and starts the game online.
        Play.Run("click NoticeBoard OnButtonClick", "click HostSlot(Clone)#1 OnJoinClick");
        Assert.True(OnlineGameManager.isOnlineMode);
        Assert.True(Network.isClient);
        Assert.Null(Play.Find("HostSelection"));
        Assert.Null(Play.Find("NoticeBoard"));
        Assert.Null(Play.Find("FrontPage"));
        Assert.Equal(State.Gaming, GameManager.curState);
    }

    [Fact]
    public void AFailedConnectionIsNoticed()
    {
        Play.Run("wait 0.2");
        Play.Find("HostSlot(Clone)").GetComponent<UIHostSelectionSlot>().OnJoinClick();
        // Before the connection completes, Ann's room is filled to its capacity of 8 in the master
        // list, so the join fails.
        MasterServer.RequestHostList("NoHumanityQuickMatch");
        MasterServer.PollHostList().First(r => r.gameName == "12-Ann").connectedPlayers = 8;
        Play.Run("wait 0.1");
        Assert.Contains("NoticeBoard/Text: Failed connecting to selected host. Try refresh list and reconnect.", Play.Screen());
    }

    [Fact]
    public void QuickGameStartsAndBackShowsTheMultiplayerMenuAgain()
    {
        Play.Run("click HostSelection OnBackClick");
        Assert.NotNull(Play.Find("MultiplayerMenu"));
        Assert.Null(Play.Find("HostSelection"));

        Play.Run("click GameMode OnMultiModeClick", "click MultiplayerMenu OnOnlineGameClick", "click HostSelection OnQuickGameClick");
        Assert.Null(Play.Find("HostSelection"));
        Assert.Contains("MiddleText: A room is found, entering the party...", Play.Screen());
    }

    [Fact]
    public void NoOpenRoomIsSaid()
    {
        Play.Start();
        // On a fresh start with no rooms, the host list reports after 5.1 seconds that none is
        // available.
        Play.Run("click GameMode OnMultiModeClick", "click MultiplayerMenu OnOnlineGameClick", "wait 5.1");
        Assert.Contains("MiddleText: No room is avaliable.", Play.Screen());
    }
}

public class LostConnectionTests
{
    public LostConnectionTests()
    {
        Play.Start();
        OnlineGameManager.isOnlineMode = true;
        Play.Run("room 1-Ann 1 4", "click MainMenu OnStartGameClick", "wait 2.2");
        Assert.True(Network.isClient);
    }

    [Fact]
    public void LosingTheServerIsNoticedAndOkQuitsToTheMenu()
    {
        // The server peer leaving is noticed, and OK returns to the menu. myPlane == null uses
        // Unity's overloaded equality, so a destroyed plane counts as null.
        Play.Run("peer leave server");
        Assert.Contains("NoticeBoard/Text: Connection to server lost.", Play.Screen());
        Play.Run("click NoticeBoard OnButtonClick", "wait 0.1");
        Assert.NotNull(Play.Find("MainMenu"));
        Assert.True(OnlineGameManager.myPlane == null);
    }

    [Fact]
    public void BeingDisconnectedAsksToCheckTheConnection()
    {
        // A plain disconnection gets a different notice from the lost server: it asks the player
        // to check the connection.
        Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        Assert.Contains("NoticeBoard/Text: Connection to server lost, please check your internet connection.", Play.Screen());
    }

    [Fact]
    public void PausingWhileOnlineQuits()
    {
        Play.Run("pause", "wait 0.1");
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.NotNull(Play.Find("MainMenu"));
    }
}

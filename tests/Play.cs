using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as the engine's scripts do: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a new run of the game would: a fresh engine with the host's scenes, the
/// service stand-ins signed out, the statics a new process would have. Then plays the host's
/// commands and reads the screen.
/// </summary>
public static class Play
{
    public static void Reset()
    {
        Engine.Reset();
        Scenes.Register();
        PlayGameServices.Reset();
        GameCenterPlayGamesManager._isAuthenticated = false;
        FlyerSkinManager.currentFlyerItem = null;
        MSOnlinePlane.allPlanes.Clear();
        GameManager.SetState(State.Frontpage);
        GameManager.SetStart(false);
        GameManager.isIntroPlayed = false;
        DatabaseManager.GetItems<FlyerItem>();
        foreach (FlyerItemGroup group in FlyerDatabase.GetAllFlyerItemGroup())
            group.UpdateOwnedFlag();
        foreach (string key in new[] { "KEY_LIKE", "KEY_RATE", "KEY_CLAW" })
            FlyerDatabase.GetFlyerItemGroupUsingKey(key).UpdateOwnedFlag();
        typeof(ClawMachine).GetField("_nextFreeTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
        typeof(OnlineGameManager).GetField("isServerIpObtained", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        OnlineGameManager.isNetworkSetup = false;
        NetworkChecker.StaticReset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
    }

    /// <summary>The game client after its first frame, with the given coins.</summary>
    public static void Start(int coins = 0)
    {
        Reset();
        MoneyManager.AddCoins(coins);
        Load();
    }

    public static void Load()
    {
        Scenes.Start();
    }

    /// <summary>The game's web server on a free port of this machine, with the game pointed at it.</summary>
    public static System.Net.HttpListener WebServer(string masterServerIp = "127.0.0.5")
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
        return GameServer.Start(port, masterServerIp);
    }

    /// <summary>
    /// Runs the host as its own process, as the README starts it, on that PlayerPrefs file with these
    /// commands; it must end cleanly. Returns what it printed.
    /// </summary>
    public static string Host(string commands, string prefsFile, string args = "", bool dedicatedServer = false)
    {
        var start = new ProcessStartInfo("dotnet", ("Host.dll " + args).Trim()) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["PLAYERPREFS_FILE"] = prefsFile;
        start.Environment["GAME_SERVER_URL"] = "http://127.0.0.1:9/";
        if (dedicatedServer)
            start.Environment["DEDICATED_SERVER"] = "1";
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(commands);
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(30000));
            Assert.Equal(0, host.ExitCode);
            return output;
        }
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Commands.Run(command);
    }

    /// <summary>What the show command prints.</summary>
    public static string Screen()
    {
        TextWriter console = Console.Out;
        var screen = new StringWriter();
        Console.SetOut(screen);
        try
        {
            Commands.Run("show");
        }
        finally
        {
            Console.SetOut(console);
        }
        return screen.ToString();
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}

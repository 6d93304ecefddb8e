// Stands in for the Unity engine's master server: an in-process list of rooms. This peer's server
// registers its room there; the host adds other rooms (RemotePeers.AddRoom). Ping answers from the
// list after the room's latency.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MasterServerEvent
    {
        RegistrationFailedGameName,
        RegistrationFailedGameType,
        RegistrationFailedNoServer,
        RegistrationSucceeded,
        HostListReceived
    }

    public sealed class HostData
    {
        public bool useNat;
        public string gameType;
        public string gameName;
        public int connectedPlayers;
        public int playerLimit;
        public string[] ip;
        public int port;
        public string comment;
        public string guid;
        internal bool answers = true;
        internal int latency;
    }

    public static class MasterServer
    {
        internal static readonly List<HostData> rooms = new List<HostData>();
        static HostData _own;
        static string _requested;

        public static string ipAddress = "127.0.0.1";
        public static int port = 23466;
        public static bool dedicatedServer;

        public static void RegisterHost(string gameTypeName, string gameName, string comment = "")
        {
            if (_own == null)
            {
                _own = new HostData { ip = new[] { "127.0.0.1" }, guid = "own", latency = 1 };
                rooms.Add(_own);
            }
            _own.gameType = gameTypeName;
            _own.gameName = gameName;
            _own.comment = comment;
            _own.port = Network.listenPort;
            _own.playerLimit = Network.connectionLimit;
            // This stub sends no OnMasterServerEvent after registering, whereas Unity reports the
            // outcome, such as RegistrationSucceeded or a failure, through that message.
            Engine.Print("MasterServer " + ipAddress + ": registered " + gameName + " (" + gameTypeName + ", comment " + comment + ")");
        }

        public static void UnregisterHost()
        {
            rooms.Remove(_own);
            _own = null;
        }

        /// <summary>The list arrives in the next frame (OnMasterServerEvent HostListReceived).</summary>
        public static void RequestHostList(string gameTypeName)
        {
            _requested = gameTypeName;
            Engine.Post(() => Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.HostListReceived));
        }

        /// <summary>The rooms of the requested type as they are now; none before a request.</summary>
        public static HostData[] PollHostList()
        {
            if (_own != null)
                _own.connectedPlayers = Network.connections.Length + (dedicatedServer ? 0 : 1);
            if (_requested == null)
                return new HostData[0];
            // A room whose game type was never set matches any requested type here, whereas Unity
            // lists only hosts registered under the requested game type.
            return rooms.FindAll(r => r.gameType == null || r.gameType == _requested).ToArray();
        }

        public static void ClearHostList()
        {
            _requested = null;
        }

        internal static void Reset()
        {
            rooms.Clear();
            _own = null;
            _requested = null;
            ipAddress = "127.0.0.1";
            port = 23466;
            dedicatedServer = false;
        }
    }

    public sealed class Ping
    {
        readonly HostData _room;
        readonly double _start;

        public Ping(string address)
        {
            _room = MasterServer.rooms.Find(r => r.ip != null && System.Array.IndexOf(r.ip, address) >= 0);
            _start = Engine.time;
        }

        public bool isDone
        {
            get { return _room != null && Engine.time + 1e-6 >= _start + _room.latency / 1000.0; }
        }

        public int time
        {
            get { return isDone ? _room.latency : -1; }
        }
    }
}

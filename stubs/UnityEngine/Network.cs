// Stands in for the Unity engine's legacy networking, for the one peer in this process: it can be a
// server (InitializeServer) or a client of a room the master-server stand-in holds (Connect).
// NetworkView.RPC runs [RPC] methods here for All and AllBuffered, and records and prints what goes
// to the other peers; RemotePeers plays those peers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        All = 2,
        OthersBuffered = 5,
        AllBuffered = 6
    }

    public enum NetworkPeerType
    {
        Disconnected,
        Server,
        Client,
        Connecting
    }

    public enum NetworkDisconnection
    {
        Disconnected = 19,
        LostConnection = 20
    }

    public enum NetworkConnectionError
    {
        NoError = 0,
        CreateSocketOrThreadFailure = -2,
        AlreadyConnectedToAnotherServer = -1,
        ConnectionFailed = 15,
        TooManyConnectedPlayers = 18
    }

    public struct NetworkPlayer
    {
        internal readonly int index;

        internal NetworkPlayer(int index)
        {
            this.index = index;
        }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object other) { return other is NetworkPlayer p && p.index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(CultureInfo.InvariantCulture); }
    }

    public struct NetworkViewID
    {
        internal readonly int id;
        readonly NetworkPlayer _owner;

        internal NetworkViewID(int id, NetworkPlayer owner)
        {
            this.id = id;
            _owner = owner;
        }

        /// <summary>A view no Network.Instantiate made belongs to the server, as a scene view does.</summary>
        public NetworkPlayer owner { get { return _owner; } }

        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override bool Equals(object other) { return other is NetworkViewID v && v.id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return "ViewID " + id + " (owner " + _owner + ")"; }
    }

    /// <summary>One call this peer sent to the others, or that the server keeps buffered.</summary>
    public sealed class NetworkMessage
    {
        public NetworkPlayer sender;
        public NetworkViewID view;
        public string target;
        public string method;
        public RPCMode mode;
        public object[] args;

        public override string ToString()
        {
            var shown = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                shown[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
            return method + "(" + string.Join(", ", shown) + ") on " + target + " -> " + mode;
        }
    }

    public sealed class NetworkView : Behaviour
    {
        NetworkViewID _viewID;

        public NetworkViewID viewID
        {
            get { return _viewID; }
            set { _viewID = value; }
        }

        public NetworkPlayer owner
        {
            get { return _viewID.owner; }
        }

        public bool isMine
        {
            get { return owner == Network.player; }
        }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Network.Send(this, name, mode, args ?? new object[0]);
        }
    }

    public static class Network
    {
        static readonly List<NetworkPlayer> _connections = new List<NetworkPlayer>();
        static int _localIndex;
        static int _nextPlayer = 1;
        static int _nextView = 1;
        static HostData _room;
        internal static int connectionLimit;
        internal static int listenPort;

        public static int maxConnections = 32;
        public static string natFacilitatorIP = string.Empty;
        public static int natFacilitatorPort = 50005;

        public static NetworkPeerType peerType { get; private set; }
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(_localIndex); } }
        public static NetworkPlayer[] connections { get { return _connections.ToArray(); } }

        /// <summary>Makes this peer the server; OnServerInitialized follows in the next frame.</summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peerType != NetworkPeerType.Disconnected)
            {
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            // useNat is ignored in this stub, while Unity uses NAT punch-through through the
            // facilitator set in natFacilitatorIP and natFacilitatorPort when it is true.
            peerType = NetworkPeerType.Server;
            _localIndex = 0;
            connectionLimit = connections;
            Network.listenPort = listenPort;
            Engine.Print("Network: server initialized on port " + listenPort + " for " + connections + " connections");
            Engine.Post(() => Engine.Broadcast("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        /// Joins a room of the master server's list. A room that answers takes the player in (or
        /// refuses when full) in the next frame; one that does not answer never replies.
        /// </summary>
        public static NetworkConnectionError Connect(HostData host)
        {
            if (peerType != NetworkPeerType.Disconnected)
            {
                Debug.LogError("Network.Connect: already connected or connecting.");
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            }
            HostData room = MasterServer.rooms.Find(r => r == host || r.gameName == host.gameName);
            peerType = NetworkPeerType.Connecting;
            _room = room;
            Engine.Print("Network: connecting to " + host.gameName);
            // A room that is missing or does not answer leaves this peer Connecting with no
            // message at all, while Unity ends a failed attempt with OnFailedToConnect.
            if (room == null || !room.answers)
                return NetworkConnectionError.NoError;
            Engine.Post(() =>
            {
                if (peerType != NetworkPeerType.Connecting || _room != room)
                    return;
                if (room.connectedPlayers >= room.playerLimit)
                {
                    peerType = NetworkPeerType.Disconnected;
                    _room = null;
                    Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.TooManyConnectedPlayers);
                    return;
                }
                peerType = NetworkPeerType.Client;
                _localIndex = _nextPlayer++;
                _connections.Add(RemotePeers.server);
                room.connectedPlayers++;
                Engine.Print("Network: connected to " + room.gameName + " as player " + _localIndex);
                Engine.Broadcast("OnConnectedToServer");
            });
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect()
        {
            if (peerType == NetworkPeerType.Disconnected)
                return;
            bool wasConnected = peerType != NetworkPeerType.Connecting;
            if (isClient && _room != null)
                _room.connectedPlayers--;
            Clear();
            Engine.Print("Network: disconnected");
            if (wasConnected)
                Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        static void Clear()
        {
            peerType = NetworkPeerType.Disconnected;
            _connections.Clear();
            _localIndex = 0;
            _room = null;
        }

        /// <summary>The server drops a player, who gets OnPlayerDisconnected as if they had left.</summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            // sendDisconnectionNotification is ignored in this stub, while Unity drops the player
            // without telling them when it is false and sends a disconnect notification when it is
            // true.
            if (isServer && _connections.Contains(target))
                RemotePeers.Leave(target);
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            if (!isServer && !isClient)
            {
                Debug.LogError("Failed Network.Instantiate because we are not connected.");
                return null;
            }
            // group is ignored in this stub, while Unity tags the instantiated object's calls with
            // it so that SetSendingEnabled, SetReceivingEnabled and RemoveRPCsInGroup can act on
            // that group.
            GameObject go = Spawn(prefab, position, rotation, player);
            var message = new NetworkMessage { sender = player, view = ViewOf(go), target = go.name, method = "Instantiate", mode = RPCMode.OthersBuffered, args = new object[] { prefab.name } };
            Record(message);
            return go;
        }

        /// <summary>A copy of prefab whose NetworkViews get new ids owned by owner before they wake.</summary>
        internal static GameObject Spawn(Object prefab, Vector3 position, Quaternion rotation, NetworkPlayer owner)
        {
            return Object.Clone((GameObject)prefab, root =>
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
                foreach (NetworkView view in root.GetComponentsInChildren<NetworkView>(true))
                    view.viewID = new NetworkViewID(_nextView++, owner);
            }, null);
        }

        static NetworkViewID ViewOf(GameObject go)
        {
            NetworkView view = go.GetComponent<NetworkView>();
            return view == null ? default(NetworkViewID) : view.viewID;
        }

        public static void Destroy(GameObject gameObject)
        {
            if (gameObject == null)
                return;
            Record(new NetworkMessage { sender = player, view = ViewOf(gameObject), target = gameObject.name, method = "Destroy", mode = RPCMode.Others, args = new object[0] });
            Object.Destroy(gameObject);
        }

        public static void DestroyPlayerObjects(NetworkPlayer playerID)
        {
            foreach (GameObject go in Engine.Objects)
            {
                NetworkView view = go.GetComponent<NetworkView>();
                if (view != null && view.viewID.id != 0 && view.owner == playerID)
                    Destroy(go);
            }
        }

        public static void RemoveRPCs(NetworkPlayer playerID)
        {
            RemotePeers.buffer.RemoveAll(m => m.sender == playerID);
        }

        public static void RemoveRPCs(NetworkViewID viewID)
        {
            RemotePeers.buffer.RemoveAll(m => m.view == viewID);
        }

        internal static void Send(NetworkView view, string name, RPCMode mode, object[] args)
        {
            if (!isServer && !isClient)
            {
                Debug.LogError("Can't send RPC function since no connection was started.");
                return;
            }
            var message = new NetworkMessage { sender = player, view = view.viewID, target = view.name, method = name, mode = mode, args = args };
            if (!(mode == RPCMode.Server && isServer))
                Record(message);
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && isServer))
                Invoke(view, name, args);
        }

        static string _lastPrinted;

        /// <summary>Keeps what went out (the latest 10000) and prints it, once for a run of the same call.</summary>
        static void Record(NetworkMessage message)
        {
            RemotePeers.sent.Add(message);
            if (RemotePeers.sent.Count > 10000)
                RemotePeers.sent.RemoveRange(0, 5000);
            if (isServer && (message.mode == RPCMode.OthersBuffered || message.mode == RPCMode.AllBuffered))
                RemotePeers.buffer.Add(message);
            string line = "RPC " + message;
            if (line != _lastPrinted)
                Engine.Print(line);
            _lastPrinted = line;
        }

        /// <summary>Runs the [RPC] methods of that name on the view's object, converting the arguments.</summary>
        internal static void Invoke(NetworkView view, string name, object[] args)
        {
            bool found = false;
            foreach (Component c in view.gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed)
                    continue;
                MethodInfo m = FindRpc(b.GetType(), name);
                if (m == null)
                    continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                var converted = new object[Math.Min(args.Length, ps.Length)];
                for (int i = 0; i < converted.Length; i++)
                    converted[i] = ConvertArg(args[i], ps[i].ParameterType);
                Engine.Call(b, m, converted);
            }
            if (!found)
                Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + view.name + "'");
        }

        static MethodInfo FindRpc(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.IsDefined(typeof(RPC)))
                        return m;
                }
            }
            return null;
        }

        /// <summary>Text from the host becomes the parameter's type; "x,y,z" is a Vector3.</summary>
        static object ConvertArg(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg))
                return arg;
            if (arg is string text)
            {
                if (type == typeof(Vector3))
                {
                    string[] parts = text.Split(',');
                    return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 0f);
                }
                if (type.IsEnum)
                    return Enum.Parse(type, text);
            }
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A new remote player, a connection of this server.</summary>
        internal static NetworkPlayer AddConnection()
        {
            var p = new NetworkPlayer(_nextPlayer++);
            if (isServer)
                _connections.Add(p);
            return p;
        }

        internal static void RemoveConnection(NetworkPlayer p)
        {
            _connections.Remove(p);
        }

        /// <summary>The server this client was on is gone.</summary>
        internal static void LoseServer()
        {
            if (!isClient)
                return;
            if (_room != null)
                _room.connectedPlayers--;
            Clear();
            Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
        }

        internal static void Reset()
        {
            Clear();
            _nextPlayer = 1;
            _nextView = 1;
            connectionLimit = 0;
            listenPort = 0;
            maxConnections = 32;
            natFacilitatorIP = string.Empty;
            natFacilitatorPort = 50005;
            RemotePeers.Reset();
            MasterServer.Reset();
        }
    }
}

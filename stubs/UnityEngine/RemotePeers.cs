// Stands in for the other peers of a legacy-networking session; not part of Unity's API. The host's
// peer and room commands and the tests play them: remote players join this server, instantiate
// their objects and send their RPCs, and leave; a remote server instantiates its objects on this
// client and sends theirs; rooms appear in the master server's list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemotePeers
    {
        /// <summary>What this peer sent to the others, oldest first.</summary>
        public static readonly List<NetworkMessage> sent = new List<NetworkMessage>();

        /// <summary>The buffered calls this server keeps for players who join later.</summary>
        public static readonly List<NetworkMessage> buffer = new List<NetworkMessage>();

        static readonly Dictionary<string, NetworkPlayer> _players = new Dictionary<string, NetworkPlayer>();

        /// <summary>The server, seen from a client.</summary>
        public static NetworkPlayer server
        {
            get { return new NetworkPlayer(0); }
        }

        /// <summary>
        /// A remote player joins: on this server they connect and the scripts get
        /// OnPlayerConnected; on a client they joined the same server.
        /// </summary>
        public static NetworkPlayer Join(string name)
        {
            NetworkPlayer p = Network.AddConnection();
            _players[name] = p;
            Engine.Print("Network: " + name + " joined as player " + p);
            if (Network.isServer)
                Engine.Broadcast("OnPlayerConnected", p);
            return p;
        }

        public static NetworkPlayer Player(string name)
        {
            if (_players.TryGetValue(name, out NetworkPlayer p))
                return p;
            if (name == "server")
                return server;
            throw new ArgumentException("No remote peer called " + name);
        }

        /// <summary>A remote peer's Network.Instantiate arrives: the copy's views belong to owner.</summary>
        public static GameObject Instantiate(NetworkPlayer owner, GameObject prefab, Vector3 position)
        {
            GameObject go = Network.Spawn(prefab, position, Quaternion.identity, owner);
            if (Network.isServer)
                buffer.Add(new NetworkMessage { sender = owner, view = go.GetComponent<NetworkView>()?.viewID ?? default(NetworkViewID), target = go.name, method = "Instantiate", mode = RPCMode.OthersBuffered, args = new object[] { prefab.name } });
            return go;
        }

        /// <summary>A remote peer's RPC on view arrives here and runs; the server buffers a buffered one.</summary>
        public static void Rpc(NetworkPlayer sender, NetworkView view, string method, RPCMode mode, params object[] args)
        {
            if (Network.isServer && (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered))
                buffer.Add(new NetworkMessage { sender = sender, view = view.viewID, target = view.name, method = method, mode = mode, args = args });
            Network.Invoke(view, method, args);
        }

        /// <summary>
        /// A remote player leaves: on this server the scripts get OnPlayerDisconnected; on a client
        /// the server's removal of their objects arrives.
        /// </summary>
        public static void Leave(NetworkPlayer player)
        {
            Network.RemoveConnection(player);
            if (!Network.isServer)
            {
                foreach (GameObject go in Engine.Objects)
                {
                    NetworkView view = go.GetComponent<NetworkView>();
                    if (view != null && view.viewID.id != 0 && view.owner == player)
                        Object.Destroy(go);
                }
            }
            foreach (KeyValuePair<string, NetworkPlayer> entry in new Dictionary<string, NetworkPlayer>(_players))
            {
                if (entry.Value == player)
                    _players.Remove(entry.Key);
            }
            Engine.Print("Network: player " + player + " left");
            if (Network.isServer)
                Engine.Broadcast("OnPlayerDisconnected", player);
        }

        /// <summary>The server this client is on goes away.</summary>
        public static void LoseServer()
        {
            Network.LoseServer();
        }

        /// <summary>Adds a room to the master server's list; one that does not answer never lets a join through.</summary>
        public static HostData AddRoom(string name, int connectedPlayers, int playerLimit, string comment, int latency = 50, bool answers = true)
        {
            var room = new HostData
            {
                gameName = name,
                connectedPlayers = connectedPlayers,
                playerLimit = playerLimit,
                comment = comment ?? string.Empty,
                ip = new[] { "127.0.0." + (MasterServer.rooms.Count + 2) },
                port = 25000,
                guid = name,
                latency = latency,
                answers = answers
            };
            MasterServer.rooms.Add(room);
            Engine.Print("MasterServer: room " + name + " " + connectedPlayers + "/" + playerLimit + " " + room.comment);
            return room;
        }

        internal static void Reset()
        {
            sent.Clear();
            buffer.Clear();
            _players.Clear();
        }
    }
}

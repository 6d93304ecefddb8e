// Stands in for the Unity engine's UNet high-level API, for the one peer in this process, which is
// the server when legacy Network says so. There is no code weaving: a [ClientRpc] method called on
// the server runs here, as on a host that is also a client; a [ServerCallback] message is only sent
// on a server.
using System;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer
        {
            get { return Network.isServer; }
        }
    }

    public static class NetworkServer
    {
        public static void Spawn(GameObject obj)
        {
            if (obj == null)
                throw new UnityException("NetworkServer.Spawn: the object is null.");
            Engine.Print("NetworkServer: spawned " + obj.name);
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null)
                throw new UnityException("NetworkServer.Destroy: the object is null.");
            Object.Destroy(obj);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServerCallbackAttribute : Attribute
    {
    }
}

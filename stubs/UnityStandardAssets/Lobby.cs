// Stands in for Unity's network sample assets: the lobby manager (whether the connection is a TVOS
// one, and its back button), the lobby's player list with the number of rounds a match lasts, and
// the Pong sample's paddle.
using UnityEngine;

namespace UnityStandardAssets.Network
{
    public class LobbyManager : MonoBehaviour
    {
        public static LobbyManager s_Singleton;
        public static bool isTVOSConnection;

        void Awake()
        {
            s_Singleton = this;
        }

        public void GoBackButton()
        {
            Debug.Log("LobbyManager: back to the lobby");
        }
    }

    public class LobbyPlayerList : MonoBehaviour
    {
        public static LobbyPlayerList instance;
        public int gameRounds = 3;

        void Awake()
        {
            instance = this;
        }
    }

    public class PongPaddle : MonoBehaviour
    {
    }
}

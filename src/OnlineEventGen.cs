using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.Network; // LobbyManager 참조를 위해 추가

public class OnlineEventGen : NetworkBehaviour
{
    const float GENERATE_INTERVAL = 7f;

    float nextEventTime;

    [ServerCallback]
    void Start()
    {
        // The first boss event waits one full 7 second interval after start.
        nextEventTime = Time.time + GENERATE_INTERVAL;
    }

    [ServerCallback]
    void Update()
    {
        if (Time.time > nextEventTime)
        {
            // The int overload of Random.Range excludes its upper bound, so with bossCount of 5
            // the ids are 0 to 4.
            int eventId = Random.Range(0, ObjectsGenerator.instance.bossCount);
            
            // TVOS(Local) 연결 시 서버(모바일)에서 직접 실행 유도
            if (LobbyManager.isTVOSConnection)
            {
                // In a TVOS connection the server spawns the boss locally instead of sending the
                // RPC.
                ObjectsGenerator.SpawnBoss(eventId);
            }
            else
            {
                // 일반 모드에서는 서버가 클라이언트에게 명령
                RpcOnlineGenerateEvent(eventId);
            }
            nextEventTime = Time.time + GENERATE_INTERVAL;
        }
    }

    [ClientRpc]
    void RpcOnlineGenerateEvent(int eventId)
    {
        ObjectsGenerator.SpawnBoss(eventId);
    }
}

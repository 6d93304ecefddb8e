using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.Network; // LobbyManager 참조를 위해 추가

public class OnlineBulletGen : NetworkBehaviour
{
    // 실제 총알을 쏘는 간격
    const float GENERATE_INTERVAL = 2.5f;

    float nextEventTime = 0;

    void Start()
    {
        // Starting the timer at the current time makes the first wave fire on the server's first
        // Update after spawn, not one interval later.
        if (isServer) nextEventTime = Time.time;
    }

    void Update()
    {
        if (isServer && Time.time > nextEventTime)
        {
            // simulated clients가 같은 위치에 총알을 생성하도록 하기 위해 seed 값으로 위치를 결정
            int seed = Random.Range(0, 1000);

            // TVOS 연결 시 로컬에서 직접 실행
            if (LobbyManager.isTVOSConnection && isServer) 
            {
                // In a TVOS connection the server spawns the wave itself instead of sending the
                // RPC; the seed keeps placement repeatable for a given value.
                ObjectsGenerator.SpawnOnlineBullets (seed, 15);
            }
            else 
            {
                // 모든 클라이언트에 RPC 전송
                RpcOnlineBulletGenerate (seed);
            }

            // Waves fire every 2.5 seconds of server time, measured from when this one fired.
            nextEventTime = Time.time + GENERATE_INTERVAL;
        }
    }

    /*
     * 같은 시간에 같은 위치에 총알을 생성함으로써 모든 클라이언트에서 실행
     */
    [ClientRpc]
    void RpcOnlineBulletGenerate(int seed)
    {
        ObjectsGenerator.SpawnOnlineBullets (seed, 15);
    }
}

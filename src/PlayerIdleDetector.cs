using UnityEngine;

/// <summary>
/// Put on a joiner's plane by the dedicated server. A player is idle when their plane stays alive
/// in a running round without moving for IDLE_SECONDS; an idle player is disconnected, as if they
/// had left, so the others' rounds are not held up.
/// </summary>
public class PlayerIdleDetector : MonoBehaviour
{
    public const float IDLE_SECONDS = 30f;

    NetworkPlayer _player;
    MSOnlinePlane _plane;
    Vector3 _lastPosition;
    float _lastMoveTime;

    public void Init(NetworkPlayer player, MSOnlinePlane plane)
    {
        _player = player;
        _plane = plane;
        _lastPosition = plane.transform.position;
        _lastMoveTime = Time.time;
    }

    void Update()
    {
        if (_plane == null)
            return;

        bool isPlaying = _plane.myStats == PlaneStats.Gaming && DedicateServer.instance != null
            && DedicateServer.instance.myStat == DedicateServer.ServerStat.Gaming;
        if (!isPlaying || _plane.transform.position != _lastPosition)
        {
            _lastPosition = _plane.transform.position;
            _lastMoveTime = Time.time;
        }
        else if (Time.time - _lastMoveTime > IDLE_SECONDS)
        {
            Debug.Log("PlayerIdleDetector: " + _plane.playerName + " is idle, disconnecting player " + _player);
            _plane = null;
            Network.CloseConnection(_player, true);
        }
    }
}

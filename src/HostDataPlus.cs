using UnityEngine;

/// <summary>
/// A room of the master server's list with its measured latency in milliseconds.
/// </summary>
public class HostDataPlus
{
    /// <summary>
    /// The latency of a room whose ping did not come back, which sorts it last.
    /// </summary>
    const int NO_ANSWER_LAG = 9999;

    Ping _ping;

    public HostData myHostData { get; private set; }
    public int lag { get; private set; }

    public HostDataPlus(HostData hostData)
    {
        myHostData = hostData;
        lag = NO_ANSWER_LAG;
    }

    public void PingHost()
    {
        _ping = new Ping(myHostData.ip[0]);
    }

    public void SetLatency()
    {
        lag = _ping != null && _ping.isDone ? _ping.time : NO_ANSWER_LAG;
    }
}

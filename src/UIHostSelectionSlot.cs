/*
 * One row of the room list. SetData fills the room name and player count and clears the ping
 * label. A coroutine then pings the host's first address. The join button rejects full rooms and
 * otherwise connects through the legacy Network API.
 */
using UnityEngine;
using System.Collections;

public class UIHostSelectionSlot : MonoBehaviour {
    public UILabel roomLabel;
    public UILabel numPlayersLabel;
    public UILabel pingLabel;

    HostData _myHostData;

    public void SetData(HostData data) {
        _myHostData = data;

        // Two-digit padding gives, for example, "03/08".
        numPlayersLabel.text = _myHostData.connectedPlayers.ToString("D2") + "/" + _myHostData.playerLimit.ToString("D2");
  
        // A name like "Quick-Host" shows as "Host's Room"; names without a dash are shown
        // unchanged.
        var split = data.gameName.Split('-');
        if(split != null && split.Length > 1){
            roomLabel.text = split[1] + "'s Room";
        }else{
            roomLabel.text = data.gameName;
        }

        numPlayersLabel.text = data.connectedPlayers.ToString("D2") + "/" + data.playerLimit.ToString("D2");

        pingLabel.text = string.Empty;
        StartCoroutine(SetLatencyCoroutine());
    }

    IEnumerator SetLatencyCoroutine() {
        // A host behind address translation lists more than one address; the first is pinged.
        string ip = _myHostData.ip[0];

        Ping ping = new Ping(ip);
        float startTime = Time.time;
        // Waits at most two seconds of scaled time. On timeout the label stays empty.
        while (!ping.isDone && Time.time - startTime < 2f) {
            yield return null;
        }

        if (ping.isDone) {
            pingLabel.text = ping.time + "ms";
        }
    }

    public void OnJoinClick() {
        if (_myHostData.connectedPlayers >= _myHostData.playerLimit) {
            UINoticeBoard.Show("This room is currently full, please try another room.", null, "OK");
        } else {
            // Cancelling the notice disconnects the pending connection.
            UINoticeBoard.Show("Connecting...", Network.Disconnect, "Cancel");

            // Online mode and world 0 are set before Connect so they are in place when the
            // connection completes.
            OnlineGameManager.isOnlineMode = true;
            ExpansionManager.ChangeWorld(0, false);
            Network.Connect(_myHostData);
        }
    }
}

/*
 * Drives the rounds of a networked match. StartMSGame resets the clock and game state, has the
 * server pick the ship and world, resets every plane and spawns an enemy spawner. EndMSGame
 * destroys the spawner, stops the clock and runs a coroutine that credits the winner, shows the
 * final winner page once the round target is met, and opens the ending panel. CheckRestartGame
 * starts the next game once every plane is ready. Several RPC methods act locally and, on the
 * view's owner, forward themselves to the others buffered, so clients that join later replay them.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controls the rounds of a dedicated server match
/// </summary>
public class MSGameManager : MonoBehaviour
{
	public static MSGameManager instance;
    public GameObject enemySpawnerPrefab;

    GameObject myEnemySpawner;
    public int serverShipItemId;
    public int serverWorldIndex;

    static MSOnlinePlane _lastWinner;
    /// <summary>
    /// A plane still in the game (Gaming) wins over the stored value; the stored value is only
    /// returned when no plane is still in the game.
    /// </summary>
    public static MSOnlinePlane lastWinner
    {
		get
		{
			foreach(var t in MSOnlinePlane.allPlanes)
			{
				if(t.myStats == PlaneStats.Gaming)
				{
					return t;
				}
			}
			
			return _lastWinner;
		}
		set
		{
			_lastWinner = value;
		}
    }

    [SerializeField]
    bool _debugMode = false;

	public static bool noMonster = false;

    /// <summary>
    /// Seconds since startTime, which each client resets through RPCResetStartTime.
    /// </summary>
    public static float gameTime
    {
        get { return Time.time - startTime; }
    }

    static float startTime;

    static float endTime;

    public static string gameScore
    {
        // Length of the last round, closed by RPCHideTimer; for example, a start of 10 and an end
        // of 73.456 give "63.46".
        get { return (endTime - startTime).ToString("0.00"); }
    }

    int _roundsPlayed;				//On server and clients to track the number of rounds.
    /// <summary>
    /// Round target, overwritten in StartMSGame with the lobby's round count.
    /// </summary>
    int _lanGameRounds = 3;

    void Start()
    {
        instance = this;
    }

    public void StartMSGame()
    {
        if (_debugMode)
        {
            Debug.Log("StartMSGame()");
        }

        RPCPrepareRestartLanGame();
        RPCResetStartTime();
        RPCShowTimer();

        //Game reset.
        _lanGameRounds = UnityStandardAssets.Network.LobbyPlayerList.instance.gameRounds;

        //First, reset for new round
        if (lastWinner != null && lastWinner.totalWinCount >= _lanGameRounds)
        {
            // Win counts carry over between matches until a plane reaches the target; for example,
            // with 3 rounds, a winner on 3 wins clears all counts before the next match starts.
            ResetRounds();
        }

        // Only the server picks the ship and world; RPCSetGameWorld then pushes them to the
        // clients.
        if (Network.isServer)
        {
            serverShipItemId = FlyerSkinManager.currentFlyerItem.id;
            serverWorldIndex = ExpansionManager.curActiveWorldIndex;
            RPCSetGameWorld(serverShipItemId, serverWorldIndex);
        }

        //Then, spawn ship, ships has already exist
        foreach (var v in MSOnlinePlane.allPlanes)
        {
            v.RPCResetOnlinePlane();
        }

        //Last, spawn enemy
        myEnemySpawner = Network.Instantiate(enemySpawnerPrefab, Vector3.zero, Quaternion.identity, 0) as GameObject;
    }

    public void EndMSGame()
    {
		// Null before the first StartMSGame.
		if(myEnemySpawner != null)
		{
        	Network.Destroy(myEnemySpawner);
		}
		
        RPCHideTimer();

        StartCoroutine(ServerEndLanGameCoroutine());
    }

    IEnumerator ServerEndLanGameCoroutine()
    {
        // lastWinner must be non-null here because its color is read, and every plane sharing that
        // color gets one more win.
        foreach (var opc in MSOnlinePlane.allPlanes)
        {
            if (opc.color == lastWinner.color)
            {
                int winCounts = opc.totalWinCount + 1;
                opc.RPCSetWinRounds(winCounts);
            }
        }

        // Clears and hides the shared label now and again one second later, each time through
        // buffered RPCs.
        RpcShowGeneralInfo(string.Empty);

        RpcHideGenralLabel();

        yield return new WaitForSeconds(1f);
        RpcShowGeneralInfo(string.Empty);

        RpcHideGenralLabel();

        foreach (var opc in MSOnlinePlane.allPlanes)
        {
            opc.HideAllPlane();
        }

        // With a target of 3, for example, a third win shows the final winner page for two seconds
        // before it is hidden.
        if (lastWinner.totalWinCount >= _lanGameRounds)
        {
            RpcShowFinalWinnerPage();
            yield return new WaitForSeconds(2f);

            RpcHideRoundWinnerPanel();
        }

        // Clears every plane's ready flag so that CheckRestartGame waits for all players to
        // confirm again.
        MSOnlinePlane.ResetReady();
        RPCShowEndingPanel();
    }

    public void RpcShowGeneralInfo(string info)
    {
        GeneralLabel.SetInfo(info, false);
        GetComponent<NetworkView>().RPC("RPCShowGeneralInfo", RPCMode.OthersBuffered, info);
    }

    public void CheckRestartGame()
    {
		if(_debugMode)
		{
			Debug.Log ("LangameManager:CheckRestartGame()");
		}
        //Each client sends ready
        foreach (var op in MSOnlinePlane.allPlanes)
        {
            // Returns at the first plane that is not ready; with no planes at all, the loop passes
            // and the game starts.
            if (!op.isReadyToPlay)
            {
                return;
            }
        }

        //Only if everyone is ready, can the game starts.
        StartLanGame();
		
    }

    public void StartLanGame()
    {
		if(_debugMode)
		{
			Debug.Log("LangameManager:StartLanGame()");
		}
        // Enemies and the ending panel are cleared before StartMSGame runs, and the label is
        // cleared after it.
        RPCDespawnAllEnemy();
        RPCHideEndingPanel();
        //Also reset time, start new game
        StartMSGame();

        RpcShowGeneralInfo(string.Empty);

        RpcHideGenralLabel();
    }

    void PrepareRestartLanGame()
    {
        ObjectsGenerator.Reset();
        // StartMSGame sets this again right after, through RPCResetStartTime.
        startTime = Time.time;

        GameManager.SetState (State.Gaming);

    }

    public void ResetRounds()
    {

        foreach (var v in MSOnlinePlane.allPlanes)
        {
            v.RPCResetWinRounds();
        }
    }

    [RPC]
    public void RPCShowGeneralInfo(string info)
    {
        GeneralLabel.SetInfo(info, false);
    }

    public void RpcHideGenralLabel()
    {
        GeneralLabel.HideText();
        GetComponent<NetworkView>().RPC("RPCHideGeneralLable", RPCMode.OthersBuffered);
    }

    [RPC]
    public void RPCHideGeneralLable()
    {
        GeneralLabel.HideText();
    }

    public void RpcShowFinalWinnerPage()
    {
            UIEndingPanel.instance.ShowFinalWinnerPage(lastWinner);
            GetComponent<NetworkView>().RPC("RPCShowFinalWinnerPage", RPCMode.OthersBuffered);
    }

    [RPC]
    public void RPCShowFinalWinnerPage()
    {
        UIEndingPanel.instance.ShowFinalWinnerPage(lastWinner);
    }

    // This is only called when player wins certain rounds
    public void RpcHideRoundWinnerPanel()
    {
        UIEndingPanel.instance.HideFinalWinnerPage();
        GetComponent<NetworkView>().RPC("RPCHideRoundWinnerPanel", RPCMode.OthersBuffered);
    }

    [RPC]
    public void RPCHideRoundWinnerPanel()
    {
        UIEndingPanel.instance.HideFinalWinnerPage();
    }

    //Clients All
    [RPC]
    public void RPCPrepareRestartLanGame()
    {
        PrepareRestartLanGame();
        // On the owner, the same RPC goes to all others buffered, so clients reset too and late
        // joiners replay it; on the receivers isMine is false, so forwarding stops there.
        if (GetComponent<NetworkView>().isMine)
        {
            GetComponent<NetworkView>().RPC("RPCPrepareRestartLanGame", RPCMode.OthersBuffered);
        }
    }

    [RPC]
    public void RPCDespawnAllEnemy()
    {
        ObjectsGenerator.ClearScreen();
        if (GetComponent<NetworkView>().isMine)
        {
            GetComponent<NetworkView>().RPC("RPCDespawnAllEnemy", RPCMode.OthersBuffered);
        }
    }

    [RPC]
    public void RPCHideEndingPanel()
    {
        UIEndingPanel.instance.HideEndingPanel();
		if(GetComponent<NetworkView>().isMine)
		{
	        GetComponent<NetworkView>().RPC("RPCHideEndingPanel", RPCMode.OthersBuffered);
		}
    }

    [RPC]
    public void RPCShowEndingPanel()
    {
        if (MasterServerMatch.instance.myEndingPanel == null)
        {
            Debug.LogError("MasterServerMatch.instance.myEndingPanel == null");
        }

        // Ready flags are also cleared on each client as it shows the panel.
        MSOnlinePlane.ResetReady();
        MasterServerMatch.instance.myEndingPanel.ShowMSEndingPanel();

		if(GetComponent<NetworkView>().isMine)
		{
        	GetComponent<NetworkView>().RPC("RPCShowEndingPanel", RPCMode.OthersBuffered);
		}
    }

    [RPC]
    public void RPCResetStartTime()
    {
        startTime = Time.time;
		
		if(GetComponent<NetworkView>().isMine)
		{
        	GetComponent<NetworkView>().RPC("RPCResetStartTime", RPCMode.OthersBuffered);
		}
    }

    [RPC]
    public void RPCShowTimer()
    {
        MasterServerMatch.instance.msTimer.ShowTimer();
		
		if(GetComponent<NetworkView>().isMine)
		{
        	GetComponent<NetworkView>().RPC("RPCShowTimer", RPCMode.OthersBuffered);
		}
    }

    [RPC]
    public void RPCHideTimer()
    {
        // Stops the clock that gameScore reads, on each machine that runs this.
        endTime = Time.time;
        MasterServerMatch.instance.msTimer.HideTimer();
		
		if(GetComponent<NetworkView>().isMine)
		{
        	GetComponent<NetworkView>().RPC("RPCHideTimer", RPCMode.OthersBuffered);
		}
    }

    [RPC]
    public void RPCSetGameWorld(int shipId, int worldId)
    {
        serverShipItemId = shipId;
        serverWorldIndex = worldId;

        //Ship
        FlyerItem item = FlyerDatabase.GetItem(serverShipItemId);
        // An unknown ship id logs a warning and returns, so neither the world change nor the
        // forwarding happens.
        if (item == null)
        {
            Debug.LogWarning(string.Format("LangameManager:OnStartClient - Ship item not found for serverShipItemId={0}", serverShipItemId));
            return;
        }
        else
        {
            FlyerSkinManager.SetCurrentFlyerSkin(FlyerDatabase.GetItem(serverShipItemId), true);

            if (UnityStandardAssets.Network.LobbyManager.isTVOSConnection)
            {
                TVOSClientController.SetShipSprite(FlyerSkinManager.currentFlyerItem.sprite);
            }
        }

        //World
        ExpansionManager.ChangeWorld(serverWorldIndex, false);

        // Forwards on the server rather than on the view owner, so a call that starts on the
        // server reaches every client once.
        if (Network.isServer)
        {
            GetComponent<NetworkView>().RPC("RPCSetGameWorld", RPCMode.OthersBuffered, shipId, worldId);
        }

    }
}

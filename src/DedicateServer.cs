/*
 * Runs a headless match host. Start points the master server and NAT facilitator at fixed
 * endpoints, or at the first command-line argument when one is given, and names the room.
 * StartServer then opens a four-player server and registers it. Once the server is up,
 * OnServerInitialized spawns the networked game manager, which the connection callbacks then
 * drive. The first player to connect starts a match, later ones are put into inspect mode, and
 * each new player is mapped to its plane in playersInfo. A disconnect stops the match when one
 * connection remains, or else checks whether all planes have died.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;


public class DedicateServer : MonoBehaviour
{
	public enum ServerStat
	{
		Idle,
		Gaming
	}

    const string serverTypeName = "NoHumanityQuickMatch";
    /// <summary>
    /// Set in Awake to the last created instance; MSOnlineEmotion tests it for null to tell it is
    /// running on a dedicated server.
    /// </summary>
    public static DedicateServer instance = null;

    public ServerStat myStat
    {
        get;
        private set;
    }

    [HideInInspector]
    public static bool hasNewPlayer = false;

	string _roomName;
    public string roomName
	{
        get
        {
            return _roomName;
        }
        private set
        {
            _roomName = value;
        }
    }

    public GameObject dsGameManagerPrefab;
    public DSGameManager dsGameManager;
    public Dictionary<NetworkPlayer, MSOnlinePlane> playersInfo = new Dictionary<NetworkPlayer, MSOnlinePlane>();
    GameObject myDSGamemanagerObj;


    [SerializeField]
    bool _useDevelopServer = true;

    public bool useDevelopServer
    {
        get { return _useDevelopServer; }
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
	void Start ()
	{
		QualitySettings.vSyncCount = 2;
		Application.targetFrameRate = 1;
		MasterServer.ipAddress = "203.0.113.10";
        MasterServer.port = 23466;   
		Network.natFacilitatorIP = "203.0.113.10";
        Network.natFacilitatorPort = 50005; 
		MasterServer.dedicatedServer = true;
		 
        var args = System.Environment.GetCommandLineArgs();
		// args[0] is the executable path, so any extra argument is taken as the host for both the
		// master server and the facilitator.
		if(args.Length > 1)
		{
			try
			{
				MasterServer.ipAddress = args[1];
				Network.natFacilitatorIP = args[1];
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
		}
		
        // Fallback room name, replaced in StartServer when a room prefix argument is given.
        roomName = UnityEngine.Random.Range(0, 999999999).ToString();
        
        StartServer();
	}

    void Update()
	{
		if(MSOnlinePlane.allPlanes.Count < 1)
		{
			return;
		}
		
        if (Network.isServer && myStat == ServerStat.Gaming)
        {
            CheckAndEndGame();
        }
    }

    public void StartServer()
    {
		int myPort = 25000;
		var args = System.Environment.GetCommandLineArgs();
		// Expects the arguments as host, port and room prefix. A missing or non-numeric port
		// throws before myPort changes, so 25000 stays; with a port but no prefix, the random name
		// stays. Example: port 25003 and prefix "Room" give roomName "Room3".
		if(args.Length > 1)
		{
			try
			{
				myPort = int.Parse(args[2]);
				roomName = args[3] + (myPort % 25000);
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
		}
        Network.maxConnections = 4;
        // Four connections, and the last argument turns on NAT punchthrough.
        Network.InitializeServer(4, myPort, true);
        int level = 0;

        // The level string is always "0" and goes in as the comment of the host entry.
        MasterServer.RegisterHost(serverTypeName, roomName, level.ToString());
    }

    // Server has been initialized
    void OnServerInitialized()
    {
        StartGameLogic();
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        if (Network.isServer)
        {
            MSOnlinePlane.ResetPlaneNumber();
            hasNewPlayer = true;

            // A single connection means this is the only player, who starts the first match;
            // anyone joining later goes through SetNewPlayerInspectMode.
            if (Network.connections.Length == 1)
            {
                StartCoroutine(StartFirstGameCoroutine());
            }
            else
            {
                StartCoroutine(SetNewPlayerInspectMode(player));
            }
            // Runs alongside the coroutine above; SetNewPlayerInspectMode waits on the playersInfo
            // entry that this one adds.
            StartCoroutine(SetupNewPlayer(player));
        }
    }

    IEnumerator StartFirstGameCoroutine()
    {
        // Waits for the player's plane to spawn, then for any ending panel to close, before
        // marking the server Gaming so that Update starts checking for the end.
        while (MSOnlinePlane.allPlanes.Count <= 0)
        {
            yield return null;
        }

        dsGameManager.StartMSGame();
        while (dsGameManager.isInEndingPanel)
        {
            yield return null;
        }

        myStat = ServerStat.Gaming;
    }

    IEnumerator SetNewPlayerInspectMode(NetworkPlayer player)
    {
        MSOnlinePlane newPlane = null;
        while (newPlane == null)
        {
            // Polls every frame until SetupNewPlayer has registered the plane; the RPC is sent
            // once, and then the loop ends.
            if (playersInfo.ContainsKey(player))
            {
                newPlane = playersInfo[player];
            }

            if (newPlane != null)
            {
                newPlane.GetComponent<NetworkView>().RPC("RPCInspectMode", RPCMode.Others);
            }
            yield return null;
        }
    }

	
	System.Collections.IEnumerator SetupNewPlayer(NetworkPlayer newPlayer)
	{
		MSOnlinePlane newPlane = null;
		while (newPlane == null)
		{
			// Scans all planes each frame for the one whose NetworkView this player owns. Add
			// throws if the player is already a key, so OnPlayerDisconnected must have removed any
			// earlier entry.
			for (int i = 0; i < MSOnlinePlane.allPlanes.Count; ++i)
			{
				if (MSOnlinePlane.allPlanes [i].GetComponent<NetworkView>().owner == newPlayer)
				{
					newPlane = MSOnlinePlane.allPlanes [i];
					playersInfo.Add(newPlayer, newPlane);
                    // Setup your new player stuff here
                    PlayerIdleDetector idleDetector = newPlane.gameObject.AddComponent<PlayerIdleDetector>();
                    idleDetector.Init(newPlayer, newPlane);
					break;
				}
			}
			yield return null;
		}
	}

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        if (Network.isServer)
        {
            // Clears the leaver's buffered RPCs so joining clients do not replay them, then
            // destroys the leaver's networked objects.
            Network.RemoveRPCs(player);
            Network.DestroyPlayerObjects(player);

            if (playersInfo.ContainsKey(player))
            {
                playersInfo.Remove(player);
            }


            // With one connection left, the match stops and the server idles until the next first
            // join; otherwise the remaining planes are checked after a short delay.
            if (Network.connections.Length == 1)
            {
                dsGameManager.StopMSGame();
                myStat = ServerStat.Idle;
            }
            else if (!dsGameManager.isInEndingPanel)
            {
                StartCoroutine(CheckAndEndGameCoroutine());
            }
			
			MSOnlinePlane.CleanAllPlaneList();
        }
    }

    void StartGameLogic()
    { 
        SpawnDSGameManager();
    }

    void SpawnDSGameManager()
    {
        // Network.Instantiate in group 0 creates the manager on clients as well. dsGameManager is
        // set only here, so the connection callbacks rely on OnServerInitialized having run first.
        myDSGamemanagerObj = Network.Instantiate(dsGameManagerPrefab, Vector3.zero, Quaternion.identity, 0) as GameObject;
        dsGameManager = myDSGamemanagerObj.GetComponent<DSGameManager>();
    }

    public void CheckAndEndGame()
    {
        // The ending-panel flag keeps Update's per-frame polling from ending the same round twice.
        if (MSOnlinePlane.isAllPlanesDied && !dsGameManager.isInEndingPanel)
        {
            dsGameManager.EndMSGame();
        }
    }

    public IEnumerator CheckAndEndGameCoroutine()
    {
		// Waits half a second, then ends the round only if every plane has died and no ending
		// panel is showing.
		yield return new WaitForSeconds(0.5f);
        if (!dsGameManager.isInEndingPanel && MSOnlinePlane.isAllPlanesDied)
        {
            if (!dsGameManager.isInEndingPanel)
            {
                dsGameManager.EndMSGame();
            }
        }
    }


}

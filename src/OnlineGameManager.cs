/*
 * Runs quick-match networking for the game. The first Start in a run picks the master server and
 * NAT facilitator address, either from the region table or from a server request. StartOnlineGame
 * then runs a coroutine that finds a room and joins it, or opens an offline practice server when
 * online mode is off. A joining client spawns its plane on connect; a server spawns its plane and
 * then the game controller once planes exist. Static flags are shared across the class:
 * _isRequestingHostList holds back Network.Disconnect, and _isQuitingGame lets QuitGame act once
 * per scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class OnlineGameManager : MonoBehaviour
{
	public enum ServerRegion
	{
		SIN,
		HK,
		US,
		CN,
		Test
	}
	/// <summary>
	/// Unset keys read as 0, so the fixed hint shows on the first online game only and the loading
	/// hint after that.
	/// </summary>
	private const string PREF_FIRST_PARTY_GAME_PLAYED = "FirstPartyGamePlayed";
	/// <summary>
	/// Seconds each join attempt may take before TimeOutCoroutine gives up on that room.
	/// </summary>
	private const float SECONDS_DEDICATE_SERVER_TIMEOUT = 8f;
	/// <summary>
	/// With a value of 2, the second failed join ends the search and shows the connection-failure
	/// message.
	/// </summary>
	private const int MAX_DEDICATE_SERVER_FAIL_COUNT = 2;

	public GameObject playerPrefab;
	public GameObject onlineGameControllerPrefab;
	public ServerRegion myRegion;
	public bool useDevelopServer;
	public bool startDedicateServer = true;
	public bool autoStartGame = false;

	/// <summary>
	/// Plane spawned by this peer. It stays null until SpawnMyPlane runs, and isAllPlayersDead and
	/// UpdateCoinsGained depend on it.
	/// </summary>
	public static MSOnlinePlane myPlane = null;
	public static bool hasNewPlayer;

	private const string GAME_TYPE_NAME = "NoHumanityQuickMatch";
	private const string PREF_ONLINE_MODE = "OnlineMode";
	public static event UnityAction onlineModeToggleEvent;
	/// <summary>
	/// Stored as 1 or 0 in PlayerPrefs, so it is false until first set. The setter raises the event
	/// on every assignment, even when the value does not change.
	/// </summary>
	public static bool isOnlineMode { 
		get {
			return PlayerPrefs.GetInt(PREF_ONLINE_MODE) == 1;
		} 
		set {
			PlayerPrefs.SetInt(PREF_ONLINE_MODE, value ? 1 : 0);
			if (onlineModeToggleEvent != null) {
				onlineModeToggleEvent();
			}
		} 
	}

	/// <summary>
	/// Static, so it outlives scene loads and the address setup in Start runs once per run.
	/// </summary>
	public static bool isNetworkSetup = false;
	
	/// <summary>
	/// Used as the first part of the registered game name. It is regenerated on every Start; the
	/// int overload of Random.Range excludes the maximum.
	/// </summary>
	public static string roomName;

	private static OnlineGameManager _instance;
	private static bool _isRequestingHostList;
	private static bool _isQuitingGame;

	/// <summary>
	/// Kept so StartServer and OnConnectedToServer can stop a pending timeout before it
	/// disconnects.
	/// </summary>
	private IEnumerator _connectingTimeOutCoroutine;
	private bool _enableStartServerOnFailedConnect;
	private bool _isConnecting = false;
	private bool _isConnectionSucceed = false;

	private static bool isServerIpObtained = false;

	/// <summary>
	/// Statics persist across the NewMain reload done by QuitGame, so the quit and request flags
	/// are cleared here for the new scene.
	/// </summary>
	void Awake ()
	{
		_instance = this;
		_isQuitingGame = false;
		_isRequestingHostList = false;
		hasNewPlayer = false;
	}

	// Use this for initialization
	void Start ()
	{
		if (!isNetworkSetup) {
			if (useDevelopServer) {
				string ip = "203.0.113.1";
				switch (myRegion)
				{
					case ServerRegion.SIN:
						ip = "203.0.113.1";
						break;
					case ServerRegion.HK:
						ip = "203.0.113.2";
						break;
					case ServerRegion.US:
						ip = "203.0.113.3";
						break;
					case ServerRegion.CN:
						ip = "203.0.113.4";
						break;
					case ServerRegion.Test:
						ip = "203.0.113.5";
						break;
					default:
						ip = "203.0.113.6";
						break;
				}
				MasterServer.ipAddress = ip;
				Network.natFacilitatorIP = ip;
				MasterServer.port = 23466;
				Network.natFacilitatorPort = 50005;
			}
			GetMasterServerIp();
			isNetworkSetup = true;
		}
		// Runs on every Start, even after network setup is done, so each scene load gets a new
		// room name.
		roomName = Random.Range (0, 999999999).ToString ();
		if (startDedicateServer) {
			Application.LoadLevel ("DedicateServer");
		}
		if (autoStartGame) {
			AutoStartGame ();
		}
	}

	/// <summary>
	/// Requests the address only when none has been obtained yet, an instance exists and the
	/// develop server is off. The request carries the bundle version code.
	/// </summary>
	static void GetMasterServerIp() {
		if (!isServerIpObtained && _instance != null && !_instance.useDevelopServer) {
			ServerManager.Get ("servers/1?version=" + TrackedBundleVersion.CurrentAndroidBundleVersionCode,
				OnGetServerIpComplete, null);
		}
	}

	/// <summary>
	/// Assigns the address only when "ip" is present and valid. If not, the current address stays,
	/// isServerIpObtained stays false, and the next StartOnlineGame asks again.
	/// </summary>
	static void OnGetServerIpComplete(Hashtable ht) {
		if (ht != null && ht.ContainsKey("ip")) {
			string ip = ht["ip"] as string;
			if (!string.IsNullOrEmpty(ip) && StringHelper.IsValidIP (ip)) {
				Debug.Log ("OnlineGameManager:OnGetServerIpComplete - IP obained as " + ip);
				MasterServer.ipAddress = ip;
				Network.natFacilitatorIP = ip;
				isServerIpObtained = true;
			}
		}
	}

	/// <summary>
	/// Pausing while connected as either server or client quits back to the main scene.
	/// </summary>
	void OnApplicationPause ()
	{
		if (isOnlineMode) {
			if (Network.isServer || Network.isClient) {
				QuitGame ();
			}
		} 
	}

	/// <summary>
	/// Handles clients only, and skips a disconnect the game started itself, since QuitGame sets
	/// _isQuitingGame first. Pressing OK on either notice quits.
	/// </summary>
	void OnDisconnectedFromServer (NetworkDisconnection nd)
	{
		if (!Network.isServer && !_isQuitingGame) {
			if (nd == NetworkDisconnection.Disconnected) {
				UINoticeBoard.Show (StringHelper.Localize ("Connection to server lost, please check your internet connection."), QuitGame, "OK");
			} else {
				UINoticeBoard.Show (StringHelper.Localize ("Connection to server lost."), QuitGame, "OK");
			}
		}
	}

	/// <summary>
	/// On the server, a new player resets plane numbering and asks the ending screen to restart.
	/// </summary>
	void OnPlayerConnected (NetworkPlayer player)
	{
		if (Network.isServer) {
			MSOnlinePlane.ResetPlaneNumber ();
			hasNewPlayer = true;
			UISingleEnding.TryWaitAndRestartGame ();
		}
	}

	/// <summary>
	/// Clears the leaving player's buffered RPCs and objects, then checks half a second later
	/// whether everyone left is dead.
	/// </summary>
	void OnPlayerDisconnected (NetworkPlayer player)
	{
		if (Network.isServer) {
			Network.RemoveRPCs(player);
			Network.DestroyPlayerObjects(player);
			if (!OnlineGameController.isGameEnded) {
				StartCoroutine (CheckAndEndGameCoroutine ());
			}
		}
	}

	void OnMasterServerEvent (MasterServerEvent msEvent)
	{
		if (msEvent == MasterServerEvent.HostListReceived) {
			_isRequestingHostList = false;
		}
	}

	/// <summary>
	/// Needs _instance, which is set in Awake.
	/// </summary>
	public static void StartOnlineGame ()
	{
		if (isOnlineMode) {
			GetMasterServerIp ();
		}
		_instance.StartCoroutine (_instance.StartOnlineGameCoroutine ());
	}

	public static void StartFirstGame() {
		isOnlineMode = false;
		UIIntro.PlayIntro ();
		UIMainMenu.DoStartGameClick ();
	}

	/// <summary>
	/// Waits up to 5 unscaled seconds for a host list, pings every host, then tries open rooms from
	/// lowest lag up. If no join succeeds, it shows a reason and returns to the menu.
	/// </summary>
	IEnumerator StartOnlineGameCoroutine ()
	{
		UITop.Toggle (false, false);
		if (isOnlineMode) {
			string hint = StringHelper.Localize ("Human are the worst monsters after all...");
			if (PlayerPrefs.GetInt(PREF_FIRST_PARTY_GAME_PLAYED) == 0) {
				PlayerPrefs.SetInt (PREF_FIRST_PARTY_GAME_PLAYED, 1);
			} else {
				hint = LoadingHintManager.hint;
			}
			UITopText.Set (string.Format ("[000000]{0}[-]", hint));
			GameManager.SetState (State.Gaming);
			UICancelConnect.Show ();
			UIMiddleText.Set (StringHelper.Localize ("Game starts in {0}s", 5));
			MasterServer.ClearHostList ();
			MasterServerRequestHostList ();
			HostData[] arr = MasterServer.PollHostList ();
			float timeoutTime = Time.unscaledTime + 5f;
			float secondLeft = 5f;
			// Countdown example: with 3.2 seconds left, CeilToInt shows 4.
			while (arr.Length == 0 && (secondLeft = timeoutTime - Time.unscaledTime) > 0f) {
				UIMiddleText.Set (StringHelper.Localize ("Game starts in {0}s", Mathf.CeilToInt (secondLeft)));
				yield return null;
				arr = MasterServer.PollHostList ();
			}
			// A list that has not come by now is given up, so a later quit disconnects again.
			_isRequestingHostList = false;
			int numFailed = 0;
			bool isAllRoomFull = false;
			if (arr.Length > 0) {
				// Ignores the comment field, so rooms marked Close count as open here. The loop
				// below skips them, which leads to the no-room message.
				isAllRoomFull = IsAllRoomFull(arr);
				if (!isAllRoomFull) {
					UIMiddleText.Set (StringHelper.Localize ("A room is found, entering the party..."));

					List<HostData> hostList = arr.ToList ();
					List<HostDataPlus> hostsLag = new List<HostDataPlus> ();
					foreach (HostData h in hostList) {
						HostDataPlus hp = new HostDataPlus (h);
						hostsLag.Add (hp);
						hp.PingHost ();
					}
					// Pings are all sent first, and latency is read after the 2-second wait, so
					// every host is measured over the same window.
					yield return new WaitForSeconds (2);
					foreach (HostDataPlus hp in hostsLag) {
						hp.SetLatency ();
					}
					hostsLag = hostsLag.OrderBy (item => item.lag).ToList ();

					for (int i = 0; i < hostsLag.Count; ++i) {
						if (hostsLag [i].myHostData.connectedPlayers < hostsLag [i].myHostData.playerLimit && 
							hostsLag [i].myHostData.comment != "Close") {
							string hostUDID = string.Empty;
							string[] subStrings = hostsLag [i].myHostData.gameName.Split (new char[]{ '-' });
							if (subStrings != null && subStrings.Length > 0) {
								hostUDID = subStrings [0];
							}

							// Each attempt gets its own timeout coroutine.
							_connectingTimeOutCoroutine = TimeOutCoroutine (SECONDS_DEDICATE_SERVER_TIMEOUT);
							StartCoroutine (_connectingTimeOutCoroutine);
					
							UIMiddleText.Set (StringHelper.Localize ("A room is found, entering the party..."));
							JoinServer (hostsLag [i].myHostData);
							// These flags are set in the same frame as JoinServer. The connect
							// callbacks arrive in later frames, after the loop below starts
							// waiting.
							_enableStartServerOnFailedConnect = true;
							_isConnecting = true;
							_isConnectionSucceed = false;
							// OnConnectedToServer or TimeOutCoroutine clears _isConnecting and
							// so releases this loop.
							while (_isConnecting) {
								yield return null;
							}
							if (_isConnectionSucceed) {
								yield break;
							}
							// Example: the first failure shows a message and waits 1 second before
							// the next room; the second failure breaks out.
							numFailed++;
							if (numFailed >= MAX_DEDICATE_SERVER_FAIL_COUNT) {
								break;
							}
							UIMiddleText.Set (StringHelper.Localize ("Connection timed out, trying another room."));
							yield return new WaitForSeconds (1);
						}
					}
				}
			}

			UICancelConnect.Hide ();
			MasterServer.ClearHostList ();
			// Full rooms take priority over the failure count in choosing the message.
			if (isAllRoomFull) {
				UIMiddleText.Set (StringHelper.Localize ("All rooms are currently full, please try again later."));
			} else if (numFailed >= MAX_DEDICATE_SERVER_FAIL_COUNT) {
				UIMiddleText.Set (StringHelper.Localize ("Connection to server failed, please check your internet connection."));
			} else {
				UIMiddleText.Set (StringHelper.Localize ("No room is available, please try again later."));
			}
			numFailed = 0;
			yield return new WaitForSeconds (2);
			UITopText.DoHide ();
			UIMiddleText.DoHide ();
			UIMainMenu.DoShow ();
		} else {
			GameManager.SetState (State.Gaming);
			StartPractice ();
		}
	}

	public void MasterServerRequestHostList ()
	{
		MasterServer.RequestHostList (GAME_TYPE_NAME);
		// Set after the request and cleared by HostListReceived or when the quick match stops
		// waiting.
		_isRequestingHostList = true;
	}

	/// <summary>
	/// Opens a 3-connection NAT server on port 25000. Stopping the timeout keeps it from
	/// disconnecting this new server. The room registers as roomName-name, with the world index as
	/// its comment.
	/// </summary>
	public void StartServer ()
	{
		UIMainMenu.HideMenus ();
		if (_connectingTimeOutCoroutine != null) {
			StopCoroutine (_connectingTimeOutCoroutine);
		}
		Network.maxConnections = 3;
		Network.InitializeServer (3, 25000, true);
		int mapId = ExpansionManager.curActiveWorldIndex;
		string myName = string.Empty;
		if (!string.IsNullOrEmpty (ScoreManager.myName) && ScoreManager.myName != "You") {
			myName = ScoreManager.myName;
		} else {
			// Range is 1 to 98, since the int maximum is excluded.
			myName = "Player" + Random.Range (1, 99).ToString ();
		}
		MasterServer.RegisterHost (GAME_TYPE_NAME, 
			roomName + "-" + myName,
			mapId.ToString());
	}

	/// <summary>
	/// Zero connections and no NAT. The "Close" comment makes the quick-match loop pass this host
	/// over.
	/// </summary>
	public void StartPractice ()
	{
		ExpansionManager.ChangeWorld (ExpansionManager.curActiveWorldIndex, false);
		Network.maxConnections = -1;
		Network.InitializeServer (0, 25000, false);
		MasterServer.RegisterHost (GAME_TYPE_NAME, 
			roomName,
			"Close"
		);
	}

	/// <summary>
	/// Unity calls this after InitializeServer, whether StartServer or StartPractice started the
	/// server.
	/// </summary>
	void OnServerInitialized() {
		UIMiddleText.DoHide ();
		StartCoroutine (ProcessStartGameCoroutine ());
	}

	/// <summary>
	/// The controller is created only once allPlanes holds at least one plane.
	/// </summary>
	IEnumerator ProcessStartGameCoroutine() {
		SpawnMyPlane ();
		while (MSOnlinePlane.allPlanes.Count <= 0) {
			yield return null;
		}
		InstantiateOnlineGameController ();
	}

	public void JoinServer (HostData hostData)
	{
		// A joining client always switches to world 0 before connecting.
		ExpansionManager.ChangeWorld (0, false);
		Network.Connect (hostData);
	}

	void OnConnectedToServer ()
	{
		UICancelConnect.Hide ();
		UIMiddleText.DoHide ();
		// Success makes the quick-match loop end the coroutine.
		_isConnectionSucceed = true;
		_isConnecting = false;
		if (_connectingTimeOutCoroutine != null) {
			StopCoroutine (_connectingTimeOutCoroutine);
		}
		SpawnMyPlane ();
	}

	/// <summary>
	/// Acts only if the attempt is still pending: it disconnects, waits 0.2 seconds, then releases
	/// the loop as a failure.
	/// </summary>
	IEnumerator TimeOutCoroutine (float duration)
	{
		yield return new WaitForSeconds (duration);
		if (_enableStartServerOnFailedConnect) {
			DisconnectMasterServer ();
			yield return new WaitForSeconds (0.2f);
			_enableStartServerOnFailedConnect = false;

			_isConnectionSucceed = false;
			_isConnecting = false;
		}
	}

	private void SpawnMyPlane ()
	{
		// Network.Instantiate in group 0 so every peer gets the plane. Without a custom player
		// name, the flyer's localized name is used.
		GameObject myPlaneGo = Network.Instantiate (playerPrefab, Vector3.zero, Quaternion.identity, 0) as GameObject;
		ScreenshotCamera.SetTarget (myPlaneGo.transform);
		myPlane = myPlaneGo.GetComponent<MSOnlinePlane> ();
		string name = "You";
		if (!string.IsNullOrEmpty (ScoreManager.myName) && ScoreManager.myName != "You") {
			name = ScoreManager.myName;
		} else {
			name = FlyerSkinManager.currentFlyerItem.localizedName;
		}
		myPlane.RPCSetUpAttributes (0, FlyerSkinManager.currentFlyerItem.id, name, 
			myPlane.number, WeaponManager.currentWeaponItem.id, KillManager.totalKill, 
			FlyerSkinManager.currentFlyerItem.isComboAvaliable);
	}

	private void InstantiateOnlineGameController ()
	{
		Network.Instantiate (onlineGameControllerPrefab, Vector3.zero, Quaternion.identity, 0);
		OnlineGameController.StartGame ();
	}

	public IEnumerator CheckAndEndGameCoroutine ()
	{
		yield return new WaitForSeconds (0.5f);
		// Rechecked after the delay because the game may have ended meanwhile.
		if (!OnlineGameController.isGameEnded && isAllPlayersDead) {
			OnlineGameController.EndGame ();
		}
	}

	/// <summary>
	/// False when this peer has no plane. After syncing the list, it returns true when no non-null
	/// plane is Gaming, which includes an empty list.
	/// </summary>
	public static bool isAllPlayersDead {
		get {
			if (myPlane == null) {
				return false;
			}
			myPlane.SyncCleanAllPlaneList ();
			foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
				if (plane != null && plane.myStats == PlaneStats.Gaming) {
					return false;
				}
			}
			return true;
		}
	}

	public int GetAlivePlayersCount {
		get {
			int playerCount = 0;
			foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
				if (plane != null && plane.myStats == PlaneStats.Gaming) {
					playerCount++;
				}
			}
			return playerCount;
		}
	}

	/// <summary>
	/// An empty array returns true, but the caller only passes non-empty ones.
	/// </summary>
	bool IsAllRoomFull (HostData[] hostList)
	{
		for (int i = 0; i < hostList.Length; ++i) {
			if (hostList [i].connectedPlayers < hostList [i].playerLimit) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Does nothing before a plane exists.
	/// </summary>
	public static void UpdateCoinsGained (int num)
	{
		if (myPlane == null) {
			return;
		}
		myPlane.UpdateTotalCoinsAward (num);
	}

	// Quit game
	public static void QuitGame ()
	{
		// Pause, disconnect notices and other callers may all reach here; only the first call acts
		// until Awake clears the flag.
		if (!_isQuitingGame) {
			_isQuitingGame = true;
			DisconnectMasterServer ();
			MSOnlinePlane.allPlanes.Clear ();
			AudioManager.StopActionMusic ();
			SceneManager.LoadScene ("NewMain");
		}
	}

	/// <summary>
	/// Marks this peer's plane as dying first. A server then stops accepting connections and
	/// registers the room as "Closed" before unregistering.
	/// </summary>
	public static void DisconnectMasterServer ()
	{
		if (myPlane != null) {
			myPlane.RPCDoDying (false);
		}

		if (Network.isServer) {
			Network.maxConnections = -1;
			// Network.Disconnect is skipped while a host list request is pending;
			// _isRequestingHostList is cleared by HostListReceived in OnMasterServerEvent or when
			// the quick match stops waiting for the list.
			if (!_isRequestingHostList) {
				Network.Disconnect ();
			}
			MasterServer.RegisterHost (GAME_TYPE_NAME, 
				roomName,
				"Closed");
			MasterServer.UnregisterHost ();
		} else {
			if (!_isRequestingHostList) {
				Network.Disconnect ();
			}
		}
	}

	public void AutoStartGame ()
	{
		StartCoroutine (AutoStartGameCoroutine ());
	}

	IEnumerator AutoStartGameCoroutine ()
	{
		// Waits 3 seconds, then starts the game as if the start button were clicked.
		yield return new WaitForSeconds (3);
		UIMainMenu.DoStartGameClick ();
	}
}

/*
 * Runs a networked multiplayer round from the server side. StartMSGame clears the previous round
 * on clients, resets the planes, spawns an enemy spawner and broadcasts the player count.
 * EndMSGame removes the spawner, credits the top scorer with a win, shows the ending panel and
 * counts down before CheckRestartGame begins a new round if any plane remains. Each Sync method
 * sends one same-named RPC through the NetworkView fetched in Start, so Start must run before any
 * Sync call. The static startTime and endTime back gameTime and gameScore; the server sets them
 * directly and clients set them through RPCs.
 */
using UnityEngine;
using System.Collections;

public class DSGameManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to whichever instance woke last; there is no duplicate
	/// check.
	/// </summary>
	public static DSGameManager instance = null;

	private NetworkView _myNV;
	public bool isInEndingPanel {
		get {
			return _isInEndingPanel;
		}
		private set {
			_isInEndingPanel = value;
		}
	}

	public GameObject enemySpawnerPrefab;
	public GameObject myEnemySpawner;

	[SerializeField]
	private bool _isInEndingPanel;

	public int gameRoundPlayerCount;
	public int serverShipItemId;
	public int serverWorldIndex;

	public bool isSingleGame = true;
	private bool isWorldSetted;

	private static float startTime;
	private static float endTime;

	public static MSOnlinePlane lastWinner {
		get {
			// Returns null when the list is missing or empty; otherwise it scans every plane for
			// the highest score.
			if (MSOnlinePlane.allPlanes == null || MSOnlinePlane.allPlanes.Count < 1) {
				return null;
			}

			_lastWinner = MSOnlinePlane.allPlanes [0];
			foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
				// Only a strictly greater score replaces the current pick, so ties go to the
				// earlier plane; scores 5, 8, 8 pick the second plane.
				if (plane.score > _lastWinner.score) {
					_lastWinner = plane;
				}
			}
			
			return _lastWinner;
		}
	}

	public static float gameTime {
		get {
			return Time.time - startTime;
		}
	}

	public static float gameScore {
		get {
			// Length of the last finished round, e.g. start 10 and end 70 give 60; read after a
			// new start but before its end, endTime still holds the old value and the result can
			// be negative.
			return endTime - startTime;
		}
	}

	private static MSOnlinePlane _lastWinner;
	
	private void Awake()
	{
		instance = this;
	}

	void Start () {
		_myNV = GetComponent<NetworkView>();
		if (_myNV == null) {
			Debug.LogError ("DSGameManager:Start - Cannot get NetworkView, check prefab for the missing component.");
		}

		// Marks the game as multiplayer when the view isn't owned locally; StartMSGame later
		// recomputes the flag from the plane count.
		if (!_myNV.isMine) {
			isSingleGame = false;
		}
	}

	// Handle back key behaviours
	void Update() {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			UIMessageBox.ShowDecisionBox(
				StringHelper.Localize("Are you sure to quit the current game?"),
				StringHelper.Localize("OK"),
				OnlineGameManager.QuitGame,
				StringHelper.Localize("Cancel"),
				null);
		}
	}

	#region Server side method calls
	[SerializeField]
	private bool _debugMode;

	public void StartMSGame() {
		if (_debugMode) {
			Debug.Log ("DSGameManager:StartMSGame()");
		}

		// Clients drop the previous round's enemies and ending panel before the restart RPC sets
		// their new start time and state.
		SyncDespawnAllEnemy ();
		SyncHideEndingPanel ();

		MSOnlinePlane.ResetPlaneNumber ();
		SyncPrepareRestartLanGame ();

		startTime = Time.time;

		// Win counts carry over between rounds and are reset only when a player has joined since
		// the last round.
		if (DedicateServer.hasNewPlayer) {
			ResetRounds ();
			DedicateServer.hasNewPlayer = false;
		}

		foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes) {
			opc.ServerResetOnlinePlane ();
		}

		myEnemySpawner = Network.Instantiate (enemySpawnerPrefab, Vector3.zero, Quaternion.identity, 0
		                                      ) as GameObject;

		// More than one plane makes the round multiplayer, which later lets EndMSGame credit a
		// win.
		if (MSOnlinePlane.allPlanes.Count > 1) {
			isSingleGame = false;
		} else {
			isSingleGame = true;
		}

		// RPCMode.All makes the server run RPCSetPlayerCount too; its single-player check then
		// does nothing on the server.
		SyncSetPlayerCount(MSOnlinePlane.allPlanes.Count);
		SyncToggleEmotion (true);

		isInEndingPanel = false;
	}

	public void StopMSGame() {
		if (_debugMode) {
			Debug.Log ("DSGameManager:StopMSGame()");
		}

		// Cancels a pending ServerEndLanGameCoroutine so its countdown cannot restart the game
		// after a stop.
		StopAllCoroutines ();

		if (myEnemySpawner != null) {
			myEnemySpawner.GetComponent<MSOnlineEnemySpawner>().DestroyWeaponLoot();

			Network.Destroy(myEnemySpawner);
			myEnemySpawner = null;
		}

		isInEndingPanel = false;
	}

	public void EndMSGame() {
		if (_debugMode) {
			Debug.Log ("DSGameManager:EndMSGame()");
		}

		isInEndingPanel = true;

		if (myEnemySpawner != null) {
			myEnemySpawner.GetComponent<MSOnlineEnemySpawner>().DestroyWeaponLoot();

			NetworkView netView = myEnemySpawner.GetComponent<NetworkView>();
			if (netView != null) {
				// Clears RPCs buffered for the spawner's view so they aren't replayed to players
				// who connect later.
				Network.RemoveRPCs(netView.viewID);
			}

			Network.Destroy(myEnemySpawner);
			myEnemySpawner = null;
		}
																						  
		SyncPrepareEndMSGame ();

		StartCoroutine(ServerEndLanGameCoroutine());
	}

	private const float DELAY_ENDING_PANEL_SHOW = 1.2f;

	IEnumerator ServerEndLanGameCoroutine()
	{		
		// The winner is found and credited before the plane list is cleaned; a single-player round
		// adds no win.
		if (!isSingleGame && lastWinner != null) {
			int winCounts = lastWinner.totalWinCount + 1;
			lastWinner.RPCSetWinRounds(winCounts);
		}

		MSOnlinePlane.CleanAllPlaneList ();

		foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes) {
			opc.ServerHideAllPlane ();
			opc.RPCCleanAllPlaneList();
		}

		SyncSetEndTimer ();
		endTime = Time.time;

		SyncToggleEmotion (false);

		yield return new WaitForSeconds (DELAY_ENDING_PANEL_SHOW);

		SyncShowEndingPanel ();
		// Sends 3, 2, 1 one second apart, and each client localizes the format with that number.
		for (int i=3; i>0; i--) {
			SyncShowBottomText("Game restarts in {0}s", i);
			yield return new WaitForSeconds(1);
		}
		SyncShowBottomText(string.Empty, 0);
		// Reset before restarting; StartMSGame sets it again from the plane count.
		isSingleGame = false;

		CheckRestartGame ();
	}

	public void CheckRestartGame()
	{
		if (_debugMode) {
			Debug.Log ("DSGameManager:CheckRestartGame()");
		}

		// If there is no player left, do not re-start the game.
		if (MSOnlinePlane.allPlanes.Count < 1) {
			return;
		}

		StartMSGame ();
	}

	public void ResetRounds()
	{
		if (_debugMode) {
			Debug.Log ("DSGameManager:ResetRounds()");
		}
		foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes) {
			opc.RPCResetWinRounds();
		}
	}
	#endregion

	#region RPC methods

	private void PrepareRestartLanGame() {
		// The server skips this because StartMSGame already sets its own start time.
		if (Network.isServer) {
			return;
		}

		AudioManager.PlayActionMusic ();

		ObjectsGenerator.Reset ();

		startTime = Time.time;
		GameManager.SetStart (true);
		GameManager.SetState (State.Gaming);

		UIMiddleText.DoHide();
	}
	
	private void SyncPrepareRestartLanGame() {
		// RPCMode.Others sends only to the other peers, never back to the server.
		_myNV.RPC("RPCPrepareRestartLanGame" , RPCMode.Others);
	}

	[RPC]
	public void RPCPrepareRestartLanGame() {
		PrepareRestartLanGame ();
	}

	//---

	private void SyncPrepareEndMSGame() {
		_myNV.RPC("RPCPrepareEndMSGame" , RPCMode.Others);
	}
	
	[RPC]
	public void RPCPrepareEndMSGame() {
		AudioManager.StopActionMusic ();
		
		CoinsGenerator.DespawnAllCoins ();
	}

	//---
	private void SyncDespawnAllEnemy() {
		_myNV.RPC("RPCDespawnAllEnemy" , RPCMode.Others);
	}
	
	[RPC]
	public void RPCDespawnAllEnemy() {
		ObjectsGenerator.ClearScreen ();
	}

	//---

	private void SyncShowEndingPanel() {
		_myNV.RPC("RPCShowEndingPanel" , RPCMode.Others);
	}
	
	[RPC]
	public void RPCShowEndingPanel() {
		UIMultiEnding.Show ();
	}

	//---

	private void SyncHideEndingPanel() {
		_myNV.RPC("RPCHideEndingPanel" , RPCMode.Others);
	}
	
	[RPC]
	public void RPCHideEndingPanel() {
		UIMultiEnding.Hide ();

		RobotMaker.DestroyAllRobots ();
	}

	//---

	private void SyncSetEndTimer() {
		_myNV.RPC("RPCSetEndTimer" , RPCMode.Others);
	}
	
	[RPC]
	public void RPCSetEndTimer() {
		GameManager.SetState (State.LanGameEnding);
		// Each client records the end on its own clock, so gameScore is measured locally.
		endTime = Time.time;
	}

	//---

	private void SyncSetGameWorld(int shipId, int worldId) {
		// Buffered so clients that connect later also receive the ship and world choice.
		_myNV.RPC("RPCSetGameWorld" , 
		          RPCMode.OthersBuffered, 
		          shipId, 
		          worldId);
	}

	[RPC]
	public void RPCSetGameWorld(int shipId, int worldId) {
		serverShipItemId = shipId;
		serverWorldIndex = worldId;

		FlyerItem shipItem = FlyerDatabase.GetItem (serverShipItemId);
		if (shipItem == null) {
			Debug.LogWarning (string.Format ("DSGameManager:OnStartClient - Ship item not found for serverShipItemId={0}",
			                               serverShipItemId));
			return;
		}
		FlyerSkinManager.SetCurrentFlyerSkin (FlyerDatabase.GetItem (serverShipItemId), true);
		if (UnityStandardAssets.Network.LobbyManager.isTVOSConnection) {
			TVOSClientController.SetShipSprite(FlyerSkinManager.currentFlyerItem.sprite);
		}

		ExpansionManager.ChangeWorld (serverWorldIndex, false);
		
		// Only the server forwards the choice, after applying it locally, so clients don't send it
		// on again.
		if (Network.isServer) {
			SyncSetGameWorld(shipId, worldId);
		}
	}
	
	//---

	private void SyncShowBottomText(string text, int i) {
		_myNV.RPC("RPCShowBottomText" , RPCMode.Others, text, i);
	}

	[RPC]
	public void RPCShowBottomText(string txt, int i) {
		// The localized text is wrapped in color tags that render it white.
		UIBottomText.Set (string.Format(
			"[FFFFFF]{0}[-]",
			StringHelper.Localize(txt, i)));
	}

	[RPC]
	public void RPCShowBottomTextPeriod(string txt, float duration) {
		UIBottomText.SetDuration (txt, duration);
	}

	public void BroadcastBottomText(string txt, float duration) {
		_myNV.RPC("RPCShowBottomTextPeriod" , RPCMode.Others, txt, duration);
	}

	[RPC]
	public void RPCShowTopTextDuration(string info, float duration) {
		UITopText.SetDuration (info, duration);
	}

	public void BroadcastTopText(string info, float duration) {
		_myNV.RPC("RPCShowTopTextDuration" , RPCMode.Others, info, duration);
	}

	private void SyncToggleEmotion(bool isShown) {
		_myNV.RPC("RPCToggleEmotion" , RPCMode.Others, isShown);
	}
	
	[RPC]
	public void RPCToggleEmotion(bool isShown) {
		if (isShown) {
			UIEmotions.Show ();
		} else {
			UIEmotions.Hide ();
		}
	}

	//---

	private void SyncSetPlayerCount(int num) {
		_myNV.RPC("RPCSetPlayerCount" , RPCMode.All, num);
	}
	
	[RPC]
	public void RPCSetPlayerCount(int num) {
		gameRoundPlayerCount = num;

		// Called directly rather than as an RPC, so it runs on every peer that receives the count.
		RPCTriggerSinglePlayer ();
	}

	[RPC]
	public void RPCTriggerSinglePlayer() {
		if (!Network.isServer) {
			// A count of 1 on a client shows a waiting message and calls GenerateSingleGameRobot
			// with 3; any other count hides the top text.
			if (gameRoundPlayerCount == 1) {
				UITopText.Set (string.Format(
					"[000000]{0}[-]",
					StringHelper.Localize("Other players will join shortly.")));

				RobotMaker.GenerateSingleGameRobot(3);

			} else {
				UITopText.DoHide ();
			}
		}
	}
	#endregion


	#region Action Trigger Methods
	/// <summary>
	/// These entries can be invoked from the component's context menu in the Unity editor.
	/// </summary>
	[ContextMenu("StartMSGameTrigger")]
	public void StartMSGameTrigger() {
		StartMSGame ();
	}

	[ContextMenu("EndMSGameTrigger")]
	public void EndMSGameTrigger() {
		EndMSGame ();
	}

	[ContextMenu("RestartLanGame")]
	public void RestartLanGame() {
		CheckRestartGame ();
	}
	#endregion
}

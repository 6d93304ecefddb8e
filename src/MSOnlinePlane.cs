/*
 * Represents one player's plane in an online match and keeps its copies in step across peers
 * through NetworkView RPCs. Its status and two weapon displays sit behind setters that raise
 * change events for listeners. The static allPlanes list, filled in Start and purged of destroyed
 * entries by CleanAllPlaneList, backs the alive counts other code reads. Only the owning peer
 * judges a plane's collisions and death; the server handles loot pickup, numbering and resets.
 * Most RPCs apply a change locally and, only on the owner or the server, forward it to the other
 * peers, whose copies stop there.
 */
using System.Collections.Generic;
using UnityEngine;

public class MSOnlinePlane : MonoBehaviour
{

	/// <summary>
	/// Coins a killer earns per player kill, used both for the homing coins at the victim and for
	/// the killer's pop-up.
	/// </summary>
	const int KILL_PLAYER_COIN_REWARD_AMOUNT = 3;

	public event UnityEngine.Events.UnityAction dyingEvent = null;
	public event UnityEngine.Events.UnityAction initEvent = null;
	public event UnityEngine.Events.UnityAction stateChangeEvent = null;
	public event UnityEngine.Events.UnityAction weaponStateChangeEvent = null;
	public event UnityEngine.Events.UnityAction soulWeaponStateChangeEvent = null;



	public static MSOnlinePlane myPlane = null;

	[SerializeField]
	PlaneStats _myStats;

	[SerializeField]
	WeaponState _myWeaponState = WeaponState.Hide;

	[SerializeField]
	WeaponState _mySoulWeaponState = WeaponState.Hide;


	/// <summary>
	/// Like the two weapon-state properties below, every assignment raises its event, even when the
	/// value does not change.
	/// </summary>
	public PlaneStats myStats {
		get { return _myStats; } 
		private set {
			_myStats = value;
			if (stateChangeEvent != null) {
				stateChangeEvent.Invoke();
			}
		}
	}

	public WeaponState myWeaponState {
		get { return _myWeaponState; }
		private set { 
			_myWeaponState = value; 
			if (weaponStateChangeEvent != null) {
				weaponStateChangeEvent.Invoke();
			}
		}
	}

	public WeaponState mySoulWeaponState {
		get { return _mySoulWeaponState; }
		private set { 
			_mySoulWeaponState = value; 
			if (soulWeaponStateChangeEvent != null) {
				soulWeaponStateChangeEvent.Invoke();
			}
		}
	}

	public bool isWeaponEquipped {
		get{ return myWeaponState == WeaponState.Show; }
	}


	/// <summary>
	/// Planes join in Start; destroyed ones stay as null entries until CleanAllPlaneList runs,
	/// which is why the loops below check for null.
	/// </summary>
	public static List<MSOnlinePlane> allPlanes = new List<MSOnlinePlane>();

	public Color color;
	public int shipId;
	public string playerName;
	public int weaponID;
	public int totalKilled;
	public bool canActivateCombo;
	public int number;
	public int totalWinCount;
	public bool isReadyToPlay;
	public float score;

	public int totalCoinEarned;

	public int killcount;

	public MSOnlineController msController;
	public MSOnlineEmotion msEmotion;

	public bool isMine;

	/// <summary>
	/// Also true for an empty list; only planes in Gaming count as alive.
	/// </summary>
	public static bool isAllPlanesDied {
		get{ 
			foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
				if (plane != null && plane.myStats == PlaneStats.Gaming) { 
					return false;
				}
			}

			return true;
		}
	}

	/// <summary>
	/// Skips this plane, so the answer ignores its own state.
	/// </summary>
	public bool isAllOtherPlanesDied {
		get {
			foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
				if (plane != null && plane.myStats == PlaneStats.Gaming) {
					if (plane == this) 
						continue;
					return false;
				}
			}

			return true;
		}
	}

	/// <summary>
	/// Read by the enemy spawner to scale bullets and lasers.
	/// </summary>
	public static int numAlivePlanes {
		get {
			int n = 0;

			foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
				if (plane != null && plane.myStats == PlaneStats.Gaming) {
					n++;
				}
			}

			return n;
		}
	}

	/// <summary>
	/// Falls back to the database entry with id 3 when shipId has no match.
	/// </summary>
	public FlyerItem shipItem {
		get {
			FlyerItem item = FlyerDatabase.GetItem(this.shipId);
			if (item == null) {
				return FlyerDatabase.GetItem(3);					
			}
			return item;
		}
	}
	
	public Sprite shipItemSprite {
		get {
			return shipItem.sprite;
		}
	}

	NetworkView _myNV;

	Collider2D _myCollider;

	bool _justDied;

	void Awake ()
	{
		_myNV = GetComponent<NetworkView> ();
		_myCollider = GetComponent<Collider2D> ();
		// isMine is read once here; the locally owned plane becomes myPlane.
		isMine = _myNV.isMine;

		if (isMine) {
			myPlane = this;
		}
	}

	void Start ()
	{
		allPlanes.Add (this);
	}



	/// <summary>
	/// A dedicated server skips this; other peers fire initEvent, then clear win and kill counts,
	/// place the plane and hide both weapons.
	/// </summary>
	public void UpdateOnStartClient() {
		if (Network.isServer && DedicateServer.instance != null) {
			return;
		}
		if (initEvent != null) {
			initEvent.Invoke ();
		}

		totalWinCount = 0;
		killcount = 0;
		ResetPosition ();
		ToggleSoulWeapon (false);
		ToggleWeapon (false);

	}


	void Update ()
	{
		// With no connection left the plane removes itself, but the rest of this frame still runs
		// because Destroy is deferred.
		if (!Network.isClient && !Network.isServer) {
			GameObject.Destroy (gameObject);
		}

		if (Network.isServer && DedicateServer.instance != null) {
			return;
		}

		// Only the host checks ticket generation and shows the running or final time; outside
		// Gaming every peer shows -1.
		if (GameManager.curState == State.Gaming) {
			if (Network.isServer) {
				if (GameManager.isGameStarted) {
					TokenManager.CheckGenerateTicket (GameManager.gameTime, true);
					UIGamePlay.SetScore (GameManager.gameTime);
				} else {
					UIGamePlay.SetScore (GameManager.finalGameTime);
				}
			}
		} else {
			UIGamePlay.SetScore (-1.0f);
		}
	}

	public void HidePlane ()
	{
		msEmotion.HideEmotionCoroutine (0.0f);
		ToggleWeapon (false);
		ToggleSoulWeapon (false);
	}

	public void HideAllPlane ()
	{
		HidePlane ();
		_myNV.RPC ("RPCHidePlane", RPCMode.Others);
	}

	/// <summary>
	/// Unlike HideAllPlane, this leaves the plane visible on this peer.
	/// </summary>
	public void ServerHideAllPlane() {
		_myNV.RPC ("RPCHidePlane", RPCMode.Others);
	}


	void DoCollision(Collider2D coll) {
		// Only the owner judges its own collisions, so one peer decides each death.
		if (isMine) {
			Transform tr = coll.transform;
			if (myStats == PlaneStats.Gaming) {

				RobotPlaneController robotPlane = tr.GetComponent<RobotPlaneController>();
				if (robotPlane != null && robotPlane.isGaming) {
					// Pushes apart: me at (1,0) and the robot at (0,0) give myForce (0.6,0), and
					// the robot gets (-0.6,0,0).
					Vector2 myForce = new Vector2 (transform.position.x - tr.position.x, transform.position.y - tr.position.y);
					myForce *= 0.6f;
					msController.AddHitForce (myForce);

					Vector3 planeForce = -1.0f * myForce;
					robotPlane.AddHitForce (planeForce);
				}

				MSOnlinePlane plane = tr.GetComponent<MSOnlinePlane>();
				if (plane == null) {
					// Colliders tagged Player or Coin are not hazards; anything else without a
					// plane component counts as one.
					if (coll.CompareTag("Player") || coll.CompareTag("Coin")) {
						return;
					}
					MSOnlinePlane killerPlane = null;
					PVPKillerNotifier killerNotifier = coll.GetComponent<PVPKillerNotifier> ();
					if (killerNotifier != null) {
						killerPlane = killerNotifier.killerPlane;
					}

					// No killer plane means an environmental death; a hit naming this plane as
					// killer is ignored.
					if (killerPlane == null) {
						RPCDoDying ();
						StatsManager.UpdateKillerStats (coll.gameObject);
						GameAnalytics.DieEnemyEvent (ExpansionManager.curActiveWorld.ToString (), coll.gameObject.name.StripParenthesis ());
					} else if (killerPlane != this) {
						RPCDoDying (true);
						KilledByOtherPlane (killerPlane);
						WeaponItem item = WeaponDatabase.GetItem (coll.gameObject.name.StripParenthesis());
						GameAnalytics.DieWeaponEvent (item == null ? string.Empty : item.name);
					}
				} else {
					if (plane.myStats == PlaneStats.Gaming) {
						Vector2 myForce = new Vector2 (transform.position.x - tr.position.x, transform.position.y - tr.position.y);
						myForce *= 0.6f;
						msController.AddHitForce (myForce);
						Vector3 planeForce = -1.0f * myForce;
						// The opposite push goes to the other plane's copies on the other peers.
						plane._myNV.RPC ("RPCAddHitForce", RPCMode.Others, planeForce);
					}
				}
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		DoCollision (other);
		
		// The server decides loot pickup after DoCollision, so a plane that just died on the host
		// takes none.
		if (Network.isServer) {
			if (myStats != PlaneStats.Gaming) {
				return;
			}
			OnlineLootBase ret = other.GetComponent<OnlineLootBase>();
			if (ret != null) {
				ret.DoLoot (this);
			}
		}
		
		// Every peer plays the coin pickup; only the owner shows the gain pop-up.
		if (other.tag == "Coin" && other.gameObject.name.Contains ("Coin")) {
			if (myStats != PlaneStats.Gaming) {
				return;
			}
			
			if (isMine) {
				TokenManager.GenerateGainCoinPopUp (1);
			}
			other.GetComponent<Animation>().Play ("collectCoin");
		}
	}

	void DoDying (bool isKilledByPlayer = false)
	{
		// This guard makes repeated death calls harmless.
		if (myStats == PlaneStats.Died) {
			return;
		}

		// A dedicated server only records the death.
		if (Network.isServer && DedicateServer.instance != null) {
			this.myStats = PlaneStats.Died; 
			return;
		}

		// The owner ends its game and sends its final time to all peers as this plane's score.
		if (isMine) {
			GameManager.SetGameOver();
			if (!OnlineGameManager.isOnlineMode) {
				ScreenshotManager.TakeCameraScreenshot (GameText.endingScreenshotTitle, GameText.endingScreenshotContent, null);
			}
			_myNV.RPC ("RPCSetScore", RPCMode.All, GameManager.finalGameTime);
		}

		_myCollider.enabled = false;

		// The soul weapon and dropped coins appear only while another plane is still in Gaming.
		if (!isAllOtherPlanesDied) {
			ToggleSoulWeapon (true);
		}

		// Example: a player kill while holding a level 2 weapon drops 1 + 2 * 2 = 5 coins.
		int num = 1;
		if (isKilledByPlayer && isWeaponEquipped) {
			num += WeaponDatabase.GetItem (weaponID).level * 2;
		}
		if (!isAllOtherPlanesDied) {
			CoinsGenerator.SpawnMultipleCoins (transform.position, num);
		}
			
		ToggleWeapon (false);

		// Set last, so stateChangeEvent listeners see the final weapon states.
		this.myStats = (PlaneStats.Died); 
	}
	
	public static void CleanAllPlaneList() {
		MSOnlinePlane.allPlanes.RemoveAll((item) => {
			return (item == null);
		});
	}

	public void InspectMode() {
		_myCollider.enabled = false;
		this.myStats = PlaneStats.Hide;
		ToggleWeapon (false);
		ToggleSoulWeapon (false);
		if (_myNV.isMine) {
			UIMiddleText.Set (string.Format(TEXT_HEX_BLACK, StringHelper.Localize ("Waiting for other players to finish their last game.")));
		}
	}

	/// <summary>
	/// Runs on the victim owner's peer. The killer's owner gets the kill credit, the other peers
	/// spawn coins that home to the killer, and the kill texts go out.
	/// </summary>
	public void KilledByOtherPlane (MSOnlinePlane killerPlane) {
		killerPlane.NotifyKillerCountPlus ();

		// Sent on the killer's view, so the coins fly toward the killer's transform; the server
		// skips spawning them.
		killerPlane._myNV.RPC ("RPCGenerateKillLoot", RPCMode.All, transform.position, KILL_PLAYER_COIN_REWARD_AMOUNT);
		BroadcastBeKillInfo(killerPlane);
		KillManager.ResetKillingSpree ();
	}

	const string TEXT_HEX_BLUE = "[167ac6]{0}[-]";
	const string TEXT_HEX_RED = "[d02525]{0}[-]";
	const string TEXT_HEX_BLACK = "[ffffff]{0}[-]";

	/// <summary>
	/// The victim's screen shows the killer in blue and itself in red. The killer's owner sees the
	/// colors swapped, and everyone else sees both names in blue.
	/// </summary>
	public void BroadcastBeKillInfo (MSOnlinePlane killerPlane) {
		UITopText.SetDuration (StringHelper.Localize ("{0} killed {1}", string.Format (TEXT_HEX_BLUE, killerPlane.playerName), string.Format (TEXT_HEX_RED, playerName)), 2.2f);
		killerPlane.NotifyPlaneOwnerOnTopText ("{0} killed {1}", string.Format (TEXT_HEX_RED, killerPlane.playerName), string.Format (TEXT_HEX_BLUE, this.playerName));

		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
			if (plane != null && plane != killerPlane && plane != this) {
				plane.NotifyPlaneOwnerOnTopText ("{0} killed {1}", string.Format (TEXT_HEX_BLUE, killerPlane.playerName), string.Format (TEXT_HEX_BLUE, this.playerName));
			}
		}
	}

	public void ToggleWeapon(bool enable = true) {
		if (enable) {
			this.myWeaponState = (WeaponState.Show);
		} else {
			this.myWeaponState = (WeaponState.Hide);
		}
	}

	public void ToggleSoulWeapon(bool enable = true) {
		if (enable) {
			this.mySoulWeaponState = (WeaponState.Show);
		} else {
			this.mySoulWeaponState = (WeaponState.Hide);
		}
	}

	public void DoRevive() {
		this.myStats = (PlaneStats.Gaming);
	}

	/// <summary>
	/// Collisions stop until Invoke calls UnsetInvulnerable after the given seconds.
	/// </summary>
	public void SetInvulnerable (float seconds) {
		_myCollider.enabled = false;
		Invoke ("UnsetInvulnerable", seconds);
	}

	void UnsetInvulnerable ()
	{
		_myCollider.enabled = true;
	}

	/// <summary>
	/// Control is enabled only on the owning peer.
	/// </summary>
	public void Reset ()
	{
		msController.isControllable = isMine;
		this.myStats = PlaneStats.Gaming;
		_myCollider.enabled = true;
		totalCoinEarned = 0;
	}

	/// <summary>
	/// Cleans the list first so destroyed planes are not touched.
	/// </summary>
	public void ResetAllPlanePos ()
	{
		MSOnlinePlane.CleanAllPlaneList ();
		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
			plane.ResetPosition ();
		}
	}

	public void ResetPosition ()
	{
		// Offline without a dedicated server, the plane goes to the origin. Online, number picks
		// one of four slots at x ±1.5, y ±3; any other number keeps the current position.
		if (DedicateServer.instance == null && !OnlineGameManager.isOnlineMode) {
			transform.position = new Vector3 (0, 0, 0);
			return;
		}
		switch (number) {
		case 0:
			transform.position = new Vector3 (-1.5f, 3, 0);
			break;
		case 1:
			transform.position = new Vector3 (1.5f, 3, 0);
			break;
		case 2:
			transform.position = new Vector3 (-1.5f, -3, 0);
			break;
		case 3:
			transform.position = new Vector3 (1.5f, -3, 0);
			break;
		default:
			break;
		}
	}

	#region RPCs

	[RPC]
	public void RPCDoDying (bool isKilledByPlayer = false)
	{
		if (dyingEvent != null) {
			dyingEvent.Invoke ();
		}
		DoDying (isKilledByPlayer);
		if (isMine) {
			CameraShake.Shake ();
			_myNV.RPC ("RPCDoDying", RPCMode.Others, isKilledByPlayer);
			msController.isControllable = false;
		}
	}



	[RPC]
	public void RPCHidePlane ()
	{
		HidePlane ();
	}

	public static void ResetReady ()
	{
		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
			plane.isReadyToPlay = false;
		}
	}

	[RPC]
	public void RPCSetReadyToPlay ()
	{
		this.isReadyToPlay = true;
		UIEndingPanel.instance.UpdateAllReadyInfo ();
		if (isMine) {
			_myNV.RPC ("RPCSetReadyToPlay", RPCMode.Others);
		}
	}
	
	[RPC]
	public void RPCResetOnlinePlane ()
	{
		ResetPosition ();
		Reset ();
		if (Network.isServer) {
			_myNV.RPC ("RPCResetOnlinePlane", RPCMode.Others);
		}
	}
	
	[RPC]
	public void RPCServerResetOnlinePlane ()
	{
		ResetPosition ();
		Reset ();
	}
	
	public void ServerResetOnlinePlane ()
	{
		_myNV.RPC ("RPCServerResetOnlinePlane", RPCMode.All);
	}
	
	[RPC]
	public void RPCResetWinRounds ()
	{
		totalWinCount = 0;
		if (Network.isServer) {
			_myNV.RPC ("RPCResetWinRounds", RPCMode.Others);
		}
	}
	
	[RPC]
	public void RPCSetWinRounds (int wr)
	{
		totalWinCount = wr;
		if (Network.isServer) {
			_myNV.RPC ("RPCSetWinRounds", RPCMode.Others, wr);
		}
	}
	
	[RPC]
	public void RPCSetUpAttributes (int colorIndex, int spriteId, string onlinePlayerName, int myNum, int myWeaponID, int totalKillCount, bool isComboAvaliable)
	{
		if (colorIndex >= 0 && colorIndex < MatchPlayerInfo.CIRCLE_COLORS.Length) {
			this.color = MatchPlayerInfo.CIRCLE_COLORS [colorIndex];
		}
		this.shipId = spriteId;
		this.playerName = onlinePlayerName;
		name = playerName;
		this.number = myNum;
		this.weaponID = myWeaponID;
		this.totalKilled = totalKillCount;
		this.canActivateCombo = isComboAvaliable;
		UpdateOnStartClient ();
		string myHex = TEXT_HEX_BLUE;
		if (this.isMine) {
			myHex = TEXT_HEX_RED;
		}
		if (_myNV.isMine) {
			_myNV.RPC ("RPCSetUpAttributes", RPCMode.OthersBuffered, colorIndex, spriteId, onlinePlayerName, myNum, myWeaponID, totalKilled, isComboAvaliable);
		} else if (!Network.isServer) {
			UITopText.SetDuration (StringHelper.Localize ("{0} entered", string.Format(myHex, playerName)), 2.2f);
		}
	}
	
	[RPC]
	public void RPCSetMiddleText (string s)
	{
		if (Network.isServer) {
			return;
		}
		UIMiddleText.SetDuration (s, 3.0f);
	}
	
	[RPC]
	public void RPCDoRevive ()
	{
		DoRevive ();
		if (isMine) {
			_myNV.RPC ("RPCDoRevive", RPCMode.Others);
		}
	}
	
	[RPC]
	public void RPCSetNumber (int n)
	{
		this.number = n;
		if (Network.isServer) {
			_myNV.RPC ("RPCSetNumber", RPCMode.Others, n);
		}
	}
	
	[RPC]
	public void RPCInspectMode ()
	{
		InspectMode ();
		if (isMine) {
			_myNV.RPC ("RPCInspectMode", RPCMode.Others);
		}
	}
	
	[RPC]
	public void RPCToggleWeapon (bool enable)
	{
		ToggleWeapon (enable);
		if (isMine) {
			_myNV.RPC ("RPCToggleWeapon", RPCMode.Others, enable);
		}
	}

	[RPC]
	public void RPCLootWeapon () {
		ToggleWeapon (true);
		if (Network.isServer) {
			_myNV.RPC ("RPCLootWeapon", RPCMode.Others);
		}
	}

	public void SyncCleanAllPlaneList() {
		_myNV.RPC ("RPCCleanAllPlaneList", RPCMode.All);
	}

	[RPC]
	public void RPCCleanAllPlaneList()
	{
		MSOnlinePlane.CleanAllPlaneList ();
	}

	/// <summary>
	/// Reaches other peers only; RPCKillCountPlus acts only where this plane is owned.
	/// </summary>
	public void NotifyKillerCountPlus ()
	{
		_myNV.RPC ("RPCKillCountPlus", RPCMode.Others);
	}

	[RPC]
	public void RPCKillCountPlus() {
		if (isMine) {
			ProcessKillScorePlus ();
		}
	}

	/// <summary>
	/// Goes to the other peers and shows only where this plane is owned.
	/// </summary>
	public void NotifyPlaneOwnerOnTopText (string txt, string player1Name, string player2Name) {
		_myNV.RPC ("RPCNotifyPlaneOwnerOnTopText", RPCMode.Others, txt, player1Name, player2Name);
	}

	[RPC]
	public void RPCNotifyPlaneOwnerOnTopText(string txt, string player1Name, string player2Name) {
		if (isMine) {
			UITopText.SetDuration (StringHelper.Localize (txt, player1Name, player2Name), 2.2f);
		}
	}

	public void ToggleMyTopText (string s) {
		_myNV.RPC ("RPCToggleMyTopText", RPCMode.Others, s);
	}

	[RPC]
	public void RPCToggleMyTopText (string s) {
		if (isMine) {
			UITopText.Set (s);
		}
	}

	[RPC]
	void RPCSetKillCount (int count) {
		killcount = count;
	}

	[RPC]
	void RPCSetScore (float s) {
		this.score = s;
	}

	/// <summary>
	/// Owner side of a kill: count, coin pop-up and kill streak, then the new count goes to the
	/// others.
	/// </summary>
	public void ProcessKillScorePlus() {
		killcount++;
		TokenManager.GenerateGainCoinPopUp (KILL_PLAYER_COIN_REWARD_AMOUNT);
		KillManager.AddKill ();
		_myNV.RPC ("RPCSetKillCount", RPCMode.Others, killcount);
	}

	/// <summary>
	/// The server numbers planes 0 upward in list order after cleanup, relaying each number.
	/// </summary>
	public static void ResetPlaneNumber ()
	{
		if (Network.isServer) {
			MSOnlinePlane.CleanAllPlaneList ();
			for (int i = 0; i < allPlanes.Count; i++) {
				allPlanes [i].RPCSetNumber (i);
			}
		}
	}

	void OnDestroy() {
		dyingEvent = null;
		if (OnlineGameManager.isOnlineMode) {
			UITopText.SetDuration (StringHelper.Localize ("{0} left", string.Format (TEXT_HEX_BLUE, playerName)), 2.2f);
		}
	}

	[RPC]
	void RPCUpdateCoinsGained (int num) {
		this.totalCoinEarned += num;
	}

	/// <summary>
	/// Sent to All, so the sender's copy adds num too.
	/// </summary>
	public void UpdateTotalCoinsAward (int num) {
		_myNV.RPC ("RPCUpdateCoinsGained", RPCMode.All, num);
	}


	[RPC]
	public void RPCGenerateKillLoot (Vector3 pos, int num)
	{
		if (Network.isServer) {
			return;
		}

		CoinsGenerator.SpawnHomingCoins (pos, transform, num);
	}

	[RPC]
	public void RPCGenerateKillLootEvent (Vector3 pos, int num) {
		if (isMine) {
			TokenManager.GenerateGainCoinPopUp (num);
		}

		CoinsGenerator.SpawnHomingCoins (pos, transform, num);
	}

	#endregion



}

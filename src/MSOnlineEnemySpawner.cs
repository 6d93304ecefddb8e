/*
 * Drives the online match's hazards from the server. Each frame it scales bullet and laser counts
 * by match time and by how many planes are alive. It then uses RPCs to tell the other peers how
 * many bullets to keep and which seeded laser bursts to spawn. Clients build the objects
 * themselves from seeds the server sends: one shared seed in Start and one per burst. The server
 * also keeps one weapon loot in play on a fixed cadence. On clients, the only per-frame job is to
 * switch the coin maker on once its time has passed.
 */
using UnityEngine;
using System.Collections;
using System;

public class MSOnlineEnemySpawner : MonoBehaviour {

	readonly int MAX_BULLET_NUM = 100;
	readonly int MAX_LASER_NUM = 30;
	readonly int LASER_INC= 3;
	const float BULLET_GENERATE_INTERVAL = 0.5f;
	const float LASER_GENERATE_INTERVAL = 5.0f;
	const float LASER_START_DELAY = 1.0f;
	const float LASER_INTERVAL = 0.02f;

	float nextBulletEventTime;
	float _nextLaserEventTime;

	public GameObject coinMaker;

	/// <summary>
	/// Server-side source of per-burst seeds, so a whole round of bursts follows from the one seed
	/// drawn in Start.
	/// </summary>
	System.Random _myLaserRandom;
	int _laserSeed;

	const float GENERATE_INTERVAL = 7.0f;
	float nextEventTime;
	[SerializeField]
	int bulletNumOffset = 90;
	int laserCountVar = 12;
	/// <summary>
	/// Subtracted from MAX_LASER_NUM and lowered by LASER_INC after each laser event. Bursts
	/// therefore grow from 5 lasers to 8, 11 and so on, and stay at 30 once this reaches 0.
	/// </summary>
	int laserNumFix = 25;
	float eventIntervalVar = 7.0f;
	int _lanGameRounds = 3;


	/// <summary>
	/// Stays 0 unless Start sets it, so a client then enables the coin maker on its first frame.
	/// </summary>
	float enableCoinMakerTime;

	[SerializeField]
	GameObject weaponLootPrefab;
	const float WEAPON_LOOT_INTERVAL = 5.0f;
	float nextWeaponLootTime;

	public static MSOnlinePlane lastWinner;
	private static float startTime;
	private static float endTime;

	GameObject weaponLootGO;

	static MSOnlineEnemySpawner _instance = null;

	bool _isInEndGameMenu;
	int _roundsPlayed;

	[SerializeField]
	bool _debugMode;

	System.Random myRandom;


	/// <summary>
	/// The newest spawner wins: an older one is destroyed, and its OnDestroy drops any loot it
	/// still holds.
	/// </summary>
	void Awake() {
		if (_instance != null) {
			Destroy (_instance.gameObject);
		}

		_instance = this;
	}

	// Use this for initialization
	void Start () {
		nextBulletEventTime = Time.time + 1.2f;
		_nextLaserEventTime = Time.time + LASER_START_DELAY;
		// The int overload of Range excludes the max, so the seed lies in 0..999.
		_laserSeed = UnityEngine.Random.Range (0, 1000);
		_myLaserRandom = new System.Random (_laserSeed);
		nextEventTime = Time.time + GENERATE_INTERVAL;
		nextWeaponLootTime = Time.time + WEAPON_LOOT_INTERVAL * 0.7f;
		myRandom = new System.Random();

		// Clients seed ObjectsGenerator and CoinsGenerator with this one value, so their locally
		// generated bullets and coins match.
		if (Network.isServer) {
			GetComponent<NetworkView> ().RPC ("RPCEnableBulletLocalGeneration",RPCMode.Others, UnityEngine.Random.Range(1, 1000));
		}

		// With only one plane in the list, a client waits 5 seconds before enabling the coin
		// maker; otherwise it enables it on the next frame.
		if (MSOnlinePlane.allPlanes.Count == 1 && !Network.isServer) {
			enableCoinMakerTime = Time.time + 5.0f;
		}



	}
	
	// Update is called once per frame
	void Update () {
		if (Network.isServer) {
			SetBullets ();
			// Example: at 22 s of game time the offset is 50, so realNum is 50; with three planes
			// alive it becomes (int)(50 * 0.8) = 40. An alive count outside 2 to 4 leaves both
			// numbers unscaled.
			int realNum = MAX_BULLET_NUM - bulletNumOffset;
			int realLaserNum = MAX_LASER_NUM - laserNumFix;
			switch (MSOnlinePlane.numAlivePlanes) {
			case 1:
				break;
			case 2:
				realNum = (int)(realNum * 0.9);
				realLaserNum = (int)(realLaserNum * 0.9);
				eventIntervalVar = 7.0f;
				break;
			case 3:
				realNum = (int)(realNum * 0.8);
				realLaserNum = (int)(realLaserNum * 0.8);
				eventIntervalVar = 12.0f;
				break;
			case 4:
				realNum = (int)(realNum * 0.7);
				realLaserNum = (int)(realLaserNum * 0.7);
				eventIntervalVar = 18.0f;
				break;
			}
				
			if (Time.time > nextBulletEventTime) {
				GetComponent<NetworkView> ().RPC ("RPCSetlocalBulletNum",RPCMode.Others, realNum);
				nextBulletEventTime = Time.time + BULLET_GENERATE_INTERVAL;
			}
			if (Time.time > _nextLaserEventTime) {
				GenerateLasers (realLaserNum);
				// The clamp's upper bound is the current value, so the offset only shrinks and
				// stops at 0.
				laserNumFix = Mathf.Clamp (laserNumFix - LASER_INC, 0, laserNumFix);
				_nextLaserEventTime = Time.time + LASER_GENERATE_INTERVAL;
			}


			if (Time.time > nextWeaponLootTime) {
				// One loot at a time: one that nobody took goes as the next appears.
				DestroyWeaponLoot ();
				weaponLootGO = Network.Instantiate (weaponLootPrefab, CoinsGenerator.GetCoinSpawnPos(), Quaternion.identity, 0) as GameObject;
				// Adding to the previous deadline, not to Time.time, keeps a steady 5-second
				// cadence with the first loot at 3.5 s. If several intervals pass in one stall,
				// loot is replaced on consecutive frames until the schedule catches up.
				nextWeaponLootTime += WEAPON_LOOT_INTERVAL;
			}
		}
		else if (Time.time > enableCoinMakerTime && !coinMaker.gameObject.activeSelf) {
			coinMaker.gameObject.SetActive (true);
		}
	}

	// A loot made in the frame that ends the round goes with the spawner.
	void OnDestroy ()
	{
		DestroyWeaponLoot ();
	}

	public void DestroyWeaponLoot ()
	{
		// Only the server ever assigns weaponLootGO, and Unity's null check is also true once that
		// object has been destroyed.
		if (Network.isServer && weaponLootGO != null) {
			weaponLootGO.GetComponent<OnlineLootBase> ().DestorySelf ();
		}
	}

	/// <summary>
	/// The bullet cap (100 minus the offset) rises from 20 just after 5 s to 100 after 60 s. Before
	/// 5 s the offset keeps its current value, 90 by default.
	/// </summary>
	void SetBullets () {
		if (Network.isServer) {
			if (DSGameManager.gameTime > 70.0f) {
				bulletNumOffset = 0; // 100 spawns
			} else if (DSGameManager.gameTime > 60.0f) {
				bulletNumOffset = 0; // 100 spawns
			} else if (DSGameManager.gameTime > 55.0f) {
				bulletNumOffset = 10; // 90 spawns
			} else if (DSGameManager.gameTime > 50.0f) {
				bulletNumOffset = 10; // 90 spawns
			} else if (DSGameManager.gameTime > 45.0f) {
				bulletNumOffset = 20; // 80 spawns
			} else if (DSGameManager.gameTime > 40.0f) {
				bulletNumOffset = 20; // 80 spawns
			} else if (DSGameManager.gameTime > 35.0f) {
				bulletNumOffset = 30; // 70 spawns
			} else if (DSGameManager.gameTime > 30.0f) {
				bulletNumOffset = 30; // 70 spawns
			} else if (DSGameManager.gameTime > 25.0f) {
				bulletNumOffset = 40; // 60 spawns
			} else if (DSGameManager.gameTime > 20.0f) {
				bulletNumOffset = 50; // 50 spawns
			} else if (DSGameManager.gameTime > 15.0f) {
				bulletNumOffset = 60; // 40 spawns
			} else if (DSGameManager.gameTime > 10.0f) {
				bulletNumOffset = 70; // 30 spawns
			} else if (DSGameManager.gameTime > 5.0f) {
				bulletNumOffset = 80; // 20 spawns
			}
		}
	}

	public void GenerateLasers (int genNum)
	{
		StartCoroutine (GenerateLaserCoroutine (genNum));
	}

	/// <summary>
	/// Sends one seed per laser, spaced by LASER_INTERVAL; WaitForSeconds resumes on a frame, so at
	/// most one burst leaves per frame. Seeds come from _myLaserRandom in order, so every receiving
	/// peer gets the same sequence.
	/// </summary>
	public IEnumerator GenerateLaserCoroutine (int genNum)
	{
		for (int i = 0; i < genNum; i++) {
			int randomSeed = _myLaserRandom.Next ();
			GetComponent<NetworkView> ().RPC ("RPCOnlineBrustGenerate",RPCMode.Others, randomSeed);
			yield return new WaitForSeconds (LASER_INTERVAL);
		}
	}

	/// <summary>
	/// Does nothing when no spawner has awoken; otherwise the component goes on the current
	/// instance.
	/// </summary>
	public static void AddCoinMaker() {
		if (_instance != null) {
			_instance.gameObject.AddComponent<CoinMaker> ();
		}
	}

	// RPCs below -----------------------------



	[RPC]
	void RPCEnableBulletLocalGeneration(int seed) {
		ObjectsGenerator.SetOnlineRandom (seed);
		CoinsGenerator.SetOnlineRandom (seed);
	}




	[RPC]
	void RPCSetlocalBulletNum(int n) {
		ObjectsGenerator.SetOnlineMaxBullets (n);
	}

	[RPC]
	void RPCOnlineBrustGenerate(int seed) {
		// Each call spawns a single-laser burst from its seed.
		ObjectsGenerator.SpawnOnlineLaserBurst (seed, 1);
	}

	[RPC]
	void RPCOnlineGenerateEvent(int eventId) {
		ObjectsGenerator.SpawnBoss (eventId);
	}

	[RPC]
	void RPCSetBullet(int bulletNumOffSet, float multiplier) {
		ObjectsGenerator.SetBullet (bulletNumOffSet, multiplier);
	}







	
}

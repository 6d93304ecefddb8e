using UnityEngine;
using System.Collections.Generic;

public class RobotMaker : MonoBehaviour {

	public static RobotMaker instance;
	public GameObject robotPrefab;
	public List<GameObject> allRobots;

	/// <summary>
	/// Ranks that ordinary bots draw from. Random.Range with int bounds excludes the upper bound,
	/// so Length-1 means rank 55 is never chosen here.
	/// </summary>
	private int[] allRank = { 15, 25, 35, 45, 55 };

	private List<int> shipIds = new List<int>();
	private int lowLvBot1;
	private int lowLvBot2;
	private int highLvBot;

	private List<Vector3> posList = new List<Vector3>();


	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Init
	/// </summary>
	void Start()
	{
		allRobots = new List<GameObject>();

		// Fills shipIds with three entries, so posList and shipIds both hold three items before
		// any robot is generated.
		ResetPlaneIDs();

		posList.Add(new Vector3(1.5f, -3f, 0.0f));
		posList.Add(new Vector3(-1.5f, -3f, 0.0f));
		posList.Add(new Vector3(1.5f, 3f, 0.0f));
	}

	/// <summary>
	/// Generate the amount of robot planes according to the number of real player
	/// </summary>
	public static void GenerateSingleGameRobot(int num)
	{
		if (instance == null) {
			return;
		}

		// About 15% of calls reroll the ship set; otherwise bots keep the ships from the previous
		// round.
		if (Random.value > 0.85f)
		{
			instance.ResetPlaneIDs ();
		}

		// Keeps num in 0..3 to match the three spawn positions. For example, 5 becomes 1 and 4
		// becomes 0, which means no robots.
		num %= 4;

		for (int i = 0; i < num; i++) {
			// The last robot spawned is always the high-level one and takes the last ship id,
			// which is drawn from rank 45 or 55.
			if (i == num - 1) {
				GenerateRobot (instance.posList [i], instance.shipIds [instance.shipIds.Count - 1], true);
			} else {
				GenerateRobot (instance.posList [i], instance.shipIds [i], false);
			}
		}
	}

	/// <summary>
	/// Generate the single robot according to given position
	/// </summary>
	public static void GenerateRobot(Vector3 pos, int shipId, bool isHighLv)
	{
		GameObject robotGO = Instantiate (instance.robotPrefab, pos, Quaternion.identity) as GameObject;
		RobotPlane rp = robotGO.GetComponent<RobotPlane> ();

		// SetShip runs after SetHighLevel, so the ship picked in SetHighLevel is overwritten by
		// shipId.
		rp.SetHighLevel (isHighLv);
		rp.SetShip (shipId);

		// rp has already been dereferenced on the two lines above, so this check never prevents a
		// null access there.
		if (rp != null) {
			rp.Init ();
		}

		instance.allRobots.Add (robotGO);
	}

	/// <summary>
	/// Called by OnlineWeaponLoot.NotifyRemoveWeapon
	/// This method will find the nearest robot and give this weapon loot to him/her
	/// </summary>
	public static void NotifyWeaponLoot(Transform weaponLootTran)
	{
		if(instance != null){
			RobotPlaneController robotController = null;

			foreach (GameObject go in instance.allRobots) {
				RobotPlaneController curRobotController = go.GetComponent<RobotPlaneController> ();
				// The first unarmed robot in play is the candidate. Later ones replace it only if
				// they are unarmed, in play and closer.
				if (robotController == null && curRobotController != null && !curRobotController.isWeaponEquipped && curRobotController.isGaming) {
					robotController = curRobotController;
					continue;
				}

				if (curRobotController != null && !curRobotController.isWeaponEquipped && curRobotController.isGaming) {
					if (Vector3.Distance (curRobotController.transform.position, weaponLootTran.position)
						< Vector3.Distance (robotController.transform.position, weaponLootTran.position))
					{
						robotController = curRobotController;
					}
				}
			}

			if (robotController != null) {
				robotController.SetWeaponLootTransform (weaponLootTran);
			}
		}
	}

	public void ResetPlaneIDs()
	{
		shipIds.Clear ();

		// Index 0..3 gives ranks 15 to 45. The third id is always rank 45 or 55 and is reserved
		// for the high-level bot.
		shipIds.Add (FlyerDatabase.GetShipItemGroupByRank (allRank [Random.Range (0, allRank.Length-1)]).GetRandomItem ().id);
		shipIds.Add (FlyerDatabase.GetShipItemGroupByRank (allRank [Random.Range (0, allRank.Length-1)]).GetRandomItem ().id);
		shipIds.Add (FlyerDatabase.GetShipItemGroupByRank (Random.value > 0.5f? 45: 55).GetRandomItem ().id);

	}

	/// <summary>
	/// Call on Round End
	/// Destroy all robots
	/// </summary>
	public static void DestroyAllRobots()
	{
		if (instance != null) {

			foreach (GameObject go in instance.allRobots) {
				RobotPlane rp = go.GetComponent<RobotPlane> ();
				if (rp != null) {
					// Switching to Hide first lets the views deactivate through stateChangeEvent
					// before the objects are destroyed.
					rp.SetMyStats(PlaneStats.Hide);
				}
			}

			foreach (GameObject go in instance.allRobots) {
				Destroy (go);
			}

			// Clearing the list keeps NotifyWeaponLoot from touching destroyed robots.
			instance.allRobots.Clear ();
		}
	}
}

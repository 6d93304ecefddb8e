/*
 * Steers a robot plane each frame while its model is Gaming. When armed it chases the local
 * player's plane; unarmed, it wanders between coin spawn points and diverts to a weapon loot
 * handed to it. A hit suspends steering and pushes the rigidbody by hitForce every frame for 0.2
 * s. Touching a weapon whose notifier has a killer plane kills the robot and drops coins. Touching
 * loot takes it and, if unarmed, arms the robot and starts the weapon hinge's motor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotPlaneController : MonoBehaviour {

	public enum ActionState{
		Idle,
		Move,
		Charing
	}

	private const float EVENT_INTERVAL = 3.0f;
	/// <summary>
	/// Motor speed for the weapon hinge, in degrees per second.
	/// </summary>
	private const float WEAPON_MOTOR = 300.0f;

	[SerializeField]
	private RobotPlane planeModel;
	[SerializeField]
	private HingeJoint2D myWeaponHinge;
	[SerializeField]
	private CircleCollider2D myCollider;

	public ParticleObject hitEffect;

	private ActionState myActionState = ActionState.Idle;

	private Transform _weaponLootTF;

	private Vector3 targetPos;
	private float nextEventTime;
	private float speed = 1.0f;
	private float step;

	private bool isHittedShip = false;
	public Vector2 hitForce;
	private Vector2 calHitForce = Vector2.zero;
	private Coroutine _hitCoroutine;

	private Transform _myTF;
	private Rigidbody2D _myRB;


	void Awake()
	{
		_myTF = transform;
		_myRB = GetComponent<Rigidbody2D> ();
	}

	/// <summary>
	/// Init
	/// </summary>
	void Start () 
	{
		// This is only the first frame's step; Update recomputes it every frame.
		step = speed * Time.deltaTime;

		// Generate the first target position
		targetPos = CoinsGenerator.GetCoinSpawnPos ();

		nextEventTime = Time.time + EVENT_INTERVAL;
	}


	void Update () 
	{
		// Robots in the Died or Hide status do not move at all.
		if (planeModel.myStats == PlaneStats.Gaming) {
			if (!isHittedShip) {
				step = speed * Time.deltaTime;

				if (planeModel.myWeaponState == WeaponState.Show) {
					Vector3 planePos = GetTargetPos ();

					// The robot holds back within 0.8 units of the player's plane. With no local
					// plane the target is the origin.
					if (Vector3.Distance (_myTF.position, planePos) > 0.8f) {
						_myTF.position = Vector3.MoveTowards (_myTF.position, GetTargetPos (), step);
					}

				} else {
					// MoveTowards returns the target itself once it is within one step, so arrival
					// is detected here and a new coin spawn point is chosen.
					if (_myTF.position == targetPos) {
						targetPos = CoinsGenerator.GetCoinSpawnPos ();
					}
					// A weapon loot handed to this robot is where it heads while the loot is there.
					if (_weaponLootTF != null && _weaponLootTF.gameObject.activeInHierarchy) {
						// After the loot disappears, targetPos stays at its last position until
						// the robot reaches it.
						targetPos = _weaponLootTF.position;
					}

					_myTF.position = Vector3.MoveTowards (_myTF.position, targetPos, step);
				}

			} else {
				// The push is not scaled by deltaTime: at 60 fps the 0.2 s window is about 12
				// frames, so the robot moves about 12 × hitForce.
				_myRB.position += hitForce;
				// The rigidbody is woken because its position is written directly rather than
				// moved by forces.
				_myRB.WakeUp();
			}
		}
	}
		

	void OnTriggerEnter2D(Collider2D other)
	{
		if (planeModel.myStats == PlaneStats.Gaming) {
			// Kill the robot when hit by other player's tail
			PVPKillerNotifier pvpkn = other.GetComponent<PVPKillerNotifier> ();
			if (pvpkn != null && pvpkn.killerPlane != null) {
				planeModel.SetMyStats (PlaneStats.Died);
				planeModel.SetWeaponStats (WeaponState.Hide);
				// Showing the soul on death is what RobotSoulWeaponView reacts to.
				planeModel.SetSoulWeaponStats (WeaponState.Show);
				// Turning off the collider stops further kills or loot pickups while the robot is
				// dead.
				myCollider.enabled = false;
				if (planeModel.isHighLevelRobot) {
					CoinsGenerator.SpawnMultipleCoins (_myTF.position, 5);
				} else {
					CoinsGenerator.SpawnMultipleCoins (_myTF.position, 2);
				}
			}

			// Equip weapon
			OnlineWeaponLoot weaponLoot = other.GetComponent<OnlineWeaponLoot> ();
			if (weaponLoot != null) {
				weaponLoot.LocalDoLoot ();
				// The loot is consumed even if the robot is already armed.
				if(planeModel.myWeaponState != WeaponState.Show){
					EquipWeapon();
				}
			}
		}
	}

	public void SetWeaponLootTransform(Transform weaponTF)
	{
		_weaponLootTF = weaponTF;
	}

	private Vector3 GetTargetPos()
	{
		if (MSOnlinePlane.myPlane == null) {
			return Vector3.zero;
		}

		return MSOnlinePlane.myPlane.transform.position;
	}

	private void EquipWeapon()
	{
		planeModel.SetWeaponStats (WeaponState.Show);

		JointMotor2D m = myWeaponHinge.motor;
		m.motorSpeed = WEAPON_MOTOR;
		myWeaponHinge.motor = m;

		myWeaponHinge.useMotor = true;
	}

	public void AddHitForce(Vector3 force)
	{
		// The Vector3 argument converts to Vector2, dropping z. A zero force replaces the current
		// push with zero, while isHittedShip stays set until the running timer ends.
		hitForce = force;
		if (hitForce != Vector2.zero) {
			isHittedShip = true;
			calHitForce = Vector2.zero;

			// A new hit restarts the timer, so an earlier hit's timer cannot cut it short.
			if (_hitCoroutine != null) {
				StopCoroutine (_hitCoroutine);
			}
			_hitCoroutine = StartCoroutine (OneSecHit ());

			if(hitEffect != null)
			{
				hitEffect.PlayEffect ();
			}
			else
			{
				Debug.LogError ("RobotPlaneController:AddHitForce - hitEffect is NULL. Check reference in scene.");
			}
		}
	}

	private IEnumerator OneSecHit()
	{
		// Despite the method's name, the push lasts 0.2 s.
		yield return new WaitForSeconds (0.2f);
		calHitForce = Vector2.zero;
		hitForce = Vector2.zero;
		isHittedShip = false;

	}

	public bool isGaming
	{
		get
		{
			return planeModel.myStats == PlaneStats.Gaming;
		}
	}

	public bool isWeaponEquipped
	{
		get{
			return planeModel.myWeaponState == WeaponState.Show;
		}
	}

}

/*
 * Creates the robot's weapon when the robot initialises and shows it only while the weapon state
 * is Show and the plane is Gaming. The rigidbody is kinematic while Died and dynamic again in
 * Gaming.
 */
using UnityEngine;

public class RobotWeaponView : MonoBehaviour {

	[SerializeField]
	private RobotPlane myPlaneModel;

	private GameObject weaponGO;

	[SerializeField]
	private Rigidbody2D myRigidbody2D;

	private void Awake()
	{
		myPlaneModel.initEvent += SetWeapon;
		myPlaneModel.weaponStateChangeEvent += ChangeInWeaponState;
		myPlaneModel.stateChangeEvent += ChangeInSwitchState;
	}

	private void OnDestroy()
	{
		myPlaneModel.initEvent -= SetWeapon;
		myPlaneModel.weaponStateChangeEvent -= ChangeInWeaponState;
		myPlaneModel.stateChangeEvent -= ChangeInSwitchState;
	}


	public bool isDebugMode = false;

	public void SetWeapon()
	{
		// The id is drawn here independently of the model's weaponID: 9 to 15 for high-level
		// robots, 1 to 7 for others, because the maximum is exclusive.
		weaponGO = Instantiate (Resources.Load<GameObject> (WeaponDatabase.GetItem (myPlaneModel.isHighLevelRobot? Random.Range(9, 16): Random.Range(1, 8)).prefabPath));
		weaponGO.transform.SetParent (transform);
		weaponGO.transform.localScale = Vector3.one;
		weaponGO.transform.localPosition = Vector3.zero;
	}

	public void ChangeInWeaponState()
	{
		// Show arriving while the robot is not Gaming leaves the weapon's active flag unchanged.
		if (myPlaneModel.myWeaponState == WeaponState.Show && myPlaneModel.myStats == PlaneStats.Gaming && weaponGO != null) {
			weaponGO.SetActive (true);
		}

		if (myPlaneModel.myWeaponState == WeaponState.Hide && weaponGO != null) {
			weaponGO.SetActive (false);
		}
	}

	public void ChangeInSwitchState()
	{
		switch (myPlaneModel.myStats) {
		case PlaneStats.Died:
			// A kinematic body is not moved by forces; Gaming restores dynamic physics, and Hide
			// leaves the setting as it is.
			myRigidbody2D.isKinematic = true;
			break;

		case PlaneStats.Hide:
			break;

		case PlaneStats.Gaming:
			myRigidbody2D.isKinematic = false;
			break;
		}
	}

}

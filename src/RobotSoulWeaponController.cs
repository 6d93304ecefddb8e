/*
 * While the robot is Died, turns this object each frame to face the first plane in
 * MSOnlinePlane.allPlanes, or the origin if that list is empty.
 */
using UnityEngine;

public class RobotSoulWeaponController : MonoBehaviour {

	[SerializeField]
	private RobotPlane myPlaneModel;

	void Update () 
	{
		if (myPlaneModel.myStats == PlaneStats.Died) {
			DoRotation ();
		}
	}


	public void DoRotation()
	{
		Vector3 targetPos = GetTargetPos ();
		Vector3 difference = targetPos - transform.position;
		difference.Normalize();      

		float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
		// Atan2 measures from +X and the sprite points along +Y, hence −90; a target straight
		// above gives 90, so the rotation is 0.
		transform.rotation = Quaternion.Euler(0f,0f,rotZ - 90);
	}

	public Vector3 GetTargetPos()
	{
		int count = MSOnlinePlane.allPlanes.Count;
		if (count >= 1) {
			return MSOnlinePlane.allPlanes[0].transform.position;
		}

		return Vector3.zero;
	}
}

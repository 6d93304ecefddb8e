/*
 * Builds a soul weapon child from the level of the robot's weapon when the robot initialises, then
 * shows or hides it as the soul weapon state changes.
 */
using UnityEngine;

public class RobotSoulWeaponView : MonoBehaviour {

	[SerializeField]
	private RobotPlane myPlaneModel;

	private GameObject soulWeapon;

	private void Awake()
	{
		// An unassigned model is skipped, so the view then never builds or toggles a soul.
		if (myPlaneModel != null) {
			myPlaneModel.initEvent += SetSoulWeapon;
			myPlaneModel.soulWeaponStateChangeEvent += ChangeInSoulWeaponState;
		}
	}

	private void OnDestroy()
	{
		if (myPlaneModel != null) {
			myPlaneModel.initEvent -= SetSoulWeapon;
			myPlaneModel.soulWeaponStateChangeEvent -= ChangeInSoulWeaponState;
		}
	}

	public void SetSoulWeapon()
	{
		// Init sets weaponID before firing initEvent, so the soul's level comes from the new id;
		// the item is used without a null check.
		Transform soulTF = SoulManager.GenerateSoulTran (WeaponDatabase.GetItem (myPlaneModel.weaponID).level, 0);
		if (soulTF != null) {
			soulWeapon = soulTF.gameObject;

			soulTF.SetParent (transform);
			soulTF.localPosition = Vector3.zero;
		} else {
			Debug.LogError ("SoulWeaponView:SetSoulWeapon - cannot generate soul weapon.");
		}
	}

	public void ChangeInSoulWeaponState()
	{
		if (soulWeapon != null) {
			if (myPlaneModel.mySoulWeaponState == WeaponState.Show) {
				soulWeapon.SetActive (true);
			} else {
				soulWeapon.SetActive (false);
			}
		} else {
			Debug.Log ("SoulWeaponView:ChangeInSoulWeaponState - soulWeapon is NULL.");
		}
	}

}

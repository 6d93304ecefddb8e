/*
 * Shows an online plane model by reacting to the model's events, which are subscribed in Awake and
 * removed in OnDestroy. On init it replaces the ship skin, builds a weapon and a soul weapon as
 * hidden children, and then deactivates itself. Status changes switch the object on or off and
 * restore full sprite alpha on Gaming. On Died they start a short coroutine that fades the sprites
 * and plays the ship's death effects. The skin's ShipCombo, when present, is passed each new
 * status. Weapon and soul visibility follow their own model events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneView : MonoBehaviour {

	[SerializeField]
	private MSOnlinePlane myPlaneModel;

	[SerializeField]
	private GameObject _circleGO;

	[SerializeField]
	private ParticleSystem _circlePS;

	private GameObject _shipSkinGO;
	private GameObject _weaponGO;
	private GameObject _soulGO;
	private SpaceShip _mySS;
	private ShipCombo _shipCombo;

	private void Awake()
	{
		// myPlaneModel must be assigned in the inspector, or both subscribing here and
		// unsubscribing in OnDestroy throw.
		myPlaneModel.initEvent += SetShipSkin;
		myPlaneModel.stateChangeEvent += ChangeInSwitchState;
		myPlaneModel.weaponStateChangeEvent += ChangeInWeaponState;
		myPlaneModel.soulWeaponStateChangeEvent += ChangeInSoulWeaponState;
	}

	private void OnDestroy()
	{

		myPlaneModel.initEvent -= SetShipSkin;
		myPlaneModel.stateChangeEvent -= ChangeInSwitchState;
		myPlaneModel.weaponStateChangeEvent -= ChangeInWeaponState;
		myPlaneModel.soulWeaponStateChangeEvent -= ChangeInSoulWeaponState;
	}

	public bool isDebugMode = false;

	public void SetShipSkin()
	{


		if (_shipSkinGO != null)
		{
			Destroy(_shipSkinGO);
		}

		// Destroy is deferred to the end of the frame, so for one frame the old skin and the new
		// one are both children.
		_shipSkinGO = FlyerSkinManager.InstantiateShip(myPlaneModel.shipItem);
		_shipSkinGO.transform.parent = transform;
		_shipSkinGO.transform.localPosition = Vector3.zero;
		_mySS = _shipSkinGO.GetComponent<SpaceShip>();
		if (_mySS != null)
		{
			_mySS.SetExplosion();
		}
		_shipCombo = _shipSkinGO.GetComponent<ShipCombo>();
		if (_shipCombo != null)
		{
			_shipCombo.SetPlayerShooter(myPlaneModel);
			_shipCombo.OnSetShipSkin();
		}

		SetWeapons();

		// The view stays hidden after building; ChangeInSwitchState reactivates it when the status
		// becomes Died or Gaming.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The plane's weapon, at its tail, whose kills are the plane's, and its soul weapon, both of
	/// the plane's weapon id and hidden until their states show them.
	/// </summary>
	void SetWeapons()
	{
		// If the weapon id has no item, the old objects are destroyed and nothing replaces them;
		// Unity's null check then treats the fields as null, so the state handlers do nothing.
		Destroy(_weaponGO);
		Destroy(_soulGO);
		WeaponItem item = WeaponDatabase.GetItem(myPlaneModel.weaponID);
		if (item == null)
			return;

		_weaponGO = Instantiate(Resources.Load<GameObject>(item.prefabPath));
		// A set killerPlane is what makes RobotPlaneController.OnTriggerEnter2D treat contact with
		// this weapon as a kill.
		_weaponGO.GetComponent<PVPKillerNotifier>().killerPlane = myPlaneModel;
		_weaponGO.transform.SetParent(transform);
		_weaponGO.transform.localPosition = new Vector3(0f, -0.7f, 0f);
		_weaponGO.SetActive(false);

		Transform soul = SoulManager.GenerateSoulTran(item.level, 0);
		if (soul != null)
		{
			_soulGO = soul.gameObject;
			soul.SetParent(transform);
			soul.localPosition = Vector3.zero;
			_soulGO.SetActive(false);
		}
	}

	public void ChangeInWeaponState()
	{
		if (_weaponGO != null)
			_weaponGO.SetActive(myPlaneModel.myWeaponState == WeaponState.Show);
	}

	public void ChangeInSoulWeaponState()
	{
		if (_soulGO != null)
			_soulGO.SetActive(myPlaneModel.mySoulWeaponState == WeaponState.Show);
	}

	public void ChangeInSwitchState()
	{
		// The early returns below also skip the ShipCombo notification at the end.
		if (myPlaneModel.myStats == PlaneStats.Died)
		{
			if (isDebugMode)
			{
				Debug.Log("PlaneView:ChangeInSwitchState(Died)");
			}

			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}

			if (_shipSkinGO == null)
				return;

			// A coroutine cannot start on an inactive object, which is why activation comes first.
			StartCoroutine(DieCoroutine());
		}

		if (myPlaneModel.myStats == PlaneStats.Hide)
		{



			if (isDebugMode)
			{
				Debug.Log("PlaneView:ChangeInSwitchState(Hide)");
			}

			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
		}

		if (myPlaneModel.myStats == PlaneStats.Gaming)
		{
			if (isDebugMode)
			{
				Debug.Log("PlaneView:ChangeInSwitchState(Gaming)");
			}

			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}

			if (_shipSkinGO == null)
				return;
			// Passing true includes inactive renderers, so alpha zeroed by DieCoroutine is
			// restored on every sprite.
			SpriteRenderer[] srs = _shipSkinGO.GetComponentsInChildren<SpriteRenderer>(true);
			foreach (SpriteRenderer sr in srs)
			{
				Color temp = sr.color;
				temp.a = 1.0f;
				sr.color = temp;

			}

		}

		if(_shipCombo != null){
			_shipCombo.OnChangeState(myPlaneModel.myStats);
		}
	}

	public IEnumerator DieCoroutine()
	{
		yield return new WaitForSeconds(0.08f);

		// Only active renderers are found here, so sprites that are inactive at this point keep
		// their alpha.
		SpriteRenderer[] srs = _shipSkinGO.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sr in srs)
		{
			Color temp = sr.color;
			temp.a = 0;
			sr.color = temp;

		}

		if (_mySS != null)
		{
			_mySS.PlayPerm();
			_mySS.PlayExpolosion();
			_mySS.PlayDyingSound();
		}
	}
}

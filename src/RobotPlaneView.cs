/*
 * Renders a robot's ship skin in response to RobotPlane events, without weapons. On init it builds
 * the skin, enables the combo for high-level robots and leaves the object active. Status changes
 * show or hide the object, restore sprite alpha on Gaming, and on Died fade the sprites and play
 * death effects after 0.08 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotPlaneView : MonoBehaviour
{
	[SerializeField]
	private RobotPlane myPlaneModel;

	private GameObject _shipSkinGO;
	private SpaceShip _mySS;
	private ShipCombo _shipCombo;

	private void Awake()
	{
		// For an active prefab, Awake runs during Instantiate, so these handlers are already
		// attached when RobotMaker.GenerateRobot calls Init.
		myPlaneModel.initEvent += SetShipSkin;
		myPlaneModel.stateChangeEvent += ChangeInSwitchState;
	}

	private void OnDestroy()
	{

		myPlaneModel.initEvent -= SetShipSkin;
		myPlaneModel.stateChangeEvent -= ChangeInSwitchState;
	}

	public bool isDebugMode = false;

	public void SetShipSkin()
	{
		if (_shipSkinGO != null)
		{
			Destroy(_shipSkinGO);
		}

		_shipSkinGO = FlyerSkinManager.InstantiateShip(myPlaneModel.myShip);
		_shipSkinGO.transform.parent = transform;
		_shipSkinGO.transform.localPosition = Vector3.zero;
		_mySS = _shipSkinGO.GetComponent<SpaceShip>();
		if (_mySS != null)
		{
			_mySS.SetExplosion();
		}

		// Other robots get no combo; _shipCombo then stays null and ChangeInSwitchState skips the
		// combo call.
		if (myPlaneModel.isHighLevelRobot) {
			_shipCombo = _shipSkinGO.GetComponent<ShipCombo> ();
			if (_shipCombo != null) {
				_shipCombo.RobotEnableCombo();
			}
		}
		// This stays active after init so the robot is visible at once.
		gameObject.SetActive(true);
	}

	public void ChangeInSwitchState()
	{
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
			
			// The object must be active to run the coroutine, which is why it is activated above.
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
			
			// Including inactive renderers restores every sprite faded by DieCoroutine.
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

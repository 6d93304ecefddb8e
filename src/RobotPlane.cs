/*
 * Holds a robot plane's state: its play status, ship, weapon id and the visibility of its weapon
 * and soul weapon. Setting the status or either visibility raises that value's event, so view
 * components can react. Init picks a random weapon id, fires initEvent so views build themselves,
 * then sets both weapon states to Hide.
 */
using UnityEngine;
using UnityEngine.Events;

public class RobotPlane: MonoBehaviour
{

	[SerializeField]
	private PlaneStats _myStats;
	public PlaneStats myStats
	{
		get
		{
			return _myStats;
		}
		private set
		{
			// The event fires on every assignment, even when the value does not change.
			_myStats = value;
			if (stateChangeEvent != null)
			{
				stateChangeEvent();
			}
		}
	}

	public bool isHighLevelRobot = false;
	public FlyerItem myShip;
	public int weaponID = 3;

	[SerializeField]
	private WeaponState _myWeaponState = WeaponState.Hide;
	public WeaponState myWeaponState
	{
		get
		{
			return _myWeaponState;
		}
		private set
		{
			_myWeaponState = value;
			if (weaponStateChangeEvent != null)
			{
				weaponStateChangeEvent();
			}
		}
	}

	[SerializeField]
	private WeaponState _mySoulWeaponState = WeaponState.Hide;
	public WeaponState mySoulWeaponState
	{
		get
		{
			return _mySoulWeaponState;
		}
		private set
		{
			_mySoulWeaponState = value;
			if (soulWeaponStateChangeEvent != null)
			{
				soulWeaponStateChangeEvent();
			}
		}
	}

	public event UnityAction initEvent;
	public event UnityAction stateChangeEvent;
	public event UnityAction weaponStateChangeEvent;
	public event UnityAction soulWeaponStateChangeEvent;


	public void Init()
	{
		// The integer overload excludes the maximum, so ids run from 1 to 15.
		weaponID = Random.Range (1, 16);
		// This is invoked without a null check and throws if nothing has subscribed.
		initEvent ();

		SetWeaponStats (WeaponState.Hide);
		SetSoulWeaponStats(WeaponState.Hide);
	}

	public void SetMyStats(PlaneStats s)
	{
		myStats = s;
	}

	public void SetWeaponStats(WeaponState s)
	{
		myWeaponState = s;
	}

	public void SetSoulWeaponStats(WeaponState s)
	{
		mySoulWeaponState = s;
	}

	public void SetHighLevel(bool ishighLv)
	{
		isHighLevelRobot = ishighLv;
		if (isHighLevelRobot) {
			myShip = FlyerDatabase.GetShipItemGroupByRank (Random.value > 0.5f ? 45 : 55).GetRandomItem ();
		} else {
			int[] allRank = { 15, 25, 35, 45, 55 };
			// With an exclusive maximum of 4 the index is 0 to 3, so only ranks 15 to 45 can come
			// from here.
			myShip = FlyerDatabase.GetShipItemGroupByRank (allRank[Random.Range(0, allRank.Length-1)]).GetRandomItem ();
		}
	}

	public void SetShip(int shipId)
	{
		// This replaces any ship chosen by SetHighLevel; whichever is called later wins.
		myShip = FlyerDatabase.GetItem (shipId);
	}
}

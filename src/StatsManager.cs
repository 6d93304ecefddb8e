/*
 * Counts player deaths by killer type and persists each count in PlayerPrefs. Awake fills a static
 * id-to-name table once, then creates a StatsItem per id. Each item loads or creates its
 * PlayerPrefs entry and registers itself in statsItemsDict. UpdateKillerStats maps the killer
 * object to an id, bumps that count and the catch-all id 9, and refreshes the side-panel labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsManager : MonoBehaviour {

	//this manager is for keeping track of player, how players are killed, how many times each, how they killed them, ect

	public static readonly string PREF_STATS_KEY = "StatKey";
	const string PREF_BULLET_KILL_COUNT = "BulletKillCount";
	const string PREF_LASER_KILL_COUN = "LaserKillCount";

	static Dictionary<int, string> STATS_DICT = new Dictionary<int, string>();
	public static Dictionary<int, StatsItem> statsItemsDict = new Dictionary<int, StatsItem>();

	static StatsManager _instance;
	static bool _isInit = false;

	void Awake()
	{
		// Loaded once: the dictionaries are static and outlive a reload of the scene.
		if(_isInit)
			return;

		STATS_DICT.Add(0, "Bullet");
		STATS_DICT.Add(1, "Laser");
		STATS_DICT.Add(2, "Dinosaur");
		STATS_DICT.Add(3, "Dandelion");
		STATS_DICT.Add(4, "GiantHand");
		STATS_DICT.Add(5, "Octopus");
		STATS_DICT.Add(6, "OperaHouse");
		STATS_DICT.Add(7, "PunkBoy");
		STATS_DICT.Add(8, "EyeBall");
		STATS_DICT.Add(9, "Any");

		LoadStats();
	}

	void LoadStats()
	{
		_isInit = true;
		// The table's keys run 0 to 9 without gaps, so each loop index is a valid killer id.
		for(int i = 0; i < STATS_DICT.Count; i++)
		{
			new StatsItem(i);
		}
	}

	public static void UpdateKillerStats(GameObject killerGO)
	{
		int killerID = -1;
		Debug.Log(killerGO.name);
		// Objects tagged Bullet count as id 0; anything else needs a KillerScript, and without one
		// nothing is counted.
		if(killerGO.tag == "Bullet")
		{
			killerID = 0;
		}else 
		{
			KillerScript ks = killerGO.GetComponent<KillerScript>();
			if(ks != null)
			{
				killerID = ks.killerId;

				UISidePanels.UpdateKillerLabel(STATS_DICT[ks.killerId]);
			}
		}


		if(killerID < 0)
		{
			return;
		}

		
		statsItemsDict[killerID].UpdateStat();
		UISidePanels.UpdateKillerCountLabel(killerID);

		
		// Id 9 holds a running total across all killers.
		statsItemsDict[9].UpdateStat();
		UISidePanels.UpdateKillerCountLabel(9);
	}

	public static StatsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<StatsManager>();
			} return _instance;
		}
	}
}

public class StatsItem
{
	public int statsID {get; private set;}
	public string statsName {get; private set;}
	public string worldType{get; private set;}
	public int statsValue{get; private set;}

	public StatsItem(int id)
	{
		Load(id);
	}

	/// <summary>
	/// A stored entry supplies the id, so the dictionary key comes from saved data rather than the
	/// argument. A missing entry is created with value 0 and written immediately. Dictionary.Add
	/// throws if that id is already registered.
	/// </summary>
	public void Load(int id)
	{
		string key = StatsManager.PREF_STATS_KEY + id;
		if(PlayerPrefs.HasKey(key))
		{
			SetData(PlayerPrefs.GetString(key));
		}else
		{
			statsID = id;
			statsValue = 0;
			Write();
		}

		StatsManager.statsItemsDict.Add(statsID, this);
	}

	/// <summary>
	/// Reads the fields in the order playerPrefsData writes them: id, name, world type, value.
	/// </summary>
	void SetData(string statsRawData)
	{
		string[] statsRawDataSplitted = DatabaseHelper.GetStringArrayBy(statsRawData,"|");
		statsID = DatabaseHelper.GetInt(statsRawDataSplitted[0],0);
		statsName = statsRawDataSplitted[1];
		worldType = statsRawDataSplitted[2];
		statsValue = DatabaseHelper.GetInt(statsRawDataSplitted[3],0);
	}

	string playerPrefsData { get{

			string delimiter = "|";
			return statsID + delimiter
					+ statsName + delimiter
					+ worldType + delimiter
					+ statsValue;
		}
	}

	/// <summary>
	/// Each call writes straight to PlayerPrefs, so counts survive without a separate save step.
	/// </summary>
	public void UpdateStat(int value = 1)
	{
		statsValue += value;
		Write();
	}

	public void Write()
	{
		PlayerPrefs.SetString(StatsManager.PREF_STATS_KEY + statsID, playerPrefsData);
	}

}

using UnityEngine;
using System.Collections.Generic;

public class UISidePanels : MonoBehaviour {

	// instance
	private static UISidePanels _instance;

	[SerializeField]
	private UILabel _highScoreLabel;
	[SerializeField]
	private UISlider _scoreSlider;
	[SerializeField]
	private UILabel _currentScoreLabel;
	[SerializeField]
	private UILabel _killedByLabel;

	public List<UIStatsItemSlot> statSlots = new List<UIStatsItemSlot>();


	void Start() {
		InitStats();
	}

	/// <summary>
	/// Init each statSlots
	/// </summary>
	private void InitStats()
	{
		foreach (var statSlot in statSlots)
		{
			statSlot.Init();
		}
	}

	/// <summary>
	/// Reset the slider value and highscore.
	/// </summary>
	public static void Reset(float highScore) {
		// A missing instance or unassigned label makes this a silent no-op instead of throwing.
		if (instance == null || instance._highScoreLabel == null || instance._scoreSlider == null) {
			return;
		}

		instance._highScoreLabel.text = "HighScore: " + highScore;
		instance._scoreSlider.value = 0f;
		instance.ToggleHighscoreLabel(true);
		instance.ToggleKillerLabel(false);
	}

	/// <summary>
	/// Update the slider according to score and highscore.
	/// </summary>
	public static void UpdateSlider(float score, float highScore) {
		// Without a high score yet, every score fills the slider.
		if (instance == null || instance._scoreSlider == null) {
			return;
		}
		instance._scoreSlider.value = highScore > 0f ? Mathf.Clamp01(score / highScore) : 1f;
	}

	/// <summary>
	/// Toggle the highScoreLabel.
	/// </summary>
	private void ToggleHighscoreLabel(bool isShown = true) {
		if (instance == null) {
			return;
		}
		_highScoreLabel.gameObject.SetActive(isShown);
	}


	/// <summary>
	/// Update the kill count label of id.
	/// </summary>
	public static void UpdateKillerCountLabel(int id) {
		if (instance == null) {
			return;
		}
		// Ids with no matching slot are ignored.
		UIStatsItemSlot slot = instance.GetStatSlotById(id);
		if (slot != null) {
			slot.UpdateText();	
		}
	}


	/// <summary>
	/// Return slot for the stat item difined in the inspector with the id
	/// </summary>
	private UIStatsItemSlot GetStatSlotById(int id) {
		// Linear search. If ids repeat, the first slot in the list wins.
		foreach (var slot in statSlots) {
			if (slot.slotID == id) {
				return slot;
			}
		}

		return null;
	}

	/// <summary>
	/// Update the killer name label passed from GameManager
	/// </summary>
	public static void UpdateKillerLabel(string killerName) {
		if (instance == null) {
			return;
		}
		
		instance.ToggleKillerLabel(true);
		Debug.Log("Killer's name? " + killerName);

		// Unity names instantiated copies with a "(Clone)" suffix. The name is cut at "(" and its
		// first piece is shown, e.g. "Bus(Clone)" becomes "Bus".
		if (killerName.Contains("(Clone)")) {
			killerName = DatabaseHelper.GetStringArrayBy(killerName, "(")[0];
		}

		instance._killedByLabel.text = "Killed By: " + killerName;
	}
	
	/// <summary>
	/// Toggle the killer's label.
	/// </summary>
	private void ToggleKillerLabel(bool isShown = true) {
		_killedByLabel.gameObject.SetActive(isShown);
	}

	public static UISidePanels instance {
		get {
			if (_instance == null) {
				// Looked up lazily. FindObjectOfType skips inactive objects, so this stays null
				// while the panel is disabled.
				_instance = FindObjectOfType<UISidePanels>();
			}
			return _instance;
		}
	}
}

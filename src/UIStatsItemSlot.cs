/*
 * Writes one stat item's value after the label's first text. That text is cached on the first
 * update, so later updates replace the value rather than append it again.
 */
using UnityEngine;

public class UIStatsItemSlot : MonoBehaviour {

	public int slotID;

	private string _text = null;

	private StatsItem _statItem;
	[SerializeField]
	private UILabel _myLabel;

	public void Init() {
		Init(StatsManager.statsItemsDict[slotID]);
	}

	public void Init(StatsItem item) {
		_statItem = item;

		UpdateText();
	}

	public void UpdateText() {
		if (_myLabel == null) {
			_myLabel = GetComponent<UILabel>();
		}

		if (_text == null) {
			_text = _myLabel.text;
		}

		_myLabel.text = _text + _statItem.statsValue;
	}
}

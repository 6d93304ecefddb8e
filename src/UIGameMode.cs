/*
 * Only single mode hides this panel before switching; multi mode leaves it shown. The static Show
 * and Hide need Awake to have run first.
 */
using UnityEngine;

public class UIGameMode : MonoBehaviour {
	
	private static UIGameMode _instance;

	void Awake() {
		_instance = this;
	}

	public void OnSingleModeClick() {
		Hide();
		GameModeManager.GoToSingleMode();
	}
	
	public void OnMultiModeClick() {
		GameModeManager.GoToMultiMode();
	}

	public static void Hide() {
		_instance.gameObject.SetActive(false);
	}

	public static void Show() {
		_instance.gameObject.SetActive(true);
	}
}

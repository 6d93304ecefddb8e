using UnityEngine;

/// <summary>
/// Front Page Interface.
/// </summary>
public class UIFrontpage : MonoBehaviour {

	public static UIFrontpage instance;

	public GameObject defaultPageGO;

	/// <summary>
	/// Starts at -3 so that an early press counts as a first press, e.g. at 1 s the gap is 4 s,
	/// which is beyond the window.
	/// </summary>
	private float lastEscapeDownTime = -3f;

	void Awake() {
		instance = this;
	}
	
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// A second release within 3 seconds quits. Unscaled time keeps the window working
			// while timeScale is changed.
			if (Time.unscaledTime - lastEscapeDownTime <= 3f) {
				Debug.Log("Quitting game now");
				Application.Quit();
			} else {
				EtceteraComboManager.ShowToast(StringHelper.Localize("press again to quit"), true);
				lastEscapeDownTime = Time.unscaledTime;
			}
		}
	}

	/// <summary>
	/// Show frontpage.
	/// </summary>
	public static void Show() {
		Toggle(true);
	}

	/// <summary>
	/// Toggle frontpage.
	/// </summary>
	/// <param name="isShown">If set to <c>true</c> is shown.</param>
	public static void Toggle(bool isShown = true) {
		if (isShown) {
			// Only showing sets the game state. Hiding leaves the state to the caller, e.g.
			// ShowShopByType sets State.Shop.
			GameManager.SetState(State.Frontpage);
		}

		instance.gameObject.SetActive(isShown);

		UITop.Toggle(isShown, false);
	}
}

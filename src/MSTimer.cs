/*
 * Shows MSGameManager.gameTime as a localized label every physics step; ShowTimer resets the label
 * to zero.
 */
using UnityEngine;

public class MSTimer : MonoBehaviour {
	public static MSTimer instance;

	public UnityEngine.UI.Text timer;

	void Awake() {
		instance = this;
	}

	void FixedUpdate() {
		timer.text = StringHelper.Localize ("Timer: {0}", MSGameManager.gameTime.ToString("0.00"));
	}

	public void HideTimer() {
		gameObject.SetActive (false);
	}
	
	public void ShowTimer() {
		gameObject.SetActive (true);
		timer.text = StringHelper.Localize ("Timer: {0}", "0.00");
	}
}

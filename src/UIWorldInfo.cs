/*
 * Holds a panel's world and shows or hides it.
 */
using UnityEngine;

public class UIWorldInfo : MonoBehaviour {

	public World world;
	
	public void Toggle(bool isShown = true) {
		gameObject.SetActive(isShown);
	}
}

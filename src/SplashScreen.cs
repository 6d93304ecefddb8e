using UnityEngine;
using System.Collections;

/// <summary>
/// The scene Splash happens only once at the beginning of the game. 
/// 	
/// After its done loading, it will remove itself.
/// </summary>
public class SplashScreen : MonoBehaviour {

	/// <summary>
	/// Example of a Start Button
	/// </summary>
	public GameObject playBtnGO;


	/// <summary>
	/// Perform splashscreen while jumping into GameScene after screen assets are loaded.
	/// </summary>
	public IEnumerator DoSplashScreen() {
		gameObject.SetActive(true);
		playBtnGO.SetActive(false);
		yield return new WaitForSeconds(2);
		gameObject.SetActive(false);
	}
    
    /// <summary>
    /// Button callback as start
    /// </summary>
	public void StartGame() {
		// The two-second hide runs as a coroutine on this component, and the game start is
		// requested right away rather than after the delay.
		StartCoroutine(DoSplashScreen());
		StartGameManager.QuickStartGame();
	}
}

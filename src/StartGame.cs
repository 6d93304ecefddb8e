using UnityEngine;

/// <summary>
/// Just an alternative for SplashScreen
/// </summary>
public class StartGame : MonoBehaviour {
	
    /// <summary>
    /// Example of the quick start: set game to start immediatly.
    /// </summary>
	public void QuickStartGame() {
		// Set before SetStart so the start already sees the intro as played.
		GameManager.isIntroPlayed = true;
		GameManager.SetStart();
	}
}

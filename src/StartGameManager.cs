/*
 * Starts a round: QuickStartGame sets the Intro state and runs two coroutines on the scene
 * instance. One plays the intro and switches to Gaming; the other waits for Gaming before calling
 * SetStart and logging analytics.
 */
using UnityEngine;
using System.Collections;

public class StartGameManager : MonoBehaviour 
{
	public static StartGameManager instance;

	void Awake()
	{
		instance = this;
	}

	public static void QuickStartGame()
	{
		GameManager.SetState (State.Intro);
		instance.StartCoroutine (instance.PlayIntroCoroutine ());
		instance.StartCoroutine (instance.StartGameCoroutine ());	   
	}

	IEnumerator PlayIntroCoroutine()
	{
		UIIntro.PlayIntro();
		while (UIIntro.isIntroPlaying)
		{
			yield return null;
		}
		GameManager.SetState(State.Gaming);
		GameManager.isIntroPlayed = true;
	}

	IEnumerator StartGameCoroutine()
	{
		while (GameManager.curState != State.Gaming)
		{
			yield return null;
		}
		GameManager.SetStart();

		// GameAnalytics
		GameAnalytics.StartGameEvent(FlyerSkinManager.currentFlyerName, (int)ExpansionManager.curActiveWorld + 1);
	}
}

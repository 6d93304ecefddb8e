/*
 * Shows the intro panel for INTRO_DURATION seconds through a coroutine on the panel's instance,
 * with isIntroPlaying true meanwhile; without an instance, PlayIntro does nothing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The intro, shown for INTRO_DURATION seconds when played.
/// </summary>
public class UIIntro : UIPanel<UIIntro>
{
    const float INTRO_DURATION = 3f;

    public static bool isIntroPlaying { get; private set; }

    public static void PlayIntro()
    {
        if (_instance == null)
            return;
        isIntroPlaying = true;
        _instance.gameObject.SetActive(true);
        // A second call while playing starts another coroutine, and the first to finish hides the
        // panel and clears isIntroPlaying.
        _instance.StartCoroutine(_instance.PlayCoroutine());
    }

    IEnumerator PlayCoroutine()
    {
        yield return new WaitForSeconds(INTRO_DURATION);
        gameObject.SetActive(false);
        isIntroPlaying = false;
    }
}

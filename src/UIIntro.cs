using System.Collections;
using UnityEngine;

/// <summary>
/// The intro, shown for INTRO_DURATION seconds when played.
/// </summary>
public class UIIntro : MonoBehaviour
{
    const float INTRO_DURATION = 3f;

    static UIIntro _instance;

    public static bool isIntroPlaying { get; private set; }

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    public static void PlayIntro()
    {
        if (_instance == null)
            return;
        isIntroPlaying = true;
        _instance.gameObject.SetActive(true);
        _instance.StartCoroutine(_instance.PlayCoroutine());
    }

    IEnumerator PlayCoroutine()
    {
        yield return new WaitForSeconds(INTRO_DURATION);
        gameObject.SetActive(false);
        isIntroPlaying = false;
    }
}

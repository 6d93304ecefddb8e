using UnityEngine;

/// <summary>
/// A tutorial hint on screen. It shows until the player first touches the screen, then hides for
/// good (kept in PlayerPrefs under its kind).
/// </summary>
public class TutorialAssistant : MonoBehaviour
{
    string prefKey
    {
        get { return "TutorialDone" + GetType().Name; }
    }

    void Start()
    {
        if (PlayerPrefs.GetInt(prefKey) == 1)
            gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            PlayerPrefs.SetInt(prefKey, 1);
            gameObject.SetActive(false);
        }
    }
}

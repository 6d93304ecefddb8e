using UnityEngine;

/// <summary>
/// The settings screen, and the pages it opens in the browser: the game's page to like and its
/// store page to rate.
/// </summary>
public class UISettings : MonoBehaviour
{
    const string URL_LIKE = "https://example.com/like";
    const string URL_RATE = "https://example.com/rate";

    static UISettings _instance;

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    public static void Show()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(true);
    }

    public static void ShowFacebookPage()
    {
        Application.OpenURL(URL_LIKE);
    }

    public static void ShowRankUs()
    {
        Application.OpenURL(URL_RATE);
    }
}

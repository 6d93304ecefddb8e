using UnityEngine;

/// <summary>
/// The settings screen, and the pages it opens in the browser: the game's page to like and its
/// store page to rate.
/// </summary>
public class UISettings : UIPanel<UISettings>
{
    const string URL_LIKE = "https://example.com/like";
    const string URL_RATE = "https://example.com/rate";

    public static void ShowFacebookPage()
    {
        Application.OpenURL(URL_LIKE);
    }

    public static void ShowRankUs()
    {
        Application.OpenURL(URL_RATE);
    }
}

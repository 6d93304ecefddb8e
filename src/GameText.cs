/// <summary>
/// Texts of the game that are shared outside it, localized.
/// </summary>
public static class GameText
{
    public static string endingScreenshotTitle
    {
        get { return StringHelper.Localize("How long can you survive?"); }
    }

    public static string endingScreenshotContent
    {
        get { return StringHelper.Localize("I survived {0} seconds. Can you beat me?", GameManager.finalGameTime.ToString("0.00")); }
    }
}

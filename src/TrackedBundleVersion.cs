/// <summary>
/// The version of this build, which the game's web server is asked about.
/// </summary>
public static class TrackedBundleVersion
{
    public const int CurrentAndroidBundleVersionCode = 1;
}

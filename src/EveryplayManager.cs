/// <summary>
/// The recording of game videos. Recording itself is not part of this build; isEnabled says whether
/// the player turned it on.
/// </summary>
public static class EveryplayManager
{
    public static bool isEnabled;
}

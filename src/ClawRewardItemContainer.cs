using System.Collections.Generic;

/// <summary>
/// The claw machine's prizes in draw order: each prize's name, and at the same index the flyer id it
/// grants (-1 for coins).
/// </summary>
public static class ClawRewardItemContainer
{
    public static List<string> shipPrizes = new List<string>();
    public static List<int> shipIds = new List<int>();
}

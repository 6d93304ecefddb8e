using UnityEngine;

/// <summary>
/// The hints shown while a game is being looked for, one at random each time.
/// </summary>
public static class LoadingHintManager
{
    static readonly string[] HINTS = new string[]
    {
        "Keep moving, bullets are aimed at where you are.",
        "Lasers flash before they burn.",
        "Pick up a weapon to hunt the other players.",
        "Coins buy a go on the Claw Machine."
    };

    public static string hint
    {
        get { return StringHelper.Localize(HINTS[Random.Range(0, HINTS.Length)]); }
    }
}

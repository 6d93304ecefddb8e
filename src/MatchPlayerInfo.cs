using UnityEngine;

/// <summary>
/// What marks each player of a match: the colour of the circle around the plane.
/// </summary>
public static class MatchPlayerInfo
{
    public static readonly Color[] CIRCLE_COLORS = new Color[]
    {
        new Color(0.82f, 0.15f, 0.15f),
        new Color(0.09f, 0.48f, 0.78f),
        new Color(0.2f, 0.7f, 0.3f),
        new Color(0.95f, 0.75f, 0.1f)
    };
}

using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The ending of a multiplayer round: each plane's name, time and rounds won, the best time first.
/// </summary>
public class UIMultiEnding : UIPanel<UIMultiEnding>
{
    public UILabel resultsLabel;

    public static new void Show()
    {
        if (_instance == null)
            return;
        List<MSOnlinePlane> planes = MSOnlinePlane.allPlanes.FindAll(plane => plane != null);
        planes.Sort((a, b) => b.score.CompareTo(a.score));
        StringBuilder sb = new StringBuilder();
        foreach (MSOnlinePlane plane in planes)
            sb.AppendLine(string.Format("{0} {1} {2}", plane.playerName, plane.score.ToString("0.00"), StringHelper.Localize("Wins: {0}", plane.totalWinCount)));
        _instance.resultsLabel.text = sb.ToString().TrimEnd();
        UIPanel<UIMultiEnding>.Show();
    }
}

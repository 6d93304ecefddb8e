using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The ending of a multiplayer round: each plane's name, time and rounds won, the best time first.
/// </summary>
public class UIMultiEnding : MonoBehaviour
{
    static UIMultiEnding _instance;

    public UILabel resultsLabel;

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    public static void Show()
    {
        if (_instance == null)
            return;
        List<MSOnlinePlane> planes = MSOnlinePlane.allPlanes.FindAll(plane => plane != null);
        planes.Sort((a, b) => b.score.CompareTo(a.score));
        StringBuilder sb = new StringBuilder();
        foreach (MSOnlinePlane plane in planes)
            sb.AppendLine(string.Format("{0} {1} {2}", plane.playerName, plane.score.ToString("0.00"), StringHelper.Localize("Wins: {0}", plane.totalWinCount)));
        _instance.resultsLabel.text = sb.ToString().TrimEnd();
        _instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(false);
    }
}

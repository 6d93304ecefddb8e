using UnityEngine.UI;

/// <summary>
/// A player's row on the ending panel: name, score, rounds won, team colour and whether the player
/// is ready. The local player's row has the ready button (ClickReady).
/// </summary>
public class UIOnlinePlayerScoreSlot : UnityEngine.MonoBehaviour
{
    public Text nameText;
    public Text scoreText;
    public Text winsText;
    public Text readyText;
    public Image colorImage;

    MSOnlinePlane _plane;

    public void UpdateSlot(MSOnlinePlane plane)
    {
        _plane = plane;
        nameText.text = plane.playerName;
        scoreText.text = plane.score.ToString("0.00");
        winsText.text = plane.totalWinCount.ToString();
        colorImage.color = plane.color;
        UpdateReadyBtnText();
    }

    public void ClickReady()
    {
        if (_plane != null && !_plane.isReadyToPlay)
            _plane.RPCSetReadyToPlay();
    }

    public void UpdateReadyBtnText()
    {
        readyText.text = StringHelper.Localize(_plane.isReadyToPlay ? "Ready" : "Waiting");
    }
}

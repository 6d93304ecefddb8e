using System.Collections;
using UnityEngine;

/// <summary>
/// The ending of a single game: the time as the score and the best time. Restart (OnRestartClick)
/// plays again; Home (OnHomeClick) goes back to the menu. A player joining the player's server
/// while it shows starts the next round for both.
/// </summary>
public class UISingleEnding : UIPanel<UISingleEnding>
{
    const float RESTART_DELAY = 1f;

    public UILabel scoreLabel;
    public UILabel bestLabel;

    public static void Show(float score, float best)
    {
        if (_instance == null)
            return;
        _instance.scoreLabel.text = StringHelper.Localize("Score: {0}", score.ToString("0.00"));
        _instance.bestLabel.text = StringHelper.Localize("Best: {0}", best.ToString("0.00"));
        _instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// While the ending shows, hides it and restarts the round a moment later.
    /// </summary>
    public static void TryWaitAndRestartGame()
    {
        if (_instance != null && _instance.gameObject.activeSelf)
            _instance.StartCoroutine(_instance.WaitAndRestartCoroutine());
    }

    IEnumerator WaitAndRestartCoroutine()
    {
        yield return new WaitForSeconds(RESTART_DELAY);
        OnRestartClick();
    }

    public void OnRestartClick()
    {
        gameObject.SetActive(false);
        OnlineGameController.RestartGame();
    }

    public void OnHomeClick()
    {
        gameObject.SetActive(false);
        OnlineGameManager.QuitGame();
    }
}

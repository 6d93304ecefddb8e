using UnityEngine;

/// <summary>
/// A match on the master server: its timer and ending panel. Stopping the match leaves it.
/// </summary>
public class MasterServerMatch : MonoBehaviour
{
    public static MasterServerMatch instance;

    public MSTimer msTimer;
    public UIEndingPanel myEndingPanel;

    void Awake()
    {
        instance = this;
    }

    public void StopMatchGame()
    {
        OnlineGameManager.QuitGame();
    }
}

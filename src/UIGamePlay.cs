/*
 * In-game HUD singleton with a score label and a recording icon. Awake records the label's
 * position, hides the HUD, and subscribes to the single-game decision event. The icon then appears
 * only in a single game with recording enabled, and OnDestroy removes the subscription.
 */
using UnityEngine;

public class UIGamePlay : MonoBehaviour {
    public static UIGamePlay _instance;

    [SerializeField]
    private UILabel _gamePlayScoreLabel;

    [SerializeField]
    private GameObject _recordingIconGO;
    
    /// <summary>
    /// Set once in Awake, so it does not follow later movement of the label.
    /// </summary>
    public static Vector3 scoreLabelPosition {
        get;
        private set;
    }

    private void Awake() {
        _instance = this;
        scoreLabelPosition = _gamePlayScoreLabel.transform.position;

        Toggle(false);
        OnlineGameController.decidedIsSingleGameEvent += UpdateRecordingIcon;
    }

    private void OnDestroy() {
        OnlineGameController.decidedIsSingleGameEvent -= UpdateRecordingIcon;
    }

    public static void Toggle(bool isShown = true) {
        // Unlike SetScore, this needs _instance to be assigned.
        _instance.gameObject.SetActive(isShown);
    }

    public static void SetScore(float score = -1) {
        if (_instance == null) {
            return;
        }

        // A negative score, including the default -1, clears the label. Otherwise it uses
        // fixed-point format, e.g. 12.5 shows as 12.50 under en-US.
        if (score < 0) {
            _instance._gamePlayScoreLabel.text = string.Empty;
        } else {
            _instance._gamePlayScoreLabel.text = score.ToString("F");
        }
    }

    private void UpdateRecordingIcon() {
        _instance._recordingIconGO.SetActive(OnlineGameController.isSingleGame && EveryplayManager.isEnabled);
    }

    public static void HideRecordingIcon() {
        _instance._recordingIconGO.SetActive(false);
    }
}

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A notice with one button. Pressing the button (OnButtonClick) hides the notice and runs its
/// callback.
/// </summary>
public class UINoticeBoard : MonoBehaviour
{
    static UINoticeBoard _instance;

    public UILabel textLabel;
    public UILabel buttonLabel;

    UnityAction _callback;

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    public static void Show(string text, UnityAction callback, string buttonText)
    {
        if (_instance == null)
            return;
        _instance.textLabel.text = text;
        _instance.buttonLabel.text = buttonText;
        _instance._callback = callback;
        _instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(false);
    }

    public void OnButtonClick()
    {
        UnityAction callback = _callback;
        _callback = null;
        Hide();
        if (callback != null)
            callback();
    }
}

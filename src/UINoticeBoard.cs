using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A notice with one button. Pressing the button (OnButtonClick) hides the notice and runs its
/// callback.
/// </summary>
public class UINoticeBoard : UIPanel<UINoticeBoard>
{
    public UILabel textLabel;
    public UILabel buttonLabel;

    UnityAction _callback;

    public static void Show(string text, UnityAction callback, string buttonText)
    {
        if (_instance == null)
            return;
        _instance.textLabel.text = text;
        _instance.buttonLabel.text = buttonText;
        _instance._callback = callback;
        Show();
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

using UnityEngine;

/// <summary>
/// The label for general match information. SetInfo shows a text, in red when it is an alert;
/// HideText hides it.
/// </summary>
public class GeneralLabel : UITextWidget
{
    static GeneralLabel _instance;

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    public static void SetInfo(string text, bool isAlert)
    {
        if (_instance == null)
            return;
        _instance.GetComponent<UILabel>().color = isAlert ? Color.red : Color.white;
        _instance.ShowText(text, 0f);
    }

    public static void HideText()
    {
        if (_instance != null)
            _instance.HideLabel();
    }
}

using UnityEngine;

/// <summary>
/// The label for general match information. SetInfo shows a text, in red when it is an alert;
/// HideText hides it.
/// </summary>
public class GeneralLabel : UITextWidget<GeneralLabel>
{
    public static void SetInfo(string text, bool isAlert)
    {
        if (_instance != null)
            _instance.GetComponent<UILabel>().color = isAlert ? Color.red : Color.white;
        Set(text);
    }

    public static void HideText()
    {
        DoHide();
    }
}

/// <summary>
/// The text at the top of the screen. Set shows it, DoHide hides it, SetDuration shows it for that
/// many seconds.
/// </summary>
public class UITopText : UITextWidget
{
    static UITopText _instance;

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    public static void Set(string text)
    {
        if (_instance != null)
            _instance.ShowText(text, 0f);
    }

    public static void SetDuration(string text, float duration)
    {
        if (_instance != null)
            _instance.ShowText(text, duration);
    }

    public static void DoHide()
    {
        if (_instance != null)
            _instance.HideLabel();
    }
}

/// <summary>
/// The text at the middle of the screen.
/// </summary>
public class UIMiddleText : UITextWidget<UIMiddleText>
{
}

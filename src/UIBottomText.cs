/// <summary>
/// The text at the bottom of the screen.
/// </summary>
public class UIBottomText : UITextWidget<UIBottomText>
{
}

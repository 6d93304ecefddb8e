/// <summary>
/// The text at the top of the screen.
/// </summary>
public class UITopText : UITextWidget<UITopText>
{
}

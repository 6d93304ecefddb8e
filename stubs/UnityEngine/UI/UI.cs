// Stands in for the Unity engine's uGUI, without drawing: Text and Image hold what they show,
// Button runs its onClick listeners when pressed, VerticalLayoutGroup holds its alignment.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>What a tap on the button does.</summary>
        public void Press()
        {
            if (isActiveAndEnabled)
                onClick.Invoke();
        }
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public TextAnchor childAlignment;
    }
}

// Stands in for the Unity engine: GUI.Button is pressed when the host names its label (gui LABEL).
namespace UnityEngine
{
    public static class GUI
    {
        internal static string pressed;

        public static bool Button(Rect position, string text)
        {
            if (pressed == null || pressed != text)
                return false;
            pressed = null;
            return true;
        }
    }
}

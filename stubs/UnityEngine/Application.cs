// Stands in for the Unity engine: Time (the fixed-step clock Engine advances), Application,
// QualitySettings and Screen.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float unscaledTime { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Spanish,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }

    public static class Application
    {
        /// <summary>Above 0, each frame lasts 1/targetFrameRate seconds.</summary>
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>Ends the program: the host stops after this frame.</summary>
        public static void Quit()
        {
            Engine.quitRequested = true;
        }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            Engine.Print("Application.OpenURL: " + url);
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }
}

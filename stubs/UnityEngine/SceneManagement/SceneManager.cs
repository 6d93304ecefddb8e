// Stands in for the Unity engine: SceneManager loads a scene the host registered, at the end of the
// frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }
    }
}

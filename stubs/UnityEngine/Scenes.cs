// Plain stand-in for the Unity engine (Resources and SceneManager: what the host registered), written from Unity's
// documented behaviour; Unity does not run here.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Host.LoadResource(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Host.LoadResource(path) as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The load happens at the end of the frame, as in Unity the next frame starts in the new scene.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.RequestScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestScene(sceneBuildIndex);
        }
    }
}

// Stand-in for Unity's scene manager: a load at the end of the frame destroys every object not
// kept by DontDestroyOnLoad and runs the builder that the host registered under that name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

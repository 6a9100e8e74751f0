// Stand-in for the Unity engine's SceneManager: LoadScene switches, at the end of the frame, to the scene the host
// registered under that name (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

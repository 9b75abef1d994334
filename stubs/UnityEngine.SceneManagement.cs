// Stand-in for the Unity engine's scene manager (UnityEngine.SceneManagement): scenes are named
// builders that the start program registers; loads and unloads take effect at the next frame.
namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager {
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        public static void LoadSceneAsync(string sceneName) => Engine.LoadScene(sceneName, false);
        public static void UnloadSceneAsync(string sceneName) => Engine.UnloadScene(sceneName);
    }
}

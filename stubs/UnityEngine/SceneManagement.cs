// Stand-in for the Unity engine: scenes. Scene content is registered by the host (EngineHost.RegisterScene).
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName ?? "";
    }

    public static class SceneManager
    {
        internal static Scene active;
        internal static string pending;

        public static event Action<Scene> sceneUnloaded;
        internal static void ClearHandlers() => sceneUnloaded = null;
        internal static void RaiseUnloaded(Scene s) => sceneUnloaded?.Invoke(s);

        public static Scene GetActiveScene() => active;

        // Takes effect at the end of the current frame.
        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}

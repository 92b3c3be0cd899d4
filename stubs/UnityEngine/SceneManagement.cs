// Stand-in for the Unity engine's scene manager (UnityEngine.SceneManagement): scenes are the
// builders that the host registers with EngineLoop.RegisterScene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// At the end of the frame: every root object not kept by DontDestroyOnLoad goes, the
        /// scene is built and woken, then sceneLoaded is raised.
        /// </summary>
        public static void LoadScene(string sceneName) => EngineLoop.RequestScene(sceneName);

        public static Scene GetActiveScene() => EngineLoop.activeScene;

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void ClearListeners() => sceneLoaded = null;
    }
}

// Engine stand-in for UnityEngine.SceneManagement: a load asks the host's builder for the scene, then raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return _active; }

        /// <summary>The load happens at the end of the current frame, as Unity's does.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        internal static void Reset() { _active = default(Scene); sceneLoaded = null; }

        internal static void SetActive(string name) { _active = new Scene { name = name }; }

        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(_active, LoadSceneMode.Single); }
    }
}

// Stand-in for the Unity engine: SceneManager. Loading a scene clears the scene's objects (not
// the DontDestroyOnLoad ones) at the start of the next frame, then the host's sceneBuilder puts
// in what that scene holds.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        static string pending;
        static Scene active = new Scene { name = "", buildIndex = 0 };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { pending = sceneName; return new AsyncOperation(); }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Engine.Clear(true);
            active = new Scene { name = name, buildIndex = active.buildIndex + 1 };
            Time.levelLoadTime = Time.time;
            Host.sceneBuilder?.Invoke(name);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

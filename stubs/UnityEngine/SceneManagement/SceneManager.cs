// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): a load takes effect on the next frame;
// the host's SceneBuilder creates the root objects that a scene holds.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<string> s_loaded = new List<string>();
        private static string s_active;

        // Set by the host: creates the root objects of the named scene.
        public static Action<string> SceneBuilder;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static string CreationScene { get; private set; }

        internal static bool IsLoaded(string name)
        {
            return s_loaded.Contains(name);
        }

        public static int sceneCount
        {
            get { return s_loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            Scene old = GetActiveScene();
            s_active = scene.name;
            CreationScene = s_active;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return s_loaded.Contains(name) ? new Scene(name) : new Scene(null);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_loaded[index]);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.Schedule(0f, () => LoadNow(sceneName, mode, op));
            return op;
        }

        // Loads at once; the host uses it for the first scene.
        public static void LoadSceneNow(string sceneName, LoadSceneMode mode)
        {
            LoadNow(sceneName, mode, new AsyncOperation());
        }

        private static void LoadNow(string sceneName, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (string s in s_loaded.ToArray())
                    Unload(s, true);
                s_loaded.Clear();
            }
            s_loaded.Add(sceneName);
            string previous = CreationScene;
            CreationScene = sceneName;
            SceneBuilder?.Invoke(sceneName);
            if (mode == LoadSceneMode.Single || s_active == null)
                s_active = sceneName;
            else
                CreationScene = previous;
            op.SetDone();
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.Schedule(0f, () =>
            {
                Unload(sceneName, false);
                op.SetDone();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return UnloadSceneAsync(scene.name);
        }

        private static void Unload(string sceneName, bool keepDontDestroy)
        {
            foreach (GameObject go in GameObject.AllGameObjects())
            {
                if (go.transform.parent != null || go._sceneName != sceneName)
                    continue;
                if (keepDontDestroy && go._dontDestroyOnLoad)
                    continue;
                Object.DestroyImmediate(go);
            }
            s_loaded.Remove(sceneName);
            if (s_active == sceneName)
            {
                s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
                CreationScene = s_active;
            }
            sceneUnloaded?.Invoke(new Scene(sceneName));
        }
    }
}

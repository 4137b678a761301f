// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): loads and unloads take effect at the start of the
// next frame (an async load waits there while allowSceneActivation is false). A scene is built by the builder that
// the host registered under its name (the player's scene table): root objects with their components.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private sealed class Pending
        {
            public string name;
            public bool unload;
            public LoadSceneMode mode;
            public AsyncOperation op;
            public int frame;
        }

        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly List<string> s_loaded = new List<string>();
        private static readonly List<Pending> s_pending = new List<Pending>();
        private static string s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // The scene that new GameObjects go to: the active one, or the one being built.
        internal static string CreationScene { get; private set; }

        // Host: registers a scene of the build under its name; build creates its root objects (inside a batch, so
        // that Awake/OnEnable run after all of them exist).
        public static void HostRegisterScene(string name, Action build)
        {
            s_builders[name] = build;
        }

        public static bool HostHasScene(string name)
        {
            return name != null && s_builders.ContainsKey(name);
        }

        // Host: loads a scene at once (the first scene, or a test's).
        public static void LoadSceneNow(string sceneName, LoadSceneMode mode)
        {
            if (!CheckKnown(sceneName))
                return;
            LoadNow(sceneName, mode);
        }

        // Host: every live root object, in creation order (its scene is go.scene; "DontDestroyOnLoad" for kept ones).
        public static GameObject[] HostRootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in GameObject.AllGameObjects())
                if (go.transform.parent == null)
                    roots.Add(go);
            return roots.ToArray();
        }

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
            if (!scene.IsValid() || !scene.isLoaded)
                throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            Scene old = GetActiveScene();
            s_active = scene.name;
            CreationScene = s_active;
            if (old != scene)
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
            if (!CheckKnown(sceneName))
                return null;
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new Pending { name = sceneName, mode = mode, op = op, frame = Time.frameCount });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!s_loaded.Contains(sceneName))
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new Pending { name = sceneName, unload = true, op = op, frame = Time.frameCount });
            return op;
        }

        private static bool CheckKnown(string sceneName)
        {
            if (HostHasScene(sceneName))
                return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return false;
        }

        // Called by the engine loop at the start of each frame: requests of an earlier frame take effect, in order;
        // a load waiting for allowSceneActivation holds back the ones after it.
        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                Pending p = s_pending[0];
                if (p.frame >= Time.frameCount)
                    return;
                if (p.unload)
                {
                    s_pending.RemoveAt(0);
                    if (s_loaded.Contains(p.name))
                        Unload(p.name);
                    p.op.SetDone();
                    continue;
                }
                if (p.op.progress < 0.9f)
                    p.op.progress = 0.9f;
                if (!p.op.allowSceneActivation)
                    return;
                s_pending.RemoveAt(0);
                LoadNow(p.name, p.mode);
                p.op.SetDone();
            }
        }

        private static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (string s in s_loaded.ToArray())
                    Unload(s);
                s_loaded.Clear();
                Time.timeSinceLevelLoad = 0f;
            }
            s_loaded.Add(sceneName);
            Scene oldActive = GetActiveScene();
            if (mode == LoadSceneMode.Single || s_active == null)
                s_active = sceneName;
            CreationScene = sceneName;
            EngineLoop.BeginBatch();
            try
            {
                s_builders[sceneName]?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EngineLoop.EndBatch();
                CreationScene = s_active;
            }
            if (s_active != oldActive.name)
                activeSceneChanged?.Invoke(oldActive, GetActiveScene());
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
        }

        // Destroys the scene's root objects (not DontDestroyOnLoad ones) at once, with their OnDisable/OnDestroy.
        private static void Unload(string sceneName)
        {
            foreach (GameObject go in GameObject.AllGameObjects())
            {
                if (go.transform.parent != null || go._sceneName != sceneName || go._dontDestroyOnLoad)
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

        internal static void ResetForHost()
        {
            s_loaded.Clear();
            s_pending.Clear();
            s_active = null;
            CreationScene = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}

// Part of the Unity stand-in (UnityEngine): the host's frame loop that tests and the player call.
// Each frame: scene loads, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, OnGUI (the immediate-mode
// GUI, see HostInput), end-of-frame coroutines, then Destroy. The scripts' messages (Awake, OnEnable, Start, Update, ...) are called by reflection, as the engine does;
// an exception thrown by one is logged through Debug.LogException and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public Action action;
        }

        private static readonly List<Timer> s_timers = new List<Timer>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static List<MonoBehaviour> s_batch;
        private static int s_batchDepth;
        private static float s_fixedTime;

        // Every exception that a script's callback, coroutine or Invoke threw (and that was logged), since the last Reset.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool HasQuit { get; private set; }

        // The host's clock in seconds. The player sets one, so that its frames keep pace with the clock as Unity's
        // do: each frame waits for its due time (and frames run back to back while behind), realtimeSinceStartup
        // reads the clock, and while paused no frames run and the clock goes on. Tests leave it unset, so their runs
        // repeat.
        public static Func<double> Clock;
        private static double s_due;
        private static bool s_paused;

        public static void Step()
        {
            if (Clock != null)
            {
                if (s_paused)
                    return;
                double wait = s_due - Clock();
                if (wait > 0)
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
                s_due += Time.fixedStep;
            }
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.realtimeSinceStartup = Clock != null ? (float)Clock() : Time.realtimeSinceStartup + Time.unscaledDeltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            SceneManagement.SceneManager.ProcessPending();
            RunStarts();
            s_fixedTime += Time.deltaTime;
            while (s_fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedTime -= Time.fixedDeltaTime;
                Dispatch("FixedUpdate");
            }
            HostInput.MouseFrame();
            Dispatch("Update");
            RunTimers();
            RunCoroutines(false);
            Dispatch("LateUpdate");
            Dispatch("OnGUI");
            HostInput.EndGui();
            RunCoroutines(true);
            Object.FlushPendingDestroys();
            Input.EndFrame();
            if (Application.quitRequested && !HasQuit)
                Quit();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static void RunSeconds(float seconds)
        {
            if (Clock != null && s_paused)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
                return;
            }
            int frames = Mathf.CeilToInt(seconds / Time.fixedStep);
            Run(frames);
        }

        // Runs frames until the condition holds or maxFrames have passed; returns whether it holds.
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Step();
            }
            return condition();
        }

        // OnApplicationPause(bool) on every active behaviour, as when the app goes to or comes back from the background.
        public static void Pause(bool paused)
        {
            s_paused = paused;
            if (Clock != null && !paused)
            {
                // Frames start again from now: the paused span is the clock's, not made up with frames.
                s_due = Clock();
                Time.realtimeSinceStartup = (float)s_due;
            }
            Broadcast("OnApplicationPause", paused);
        }

        // OnApplicationQuit on every active behaviour, then Application.quitting, then PlayerPrefs are saved, as Unity
        // does on quitting; objects stay for inspection.
        public static void Quit()
        {
            if (HasQuit)
                return;
            HasQuit = true;
            Application.isQuitting = true;
            Broadcast("OnApplicationQuit", null);
            Application.RaiseQuitting();
            PlayerPrefs.Save();
        }

        // Destroys every object (DontDestroyOnLoad ones too, with OnDisable/OnDestroy), clears timers, coroutines,
        // scenes, input and time, so that a test starts clean.
        public static void Reset()
        {
            // A script's OnDestroy may make new objects (a Singleton's Instance): a few passes.
            for (int pass = 0; pass < 5 && GameObject.AllGameObjects().Count > 0; pass++)
            {
                foreach (GameObject go in GameObject.AllGameObjects())
                    if (go.transform.parent == null)
                        Object.DestroyImmediate(go);
                Object.FlushPendingDestroys();
                foreach (GameObject go in GameObject.AllGameObjects())
                    Object.DestroyImmediate(go);
            }
            Object.ClearPendingDestroys();
            s_timers.Clear();
            s_coroutines.Clear();
            s_behaviours.Clear();
            s_batch = null;
            s_batchDepth = 0;
            s_fixedTime = 0f;
            s_due = 0;
            s_paused = false;
            Exceptions.Clear();
            HasQuit = false;
            Time.ResetForHost();
            Input.ResetForHost();
            HostInput.ResetForHost();
            Placeholder.ClearCache();
            SceneManagement.SceneManager.ResetForHost();
            Application.ResetForHost();
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void Schedule(float delay, Action action)
        {
            s_timers.Add(new Timer { due = Time.time + delay, action = action });
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
        {
            s_timers.Add(new Timer
            {
                owner = owner,
                name = methodName,
                due = Time.time + delay,
                action = () => GameObject.CallByName(owner, methodName, null)
            });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            s_timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (methodName == null || t.name == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_timers.Exists(t => ReferenceEquals(t.owner, owner) && (methodName == null || t.name == methodName));
        }

        private static void RunTimers()
        {
            foreach (Timer t in s_timers.ToArray())
            {
                if (!s_timers.Contains(t) || Time.time < t.due)
                    continue;
                if (!ReferenceEquals(t.owner, null) && !t.owner)
                {
                    s_timers.Remove(t);
                    continue;
                }
                s_timers.Remove(t);
                try
                {
                    t.action();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.finished = true;
                return c;
            }
            AdvanceSafely(c);
            if (!c.finished)
                s_coroutines.Add(c);
            return c;
        }

        private static void AdvanceSafely(Coroutine c)
        {
            try
            {
                c.Advance();
            }
            catch (Exception e)
            {
                c.finished = true;
                LogException(e);
            }
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null)
                return;
            c.finished = true;
            s_coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner) && (match == null || match(c)))
                    StopCoroutine(c);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.finished)
                {
                    s_coroutines.Remove(c);
                    continue;
                }
                if (c.owner != null && !c.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(c);
                    continue;
                }
                if (c.waitingEndOfFrame != endOfFrame || !c.IsReady)
                    continue;
                AdvanceSafely(c);
                if (c.finished)
                {
                    s_coroutines.Remove(c);
                    ResumeWaiters(c);
                }
            }
        }

        // A coroutine that waits on another one goes on in the same frame as that one ends, as in Unity.
        private static void ResumeWaiters(Coroutine done)
        {
            foreach (Coroutine w in s_coroutines.ToArray())
            {
                if (w.finished || !ReferenceEquals(w.waitingOn, done))
                    continue;
                AdvanceSafely(w);
                if (w.finished)
                {
                    s_coroutines.Remove(w);
                    ResumeWaiters(w);
                }
            }
        }

        // ---- Messages by reflection ----

        // The parameterless (or, with arg, one-parameter) method of that name that the script declares, at any access
        // level, the most derived one; null if none.
        private static MethodInfo FindMethod(Type type, string name, bool oneArg)
        {
            string key = oneArg ? name + "/1" : name;
            if (!s_methods.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
                s_methods[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(key, out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (oneArg ? ps.Length == 1 : ps.Length == 0)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            byName[key] = found;
            return found;
        }

        internal static bool HasMessage(MonoBehaviour mb, string name)
        {
            return FindMethod(mb.GetType(), name, false) != null;
        }

        // Calls the script's message; an IEnumerator result (IEnumerator Start) runs as a coroutine.
        private static void Send(MonoBehaviour mb, string name, object arg = null, bool oneArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, oneArg);
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(mb, oneArg ? new[] { arg } : null);
                if (result is IEnumerator routine && mb)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        private static void Dispatch(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb._started && !mb._destroyed && mb.isActiveAndEnabled)
                    Send(mb, message);
            s_behaviours.RemoveAll(b => b._destroyed);
        }

        // A message to the active scripts on one object (the pointer's OnMouse* messages).
        internal static void SendTo(GameObject go, string message)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb._awoken && mb.isActiveAndEnabled)
                    Send(mb, message);
        }

        private static void Broadcast(string message, object arg)
        {
            bool oneArg = arg != null;
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb._destroyed && mb._awoken && mb.isActiveAndEnabled)
                    Send(mb, message, arg, oneArg);
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb._started || mb._destroyed || !mb._awoken || !mb.isActiveAndEnabled)
                        continue;
                    mb._started = true;
                    any = true;
                    Send(mb, "Start");
                }
                if (!any)
                    return;
            }
        }

        // Brings a behaviour's messages in line with its state: Awake once its object is active, then OnEnable or
        // OnDisable as it becomes active-and-enabled or stops being so.
        private static void Refresh(MonoBehaviour mb)
        {
            if (!mb._registered || mb._destroyed || mb.gameObject == null || mb.gameObject._isAsset)
                return;
            if (!mb._awoken)
            {
                if (!mb.gameObject.activeInHierarchy)
                    return;
                mb._awoken = true;
                Send(mb, "Awake");
                if (mb._destroyed)
                    return;
            }
            bool on = mb.isActiveAndEnabled;
            if (on && !mb._enableCalled)
            {
                mb._enableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!on && mb._enableCalled)
            {
                mb._enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        // While a batch is open (a scene being built), added behaviours are only registered; EndBatch then sends
        // their Awake/OnEnable in order, so that they all exist first, as when Unity loads a scene.
        public static void BeginBatch()
        {
            if (s_batchDepth++ == 0)
                s_batch = new List<MonoBehaviour>();
        }

        public static void EndBatch()
        {
            if (s_batchDepth == 0 || --s_batchDepth > 0)
                return;
            List<MonoBehaviour> batch = s_batch;
            s_batch = null;
            foreach (MonoBehaviour mb in batch)
                Refresh(mb);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb))
                return;
            mb._registered = true;
            mb._awoken = false;
            mb._started = false;
            mb._enableCalled = false;
            if (mb.gameObject != null && mb.gameObject._isAsset)
                return;
            s_behaviours.Add(mb);
            if (s_batch != null)
                s_batch.Add(mb);
            else
                Refresh(mb);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb)
                Refresh(mb);
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            if (!nowActive)
                foreach (Coroutine c in s_coroutines.ToArray())
                    if (c.owner != null && c.owner.gameObject != null && !c.owner.gameObject.activeInHierarchy)
                        StopCoroutine(c);
            if (s_batch != null)
                return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                Refresh(mb);
        }

        // OnDisable (if enabled) then OnDestroy (if awoken), before the component is marked destroyed.
        internal static void OnComponentDestroyed(Component c)
        {
            if (!(c is MonoBehaviour mb))
                return;
            if (mb._enableCalled)
            {
                mb._enableCalled = false;
                Send(mb, "OnDisable");
            }
            if (mb._awoken)
            {
                mb._awoken = false;
                Send(mb, "OnDestroy");
            }
            StopCoroutines(mb, null);
            CancelInvoke(mb, null);
            mb._registered = false;
        }

        // A GameObject about to be destroyed: OnDisable for its whole hierarchy first, as Unity deactivates it.
        internal static void OnGameObjectDestroying(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb._enableCalled)
                {
                    mb._enableCalled = false;
                    Send(mb, "OnDisable");
                }
            }
        }
    }
}

// Part of the Unity stand-in (UnityEngine): the host's frame loop that tests and the player call.
// It advances time by a fixed step, runs Invoke timers and coroutines, and applies Destroy at the end of the frame.
// Lifecycle dispatch (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by reflection) hooks in at the On* methods below.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public float repeat;
            public Action action;
        }

        private static readonly List<Timer> s_timers = new List<Timer>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            RunTimers();
            RunCoroutines(false);
            // Update / LateUpdate dispatch goes here (later issue).
            RunCoroutines(true);
            Object.FlushPendingDestroys();
            Input.EndFrame();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / Time.fixedStep);
            Run(frames);
        }

        internal static void Schedule(float delay, Action action)
        {
            s_timers.Add(new Timer { due = Time.time + delay, repeat = -1f, action = action });
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            s_timers.Add(new Timer
            {
                owner = owner,
                name = methodName,
                due = Time.time + delay,
                repeat = repeatRate,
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
                if (t.repeat > 0f)
                    t.due += t.repeat;
                else
                    s_timers.Remove(t);
                t.action();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(owner, routine, methodName);
            c.Advance();
            if (!c.finished)
                s_coroutines.Add(c);
            return c;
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
                c.Advance();
                if (c.finished)
                    s_coroutines.Remove(c);
            }
        }

        // Lifecycle hooks: Awake/OnEnable on add, OnEnable/OnDisable on state change, OnDestroy (later issue).
        internal static void OnComponentAdded(Component c)
        {
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            if (!nowActive)
                foreach (Coroutine c in s_coroutines.ToArray())
                    if (c.owner != null && c.owner.gameObject != null && !c.owner.gameObject.activeInHierarchy)
                        StopCoroutine(c);
        }

        internal static void OnComponentDestroyed(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
            }
        }
    }
}

// Stand-in for Unity's Input (UnityEngine): pointer, touch and key state that the host delivers each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static readonly bool[] s_mouse = new bool[3];
        private static readonly bool[] s_mouseDown = new bool[3];
        private static readonly bool[] s_mouseUp = new bool[3];
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static Touch[] s_touches = new Touch[0];

        /// <summary>
        /// These three are settable here so the host can drive them, whereas Unity's are read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool mousePresent { get; set; } = true;
        public static bool touchSupported { get; set; }

        public static int touchCount
        {
            get { return s_touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_mouseUp[button]; }

        /// <summary>
        /// An axis name never set gives 0 here, whereas Unity throws for an axis that is not set
        /// up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return s_axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        // Host side: the player and tests deliver input with these; the Down/Up flags last one frame.
        public static void HostSetMouseButton(int button, bool pressed)
        {
            if (s_mouse[button] == pressed)
                return;
            s_mouse[button] = pressed;
            if (pressed)
                s_mouseDown[button] = true;
            else
                s_mouseUp[button] = true;
        }

        public static void HostSetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_keys.Add(key))
                s_keysDown.Add(key);
            else if (!pressed)
                s_keys.Remove(key);
        }

        public static void HostSetTouches(Touch[] touches)
        {
            s_touches = touches ?? new Touch[0];
        }

        internal static void ResetForHost()
        {
            s_keys.Clear();
            s_axes.Clear();
            for (int i = 0; i < 3; i++)
                s_mouse[i] = false;
            s_touches = new Touch[0];
            mousePosition = Vector3.zero;
            EndFrame();
        }

        internal static void EndFrame()
        {
            List<Touch> held = new List<Touch>();
            foreach (Touch t in s_touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                    continue;
                Touch s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = Vector2.zero;
                held.Add(s);
            }
            s_touches = held.ToArray();
            s_keysDown.Clear();
            for (int i = 0; i < 3; i++)
            {
                s_mouseDown[i] = false;
                s_mouseUp[i] = false;
            }
        }
    }
}

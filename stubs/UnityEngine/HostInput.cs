// Part of the Unity stand-in (UnityEngine): the host's pointer and key input, delivered as Unity's EventSystem does
// (IPointerDown/Up/Click and drag handlers on the object or its nearest parent that has one, e.g. Button.onClick,
// EventTriggerListener), as the OnMouse* messages to the scripts on an object with a collider, as state for scripts that
// poll Input (mouse button 0, one touch, keys), and as a press of an immediate-mode GUI button (GUI.Button) by its label.
// Each call acts now; the caller runs frames in between (see the player).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class HostInput
    {
        private static GameObject s_pressed;
        private static GameObject s_dragging;
        private static bool s_dragged;
        private static Vector2 s_position;
        private static GameObject s_over;
        private static GameObject s_mouseDown;
        private static List<string> s_guiDrawing = new List<string>();
        private static List<string> s_guiDrawn = new List<string>();
        private static string s_guiPress;

        // What the scripts' OnGUI drew in the last frame: labels, and buttons as "[label]".
        public static IList<string> GuiControls
        {
            get { return s_guiDrawn; }
        }

        // The object the pointer was last put down or up on: it stays over it, as a mouse does (EventSystem asks).
        public static GameObject Over
        {
            get { return s_over; }
        }

        // The active object whose name is `name`, or whose path ends with `name` when it holds '/': of several, the
        // last in hierarchy order, drawn on top as a pointer meets it (the button of the box shown last, not one
        // under it); a "#n" suffix picks the n-th match from the top (from 1).
        public static GameObject Find(string name)
        {
            int index = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            {
                index = n;
                name = name.Substring(0, hash);
            }
            List<GameObject> all = ActiveObjects();
            for (int i = all.Count - 1; i >= 0; i--)
            {
                if (Matches(all[i], name) && --index == 0)
                    return all[i];
            }
            return null;
        }

        // Every active object, depth first, roots in creation order.
        public static List<GameObject> ActiveObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in GameObject.AllGameObjects())
                if (go.transform.parent == null)
                    Collect(go, result);
            return result;
        }

        private static void Collect(GameObject go, List<GameObject> result)
        {
            if (!go.activeInHierarchy)
                return;
            result.Add(go);
            for (int i = 0; i < go.transform.childCount; i++)
                Collect(go.transform.GetChild(i).gameObject, result);
        }

        private static bool Matches(GameObject go, string name)
        {
            string[] parts = name.Split('/');
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                    return false;
                t = t.parent;
            }
            return true;
        }

        public static Vector2 ScreenPosition(GameObject go)
        {
            Vector3 p = go.transform.position;
            Camera cam = Camera.main;
            if (cam != null && !OnCanvas(go.transform))
                p = cam.WorldToScreenPoint(p);
            return new Vector2(p.x, p.y);
        }

        // A UI object (under a Canvas) is placed in screen space; any other in the world, seen by the main camera.
        private static bool OnCanvas(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.gameObject.GetComponents<Canvas>().Length > 0)
                    return true;
            return false;
        }

        public static void Down(GameObject go)
        {
            MouseOver(go);
            s_mouseDown = HasCollider(go) ? go : null;
            if (s_mouseDown != null)
                EngineLoop.SendTo(go, "OnMouseDown");
            s_position = ScreenPosition(go);
            SetPointer(true, TouchPhase.Began, Vector2.zero);
            PointerEventData data = NewData(Vector2.zero);
            GameObject handler = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            s_pressed = handler != null ? handler : FindHandler<IPointerClickHandler>(go);
            if (s_pressed == null)
                s_pressed = go;
            s_dragging = null;
            s_dragged = false;
        }

        public static void Drag(GameObject go, Vector2 delta)
        {
            if (s_dragging == null)
            {
                s_dragging = FindHandler<IDragHandler>(go) ?? go;
                PointerEventData begin = NewData(Vector2.zero);
                Execute<IBeginDragHandler>(s_dragging, h => h.OnBeginDrag(begin));
            }
            s_dragged = true;
            s_position += delta;
            SetPointer(true, TouchPhase.Moved, delta);
            PointerEventData data = NewData(delta);
            Execute<IDragHandler>(s_dragging, h => h.OnDrag(data));
        }

        // Pointer up over go: OnPointerUp on the pressed object, then OnEndDrag after a drag, or else OnPointerClick
        // when the click handler over go is the pressed one.
        public static void Up(GameObject go)
        {
            MouseOver(go);
            GameObject mouseDown = s_mouseDown;
            s_mouseDown = null;
            if (mouseDown != null)
                EngineLoop.SendTo(mouseDown, "OnMouseUp");
            if (mouseDown != null && mouseDown == go)
                EngineLoop.SendTo(go, "OnMouseUpAsButton");
            SetPointer(false, TouchPhase.Ended, Vector2.zero);
            PointerEventData data = NewData(Vector2.zero);
            GameObject pressed = s_pressed;
            s_pressed = null;
            if (pressed != null)
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (s_dragging != null)
            {
                GameObject dragging = s_dragging;
                s_dragging = null;
                Execute<IEndDragHandler>(dragging, h => h.OnEndDrag(data));
            }
            else if (!s_dragged && go != null && pressed != null && FindHandler<IPointerClickHandler>(go) == pressed)
            {
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
            s_dragged = false;
        }

        // The pointer moves onto go: OnMouseExit on the collider it leaves, OnMouseEnter on the one it meets.
        private static void MouseOver(GameObject go)
        {
            if (s_over != go && s_over != null && HasCollider(s_over))
                EngineLoop.SendTo(s_over, "OnMouseExit");
            if (s_over != go && go != null && HasCollider(go))
                EngineLoop.SendTo(go, "OnMouseEnter");
            s_over = go;
        }

        // Each frame, before Update: OnMouseOver on the collider under the pointer, OnMouseDrag on the one pressed.
        internal static void MouseFrame()
        {
            if (s_over && HasCollider(s_over))
                EngineLoop.SendTo(s_over, "OnMouseOver");
            if (s_mouseDown)
                EngineLoop.SendTo(s_mouseDown, "OnMouseDrag");
        }

        // Unity sends the OnMouse* messages to an object that the pointer's ray hits: one with a collider.
        private static bool HasCollider(GameObject go)
        {
            return go.GetComponents<Collider>().Length + go.GetComponents<Collider2D>().Length > 0;
        }

        // Presses the OnGUI button of that label drawn in the last frame: in the next frame's OnGUI it answers true
        // (the first one drawn with the label). False when no such button was drawn.
        public static bool PressGui(string label)
        {
            if (!s_guiDrawn.Contains("[" + label + "]"))
                return false;
            s_guiPress = label;
            return true;
        }

        internal static bool GuiButton(string text)
        {
            s_guiDrawing.Add("[" + text + "]");
            if (text != s_guiPress)
                return false;
            s_guiPress = null;
            return true;
        }

        internal static void GuiLabel(string text)
        {
            s_guiDrawing.Add(text);
        }

        // The end of a frame's OnGUI pass: what it drew is kept for the screen, an unanswered press is dropped.
        internal static void EndGui()
        {
            s_guiDrawn = s_guiDrawing;
            s_guiDrawing = new List<string>();
            s_guiPress = null;
        }

        public static void Key(KeyCode key, bool pressed)
        {
            Input.HostSetKey(key, pressed);
        }

        private static PointerEventData NewData(Vector2 delta)
        {
            return new PointerEventData(EventSystem.current) { pointerId = 0, position = s_position, delta = delta };
        }

        private static void SetPointer(bool pressed, TouchPhase phase, Vector2 delta)
        {
            Input.mousePosition = new Vector3(s_position.x, s_position.y, 0f);
            Input.HostSetMouseButton(0, pressed);
            Input.HostSetTouches(new[]
            {
                new Touch { fingerId = 0, position = s_position, rawPosition = s_position, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = Time.deltaTime }
            });
        }

        // The object itself or its nearest parent with an active handler of that kind.
        public static GameObject FindHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> result = new List<T>();
            foreach (Component c in go.ComponentList.ToArray())
            {
                if (c._destroyed || !(c is T h))
                    continue;
                if (c is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                result.Add(h);
            }
            return result;
        }

        private static GameObject Execute<T>(GameObject go, System.Action<T> call) where T : class
        {
            GameObject target = FindHandler<T>(go);
            if (target == null)
                return null;
            foreach (T h in Handlers<T>(target))
            {
                try
                {
                    call(h);
                }
                catch (System.Exception e)
                {
                    EngineLoop.LogException(e);
                }
            }
            return target;
        }

        internal static void ResetForHost()
        {
            s_pressed = null;
            s_dragging = null;
            s_dragged = false;
            s_position = Vector2.zero;
            s_over = null;
            s_mouseDown = null;
            s_guiDrawing = new List<string>();
            s_guiDrawn = new List<string>();
            s_guiPress = null;
        }
    }
}

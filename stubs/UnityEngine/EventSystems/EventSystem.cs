// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current one while enabled; no raycasting: the host's
// input (HostInput) says what the pointer is over.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
            set
            {
                int index = s_systems.IndexOf(value);
                if (index > 0)
                {
                    s_systems.RemoveAt(index);
                    s_systems.Insert(0, value);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
            base.OnDisable();
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        // The host has one pointer: the mouse (-1) and touch 0. It is over a UI object while the object that it was
        // last put down or up on is active and is a Graphic or Selectable or lies under a Canvas.
        public bool IsPointerOverGameObject(int pointerId)
        {
            GameObject go = HostInput.Over;
            if ((pointerId != -1 && pointerId != 0) || go == null || !go.activeInHierarchy)
                return false;
            return go.GetComponents<Graphic>().Length > 0 || go.GetComponents<Selectable>().Length > 0 || go.GetComponentsInParent<Canvas>().Length > 0;
        }
    }
}

// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current one while enabled; no raycasting.
using System;
using System.Collections.Generic;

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
            throw new NotImplementedException();
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            throw new NotImplementedException();
        }
    }
}

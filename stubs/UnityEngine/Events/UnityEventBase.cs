// Stand-in for Unity's UnityEventBase (UnityEngine.Events): a list of listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> _listeners = new List<Delegate>();

        public int GetListenerCount()
        {
            return _listeners.Count;
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
                _listeners.Add(call);
        }

        protected void RemoveDelegate(Delegate call)
        {
            int i = _listeners.LastIndexOf(call);
            if (i >= 0)
                _listeners.RemoveAt(i);
        }

        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }
    }
}

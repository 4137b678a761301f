// Stand-in for Unity's UnityEventBase (UnityEngine.Events): the calls wired in the inspector (persistent), then the
// listeners that scripts add.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // An inspector-wired call: a method of a target object (a copy of the prefab calls the copy's target), given
        // its fixed argument if it has one, else the event's arguments if it takes them. A null target is found when
        // called: the live object of that type (the host's tables wire a scene's button to a manager that lives in
        // another scene).
        internal sealed class PersistentCall
        {
            public Object target;
            public Type targetType;
            public MethodInfo method;
            public object[] arguments;
        }

        protected readonly List<Delegate> _listeners = new List<Delegate>();
        internal readonly List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        // The host's part: wires a call as the inspector does (a scene or prefab table).
        public void HostAddPersistentCall(Object target, Type targetType, MethodInfo method, object[] arguments = null)
        {
            _persistentCalls.Add(new PersistentCall { target = target, targetType = targetType, method = method, arguments = arguments });
        }

        // A copy for Instantiate: the persistent calls, with targets (and object arguments) inside the copied hierarchy pointed at the copies;
        // no runtime listeners, as in Unity.
        internal UnityEventBase CopyPersistent(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in _persistentCalls)
                copy._persistentCalls.Add(new PersistentCall { target = ReferenceEquals(call.target, null) ? null : remap(call.target), targetType = call.targetType, method = call.method, arguments = call.arguments == null ? null : Array.ConvertAll(call.arguments, a => a is Object o ? remap(o) : a) });
            return copy;
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
                _listeners.Add(call);
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in _persistentCalls.ToArray())
            {
                Object target = ReferenceEquals(call.target, null) ? Object.FindObjectOfType(call.targetType) : call.target;
                if (!target)
                    continue;
                ParameterInfo[] ps = call.method.GetParameters();
                try
                {
                    call.method.Invoke(target, ps.Length == 0 ? null : call.arguments ?? args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }
    }
}

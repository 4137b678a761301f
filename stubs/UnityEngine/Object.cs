// Stand-in for Unity's Object (UnityEngine): base of every engine object; a destroyed object equals null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId = 1;
        private static readonly List<Object> s_pendingDestroy = new List<Object>();

        private int _instanceId = s_nextInstanceId++;
        private string _name = "";
        internal bool _destroyed;
        internal bool _dontDestroyOnLoad;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy._instanceId = s_nextInstanceId++;
            copy._destroyed = false;
            copy._dontDestroyOnLoad = false;
            return copy;
        }

        internal bool IsAlive
        {
            get { return !_destroyed; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
                return this == o;
            return other == null && !IsAlive;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x._destroyed;
            bool yNull = ReferenceEquals(y, null) || y._destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists._destroyed;
        }

        // Destroy takes effect at the end of the frame (EngineLoop.EndOfFrame), as in Unity.
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed)
                return;
            if (t > 0f)
            {
                EngineLoop.Schedule(t, () => Destroy(obj, 0f));
                return;
            }
            if (!s_pendingDestroy.Contains(obj))
                s_pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here, so an asset takes the same path as any other
        /// object; Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed)
                return;
            obj.DestroyNow();
        }

        internal static void ClearPendingDestroys()
        {
            s_pendingDestroy.Clear();
        }

        internal static void FlushPendingDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object[] batch = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in batch)
                    if (!o._destroyed)
                        o.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            _destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (ReferenceEquals(target, null))
                return;
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
                go = c.gameObject;
            if (go != null)
            {
                if (go.transform.parent != null)
                {
                    Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                    return;
                }
                go._dontDestroyOnLoad = true;
                go._sceneName = "DontDestroyOnLoad";
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                    t.gameObject._sceneName = "DontDestroyOnLoad";
            }
            else
                target._dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, Vector3.zero, Quaternion.identity, false);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, true, position, rotation, true);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, true, position, rotation, true);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                result[i] = (T)all[i];
            return result;
        }

        /// <summary>
        /// Only GameObjects and their components are searched here; Unity's FindObjectsOfType also
        /// returns other loaded objects, such as ScriptableObject instances.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in GameObject.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.ComponentList)
                {
                    if (!c._destroyed && type.IsInstanceOfType(c))
                    {
                        // Disabled Behaviours are skipped here, whereas Unity returns them as long
                        // as their GameObject is active.
                        if (c is Behaviour b && !b.enabled)
                            continue;
                        result.Add(c);
                    }
                }
            }
            return result.ToArray();
        }
    }
}

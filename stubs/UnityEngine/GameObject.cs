// Stand-in for Unity's GameObject (UnityEngine): a node of the hierarchy holding components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> s_all = new List<GameObject>();

        private readonly List<Component> _components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;
        private string _tag = "Untagged";
        internal string _sceneName = SceneManagement.SceneManager.CreationScene;
        internal bool _isPlaceholder;
        internal bool _isAsset;
        internal int _placeholderDepth;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            s_all.Add(this);
            _transform = new Transform();
            Bind(_transform);
            if (components != null)
                foreach (Type t in components)
                    AddComponent(t);
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            s_all.Add(this);
            _transform = rectTransform ? new RectTransform() : new Transform();
            Bind(_transform);
        }

        internal static List<GameObject> AllGameObjects()
        {
            s_all.RemoveAll(g => g._destroyed);
            return new List<GameObject>(s_all);
        }

        // A prefab asset: outside every scene, not found by Find, its scripts never run; Instantiate makes live copies.
        internal void MakeAsset()
        {
            _isAsset = true;
            _sceneName = null;
            s_all.Remove(this);
        }

        internal List<Component> ComponentList
        {
            get { return _components; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        /// <summary>
        /// Takes any int here, whereas Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(_sceneName); }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is kept here, whereas Unity throws for a tag not defined in its tag list.
            set { _tag = value; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                    return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
                EngineLoop.OnActiveChanged(this, !wasActive);
        }

        /// <summary>
        /// Only a MeshFilter with no mesh and a MeshRenderer are added here, whereas Unity also
        /// assigns the primitive's mesh and adds a matching collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (name.IndexOf('/') >= 0)
            {
                bool rooted = name[0] == '/';
                string path = rooted ? name.Substring(1) : name;
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in AllGameObjects())
                {
                    if (!go.activeInHierarchy || go.name != first)
                        continue;
                    if (rooted && go.transform.parent != null)
                        continue;
                    if (slash < 0)
                        return go;
                    Transform t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in AllGameObjects())
                if (go.activeInHierarchy && go.name == name)
                    return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in AllGameObjects())
                if (go.activeInHierarchy && go._tag == tag)
                    return go;
            return null;
        }

        internal void Bind(Component c)
        {
            c._gameObject = this;
            if (c is Transform t && _transform != null && _transform != t)
            {
                // Replacing a Transform by a RectTransform (as Unity does when a UI component is added).
                t.CopyFrom(_transform);
                int i = _components.IndexOf(_transform);
                _components[i] = t;
                _transform._destroyed = true;
                _transform = t;
                return;
            }
            _components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return _transform;
            if (componentType == typeof(RectTransform) && _transform is RectTransform)
                return _transform;
            if (!(_transform is RectTransform) && NeedsRectTransform(componentType))
                Bind(new RectTransform());
            Component c = (Component)Activator.CreateInstance(componentType, true);
            if (c is RectTransform rt && _transform != null)
            {
                Bind(rt);
                return rt;
            }
            Bind(c);
            EngineLoop.OnComponentAdded(c);
            return c;
        }

        // Unity's RequireComponent: the UI components (all but the EventSystem) and the scripts that ask for one live
        // on a RectTransform.
        private static bool NeedsRectTransform(Type type)
        {
            if (typeof(Canvas).IsAssignableFrom(type))
                return true;
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !typeof(EventSystems.EventSystem).IsAssignableFrom(type))
                return true;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 == typeof(RectTransform) || r.m_Type1 == typeof(RectTransform) || r.m_Type2 == typeof(RectTransform))
                    return true;
            return false;
        }

        internal void RemoveComponent(Component c)
        {
            _components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T found && !c._destroyed)
                {
                    if (_isPlaceholder && !c._placeholderFilled)
                        Placeholder.Fill(c, 0);
                    return found;
                }
            }
            // A placeholder object gets a new blank component added here when it has none, whereas
            // Unity's GetComponent never adds one and returns null.
            if (_isPlaceholder && CanAddBlank(typeof(T)))
                return (T)(object)Placeholder.AddComponent(this, typeof(T));
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    if (_isPlaceholder && !c._placeholderFilled)
                        Placeholder.Fill(c, 0);
                    return c;
                }
            }
            // As in the generic overload, a placeholder gets a blank component added here, where
            // Unity would return null.
            if (_isPlaceholder && CanAddBlank(type))
                return Placeholder.AddComponent(this, type);
            return null;
        }

        private bool CanAddBlank(Type type)
        {
            return !_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && !Placeholder.AddedAtRuntime.Contains(type);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in _components)
                if (c is T found && !c._destroyed)
                    results.Add(found);
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c) && !c._destroyed)
                    result.Add(c);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length == 0 && _isPlaceholder)
                return GetComponent<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go._components)
                if (c is T found && !c._destroyed)
                    results.Add(found);
            for (int i = 0; i < go._transform.childCount; i++)
                CollectInChildren(go._transform.GetChild(i).gameObject, includeInactive, results);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T[] found = t.gameObject.GetComponents<T>();
                if (found.Length > 0)
                    return found[0];
            }
            // As GetComponentInChildren: a placeholder with none up its parents gets a blank one of its own.
            return _isPlaceholder ? GetComponent<T>() : default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                result.AddRange(t.gameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        internal static object CallByName(object target, string methodName, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                        return m.Invoke(target, null);
                    if (ps.Length == 1)
                        return m.Invoke(target, new[] { value });
                }
            }
            return null;
        }

        // Unity destroys a hierarchy as a whole: OnDisable, then OnDestroy (children before their parent), of every
        // script in it while all of it is still valid; only then is all of it marked destroyed.
        internal override void DestroyNow()
        {
            if (_destroyed)
                return;
            EngineLoop.OnGameObjectDestroying(this);
            List<GameObject> hierarchy = Hierarchy();
            for (int i = hierarchy.Count - 1; i >= 0; i--)
            {
                GameObject go = hierarchy[i];
                foreach (Component c in go._components.ToArray())
                    if (!(c is Transform) && !c._destroyed && !go._destroyed)
                        EngineLoop.OnComponentDestroyed(c);
            }
            // Again, with what the callbacks parented under it meanwhile.
            hierarchy = Hierarchy();
            for (int i = hierarchy.Count - 1; i >= 0; i--)
                hierarchy[i].MarkDestroyed();
        }

        // This object and all below it, parents before their children.
        private List<GameObject> Hierarchy()
        {
            List<GameObject> all = new List<GameObject>();
            all.Add(this);
            for (int i = 0; i < all.Count; i++)
            {
                Transform t = all[i]._transform;
                for (int j = 0; j < t.childCount; j++)
                    if (!t.GetChild(j).gameObject._destroyed)
                        all.Add(t.GetChild(j).gameObject);
            }
            return all;
        }

        private void MarkDestroyed()
        {
            if (_destroyed)
                return;
            foreach (Component c in _components.ToArray())
            {
                if (c is Transform)
                    continue;
                EngineLoop.OnComponentDestroyed(c);
                c._destroyed = true;
            }
            _transform.SetParentRaw(null);
            _transform._destroyed = true;
            _destroyed = true;
            s_all.Remove(this);
        }
    }
}

// Part of the Unity stand-in (UnityEngine): blank placeholders for the prefabs, art and scene objects that are not
// written. GetComponent<T>() on a placeholder GameObject adds a blank T, and a component added so gets blank
// placeholders in its null serialized fields (public or [SerializeField], not [HideInInspector]) of Unity object
// types, as a prefab would have wired them, so that scripts run with blank art. Placeholder objects have a
// RectTransform (UI or not).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Placeholder
    {
        // How many levels of fields are filled when a component is added to a prefab asset (its scripts never run;
        // Instantiate fills its copies' further levels). A live object's blanks are filled to any depth (see MaxDepth).
        public static int FillDepth = 2;

        // Transform.Find on a placeholder gives a blank child of that name when it has none (a prefab's named parts).
        public static bool FindCreatesChildren = true;

        // No blank objects are made for fields below this many levels of filled placeholders (a guard against types
        // that hold each other in a loop, and scripts that fill one level more each time they wake).
        public static int MaxDepth = 8;

        // What a prefab or art path in an asset bundle ends with (a Resources path has no extension, and may hold dots).
        private static readonly HashSet<string> s_assetExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".prefab", ".png", ".jpg", ".jpeg", ".tga", ".psd", ".mat", ".asset", ".shader", ".controller", ".anim",
            ".txt", ".json", ".bytes", ".ttf", ".otf", ".wav", ".mp3", ".ogg"
        };

        // The host's part: gives a new blank prefab the components that the scripts expect that prefab to hold.
        public static Action<string, GameObject> PrefabBuilder;

        // The host's part: component types that the scripts add themselves at runtime and no prefab holds. A
        // placeholder gives no blank one: GetComponent finds none, and a serialized field of that type stays null.
        public static ICollection<Type> AddedAtRuntime = new Type[0];

        // The host's part: serialized fields ("Type.field") that a prefab leaves empty and the script checks for empty
        // (an optional link, or one that another script hands on); a placeholder leaves them empty too.
        public static ICollection<string> LeftEmpty = new string[0];

        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        // A placeholder GameObject: live in the current scene, or a prefab asset (outside any scene, never awoken).
        public static GameObject CreateGameObject(string name, bool asset)
        {
            GameObject go = new GameObject(name, true);
            go._isPlaceholder = true;
            if (asset)
                go.MakeAsset();
            return go;
        }

        // Adds a component to a GameObject and fills its fields with placeholders before its Awake (scene tables use it).
        public static Component AddComponent(GameObject go, Type type)
        {
            return AddComponent(go, type, 0);
        }

        private static Component AddComponent(GameObject go, Type type, int depth)
        {
            EngineLoop.BeginBatch();
            try
            {
                Component c = go.AddComponent(type);
                if (depth < FillDepth || !go._isAsset)
                    Fill(c, depth);
                return c;
            }
            finally
            {
                EngineLoop.EndBatch();
            }
        }

        // What Resources.Load (or an asset bundle) gives for a path with no data: the same blank asset for the same path.
        public static Object Load(string path, Type type)
        {
            string name = path;
            int slash = name.LastIndexOfAny(new[] { '/', '\\' });
            if (slash >= 0)
                name = name.Substring(slash + 1);
            int dot = name.LastIndexOf('.');
            if (dot > 0 && s_assetExtensions.Contains(name.Substring(dot)))
                name = name.Substring(0, dot);

            if (type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string key = "GameObject|" + path;
                if (!s_cache.TryGetValue(key, out Object prefab) || !prefab)
                {
                    s_cache[key] = prefab = CreateGameObject(name, true);
                    PrefabBuilder?.Invoke(path, (GameObject)prefab);
                }
                GameObject go = (GameObject)prefab;
                if (type == null || type == typeof(Object) || type == typeof(GameObject))
                    return go;
                return go.GetComponent(type);
            }
            string assetKey = type.FullName + "|" + path;
            if (!s_cache.TryGetValue(assetKey, out Object asset) || !asset)
            {
                asset = CreateAsset(type, name);
                if (asset == null)
                    return null;
                s_cache[assetKey] = asset;
            }
            return asset;
        }

        // A blank asset of a Unity object type (Sprite, Texture2D, Material, ScriptableObject...); null for TextAsset
        // and abstract types.
        public static Object CreateAsset(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                return null;
            Object o;
            if (type == typeof(Sprite))
                o = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture))
                o = new Texture2D(2, 2);
            else if (type == typeof(Material))
                o = new Material(Shader.Find("Sprites/Default"));
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                o = ScriptableObject.CreateInstance(type);
            else
            {
                try
                {
                    o = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    o = (Object)RuntimeHelpers.GetUninitializedObject(type);
                }
            }
            o.name = name;
            return o;
        }

        // Fills the null serialized fields of a component added to a placeholder, once; the blanks made for them are
        // filled in turn (a prefab asset's only down to FillDepth levels).
        internal static void Fill(Component c, int depth)
        {
            if (c._placeholderFilled || c is Transform)
                return;
            c._placeholderFilled = true;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    if (f.IsDefined(typeof(HideInInspector), false) && typeof(Object).IsAssignableFrom(f.FieldType))
                        continue; // no prefab wires a reference the inspector hides: the scripts set it
                    if (f.GetValue(c) != null || LeftEmpty.Contains(t.Name + "." + f.Name))
                        continue;
                    object value = Blank(c, f.FieldType, f.Name, depth);
                    if (value != null)
                        f.SetValue(c, value);
                }
            }
        }

        private static object Blank(Component owner, Type type, string name, int depth)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray && type.GetArrayRank() == 1)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            // Unity deserializes a [Serializable] class field as an instance, never null (without a constructor if it
            // has no parameterless one).
            if (!typeof(Object).IsAssignableFrom(type) && type.IsClass && type.IsSerializable && !type.IsAbstract && !type.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(type))
                return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters || AddedAtRuntime.Contains(type))
                return null;
            if ((type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && owner.gameObject._placeholderDepth >= MaxDepth)
                return null;
            if (type == typeof(GameObject))
                return CreateChild(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = CreateChild(owner, name);
                if (type == typeof(Transform))
                    return child.transform;
                return AddComponent(child, type, depth + 1);
            }
            return CreateAsset(type, name);
        }

        private static GameObject CreateChild(Component owner, string name)
        {
            return CreateChild(owner.gameObject, name);
        }

        internal static GameObject CreateChild(GameObject parent, string name)
        {
            GameObject child = CreateGameObject(name, parent._isAsset);
            child._sceneName = parent._sceneName;
            child._placeholderDepth = parent._placeholderDepth + 1;
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        internal static void ClearCache()
        {
            s_cache.Clear();
        }
    }
}

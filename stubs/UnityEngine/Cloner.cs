// Part of the Unity stand-in (UnityEngine): Object.Instantiate's copy of a hierarchy and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation, bool usePositionRotation)
        {
            if (ReferenceEquals(original, null) || original._destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject;
            if (sourceGo == null && original is Component comp)
                sourceGo = comp.gameObject;
            if (sourceGo == null)
            {
                // Unity copies such an asset's serialized data into a fresh instance; here the
                // result of ShallowCopy is returned with no field repointed or collection copied.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> added = new List<Component>();
            GameObject root = CloneTree(sourceGo, map, added);
            root.name = sourceGo.name + "(Clone)";
            foreach (Component c in added)
                RemapFields(c, map, 0);

            Transform rt = root.transform;
            if (usePositionRotation)
            {
                if (parent != null)
                    rt.SetParent(parent, false);
                rt.position = position;
                rt.rotation = rotation;
            }
            else if (parent != null)
            {
                if (worldSpace)
                {
                    Vector3 p = rt.position;
                    Quaternion q = rt.rotation;
                    rt.SetParent(parent, false);
                    rt.position = p;
                    rt.rotation = q;
                }
                else
                {
                    rt.SetParent(parent, false);
                }
            }

            EngineLoop.BeginBatch();
            try
            {
                foreach (Component c in added)
                    EngineLoop.OnComponentAdded(c);
                // A prefab asset's blanks are filled only so deep: the live copy's get theirs before any Awake.
                foreach (Component c in added)
                    if (c.gameObject._isPlaceholder && !c._placeholderFilled)
                        Placeholder.Fill(c, 0);
            }
            finally
            {
                EngineLoop.EndBatch();
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> added)
        {
            Transform st = src.transform;
            GameObject dst = new GameObject(src.name, st is RectTransform);
            dst._isPlaceholder = src._isPlaceholder;
            dst._placeholderDepth = src._placeholderDepth;
            dst.tag = src.tag;
            dst.layer = src.layer;
            if (!src.activeSelf)
                dst.SetActive(false);
            Transform dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform srt && dt is RectTransform drt)
            {
                drt.anchorMin = srt.anchorMin;
                drt.anchorMax = srt.anchorMax;
                drt.pivot = srt.pivot;
                drt.sizeDelta = srt.sizeDelta;
            }
            map[src] = dst;
            map[st] = dt;

            foreach (Component c in src.ComponentList.ToArray())
            {
                if (c is Transform || c._destroyed)
                    continue;
                Component copy = (Component)c.ShallowCopy();
                dst.Bind(copy);
                map[c] = copy;
                added.Add(copy);
            }

            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneTree(st.GetChild(i).gameObject, map, added);
                child.transform.SetParentRaw(dt);
            }
            return dst;
        }

        // Fields pointing into the copied hierarchy are pointed at the copies; arrays, lists, sets and
        // dictionaries are copied (no copy shares one with its original); a UnityEvent keeps its inspector-wired calls
        // (pointed at the copies) and starts without the runtime listeners, as in Unity; a serialized field's
        // [Serializable] class value (and an array of them) is copied with its fields, as Unity copies it by value.
        private static void RemapFields(object c, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = c.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsLiteral)
                        continue;
                    // Fields Unity does not serialize are visited too, so their references into
                    // the hierarchy are repointed and their collections copied, where Unity's
                    // clone holds their initial values.
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
                    object value = f.GetValue(c);
                    object copy = CopyValue(value, map, serialized ? depth + 1 : int.MaxValue);
                    if (!ReferenceEquals(copy, value))
                        f.SetValue(c, copy);
                }
            }
        }

        // Unity serializes the scripts' [Serializable] classes only, to a depth of 10.
        private static bool CopiedByValue(Type type, int depth)
        {
            return depth <= 10 && type.IsClass && type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : value;
            if (value is Events.UnityEventBase ev)
                return ev.CopyPersistent(t => map.TryGetValue(t, out Object m) ? m : t);
            Type type = value.GetType();
            if (value is Array arr)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                        copy.SetValue(m, i);
                    else if (copy.GetValue(i) != null && CopiedByValue(copy.GetValue(i).GetType(), depth))
                        copy.SetValue(CopyValue(copy.GetValue(i), map, depth), i);
                return copy;
            }
            if (CopiedByValue(type, depth))
            {
                object copy = MemberwiseCopy(value);
                RemapFields(copy, map, depth);
                return copy;
            }
            if (!type.IsGenericType)
                return value;
            Type def = type.GetGenericTypeDefinition();
            if (def == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                // List elements are repointed only when they are Objects and are otherwise kept,
                // so [Serializable] class elements stay shared with the original list, where Unity
                // copies them as this does for arrays.
                foreach (object e in (IList)value)
                    copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                return copy;
            }
            // Unity serializes no set or dictionary, so its clone gets a fresh one from the field
            // initializer; here the entries are copied over.
            if (def == typeof(HashSet<>))
            {
                object copy = Activator.CreateInstance(type);
                MethodInfo add = type.GetMethod("Add");
                foreach (object e in (IEnumerable)value)
                    add.Invoke(copy, new[] { e is Object eo && map.TryGetValue(eo, out Object m) ? m : e });
                return copy;
            }
            if (def == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    copy[e.Key] = e.Value is Object eo && map.TryGetValue(eo, out Object m) ? m : e.Value;
                }
                return copy;
            }
            return value;
        }

        private static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object MemberwiseCopy(object value)
        {
            return s_memberwiseClone.Invoke(value, null);
        }
    }
}

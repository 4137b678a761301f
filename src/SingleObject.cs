using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shared component per type: the one already in the scene, else one on its own object that
/// survives scene loads.
/// </summary>
public static class SingleObject
{
    private static readonly Dictionary<Type, Component> _objects = new Dictionary<Type, Component>();

    public static T Get<T>() where T : Component
    {
        Component obj;
        if (_objects.TryGetValue(typeof(T), out obj) && obj != null)
        {
            return (T)obj;
        }
        T existing = UnityEngine.Object.FindObjectOfType<T>();
        if (existing != null)
        {
            _objects[typeof(T)] = existing;
            return existing;
        }
        GameObject go = new GameObject(typeof(T).Name);
        UnityEngine.Object.DontDestroyOnLoad(go);
        T created = go.AddComponent<T>();
        _objects[typeof(T)] = created;
        return created;
    }
}

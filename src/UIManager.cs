using System;
using System.Collections.Generic;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Keeps the UI holders under the scene's canvas and one cached object per UICacheInfo type.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    private Canvas _canvas;
    private readonly Dictionary<UIHolderType, Transform> _holders = new Dictionary<UIHolderType, Transform>();
    private readonly Dictionary<Type, MonoBehaviour> _cache = new Dictionary<Type, MonoBehaviour>();

    /// <summary>
    /// Uses the canvas's children named after each UIHolderType, creating the missing ones.
    /// </summary>
    public void SetCanvas(Canvas canvas)
    {
        _canvas = canvas;
        _holders.Clear();
        foreach (UIHolderType type in Enum.GetValues(typeof(UIHolderType)))
        {
            Transform holder = canvas.transform.Find(type.ToString());
            if (holder == null)
            {
                GameObject go = new GameObject(type.ToString());
                go.AddComponent<RectTransform>();
                holder = go.transform;
                holder.SetParent(canvas.transform, false);
            }
            _holders[type] = holder;
        }
        foreach (MonoBehaviour cached in _cache.Values)
        {
            if (cached != null)
            {
                AttachToHolder((UICacheInfo)cached);
            }
        }
        // Boxes that waited for a scene UI (shown in the launcher) come on top of this one.
        if (PopupPanelManager.Current != null)
        {
            foreach (PopupPanel box in PopupPanelManager.Current.GetComponentsInChildren<PopupPanel>())
            {
                AddToHolder(UIHolderType.Box, box.transform, false);
            }
            UIBoxOverlay.StaticUpdateView();
        }
    }

    public Transform GetHolderByType(UIHolderType type)
    {
        Transform holder;
        _holders.TryGetValue(type, out holder);
        return holder;
    }

    public void AddToHolder(UIHolderType type, Transform child, bool worldPositionStays)
    {
        Transform holder = GetHolderByType(type);
        if (holder != null)
        {
            child.SetParent(holder, worldPositionStays);
        }
    }

    /// <summary>
    /// False when another live object of this type is already cached.
    /// </summary>
    public bool AddCacheGameObject<T>(T obj) where T : MonoBehaviour, UICacheInfo
    {
        MonoBehaviour cached;
        if (_cache.TryGetValue(typeof(T), out cached) && cached != null && cached != obj)
        {
            return false;
        }
        _cache[typeof(T)] = obj;
        AttachToHolder(obj);
        return true;
    }

    public T GetCacheGameObject<T>() where T : MonoBehaviour, UICacheInfo
    {
        MonoBehaviour cached;
        if (_cache.TryGetValue(typeof(T), out cached) && cached != null)
        {
            return (T)cached;
        }
        return null;
    }

    /// <summary>
    /// Before a scene change: the canvas goes with its scene, so the cached objects wait under this
    /// manager until the next SetCanvas.
    /// </summary>
    public void ResetUIHierarchy()
    {
        foreach (MonoBehaviour cached in _cache.Values)
        {
            if (cached != null)
            {
                cached.transform.SetParent(transform, false);
            }
        }
        _holders.Clear();
        _canvas = null;
    }

    private void AttachToHolder(UICacheInfo info)
    {
        Transform holder = GetHolderByType(info.HolderType());
        if (holder != null)
        {
            info.CacheGameObject().transform.SetParent(holder, false);
        }
    }
}

/*
 * Keeps values that each fall due at a set time, and once a frame drops the due ones.
 * onDelayComplete fires once for each dropped entry, and onDelayInfoChanged fires once for any
 * change to the list. Subclasses read the pending entries through DelayInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropertyView<T> : MonoBehaviour
{
    private readonly List<PropertyViewDelayInfo<T>> _delayInfos = new List<PropertyViewDelayInfo<T>>();

    public event Action onDelayComplete;
    public event Action onDelayInfoChanged;

    protected IEnumerable<PropertyViewDelayInfo<T>> DelayInfo
    {
        get { return _delayInfos; }
    }

    public PropertyViewDelayInfo<T> AddDelayInfo(float delay, T value, bool clearOnMapEnter = false)
    {
        var info = new PropertyViewDelayInfo<T>(delay, value, clearOnMapEnter);
        _delayInfos.Add(info);
        // The new entry is already in the list when listeners hear of the change.
        NotifyDelayInfoChanged();
        return info;
    }

    public void RemoveDelayInfo(PropertyViewDelayInfo<T> info)
    {
        // Listeners are told only if the entry was really in the list.
        if (_delayInfos.Remove(info))
        {
            NotifyDelayInfoChanged();
        }
    }

    public void ClearDelayValues()
    {
        _delayInfos.Clear();
        NotifyDelayInfoChanged();
    }

    public virtual void Update()
    {
        bool changed = false;
        // The loop walks backwards, so RemoveAt does not shift entries it has yet to visit.
        for (int i = _delayInfos.Count - 1; i >= 0; i--)
        {
            if (_delayInfos[i].Check())
            {
                _delayInfos.RemoveAt(i);
                changed = true;
                // This fires after the entry has been removed and carries no argument, so a
                // handler cannot tell which entry ended.
                if (onDelayComplete != null)
                {
                    onDelayComplete();
                }
            }
        }
        // One notice covers any number of entries dropped in this frame.
        if (changed)
        {
            NotifyDelayInfoChanged();
        }
    }

    private void NotifyDelayInfoChanged()
    {
        if (onDelayInfoChanged != null)
        {
            onDelayInfoChanged();
        }
    }
}

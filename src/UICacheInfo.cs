using UnityEngine;

/// <summary>
/// A UI object that UIManager keeps one of per type, under the holder of HolderType.
/// </summary>
public interface UICacheInfo
{
    UIHolderType HolderType();
    bool GlobalCache();
    GameObject CacheGameObject();
}

using System;
using UnityEngine;

/// <summary>
/// An emoji floating over a map character's head.
/// </summary>
public class FloatingEmoji : MonoBehaviour
{
    public static FloatingEmoji AddToActor(MapCharactorObject actor)
    {
        throw new NotImplementedException();
    }

    public void Show(FloatEmojiType type, float showTime, Vector3 offset, float delay, bool loop)
    {
        throw new NotImplementedException();
    }

    public void Hide()
    {
        throw new NotImplementedException();
    }

    public bool IsHided()
    {
        throw new NotImplementedException();
    }

    public void PauseOrResume(bool pause)
    {
        throw new NotImplementedException();
    }
}

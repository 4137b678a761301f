using System;
using UnityEngine;

/// <summary>
/// Plays the cutscenes bound to task events when a task completes.
/// </summary>
public class EventCutsceneTrigger : MonoBehaviour
{
    public static EventCutsceneTrigger Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    public void OnComplete(string taskId)
    {
        throw new NotImplementedException();
    }
}

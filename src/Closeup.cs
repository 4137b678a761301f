using System;
using UnityEngine;

/// <summary>
/// The close-up view of the map HUD.
/// </summary>
public class Closeup : MonoBehaviour
{
    public static Closeup Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    public void ShowById(string id)
    {
        throw new NotImplementedException();
    }

    public void Hide(bool withAnim)
    {
        throw new NotImplementedException();
    }
}

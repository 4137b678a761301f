using System;
using UnityEngine;

public class EditorPressProgress : MonoBehaviour
{
    public static EditorPressProgress Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    public void Show(Vector2 screenPos)
    {
        throw new NotImplementedException();
    }

    public void UpdatePrograss(float progress)
    {
        throw new NotImplementedException();
    }

    public void Hide()
    {
        throw new NotImplementedException();
    }
}

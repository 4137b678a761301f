using System;
using UnityEngine;

/// <summary>
/// Puts the renderers under its object on its sorting layer and order.
/// </summary>
public class SortingLayerHelper : MonoBehaviour
{
    public void Refresh()
    {
        throw new NotImplementedException();
    }
}

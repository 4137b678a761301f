using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stencil mask of the board: masked objects draw only inside the active cells.
/// </summary>
public class GridMask : MonoBehaviour
{
    public void MaskGameObject(GameObject go)
    {
        throw new NotImplementedException();
    }

    public void UnmaskGameObject(GameObject go)
    {
        throw new NotImplementedException();
    }

    public Material CreateSpriteMask(bool isMask, int stencil)
    {
        throw new NotImplementedException();
    }

    public void Show(List<GridPosition> positions)
    {
        throw new NotImplementedException();
    }

    public void Hide()
    {
        throw new NotImplementedException();
    }
}

using System;
using UnityEngine;

/// <summary>
/// Views of the items that sit on cell corners.
/// </summary>
public class CornerItemGrid : MonoBehaviour
{
    public void RefreshViews(GridRange range)
    {
        throw new NotImplementedException();
    }
}

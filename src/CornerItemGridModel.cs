using System;
using UnityEngine;

/// <summary>
/// Ids of the pieces drawn on cell corners (cotton candy edges), one id per corner point.
/// </summary>
public class CornerItemGridModel
{
    /// <summary>
    /// Builds the corner piece for an id.
    /// </summary>
    public class ItemChecker
    {
        public GameObject CreateCornerItem(int id)
        {
            throw new NotImplementedException();
        }
    }

    public ItemChecker itemChecker = new ItemChecker();

    public int GetItemID(GridPosition cornerPos)
    {
        throw new NotImplementedException();
    }

    public bool isIdAngle(int id)
    {
        throw new NotImplementedException();
    }

    public void Refresh(GridRange range)
    {
        throw new NotImplementedException();
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Views of the items that sit on cell corners: one piece per corner whose id the grid's corner
/// model gives.
/// </summary>
public class CornerItemGrid : MonoBehaviour
{
    private readonly Dictionary<GridPosition, KeyValuePair<int, GameObject>> _views =
        new Dictionary<GridPosition, KeyValuePair<int, GameObject>>();

    public void RefreshViews(GridRange range)
    {
        CornerItemGridModel corners = LevelController.Current.currGridView.model.cornerModel;
        corners.Refresh(range);
        for (int row = range.minRow; row <= range.maxRow + 1; row++)
        {
            for (int col = range.minCol; col <= range.maxCol + 1; col++)
            {
                GridPosition pos = new GridPosition(row, col);
                int id = corners.GetItemID(pos);
                KeyValuePair<int, GameObject> view;
                bool has = _views.TryGetValue(pos, out view);
                if (has && view.Key == id)
                    continue;
                if (has)
                {
                    AssetUtility.PoolDestroy(view.Value);
                    _views.Remove(pos);
                }
                if (id == 0)
                    continue;
                GameObject go = corners.itemChecker.CreateCornerItem(id);
                if (go == null)
                    continue;
                go.transform.SetParent(transform, false);
                // Corner (r, c) is the lower-left corner of cell (r, c).
                go.transform.localPosition = new Vector3(col - 0.5f, row - 0.5f, 0f);
                _views[pos] = new KeyValuePair<int, GameObject>(id, go);
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// View of an addition (ice layer, honey, tiles, red carpet) on a cell.
/// </summary>
public class Addition : ItemView
{
    public AdditionModel addition
    {
        get { return _model as AdditionModel; }
    }

    public static class Factory
    {
        public static Addition Create(GameObject go, AdditionType type)
        {
            return go.AddComponent<Addition>();
        }
    }
}

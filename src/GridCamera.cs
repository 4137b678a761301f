using System;
using UnityEngine;

/// <summary>
/// The level camera that follows the grid's camera targets.
/// </summary>
public class GridCamera : MonoBehaviour
{
    public static GridCamera current;

    public event Action<Vector3> MoveCompleteEvent;

    public Viewport viewport = new Viewport();

    void Awake()
    {
        current = this;
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }

    public void NotifyMoveComplete()
    {
        if (MoveCompleteEvent != null)
            MoveCompleteEvent(transform.localPosition);
    }

    /// <summary>
    /// The cells the camera shows, from start (lowest row and column) to end.
    /// </summary>
    public class Viewport
    {
        public GridPosition start = new GridPosition(0, 0);
        public GridPosition end = new GridPosition(0, 0);

        public bool IsIn(GridRange range)
        {
            return GridRange.Get(start, end).Contains(range);
        }
    }
}

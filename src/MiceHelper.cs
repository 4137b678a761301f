/*
 * Queues touched mice and, on the next Update, starts each one's move command through the engine,
 * first picking for it the nearest cell that can hide a new mouse. A mouse that finds no such cell
 * is kept in the wild list until ClearWildMouse empties it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the mice let loose on the board during a level. A touched mouse runs to the nearest
/// mice box that can hide it; with none free it stays wild and runs back to its cell.
/// </summary>
public class MiceHelper
{
    private readonly List<MouseModel> _touched = new List<MouseModel>();
    private readonly List<MouseModel> _wild = new List<MouseModel>();

    public void MouseTouched(MouseModel mouse, bool isBySpoon)
    {
        // Only one queued mouse per collection is kept; a later touch from the same collection is
        // dropped.
        foreach (MouseModel touched in _touched)
        {
            if (touched.collection == mouse.collection)
                return;
        }
        _touched.Add(mouse);
    }

    public void ClearWildMouse()
    {
        _wild.Clear();
    }

    public void Update()
    {
        if (_touched.Count == 0)
            return;
        // The queue is copied and emptied first, so a mouse queued while this loop runs waits for
        // the next Update.
        List<MouseModel> touched = new List<MouseModel>(_touched);
        _touched.Clear();
        foreach (MouseModel mouse in touched)
        {
            CellModel box = FindFreeBox(mouse.fromCell);
            if (box != null)
            {
                mouse.toCell = box;
                // MouseMoveCmd sets this state back to None once the mouse arrives.
                box.MouseState = MouseState.MouseMoving;
            }
            else
            {
                _wild.Add(mouse);
            }
            Engine.Instance.StartMouseMoveCmd(mouse);
        }
    }

    private static CellModel FindFreeBox(CellModel from)
    {
        GridModel grid = LevelController.Current.level.currentGrid;
        CellModel best = null;
        int bestDistance = int.MaxValue;
        for (int row = 0; row < grid.rowSpan; row++)
        {
            for (int col = 0; col < grid.colSpan; col++)
            {
                CellModel cell = grid.GetCellAt(row, col);
                if (cell == null || cell == from || !cell.CanHideNewMice())
                    continue;
                // Distance counts grid steps: from (2,2) a box at (0,3) is 2 + 1 = 3 away; ties
                // keep the first cell found in row-major order, and null means no cell qualifies.
                int distance = Mathf.Abs(row - from.row) + Mathf.Abs(col - from.col);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = cell;
                }
            }
        }
        return best;
    }
}

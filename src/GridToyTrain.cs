/*
 * Animates the toy train from its model: each time the model moves the train one cell forward,
 * every carriage view is tweened to its cell, and the coroutine waits that step's time before
 * asking again. When no move is left, locked cells are cleared and the callback runs. Eliminate
 * clears each carriage cell holding an element through the engine.
 */
using System;
using System.Collections;
using UnityEngine;
using QuabeRex.Actions;

/// <summary>
/// The toy train on the board: rolls its carriages one cell per ticket along the track.
/// </summary>
public class GridToyTrain : MonoBehaviour
{
    public const float ROLLING_TIME_ONE_CELL = 0.2f;

    public void BeginRoll(Action onFinished)
    {
        StartCoroutine(Roll(onFinished));
    }

    private IEnumerator Roll(Action onFinished)
    {
        Grid grid = LevelController.Current.currGridView;
        ToyTrainModel train = grid.model.trainModel;
        while (train.MoveTrainFordwardOneCell())
        {
            foreach (CellModel cell in train.trainCarriagesCells)
            {
                Element view = grid.GetElement(cell.element);
                if (view != null)
                {
                    // The cell column maps to x and the row to y; z keeps the view's current
                    // depth.
                    view.gameObject.RunActions(new MTMoveTo(ROLLING_TIME_ONE_CELL,
                        new Vector3(cell.col, cell.row, view.transform.localPosition.z)));
                }
            }
            yield return new WaitForSeconds(ROLLING_TIME_ONE_CELL);
        }
        train.ClearLockedCells();
        onFinished();
    }

    /// <summary>
    /// The whole train is cleared at once.
    /// </summary>
    public void Eliminate()
    {
        ToyTrainModel train = LevelController.Current.currGridView.model.trainModel;
        // Loops over a copy, so the set of cells visited stays fixed even if elimination changes
        // the carriage list.
        foreach (CellModel cell in new System.Collections.Generic.List<CellModel>(train.trainCarriagesCells))
        {
            if (cell.HasElement())
                Engine.Instance.EliminateCell(cell, ElimSource.None);
        }
    }
}

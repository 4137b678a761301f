/*
 * Toggles alternater elements between closed and open on every target cell that has no chain.
 * Start flips each such element's subType between 0 and 1. It sets isInvincible when the result is
 * 0 and plays the matching close or open animation. After one second, Done refreshes the views of
 * the same unchained cells.
 */
using UnityEngine;

public class SwitchAlternaterStateCmd : BaseCommand
{
    public SwitchAlternaterStateCmd(CellModel[] targetCells)
    {
        cells = targetCells;
        _timeCount = 1;
        _grid = LevelController.Current.currGridView;
    }

    public override void Start()
    {
        base.Start();
        for (int i = 0; i < cells.Length; i++)
        {
            ElementModel elem = cells[i].element;

            if (!cells[i].HasChain())
            {
                ChangeAlternaterState(elem);
            }
        }
    }


    private void ChangeAlternaterState(ElementModel elem)
    {
        // This toggles only when subType is 0 or 1; 0 becomes 1 and 1 becomes 0.
        elem.subType = 1 - elem.subType;
        elem.isInvincible = (elem.subType == 0);
        Element elemView = _grid.GetElement(elem);
        string endStr;

        if (elem.isInvincible)
        {
            endStr = "close";
        }
        else
        {
            endStr = "open";
        }

        elemView.ShowAnim(elemView.AnimPrefix + endStr, false, 0f, true);
    }

    public override void Update(float deltaTime)
    {
        _timeCount -= deltaTime;
        if (_timeCount < 0)
            Done();
    }

    protected override void Done()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            // Chains are checked again here, so a cell chained after Start is not refreshed.
            if (!cells[i].HasChain())
            {
                ElementModel elem = cells[i].element;
                Element elemView = _grid.GetElement(elem);
                elemView.UpdateView();
            }
        }

        base.Done();
    }

    private CellModel[] cells;
    private float _timeCount;
    private Grid _grid;
}

/*
 * Turns the target cell into cotton candy launched from an adjacent cotton candy creator. Start
 * scans the side directions from a random start index, wrapping round, and takes the first
 * neighbour whose element is a CottonCandyCreator. It plays that creator's launch animation toward
 * the target, then swaps in the new element at once. After a one-second timer, Done returns the
 * creator to its still animation, hides the new view, destroys the old one and refreshes the
 * corner views of the cell.
 */
using UnityEngine;

public class SprawlCottonFromCreatorCmd : BaseCommand
{
    public SprawlCottonFromCreatorCmd(CellModel targetCell)
    {
        _targetCell = targetCell;
        _gridModel = LevelController.Current.level.currentGrid;
        _grid = LevelController.Current.currGridView;
    }

    public override void Start()
    {
        base.Start();
        Vector2 dir = Vector2.zero;
        int dirLength = Engine.SIDE_DIRECTIONS.Length;
        // The random start index means that, when several creators border the cell, any of them
        // may be chosen.
        int randomVal = Random.Range(0, dirLength);

        for (int i = 0; i < dirLength; i++)
        {
            Vector2 curDir = Engine.SIDE_DIRECTIONS[randomVal];
            CellModel creatorCell = _gridModel.GetActiveCellAt(_targetCell.row + (int)curDir.y, _targetCell.col + (int)curDir.x);
            if (creatorCell != null && creatorCell.HasElement() && creatorCell.element.type == ElementType.CottonCandyCreator)
            {
                // dir points from the creator toward the target. For example, a creator to the
                // left has curDir x = -1, so dir x = 1 and the animation is "launch_r".
                dir = -1 * curDir;
                _creator = _grid.GetElement(creatorCell.element);
                break;
            }

            randomVal++;
            if (randomVal >= dirLength)
            {
                randomVal = 0;
            }
        }

        string endStr = string.Empty;
        if (dir.x > 0)
        {
            endStr = "r";
        }
        else if (dir.x < 0)
        {
            endStr = "l";
        }
        else if (dir.y > 0)
        {
            endStr = "u";
        }
        else if (dir.y < 0)
        {
            endStr = "d";
        }

        _creator.ShowAnim("launch_" + endStr);

        SetNewElement();

        _time = 1f;
    }

    private void SetNewElement()
    {
        _oldView = _grid.GetElement(_targetCell.element);
        ElementModel newElem = ElementModel.CreateCottonCandy();
        newElem.SetPosition(_targetCell.row, _targetCell.col);
        // Unlike SprawlCottonCmd, the model is placed in the cell before its view is created, and
        // the view is pulled to z -0.1 to play cotton_generate in front.
        _targetCell.AddElement(newElem);
        _newView = AssetUtility.CreateElement(newElem, false);
        _grid.AddItem(_newView);
        _newView.transform.localPosition = new Vector3(_newView.transform.localPosition.x, _newView.transform.localPosition.y, -0.1f);
        _newView.gameObject.SetActive(true);
        _newView.ShowAnim("cotton_generate", false, 0, true);
        LevelController.Current.level.TryAddReqItemToTargets(ItemType.Element, (int)newElem.type, ElementColor.None);
        _gridModel.cornerModel.Refresh(new GridRange(_targetCell.row, _targetCell.col, 1, 1));
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _time -= deltaTime;

        if (_time < 0)
            Done();
    }

    protected override void Done()
    {
        // base.Done runs first here, and the creator, view and corner cleanup follows in the same
        // call.
        base.Done();
        _creator.ShowStillAnim();

        _newView.gameObject.SetActive(false);
        _grid.DestroyItem(_oldView, true);
        _grid.cornerItemGrid.RefreshViews(new GridRange(_targetCell.row, _targetCell.col, 1, 1));
    }

    CellModel _targetCell;
    GridModel _gridModel;
    Grid _grid;
    Element _oldView;
    Element _creator;
    Element _newView;
    float _time;
}

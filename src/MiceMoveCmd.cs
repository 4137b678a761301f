/*
 * Times a mouse collection's move from one cell to another. After 0.933 s, if the target holds a
 * mouse box, its skin is switched to one built from its HP and the box's move animation plays. At
 * 1.666 s the collection model is handed from the origin to the target with its row and column
 * updated, the grid view moves it, the views on both cells refresh, and the command finishes.
 */
using UnityEngine;

public class MiceMoveCmd : BaseCommand
{
    private CellModel _originCell;
    private CellModel _targetCell;

    private float _time;
    private const float _brokeTime = 0.933f;
    private const float _arriveTime = 1.666f;

    //移动阶段，阶段1，盒子未破碎，阶段2，盒子已破碎
    private int _step;

    public MiceMoveCmd(CellModel origin, CellModel target)
    {
        _originCell = origin;
        _targetCell = target;
		_time = 0f;
    }

	public override void Start() {
		_step = 1;
	}

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
		_time += Time.deltaTime;
		Grid grid = LevelController.Current.currGridView;
		if (this._time > _brokeTime && _step == 1)
		{
			if (_targetCell != null && _targetCell.element != null && _targetCell.element.type == ElementType.MiceBox)
			{
				Element ele = grid.GetElement(_targetCell.element);
				if (ele != null)
				{
					// The skin name is built from the box's HP; e.g. hp 2 gives 'MiceBox_2_none'.
					string skinName = "MiceBox_" + ele.model.hp + "_none";
					ele.SetAnimSkin(skinName, "MiceBox_move", false);
				}
			}
			_step = 2;
		}
        if (this._time >= _arriveTime)
        {
			//所有权转换
			if(_originCell != _targetCell)
			{
				_originCell.collectionModel.col = _targetCell.col;
				_originCell.collectionModel.row = _targetCell.row;
				_targetCell.collectionModel = _originCell.collectionModel;
				_originCell.collectionModel = null;
				// Called after the hand-over, so the grid view receives the model now held by the
				// target, together with both the old and new coordinates.
				grid.MoveCollection(_targetCell.collectionModel, _originCell.row, _originCell.col, _targetCell.row, _targetCell.col);
			}

			if (_targetCell != null && _targetCell.element != null)
			{
				Element ele = grid.GetElement(_targetCell.element);
				if (ele != null)
				{
					ele.UpdateView();
				}
			}
			// The origin's view is refreshed only when it is a different cell, since the target's
			// view was already refreshed above.
			if (_originCell != null && _originCell.element != null && _originCell != _targetCell)
			{
				Element ele = grid.GetElement(_originCell.element);
				if (ele != null)
				{
					ele.UpdateView();
				}
			}
			Done();
        }
    }
}

using System;
using UnityEngine;

public class MoveElementCmd : BaseCommand
{
    private ElementModel _element;
    private Vector2 _direction;
    private CellModel _targetCell;
    private CellModel _generatorCell;
    private int _currRow;
    private int _currCol;
    private Vector3 _currViewPos;
    private bool _isGenCellArrived;

    public MoveElementCmd(ElementModel element, Vector2 direction, CellModel targetCell, CellModel generatorCell)
        : base()
    {
        _element = element;
        _direction = direction;
        _targetCell = targetCell;
        _generatorCell = generatorCell;
        _currRow = element.row;
        _currCol = element.col;
        _currViewPos = new Vector3(element.col, element.row, 0);
        _isGenCellArrived = generatorCell == null;
    }

    public int currRow
    {
        get { return _currRow; }
    }

    public int currCol
    {
        get { return _currCol; }
    }

    public Vector3 currViewPos
    {
        get { return _currViewPos; }
    }

    public bool isGenCellArrived
    {
        get { return _isGenCellArrived; }
    }

    public override void Start()
    {
        base.Start();
        throw new NotImplementedException();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }
}

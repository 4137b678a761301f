using System;
using System.Collections.Generic;

public class GenerateConditionKeep : IGenerateCondition
{
    private ElementPrototypeHelper _epHelper;
    private WeightedItems _weightedItems;
    private ItemGenerateCounter _counter;
    private ElementPrototype _element;
    private int _minOnBoard;
    private int _maxOnBoard;
    private int _startSpawn;
    private int _expectedMoves;

    public GenerateConditionKeep(
        ElementPrototypeHelper epHelper,
        WeightedItems weightedItems,
        ItemGenerateCounter counter,
        ElementPrototype element,
        int minOnBoard,
        int maxOnBoard,
        int startSpawn,
        int expectedMoves)
    {
        _epHelper = epHelper;
        _weightedItems = weightedItems;
        _counter = counter;
        _element = element;
        _minOnBoard = minOnBoard;
        _maxOnBoard = maxOnBoard;
        _startSpawn = startSpawn;
        _expectedMoves = expectedMoves;
    }

    public bool Setup(bool startDone, bool basedOnSwap)
    {
        throw new NotImplementedException();
    }

    public bool IsConditionMet()
    {
        throw new NotImplementedException();
    }

    public ElementPrototype GenerateElementPrototype(GridPosition pos)
    {
        throw new NotImplementedException();
    }

    public int GetPriority()
    {
        throw new NotImplementedException();
    }

    public void OnDestroy()
    {
    }
}

using System;
using System.Collections.Generic;

public class GenerateConditionElim : IGenerateCondition
{
    private ElementPrototypeHelper _epHelper;
    private ElementPrototype _element;
    private ItemGenerateCounter _counter;
    private WeightedItems _weightedItems;
    private int _maxAmount;
    private int _maxTotal;
    private int _maxOnBoard;
    private bool _continueStop;

    public GenerateConditionElim(
        ElementPrototypeHelper epHelper,
        ElementPrototype element,
        ItemGenerateCounter counter,
        WeightedItems weightedItems,
        int maxAmount,
        int maxTotal,
        int maxOnBoard,
        bool continueStop)
    {
        _epHelper = epHelper;
        _element = element;
        _counter = counter;
        _weightedItems = weightedItems;
        _maxAmount = maxAmount;
        _maxTotal = maxTotal;
        _maxOnBoard = maxOnBoard;
        _continueStop = continueStop;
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

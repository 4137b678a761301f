using System;
using System.Collections.Generic;

public class GenerateConditionRoundBased : IGenerateCondition
{
    private ElementPrototypeHelper _epHelper;
    private ElementPrototype _element;
    private ItemGenerateCounter _counter;
    private WeightedItems _weightedItems;
    private List<int> _initCountDown;
    private int _minInterval;
    private int _maxInterval;
    private int _maxAmount;
    private int _maxTotal;

    public GenerateConditionRoundBased(
        ElementPrototypeHelper epHelper,
        ElementPrototype element,
        ItemGenerateCounter counter,
        WeightedItems weightedItems,
        List<int> initCountDown,
        int minInterval,
        int maxInterval,
        int maxAmount,
        int maxTotal)
    {
        _epHelper = epHelper;
        _element = element;
        _counter = counter;
        _weightedItems = weightedItems;
        _initCountDown = initCountDown;
        _minInterval = minInterval;
        _maxInterval = maxInterval;
        _maxAmount = maxAmount;
        _maxTotal = maxTotal;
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

using System;
using System.Collections.Generic;

public class GenerateConditionItemQueue : IGenerateCondition
{
    private ElementPrototypeHelper _epHelper;
    private List<ElementPrototype> _elements;
    private int _cycleTimes;
    private WeightedItems _weightedItems;

    public GenerateConditionItemQueue(
        ElementPrototypeHelper epHelper,
        List<ElementPrototype> elements,
        int cycleTimes,
        WeightedItems weightedItems)
    {
        _epHelper = epHelper;
        _elements = elements;
        _cycleTimes = cycleTimes;
        _weightedItems = weightedItems;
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

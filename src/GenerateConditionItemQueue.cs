using System.Collections.Generic;

/// <summary>
/// A preset queue: its pieces come in order, cycleTimes rounds through the list (at least once),
/// and the condition is met until the queue is used up.
/// </summary>
public class GenerateConditionItemQueue : GenerateConditionBase
{
    private List<ElementPrototype> _elements;
    private int _cycleTimes;

    public GenerateConditionItemQueue(
        ElementPrototypeHelper epHelper,
        List<ElementPrototype> elements,
        int cycleTimes,
        WeightedItems weightedItems)
        : base(epHelper, null, weightedItems)
    {
        _elements = elements;
        _cycleTimes = cycleTimes;
    }

    public override bool IsConditionMet()
    {
        return _elements.Count > 0 && _spawnedTotal < _elements.Count * System.Math.Max(1, _cycleTimes);
    }

    public override int GetPriority()
    {
        return 4;
    }

    protected override ElementPrototype Pick(GridPosition pos)
    {
        return Spawnable(_elements[_spawnedTotal % _elements.Count]);
    }
}

using System;
using System.Collections.Generic;

public class GenerateConditionDefault : IGenerateCondition
{
    private ElementPrototypeHelper _epHelper;
    private Dictionary<ElementPrototype, int> _maxLimitData;
    private Dictionary<ElementPrototype, int> _maxRoundData;
    private Dictionary<ElementPrototype, int> _maxTotalData;
    private Dictionary<ElementPrototype, float> _reductionRate;
    private WeightedItems _weightedItems;
    private ItemGenerateCounter _counter;
    private MultiDropMode _multiDropMode;
    private GeneratorWeightedItems _generatorWeights;

    public GenerateConditionDefault(
        ElementPrototypeHelper epHelper,
        Dictionary<ElementPrototype, int> maxLimitData,
        Dictionary<ElementPrototype, int> maxRoundData,
        Dictionary<ElementPrototype, int> maxTotalData,
        Dictionary<ElementPrototype, float> reductionRate,
        WeightedItems weightedItems,
        ItemGenerateCounter counter,
        MultiDropMode multiDropMode,
        GeneratorWeightedItems generatorWeights)
    {
        _epHelper = epHelper;
        _maxLimitData = maxLimitData;
        _maxRoundData = maxRoundData;
        _maxTotalData = maxTotalData;
        _reductionRate = reductionRate;
        _weightedItems = weightedItems;
        _counter = counter;
        _multiDropMode = multiDropMode;
        _generatorWeights = generatorWeights;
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

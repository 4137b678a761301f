using System.Collections.Generic;

/// <summary>
/// Drops its piece on a countdown of swap rounds: the first count is drawn from initCountDown,
/// later ones between minInterval and maxInterval. In an active round it drops up to maxAmount,
/// and never more than maxTotal in all.
/// </summary>
public class GenerateConditionRoundBased : GenerateConditionBase
{
    private ElementPrototype _element;
    private List<int> _initCountDown;
    private int _minInterval;
    private int _maxInterval;
    private int _maxAmount;
    private int _maxTotal;
    private int _countDown;
    private bool _active;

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
        : base(epHelper, counter, weightedItems)
    {
        _element = element;
        _initCountDown = initCountDown;
        _minInterval = minInterval;
        _maxInterval = maxInterval;
        _maxAmount = maxAmount;
        _maxTotal = maxTotal;
        _countDown = initCountDown != null && initCountDown.Count > 0
            ? initCountDown[UnityEngine.Random.Range(0, initCountDown.Count)] : 0;
        _active = _countDown <= 0;
    }

    public override bool Setup(bool startDone, bool basedOnSwap)
    {
        if (basedOnSwap)
        {
            _active = --_countDown <= 0;
            if (_active)
            {
                _countDown = UnityEngine.Random.Range(_minInterval, _maxInterval + 1);
            }
        }
        return base.Setup(startDone, basedOnSwap);
    }

    public override bool IsConditionMet()
    {
        return _active && _spawnedThisRound < _maxAmount && _spawnedTotal < _maxTotal;
    }

    public override int GetPriority()
    {
        return 2;
    }

    protected override ElementPrototype Pick(GridPosition pos)
    {
        return Spawnable(_element);
    }
}

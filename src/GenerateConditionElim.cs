/// <summary>
/// Gives back what the board lost: each piece of its kind that left the board since the last
/// round may drop again, within the round, total and board caps. With continueStop, a round in
/// which none left stops the drops still owed.
/// </summary>
public class GenerateConditionElim : GenerateConditionBase
{
    private ElementPrototype _element;
    private int _maxAmount;
    private int _maxTotal;
    private int _maxOnBoard;
    private bool _continueStop;
    private int _lastOnBoard = -1;
    private int _owed;

    public GenerateConditionElim(
        ElementPrototypeHelper epHelper,
        ElementPrototype element,
        ItemGenerateCounter counter,
        WeightedItems weightedItems,
        int maxAmount,
        int maxTotal,
        int maxOnBoard,
        bool continueStop)
        : base(epHelper, counter, weightedItems)
    {
        _element = element;
        _maxAmount = maxAmount;
        _maxTotal = maxTotal;
        _maxOnBoard = maxOnBoard;
        _continueStop = continueStop;
    }

    public override bool Setup(bool startDone, bool basedOnSwap)
    {
        int onBoard = CountOnBoard(_element);
        if (_lastOnBoard >= 0)
        {
            int lost = _lastOnBoard + _spawnedThisRound - onBoard;
            if (lost > 0)
            {
                _owed += lost;
            }
            else if (_continueStop && basedOnSwap)
            {
                _owed = 0;
            }
        }
        _lastOnBoard = onBoard;
        return base.Setup(startDone, basedOnSwap);
    }

    public override bool IsConditionMet()
    {
        return _owed > 0 && _spawnedThisRound < _maxAmount && _spawnedTotal < _maxTotal
            && CountOnBoard(_element) < _maxOnBoard;
    }

    public override int GetPriority()
    {
        return 3;
    }

    protected override ElementPrototype Pick(GridPosition pos)
    {
        _owed--;
        return Spawnable(_element);
    }
}

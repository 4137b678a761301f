/// <summary>
/// Keeps its piece on the board: startSpawn of them drop before the start is done, then one
/// drops whenever fewer than minOnBoard are there, never past maxOnBoard. expectedMoves spreads
/// the drops: at most one every expectedMoves swap rounds while the minimum is kept.
/// </summary>
public class GenerateConditionKeep : GenerateConditionBase
{
    private ElementPrototype _element;
    private int _minOnBoard;
    private int _maxOnBoard;
    private int _startSpawn;
    private int _expectedMoves;
    private bool _startDone;
    private int _roundsSinceDrop;

    public GenerateConditionKeep(
        ElementPrototypeHelper epHelper,
        WeightedItems weightedItems,
        ItemGenerateCounter counter,
        ElementPrototype element,
        int minOnBoard,
        int maxOnBoard,
        int startSpawn,
        int expectedMoves)
        : base(epHelper, counter, weightedItems)
    {
        _element = element;
        _minOnBoard = minOnBoard;
        _maxOnBoard = maxOnBoard;
        _startSpawn = startSpawn;
        _expectedMoves = expectedMoves;
    }

    public override bool Setup(bool startDone, bool basedOnSwap)
    {
        _startDone = startDone;
        if (basedOnSwap)
        {
            _roundsSinceDrop++;
        }
        return base.Setup(startDone, basedOnSwap);
    }

    public override bool IsConditionMet()
    {
        int onBoard = CountOnBoard(_element.CountedEp ?? _element);
        if (onBoard >= _maxOnBoard)
        {
            return false;
        }
        if (!_startDone)
        {
            return _spawnedTotal < _startSpawn;
        }
        if (onBoard < _minOnBoard)
        {
            return true;
        }
        return _expectedMoves > 0 && _roundsSinceDrop >= _expectedMoves && _spawnedThisRound == 0;
    }

    public override int GetPriority()
    {
        return 5;
    }

    protected override ElementPrototype Pick(GridPosition pos)
    {
        _roundsSinceDrop = 0;
        return Spawnable(_element);
    }
}

using System;
using System.Collections.Generic;

public class GenerateConditionRedCarpetRolls : IGenerateCondition
{
    private ElementPrototypeHelper _epHelper;
    private ItemGenerateCounter _counter;
    private int _minOnBoard;
    private bool _continueStop;

    public GenerateConditionRedCarpetRolls(
        ElementPrototypeHelper epHelper,
        ItemGenerateCounter counter,
        int minOnBoard,
        bool continueStop)
    {
        _epHelper = epHelper;
        _counter = counter;
        _minOnBoard = minOnBoard;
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

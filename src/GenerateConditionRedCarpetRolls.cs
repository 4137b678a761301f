/// <summary>
/// Keeps at least minOnBoard red carpet rolls on the board. With continueStop it stops once the
/// level needs no more of them.
/// </summary>
public class GenerateConditionRedCarpetRolls : GenerateConditionBase
{
    private ElementPrototype _element;
    private int _minOnBoard;
    private bool _continueStop;

    public GenerateConditionRedCarpetRolls(
        ElementPrototypeHelper epHelper,
        ItemGenerateCounter counter,
        int minOnBoard,
        bool continueStop)
        : base(epHelper, counter, null)
    {
        _element = epHelper.GetSharedPrototype(ElementType.RedCarpetRolls, ElementColor.None);
        _minOnBoard = minOnBoard;
        _continueStop = continueStop;
    }

    public override bool IsConditionMet()
    {
        if (_continueStop && LevelController.Current != null && LevelController.Current.level != null
            && LevelController.Current.level.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)ElementType.RedCarpetRolls) == 0)
        {
            return false;
        }
        return CountOnBoard(_element) < _minOnBoard;
    }

    public override int GetPriority()
    {
        return 6;
    }

    protected override ElementPrototype Pick(GridPosition pos)
    {
        return _element;
    }
}

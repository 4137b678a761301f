/*
 * Specializes AdditionModel for the red carpet: it loads its own resource path, and its
 * InitProperties only sets _isElimOnUpDead instead of running the base switch. VerifyFilter
 * selects cells carrying a red carpet addition.
 */
using UnityEngine;

public class RedCarpetModel: AdditionModel
{
    public RedCarpetModel(AdditionType type, int hp, int rowSpan = 1, int colSpan = 1)
        : base(type, hp, rowSpan, colSpan)
    {
    }

    public override string ResPath
    {
        get { return "Level/Additions/RedCarpetAddition"; }
    }

    public override void InitProperties()
    {
        _isElimOnUpDead = true;
    }

    public static bool VerifyFilter(CellModel cellModel)
    {
        if (cellModel != null && cellModel.HasAddition() && cellModel.addition.type == AdditionType.RedCarpet)
            return true;
        return false;
    }
}

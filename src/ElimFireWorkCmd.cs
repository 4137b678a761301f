using System;
using System.Collections.Generic;

public class ElimFireWorkCmd : BaseCommand
{
    private static HashSet<CellModel> s_markedCells = new HashSet<CellModel>();
    private static int s_sharedElimCount = 0;

    private ElementModel _element;
    private int _targetIndex;
    private List<TargetFinder> _finders;

    public ElimFireWorkCmd(ElementModel element, int targetIndex, List<TargetFinder> finders)
        : base()
    {
        _element = element;
        _targetIndex = targetIndex;
        _finders = finders;
    }

    public static int sharedElimCount
    {
        get { return s_sharedElimCount; }
        set { s_sharedElimCount = value; }
    }

    public static void ClearMarkedCells()
    {
        s_markedCells.Clear();
    }

    public static bool VerifyFireWorkTargetFilter(CellModel cell)
    {
        throw new NotImplementedException();
    }

    public override void Start()
    {
        base.Start();
        throw new NotImplementedException();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }
}

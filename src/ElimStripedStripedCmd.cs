/// <summary>
/// Two striped bombs (or a striped and a square) swapped together: after the combination effect,
/// a cross blast (row and column) from the second one's cell.
/// </summary>
public class ElimStripedStripedCmd : BaseCommand
{
    private ElementModel _element1;
    private ElementModel _element2;
    private ElimStripedCmd _blast;

    public ElimStripedStripedCmd(ElementModel element1, ElementModel element2)
        : base()
    {
        _element1 = element1;
        _element2 = element2;
    }

    public override void Start()
    {
        base.Start();
        Engine.Instance.SetCellRecvDelayTime(_element1.range, 0.334f);
        Engine.Instance.SetCellRecvDelayTime(_element2.range, 0.334f);
        RemoveSpentView(_element1);
        RemoveSpentView(_element2);
        EffectController.Current.ShowCommonCombination(new UnityEngine.Vector3(_element2.col, _element2.row, 0));
        _blast = new ElimStripedCmd(_element2.row, _element2.col, BombType.Cross, _element2.color).WithoutCenter();
        _blast.Start();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _blast.Update(deltaTime);
        if (_blast.isDone)
        {
            Done();
        }
    }
}

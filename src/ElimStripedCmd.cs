using System;

public class ElimStripedCmd : BaseCommand
{
    public static float MAGIC_MIRROR_DELAY = 0.5f;

    private ElementModel _element;
    private int _row;
    private int _col;
    private BombType _bombType;
    private ElementColor _color;
    private CellModel _jamSource;

    public ElimStripedCmd(ElementModel element)
        : base()
    {
        _element = element;
        _row = element.row;
        _col = element.col;
        _bombType = (BombType)element.subType;
        _color = element.color;
    }

    public ElimStripedCmd(int row, int col, BombType bombType, ElementColor color)
        : this(row, col, bombType, color, null)
    {
    }

    public ElimStripedCmd(int row, int col, BombType bombType, ElementColor color, CellModel jamSource)
        : base()
    {
        _row = row;
        _col = col;
        _bombType = bombType;
        _color = color;
        _jamSource = jamSource;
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

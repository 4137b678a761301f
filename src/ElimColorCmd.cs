using System;
using System.Collections.Generic;

public class ElimColorCmd : BaseCommand
{
    private ElementModel _colorElement;
    private ElementModel _otherElement;
    private int _row;
    private int _col;
    private ElementColor _color;
    private bool _isProp;
    private List<MatchInfo> _matchInfos;

    public ElimColorCmd(ElementModel colorElement)
        : base()
    {
        _colorElement = colorElement;
        _row = colorElement.row;
        _col = colorElement.col;
        _color = ElementColor.None;
    }

    public ElimColorCmd(ElementModel colorElement, ElementModel otherElement)
        : this(colorElement)
    {
        _otherElement = otherElement;
        if (otherElement != null)
        {
            _color = otherElement.color;
        }
    }

    public ElimColorCmd(int row, int col, ElementColor color, bool isProp, List<MatchInfo> matchInfos)
        : base()
    {
        _row = row;
        _col = col;
        _color = color;
        _isProp = isProp;
        _matchInfos = matchInfos;
    }

    /// <summary>
    /// Clears what colour eliminations share within one round.
    /// </summary>
    public static void Reset()
    {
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

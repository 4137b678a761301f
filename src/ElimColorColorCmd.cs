using System;

public class ElimColorColorCmd : BaseCommand
{
    private ElementModel _element1;
    private ElementModel _element2;
    private MatchInfo _matchInfo;

    public ElimColorColorCmd(ElementModel element)
        : base()
    {
        _element1 = element;
    }

    public ElimColorColorCmd(ElementModel element1, ElementModel element2)
        : base()
    {
        _element1 = element1;
        _element2 = element2;
    }

    public ElimColorColorCmd(MatchInfo matchInfo)
        : base()
    {
        _matchInfo = matchInfo;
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

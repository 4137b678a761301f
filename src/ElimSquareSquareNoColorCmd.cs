using System;

public class ElimSquareSquareNoColorCmd : BaseCommand
{
    private ElementModel _element1;
    private ElementModel _element2;

    public ElimSquareSquareNoColorCmd(ElementModel element1, ElementModel element2)
        : base()
    {
        _element1 = element1;
        _element2 = element2;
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

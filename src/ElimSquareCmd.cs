using System;

public class ElimSquareCmd : BaseCommand
{
    private ElementModel _element;
    private int _power;

    public ElimSquareCmd(ElementModel element, int power)
        : base()
    {
        _element = element;
        _power = power;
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

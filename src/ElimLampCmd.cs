using System;

public class ElimLampCmd : BaseCommand
{
    private ElementModel _element;

    public ElimLampCmd(ElementModel element)
        : base()
    {
        _element = element;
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

using System;

public class ElimKeyCmd : BaseCommand
{
    private ElementModel _element;

    public ElimKeyCmd(ElementModel element)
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

using System;

public class ElimTicketCmd : BaseCommand
{
    private ElementModel _element;

    public ElimTicketCmd(ElementModel element)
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

using System;

public class ElimRedCarpetRollsCmd : BaseCommand
{
    private ElementModel _element;

    public ElimRedCarpetRollsCmd(ElementModel element)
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

using System;

public class ElimLockCmd : BaseCommand
{
    private ElementModel _element;
    private int _targetIndex;

    public ElimLockCmd(ElementModel element, int targetIndex)
        : base()
    {
        _element = element;
        _targetIndex = targetIndex;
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

using System;

public class CrushAdditionCmd : BaseCommand
{
    private AdditionModel _addition;
    private int _targetIndex;

    public CrushAdditionCmd(AdditionModel addition, int targetIndex)
        : base()
    {
        _addition = addition;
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

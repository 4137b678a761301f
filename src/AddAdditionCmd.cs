using System;

public class AddAdditionCmd : BaseCommand
{
    private AdditionModel _addition;
    private int _count;
    private AdditionModel _oldAddition;

    public AddAdditionCmd(AdditionModel addition, int count, AdditionModel oldAddition)
        : base()
    {
        _addition = addition;
        _count = count;
        _oldAddition = oldAddition;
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

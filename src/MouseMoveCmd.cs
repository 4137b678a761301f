using System;

public class MouseMoveCmd : BaseCommand
{
    private MouseModel _mouse;
    private MiceHelper _miceHelper;

    public MouseMoveCmd(MouseModel mouse, MiceHelper miceHelper)
        : base()
    {
        _mouse = mouse;
        _miceHelper = miceHelper;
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
